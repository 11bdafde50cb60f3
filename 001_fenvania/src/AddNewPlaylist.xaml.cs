using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace fenvania
{
    /// <summary>
    /// The "add new playlist" dialog, shown on main_win.addnewply_canvas. It only collects the
    /// name: clickEvent reports 1 for OK and 2 for Cancel, and the caller creates the playlist
    /// from tb_newname and removes the dialog.
    /// </summary>
    public partial class AddNewPlaylist : UserControl
    {
        private MainWindow main_win;

        public event AddNewPlyDelegate clickEvent;

        public AddNewPlaylist(MainWindow mainwindow)
        {
            InitializeComponent();
            main_win = mainwindow;
            lb_title.Content = CommonString.strAddNewPly;
            btn_ok.Content = CommonString.strOk;
            btn_cancel.Content = CommonString.strCancel;

            // Covers the whole resolution so the 416x180 dialog can be centred or animated in it,
            // as ConfirmPage does.
            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height;
            main_canvas.Width = this.Width;
            main_canvas.Height = this.Height;
            if (main_win.bOpenAni)
            {
                viewbox.Stretch = Stretch.Fill;
                Popup_Animation pa = new Popup_Animation(viewbox, 416, 180, this.Width, this.Height - 80, true);
                pa.sb.Begin(viewbox, true);
            }
            else
            {
                viewbox.Stretch = Stretch.None;
                Canvas.SetLeft(viewbox, (this.Width - 416) / 2);
                Canvas.SetTop(viewbox, (this.Height - 180) / 2 - 40);
            }
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (clickEvent != null)
            {
                clickEvent(this, 1);
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (clickEvent != null)
            {
                clickEvent(this, 2);
            }
        }
    }
}
