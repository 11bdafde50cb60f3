/*
 * Shows the empty-playlist panel with a create button, and clicking that button raises clickEvent
 * so the subscriber can handle making a new playlist.
 */
using System.Windows.Controls;
using fenvania.Properties;

namespace fenvania
{
    public partial class newplaylist : UserControl
    {
        private MainWindow main_win;

        #region CLickEvent
        public event NewPlyDelegate clickEvent;
        private void btn_addlist_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            clickEvent();
        }
        #endregion

        public newplaylist(MainWindow mainwindow)
        {
            this.InitializeComponent();
            lb_1.Content = CommonString.strCreate;
            lb_emptyply.Text = CommonString.strEmptyPly;
            new SetThreePicBtnBinding(btn_addlist, "Rows[41][1]", "Rows[42][1]", "Rows[40][1]");
            main_win = mainwindow;
            // Panel height is the main window's current resolution height minus 150, e.g. 1080
            // gives 930.
            this.Height = main_win.cur_resolution.Height - 150;
        }
    }
}
