using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace fenvania.MainPage
{
    /// <summary>
    /// One column of the first-page strip (FirstPageContainer): a title and a grid of
    /// main_win.iColumnCount x main_win.iRowCount thumbnails, the last row with reflections. A
    /// store column shows its main category's first-page list for the tab; a favourite or playlist
    /// column shows that list's contents. "More" opens the whole list.
    /// </summary>
    public partial class ContentContainer : UserControl
    {
        /// <summary>
        /// Width and height of one tile of the grid (Thumbnail's size).
        /// </summary>
        private const double TILE_WIDTH = 101;
        private const double TILE_HEIGHT = 130;

        private MainWindow main_win;

        public CommonMainCategoryItem m_MainCategoryItemData;
        public ContentType m_ContentType;
        public FavlistItem_Dradefen m_FavlistItemData;
        public PlaylistItem_Dradefen m_PlaylistItemData;

        /// <summary>
        /// The tiles in grid order, null until the data is shown. With Isback the last
        /// iColumnCount of the grid are ThumbnailWithBack, the others Thumbnail.
        /// </summary>
        public ArrayList AllThumbnail;
        public bool Isback = false;

        public ArrayList loadfailed_thumbnail_list { get; set; }
        public ArrayList loadfailed_thumbnailwithback_list { get; set; }

        /// <summary>
        /// Set once the column's data is shown (at once for favourite and playlist columns).
        /// </summary>
        public bool BGetDataOk = false;

        /// <summary>
        /// Premium columns only: set when the column has content to show, so the strip places it.
        /// The strip clears it after placing.
        /// </summary>
        public bool b_countok { get; set; }

        /// <summary>
        /// Set when the "More" click asked to delete contents of the playlist.
        /// </summary>
        public bool b_del = false;

        public event MoreclickDelegate clickEvent;
        public event Refresh2Delegate clickEvent2;

        private DispatcherTimer Check_Data_OK;

        private bool b_dropdown_click = false;

        public ContentContainer(CommonMainCategoryItem maincategoryitem, MainWindow mainwindow, ContentType contenttype)
            : this(mainwindow)
        {
            m_MainCategoryItemData = maincategoryitem;
            m_ContentType = contenttype;
            lb_1.Content = content_list.load_str_maincate(main_win, maincategoryitem.strMainCategoryName);
            // A store column's "More" opens its category's more page in the main window.
            clickEvent += new MoreclickDelegate(main_win.More_clickEvent);
            // Its tiles open the content popup.
            main_win.InitContentPopup();
        }

        public ContentContainer(FavlistItem_Dradefen favlistitem, MainWindow mainwindow)
            : this(mainwindow)
        {
            m_FavlistItemData = favlistitem;
            tb_1.Text = content_list.load_str_maincate(main_win, favlistitem.Name);
            Show_Thumbnail(favlistitem.ContentList);
            BGetDataOk = true;
        }

        public ContentContainer(PlaylistItem_Dradefen playlistitem, MainWindow mainwindow)
            : this(mainwindow)
        {
            m_PlaylistItemData = playlistitem;
            tb_1.Text = playlistitem.Name;
            plyaction_canvas.Visibility = Visibility.Visible;
            Canvas.SetLeft(plyaction_canvas, Width - 170);
            Show_Thumbnail(playlistitem.ContentList);
            BGetDataOk = true;
        }

        public ContentContainer(MainWindow mainwindow)
        {
            InitializeComponent();
            main_win = mainwindow;
            loadfailed_thumbnail_list = new ArrayList();
            loadfailed_thumbnailwithback_list = new ArrayList();

            // The strip places the columns by Width before any layout pass.
            Width = main_win.iColumnCount * TILE_WIDTH + 20;
            Height = main_win.iRowCount * TILE_HEIGHT + 35;
            tb_more.Text = CommonString.strMore;
            Canvas.SetLeft(tb_more, Width - 50);
        }

        /// <summary>
        /// The tab's loader fetches every main category's first page on its own thread; this polls
        /// until this category's list has come, shows it and counts the column done (or failed,
        /// when nothing came and the loader reports a web error) in the main window's counters.
        /// </summary>
        public void StartGetData()
        {
            Check_Data_OK = new DispatcherTimer();
            Check_Data_OK.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Check_Data_OK.Tick += new EventHandler(Check_Data_OK_Thread);
            Check_Data_OK.Start();
        }

        private void Check_Data_OK_Thread(object source, EventArgs e)
        {
            ArrayList showlist;
            CommonContentList contentlist;
            if (m_ContentType == ContentType.featured)
            {
                if (!m_MainCategoryItemData.b_FeatureFirstPageShowOk)
                    return;
                showlist = m_MainCategoryItemData.FeatureFirstPageShowList;
                contentlist = main_win.UserManager.GetFeatureContentList;
            }
            else if (m_ContentType == ContentType.all)
            {
                if (!m_MainCategoryItemData.b_AllFirstPageShowOk)
                    return;
                showlist = m_MainCategoryItemData.AllFirstPageShowList;
                contentlist = main_win.UserManager.GetAllContentList;
            }
            else
            {
                if (!m_MainCategoryItemData.b_PaidFirstPageShowOk)
                    return;
                showlist = m_MainCategoryItemData.PaidFirstPageShowList;
                contentlist = main_win.UserManager.GetPaidContentList;
            }
            Check_Data_OK.Stop();

            Show_Thumbnail(showlist);
            BGetDataOk = true;

            bool b_error = showlist.Count == 0 && contentlist.m_webexception != "";
            if (m_ContentType == ContentType.featured)
            {
                if (b_error) main_win.contentcontainer_error++;
                else main_win.contentcontainer_ok++;
            }
            else if (m_ContentType == ContentType.all)
            {
                if (b_error) main_win.contentcontainer_allerror++;
                else main_win.contentcontainer_allok++;
            }
            else
            {
                // Empty premium categories never take a slot in the strip.
                b_countok = showlist.Count != 0;
                if (b_error) main_win.contentcontainer_paiderror++;
                else main_win.contentcontainer_paidok++;
            }
        }

        /// <summary>
        /// Lays out at most one grid of the list, row by row. When the list reaches the last row,
        /// that row gets the reflection tiles (Isback).
        /// </summary>
        private void Show_Thumbnail(ArrayList contentlist)
        {
            thumbnail_canvas.Children.Clear();
            AllThumbnail = new ArrayList();
            int columns = main_win.iColumnCount;
            int all = Math.Min(contentlist.Count, columns * main_win.iRowCount);
            Isback = all > columns * main_win.iRowCount - columns;
            for (int i = 0; i < all; i++)
            {
                ContentData data = (ContentData)contentlist[i];
                UserControl tile;
                if (Isback && i >= columns * main_win.iRowCount - columns)
                {
                    ThumbnailWithBack thumbnailwithback = new ThumbnailWithBack(data, 2, false, main_win);
                    thumbnailwithback.ImageLoadFailedEvent += new ThumbnailWithBack.ImageLoadFailedDelegate(ThumbnailWithBack_ImageLoadFailed);
                    tile = thumbnailwithback;
                }
                else
                {
                    Thumbnail thumbnail = new Thumbnail(data, 2, false, main_win);
                    thumbnail.ImageLoadFailedEvent += new Thumbnail.ImageLoadFailedDelegate(Thumbnail_ImageLoadFailed);
                    tile = thumbnail;
                }
                Canvas.SetLeft(tile, (i % columns) * TILE_WIDTH);
                Canvas.SetTop(tile, (i / columns) * TILE_HEIGHT);
                thumbnail_canvas.Children.Add(tile);
                AllThumbnail.Add(tile);
            }
        }

        private void Thumbnail_ImageLoadFailed(Thumbnail thumbnail)
        {
            loadfailed_thumbnail_list.Add(thumbnail);
        }

        private void ThumbnailWithBack_ImageLoadFailed(ThumbnailWithBack thumbnailwithback)
        {
            loadfailed_thumbnailwithback_list.Add(thumbnailwithback);
        }

        /// <summary>
        /// Favourite and playlist columns report to the strip, a store column to the main window.
        /// </summary>
        private void tb_more_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            b_del = false;
            More_Click();
        }

        private void More_Click()
        {
            if (clickEvent != null)
            {
                clickEvent(this);
            }
        }

        /// <summary>
        /// The playlist column's action menu: delete the playlist, and delete contents when it has
        /// any, as content_list's menu.
        /// </summary>
        private void img_action_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (b_dropdown_click)
            {
                ply_dropdown.Visibility = Visibility.Collapsed;
                b_dropdown_click = false;
                return;
            }
            ply_dropdown.Children.Clear();
            DropDownItem dropdown_item = new DropDownItem(CommonString.strDeletePly, 109, 21);
            dropdown_item.clickEvent2 += new PlyDelegate(Ply_Click);
            ply_dropdown.Children.Add(dropdown_item);
            if (m_PlaylistItemData.ContentList.Count != 0)
            {
                DropDownItem dropdown_item2 = new DropDownItem(CommonString.strDelContent, 109, 21);
                dropdown_item2.clickEvent2 += new PlyDelegate(Ply_Click);
                ply_dropdown.Children.Add(dropdown_item2);
            }
            ply_dropdown.Visibility = Visibility.Visible;
            b_dropdown_click = true;
        }

        private void Ply_Click(String action)
        {
            ply_dropdown.Visibility = Visibility.Collapsed;
            b_dropdown_click = false;
            if (action == CommonString.strDelContent)
            {
                b_del = true;
                More_Click();
            }
            else if (action == CommonString.strDeletePly)
            {
                main_win.localplaylist.DeleteOnePlayList(m_PlaylistItemData.Id);
                if (clickEvent2 != null)
                {
                    clickEvent2();
                }
            }
        }
    }
}
