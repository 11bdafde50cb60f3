using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace fenvania
{
    /// <summary>
    /// The add / move to playlist window (516x320). It only collects the choice: an existing
    /// playlist (playlist_info, named in lb_currentname) or, while rb_sel_new is visible, a new
    /// one named in tb_newname. clickEvent reports 1 for OK and 2 for Cancel; the caller does the
    /// playlist work and hides the window.
    /// </summary>
    public partial class AddtoPlaylist : Window
    {
        private MainWindow main_win;

        public PlaylistInfo playlist_info = new PlaylistInfo();

        public event PlaylistDelegate clickEvent;

        /// <summary>
        /// mode 1 adds to a playlist, mode 2 moves to another one.
        /// </summary>
        public AddtoPlaylist(MainWindow mainwindow, int mode)
        {
            InitializeComponent();
            main_win = mainwindow;
            lb_title.Content = (mode == 2) ? CommonString.strMoveToAnotherPlyL : CommonString.strAddToPlyL;
            lb_cur.Content = CommonString.strCurPlyL;
            lb_new.Content = CommonString.strNewPlayList;
            btn_ok.Content = CommonString.strOk;
            btn_cancel.Content = CommonString.strCancel;
            changedata();

            // The window covers the main window; the dialog is the viewbox inside it, as in
            // Purchase.
            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height;
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Top = 0;
            this.Left = 0;
            this.Owner = main_win;

            DPI dpi = common.GetCurrentDPI();
            viewbox.Stretch = Stretch.Fill;
            if (main_win.bOpenAni)
            {
                Popup_Animation pa = new Popup_Animation(viewbox, 516 / dpi.dpi_x, 320 / dpi.dpi_y, this.Width / dpi.dpi_x, this.Height / dpi.dpi_y, true);
                pa.sb.Begin(viewbox, true);
            }
            else
            {
                viewbox.Width = 516 / dpi.dpi_x;
                viewbox.Height = 320 / dpi.dpi_y;
                Canvas.SetLeft(viewbox, (this.Width - 516) / 2 / dpi.dpi_x);
                Canvas.SetTop(viewbox, (this.Height - 320) / 2 / dpi.dpi_y);
            }
        }

        /// <summary>
        /// Reloads the skin and the playlists before the window is shown again. The last chosen
        /// playlist (main_win.last_sel_ply) stays chosen while it exists, otherwise the first one;
        /// with no playlist at all, the new playlist is chosen and lb_currentname.Text is null.
        /// </summary>
        public void changedata()
        {
            if (main_win.skinfolder == "skin\\default\\")
            {
                this.DataContext = GetSkin.GetDefaultSkin();
            }
            else
            {
                this.DataContext = GetSkin.GetSpecialSkin(main_win.skinfolder);
            }
            ResourceDictionary dic = new ResourceDictionary();
            dic.Source = new Uri(CommonStringPath.commonpath + main_win.skinfolder + "\\Dictionary.xaml", UriKind.Absolute);
            this.Resources = dic;

            tb_newname.Text = "";
            ply_stackpanel.Children.Clear();
            playlist_info = new PlaylistInfo();
            foreach (PlaylistItem_Dradefen ply in main_win.localplaylist.curList)
            {
                DropDownItem item = new DropDownItem(ply.Name, ply.Id, 280, 25);
                item.clickEvent += new PlaylistItemDelegate(item_clickEvent);
                ply_stackpanel.Children.Add(item);
                if (playlist_info.id == null || ply.Id == main_win.last_sel_ply.id)
                {
                    playlist_info = item.playlistinfo;
                }
            }
            lb_currentname.Text = playlist_info.name;
            SelectNew(playlist_info.id == null);
        }

        private void SelectNew(bool b_new)
        {
            rb_sel_new.Visibility = b_new ? Visibility.Visible : Visibility.Hidden;
            rb_sel_cur.Visibility = b_new ? Visibility.Hidden : Visibility.Visible;
        }

        private void item_clickEvent(PlaylistInfo info)
        {
            playlist_info = info;
            lb_currentname.Text = info.name;
            SelectNew(false);
        }

        private void cur_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (playlist_info.id != null)
            {
                SelectNew(false);
            }
        }

        private void new_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SelectNew(true);
        }

        private void tb_newname_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectNew(true);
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
