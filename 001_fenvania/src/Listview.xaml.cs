using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace fenvania
{
    /// <summary>
    /// One block of the list view (ListviewContainer): a title and one ListviewItem row per item
    /// of a main category's first-page list for the tab, of a favourite list or of a playlist.
    /// </summary>
    public partial class Listview : UserControl
    {
        private MainWindow main_win;

        private PlaylistItem_Dradefen m_PlaylistItemData;

        /// <summary>
        /// The rows, in list order.
        /// </summary>
        public ArrayList AllListItem = new ArrayList();

        /// <summary>
        /// A playlist block reports that the playlist changed (it was deleted here).
        /// </summary>
        public event Refresh3Delegate clickEvent;

        public Listview(CommonMainCategoryItem maincategoryitem, MainWindow mainwindow, ContentType contenttype)
            : this(mainwindow)
        {
            tb_name.Text = fenvania.MainPage.content_list.load_str_maincate(main_win, maincategoryitem.strMainCategoryName);
            if (contenttype == ContentType.featured)
                Add_Items(maincategoryitem.FeatureFirstPageShowList);
            else if (contenttype == ContentType.all)
                Add_Items(maincategoryitem.AllFirstPageShowList);
            else
                Add_Items(maincategoryitem.PaidFirstPageShowList);
        }

        /// <summary>
        /// binitpopup is true for the first build of the page only; the rows share the main
        /// window's content popup either way.
        /// </summary>
        public Listview(FavlistItem_Dradefen favlistitem, MainWindow mainwindow, bool binitpopup)
            : this(mainwindow)
        {
            tb_name.Text = fenvania.MainPage.content_list.load_str_maincate(main_win, favlistitem.Name);
            Add_Items(favlistitem.ContentList);
        }

        public Listview(PlaylistItem_Dradefen playlistitem, MainWindow mainwindow, bool binitpopup)
            : this(mainwindow)
        {
            m_PlaylistItemData = playlistitem;
            tb_name.Text = playlistitem.Name;
            tb_delete.Text = CommonString.strDeletePly;
            tb_delete.Visibility = Visibility.Visible;
            Add_Items(playlistitem.ContentList);
        }

        private Listview(MainWindow mainwindow)
        {
            InitializeComponent();
            main_win = mainwindow;
            Width = main_win.cur_resolution.Width - 85 - 40 - 28;
            Canvas.SetLeft(tb_delete, Width - 120);
        }

        /// <summary>
        /// Rows as the content list shows them outside delete mode: no checkbox, the name area
        /// widened by 40 into its space.
        /// </summary>
        private void Add_Items(ArrayList contentlist)
        {
            for (int i = 0; i < contentlist.Count; i++)
            {
                ContentData data = (ContentData)contentlist[i];
                ListviewItem listviewitem = new ListviewItem(data, main_win);
                listviewitem.main_panel.Children.Remove(listviewitem.checkbox_canvas);
                listviewitem.b_delete = false;
                listviewitem.name_canvas.Width = listviewitem.name_canvas.Width + 40;
                listviewitem.lb_miancate.Content = listviewitem.Get_str_maincate(data, true);
                list_panel.Children.Add(listviewitem);
                AllListItem.Add(listviewitem);
            }
        }

        private void tb_delete_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            main_win.localplaylist.DeleteOnePlayList(m_PlaylistItemData.Id);
            if (clickEvent != null)
            {
                clickEvent();
            }
        }
    }
}
