/*
 * Builds scrolling list-view pages, either for the featured, all and premium content tabs from a
 * main category list, or for the favourite and playlist tabs from a given ArrayList. With a
 * category list, the page is built at once if the categories and their first-page items are ready;
 * otherwise two 500 ms DispatcherTimers poll, first for the categories and then for the items, and
 * the same build then runs from the tick handler. Each build wraps one Listview per category or
 * entry in a myScroll, adds it to the canvas for the tab on main_win, and shows an empty-state
 * label when there is nothing to list. The playlist page is rebuilt from main_win.localplaylist
 * whenever the content popup, a row, or the add-playlist dialog reports a change.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Windows.Threading;


namespace fenvania
{
    public class ListviewContainer
    {
        /// <summary>
        /// The window whose canvases, labels, lists and popup every method reads and writes; both
        /// constructors set it.
        /// </summary>
        private MainWindow main_win = null;
        /// <summary>
        /// Ticks every 500 ms until m_MainCategoryList.b_AllMaincategoryOk is true, then its own
        /// handler stops it.
        /// </summary>
        DispatcherTimer Timer_Check_Maincategory = null;
        /// <summary>
        /// Ticks every 500 ms until IsAllItemOk is true; it is made either by the first constructor
        /// or by Check_Maincategory_Thread, never by both.
        /// </summary>
        DispatcherTimer Timer_Check_AllItemOk = null;
        /// <summary>
        /// Only the first constructor sets this and m_CategoryItemDataList, so the category methods
        /// below depend on that constructor having run.
        /// </summary>
        CommonMainCategoryList m_MainCategoryList = null;
        /// <summary>
        /// Every element is cast to CommonMainCategoryItem wherever it is read.
        /// </summary>
        ArrayList m_CategoryItemDataList = null;
        ArrayList favorite_list = null;//for favorite page show
        ArrayList playlist_list = null;//for playlist page show
        /// <summary>
        /// The second constructor never sets this, so on favourite and playlist pages it stays
        /// featured, and VisibleAni places its animation on free_listview_canvas.
        /// </summary>
        ContentType m_ContentType = ContentType.featured;

        #region Loading ani
        /// <summary>
        /// Made on the first VisibleAni call and then reused, so the animation stays on the canvas
        /// it was first added to.
        /// </summary>
        private LoadingAni loadingWinCtrl = null;
        /// <summary>
        /// Does nothing if VisibleAni has never run.
        /// </summary>
        public void HiddenAni()
        {
            
            if (loadingWinCtrl != null)
            {
                loadingWinCtrl.StopAni();
                loadingWinCtrl.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// On the first call, creates the animation, adds it to the canvas for m_ContentType,
        /// starts it and positions it; later calls only show and restart it.
        /// </summary>
        public void VisibleAni()
        {
            if (loadingWinCtrl == null)
            {
                loadingWinCtrl = new LoadingAni(main_win);
                switch (m_ContentType)
                {
                    case ContentType.featured: 
                        main_win.free_listview_canvas.Children.Add(loadingWinCtrl);
                        break;
                    case ContentType.all:
                        main_win.all_listview_canvas.Children.Add(loadingWinCtrl);
                        break;
                    case ContentType.premium:
                        main_win.paid_listview_canvas.Children.Add(loadingWinCtrl);
                        break;
                }                
                loadingWinCtrl.StartAni();
                // Positioned after it is added to the canvas.
                loadingWinCtrl.SetPosition_ListView();
            }

            // HiddenAni stops the animation as well as hiding it, so showing it again also needs
            // StartAni.
            if (loadingWinCtrl.Visibility == Visibility.Hidden)
            {
                loadingWinCtrl.Visibility = Visibility.Visible;
                loadingWinCtrl.StartAni();
            }
        }
        #endregion

        /// <summary>
        /// Stays true unless the second constructor is given false; it decides whether that
        /// constructor sets up the popup, and it is passed to each favourite and playlist row.
        /// </summary>
        private bool b_InitPopup = true;

        /// <summary>
        /// Holds the rows taken from myScroll.m_list for refresh_fav_icon; until a category page is
        /// built it is empty, so a refresh before then does nothing.
        /// </summary>
        private ArrayList Listview_list = new ArrayList();

        /// <summary>
        /// Needs a category list whose MainCategoryList is already set, because it is read at once
        /// into m_CategoryItemDataList.
        /// </summary>
        public ListviewContainer(CommonMainCategoryList maincategorylist, MainWindow mainwindow,ContentType contenttype)
        {
            main_win = mainwindow;
            m_MainCategoryList = maincategorylist;
            m_CategoryItemDataList = m_MainCategoryList.MainCategoryList;
            m_ContentType = contenttype;

            // One content popup is shared on the main window; it is made only when none exists and
            // is given z-index 15.
            if (main_win.contentpopup == null)
            {
                main_win.contentpopup = new content_popup(main_win);
                main_win.contentpopup.Margin = new Thickness(0, 0, 0, 0);
                Panel.SetZIndex(main_win.contentpopup, 15);
                main_win.main_canvas.Children.Add(main_win.contentpopup);
            }

            //定义获取收藏状态的委托
            main_win.contentpopup.Refresh_Listview_Event += new Refresh_Listview_Delegate(refresh_fav_icon);

            // Three paths: build now, wait for items, or wait for categories first; the last two
            // finish in the timer handlers below.
            if (m_MainCategoryList.b_AllMaincategoryOk)
            {
                // Hides the main window's own animation and shows this page's animation on the tab
                // canvas while the rows are made.
                main_win.HiddenAni();
                VisibleAni();
                if (IsAllItemOk())
                {
                    List<UIElement> allListview = new List<UIElement>();

                    for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                    {
                        // Premium skips categories with no paid items, so the premium list can end
                        // up empty; featured and all keep empty categories, and IsAllItemError
                        // detects them later.
                        if (m_ContentType == ContentType.premium && ((CommonMainCategoryItem)m_CategoryItemDataList[i]).PaidFirstPageShowList.Count == 0)
                            continue;

                        Log.Debug(Log.GetLineNum(),"Generation Listview : " + ((CommonMainCategoryItem)m_CategoryItemDataList[i]).strMainCategoryId);
                        Listview l1 = new Listview((CommonMainCategoryItem)m_CategoryItemDataList[i], main_win, m_ContentType);
                        allListview.Add(l1);
                    }

                    // The page fits inside the window less its margins; at 1280x800 width is
                    // 1280-85-40 = 1155, height is 800-115-55 = 630, and the first size passed is
                    // 630-38 = 592.
                    int width = Convert.ToInt32(main_win.cur_resolution.Width) - 85 - 40;
                    int height = Convert.ToInt32(main_win.cur_resolution.Height) - 115 - 55;
                    myScroll sv1 = new myScroll(allListview, height - 38, height, width, false);

                    // The rows are read back from the scroll viewer's m_list, not from
                    // allListview, so refresh_fav_icon walks what myScroll holds.
                    Listview_list = sv1.m_list;
                    Create_ListView_Page(sv1, allListview);
                }
                else
                {
                    // Categories are ready but some first-page item lists are not, so polling
                    // moves on to the item flags.
                    Timer_Check_AllItemOk = new DispatcherTimer();
                    Timer_Check_AllItemOk.Interval = new TimeSpan(0, 0, 0, 0, 500);
                    Timer_Check_AllItemOk.Tick += new EventHandler(Check_AllItemOk_Thread);
                    Timer_Check_AllItemOk.Start();
                }
            }
            else
            {
                // Categories are not ready yet; once they are, Check_Maincategory_Thread runs the
                // same steps as the block above.
                Timer_Check_Maincategory = new DispatcherTimer();
                Timer_Check_Maincategory.Interval = new TimeSpan(0, 0, 0, 0, 500);
                Timer_Check_Maincategory.Tick += new EventHandler(Check_Maincategory_Thread);
                Timer_Check_Maincategory.Start();
            }
        }

        //回调
        public void refresh_fav_icon()
        {
            // For each row of each list view, hides the favourite icon and then shows it again if
            // the row's SPContentID is in main_win.fav_id_list; a duplicate id only sets Visible
            // twice.
            for (int i = 0; i < this.Listview_list.Count; i++)
            {
                for (int j = 0; j < ((Listview)Listview_list[i]).AllListItem.Count; j++)
                {
                    ListviewItem li_item = (ListviewItem)((Listview)(Listview_list[i])).AllListItem[j];

                    // Hiding first is what clears the icon on a row whose content was removed from
                    // the favourites.
                    li_item.imageFav.Visibility = Visibility.Hidden;

                    for (int m = 0; m < main_win.fav_id_list.Count; m++)
                    {
                        if ((string)main_win.fav_id_list[m] == li_item.m_Data.SPContentID)
                        {
                            li_item.imageFav.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A DispatcherTimer tick, so it runs on the UI thread; it repeats the constructor's build
        /// once the categories are ready.
        /// </summary>
        private void Check_Maincategory_Thread(object source, EventArgs e)
        {
            if (m_MainCategoryList.b_AllMaincategoryOk)
            {
                // Stopped before building so a later tick cannot add a second scroll viewer to the
                // canvas.
                Timer_Check_Maincategory.Stop();
                main_win.HiddenAni();
                VisibleAni();
                if (IsAllItemOk())
                {
                    List<UIElement> allListview = new List<UIElement>();

                    for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                    {
                        if (m_ContentType == ContentType.premium && ((CommonMainCategoryItem)m_CategoryItemDataList[i]).PaidFirstPageShowList.Count == 0)
                            continue;

                        Log.Debug(Log.GetLineNum(),"Generation Listview : " + ((CommonMainCategoryItem)m_CategoryItemDataList[i]).strMainCategoryId);
                        Listview l1 = new Listview((CommonMainCategoryItem)m_CategoryItemDataList[i], main_win, m_ContentType);
                        allListview.Add(l1);
                    }

                    int width = Convert.ToInt32(main_win.cur_resolution.Width) - 85 - 40;
                    int height = Convert.ToInt32(main_win.cur_resolution.Height) - 115 - 55;
                    myScroll sv1 = new myScroll(allListview, height - 38, height, width, false);
                    
                    Listview_list = sv1.m_list;

                    Create_ListView_Page(sv1, allListview);
                }
                else
                {
                    Timer_Check_AllItemOk = new DispatcherTimer();
                    Timer_Check_AllItemOk.Interval = new TimeSpan(0, 0, 0, 0, 500);
                    Timer_Check_AllItemOk.Tick += new EventHandler(Check_AllItemOk_Thread);
                    Timer_Check_AllItemOk.Start();
                }
            }
        }
        /// <summary>
        /// True when the list for this tab is empty in every category; with 3 categories and 3
        /// empty lists it returns true, with 2 empty it returns false. With no categories, 0 equals
        /// 0, so it returns true.
        /// </summary>
        private bool IsAllItemError()
        {
            int showList = 0;
            switch (m_ContentType)
            {
                case ContentType.featured:
                    for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                    {
                        if (((CommonMainCategoryItem)m_CategoryItemDataList[i]).FeatureFirstPageShowList.Count == 0)
                        {
                            showList++;
                        }
                    }
                    break;
                case ContentType.all:
                    for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                    {
                        if (((CommonMainCategoryItem)m_CategoryItemDataList[i]).AllFirstPageShowList.Count == 0)
                        {
                            showList++;
                        }
                    }
                    break;
                case ContentType.premium:
                    for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                    {
                        if (((CommonMainCategoryItem)m_CategoryItemDataList[i]).PaidFirstPageShowList.Count == 0)
                        {
                            showList++;
                        }
                    }
                    break;
            }
            if (showList == m_CategoryItemDataList.Count)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when every category has the ready flag for this tab set; with no categories it is
        /// true at once, so the page is built straight away with no rows.
        /// </summary>
        private bool IsAllItemOk()
        {
            int showList = 0;
            switch (m_ContentType)
            {
                case ContentType.featured:
                    for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                    {
                        if (((CommonMainCategoryItem)m_CategoryItemDataList[i]).b_FeatureFirstPageShowOk)
                        {
                            showList++;
                        }
                    }
                    break;
                case ContentType.all:
                    for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                    {
                        if (((CommonMainCategoryItem)m_CategoryItemDataList[i]).b_AllFirstPageShowOk)
                        {
                            showList++;
                        }
                    }
                    break;
                case ContentType.premium:
                    for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                    {
                        if (((CommonMainCategoryItem)m_CategoryItemDataList[i]).b_PaidFirstPageShowOk)
                        {
                            showList++;
                        }
                    }
                    break; 
            }
            if (showList == m_CategoryItemDataList.Count)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Hides the loading animation, sizes and shows the tab background, adds the scroll viewer,
        /// then shows or hides the empty-state grid.
        /// </summary>
        private void Create_ListView_Page(myScroll m_scrollviewer, List<UIElement> listviewlist)
        {
            this.HiddenAni();

            switch (m_ContentType)
            {
                case ContentType.featured:
                    // At 1280x800 the background is 1280-70-39 = 1171 wide and 800-70-68 = 662
                    // high.
                    main_win.img_freelistbg.Width = main_win.cur_resolution.Width - 70 - 39;
                    main_win.img_freelistbg.Height = main_win.cur_resolution.Height - 70 - 68;
                    main_win.img_freelistbg.Visibility = Visibility.Visible;
                    main_win.free_listview_canvas.Children.Add(m_scrollviewer);
                    // The count covers premium, where every category may have been skipped;
                    // IsAllItemError covers featured and all, where empty categories were kept as
                    // rows.
                    if (listviewlist.Count == 0 || IsAllItemError())
                    {
                        main_win.free_status_grid.Visibility = Visibility.Visible;
                        main_win.free_status_grid.Width = main_win.cur_resolution.Width;
                        // Puts the grid slightly above the middle; at a height of 800 its top is
                        // 400-103 = 297.
                        Canvas.SetTop(main_win.free_status_grid, main_win.cur_resolution.Height / 2 - 103);
                        main_win.lb_free_showstatus.Content = CommonString.strNoContent;
                        main_win.lb_free_showstatus.Visibility = Visibility.Visible;
                        main_win.tb_free_refresh.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        main_win.lb_free_showstatus.Visibility = Visibility.Hidden;
                        main_win.tb_free_refresh.Visibility = Visibility.Hidden;
                        main_win.free_status_grid.Visibility = Visibility.Hidden;
                    }
                    break;
                case ContentType.all:
                    main_win.img_alllistbg.Width = main_win.cur_resolution.Width - 70 - 39;
                    main_win.img_alllistbg.Height = main_win.cur_resolution.Height - 70 - 68;
                    main_win.img_alllistbg.Visibility = Visibility.Visible;
                    main_win.all_listview_canvas.Children.Add(m_scrollviewer);
                    if (listviewlist.Count == 0 || IsAllItemError())
                    {
                        main_win.all_status_grid.Visibility = Visibility.Visible;
                        main_win.all_status_grid.Width = main_win.cur_resolution.Width;
                        Canvas.SetTop(main_win.all_status_grid, main_win.cur_resolution.Height / 2 - 103);
                        main_win.lb_all_showstatus.Content = CommonString.strNoContent;
                        main_win.lb_all_showstatus.Visibility = Visibility.Visible;
                        main_win.tb_all_refresh.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        main_win.lb_all_showstatus.Visibility = Visibility.Hidden;
                        main_win.tb_all_refresh.Visibility = Visibility.Hidden;
                        main_win.all_status_grid.Visibility = Visibility.Hidden;
                    }
                    break;
                case ContentType.premium:
                    main_win.img_paidlistbg.Width = main_win.cur_resolution.Width - 70 - 39;
                    main_win.img_paidlistbg.Height = main_win.cur_resolution.Height - 70 - 68;
                    main_win.img_paidlistbg.Visibility = Visibility.Visible;
                    main_win.paid_listview_canvas.Children.Add(m_scrollviewer);
                    if (listviewlist.Count == 0 || IsAllItemError())
                    {
                        main_win.paid_status_grid.Visibility = Visibility.Visible;
                        main_win.paid_status_grid.Width = main_win.cur_resolution.Width;
                        Canvas.SetTop(main_win.paid_status_grid, main_win.cur_resolution.Height / 2 - 103);
                        main_win.lb_paid_showstatus.Content = CommonString.strNoContent;
                        main_win.lb_paid_showstatus.Visibility = Visibility.Visible;
                        main_win.tb_paid_refresh.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        main_win.lb_paid_showstatus.Visibility = Visibility.Hidden;
                        main_win.tb_paid_refresh.Visibility = Visibility.Hidden;
                        main_win.paid_status_grid.Visibility = Visibility.Hidden;
                    }
                    break;
            }
        }
        /// <summary>
        /// The timer stops only when IsAllItemOk returns true, so it keeps ticking until every
        /// ready flag for this tab is set.
        /// </summary>
        private void Check_AllItemOk_Thread(object source, EventArgs e)
        {
            if (IsAllItemOk())
            {
                // Stopped first so a later tick cannot build the page a second time.
                Timer_Check_AllItemOk.Stop();

                List<UIElement> allListview = new List<UIElement>();

                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
                    if (m_ContentType == ContentType.premium && ((CommonMainCategoryItem)m_CategoryItemDataList[i]).PaidFirstPageShowList.Count == 0)
                        continue;

                    Log.Debug(Log.GetLineNum(),"Generation Listview : " + ((CommonMainCategoryItem)m_CategoryItemDataList[i]).strMainCategoryId);
                    Listview l1 = new Listview((CommonMainCategoryItem)m_CategoryItemDataList[i], main_win, m_ContentType);
                    allListview.Add(l1);
                }

                int width = Convert.ToInt32(main_win.cur_resolution.Width) - 85 - 40;
                int height = Convert.ToInt32(main_win.cur_resolution.Height) - 115 - 55;
                myScroll sv1 = new myScroll(allListview, height - 38, height, width, false);
                
                Listview_list = sv1.m_list;

                Create_ListView_Page(sv1, allListview);
            }
        }

        /// <summary>
        /// Any mode other than 1 or 2 builds no page: it stores the window and the popup flag and,
        /// with the flag, makes the content popup.
        /// This constructor never shows the loading animation and never subscribes to favourite
        /// refreshes.
        /// </summary>
        public ListviewContainer(ArrayList contentlist, MainWindow mainwindow, int mode, bool binitpopup)
        {
            main_win = mainwindow;
            b_InitPopup = binitpopup;
            // The first build of the page makes the popup its rows open; a playlist page is then
            // rebuilt when the popup changes a playlist.
            if (b_InitPopup)
            {
                main_win.InitContentPopup();
                if (mode == 2)
                {
                    main_win.contentpopup.PlyRefresh_Listview_Event += new PlyRefresh_Listview_Delegate(Refresh_listview);
                }
            }
            // Favourite page: one row per entry, and no row handlers or scroll-viewer handlers are
            // attached.
            if (mode == 1) //favorite
            {
                favorite_list = contentlist;

                List<UIElement> l1 = new List<UIElement>();
                for (int i = 0; i < favorite_list.Count; i++)
                {
                    // Each favourite entry must be a FavlistItem_Dradefen. Any other type throws an
                    // InvalidCastException here.
                    Listview l2 = new Listview((FavlistItem_Dradefen)favorite_list[i], main_win, b_InitPopup);
                    l1.Add(l2);
                }
                int width = Convert.ToInt32(main_win.cur_resolution.Width) - 85 - 40;
                int height = Convert.ToInt32(main_win.cur_resolution.Height) - 115 - 55;
                // The favourite page passes false as the last argument and the playlist page
                // passes true; only the playlist scroll viewer gets a click handler.
                myScroll myscrollviewer = new myScroll(l1, height - 38, height, width, false);

                main_win.img_favlistbg.Width = main_win.cur_resolution.Width - 70 - 39;
                main_win.img_favlistbg.Height = main_win.cur_resolution.Height - 70 - 68;
                main_win.img_favlistbg.Visibility = Visibility.Visible;
                main_win.fav_listview_canvas.Children.Add(myscrollviewer);
                // The empty label is sized and placed from the window's own Width and Height, not
                // from cur_resolution as on the category tabs.
                if (l1.Count == 0)
                {
                    main_win.lb_fav_showstatus.Width = main_win.Width;
                    Canvas.SetTop(main_win.lb_fav_showstatus, main_win.Height / 2 - 103);
                    main_win.lb_fav_showstatus.Content = CommonString.strAddMoreCon;
                    main_win.lb_fav_showstatus.Visibility = Visibility.Visible;
                }
                else
                {
                    main_win.lb_fav_showstatus.Visibility = Visibility.Hidden;
                }
            }
            else if (mode == 2) //playlist
            {
                // Playlist page: kept for this first build only, because Refresh_listview reloads
                // it from main_win.localplaylist.
                playlist_list = contentlist;

                List<UIElement> l1 = new List<UIElement>();

                for (int i = 0; i < playlist_list.Count; i++)
                {
                    Listview l2 = new Listview((PlaylistItem_Dradefen)playlist_list[i], main_win, b_InitPopup);
                    // A click reported by any playlist row rebuilds the whole playlist page.
                    l2.clickEvent+=new Refresh3Delegate(Refresh_listview);
                    l1.Add(l2);
                }
                int width = Convert.ToInt32(main_win.cur_resolution.Width) - 85 - 40;
                int height = Convert.ToInt32(main_win.cur_resolution.Height) - 115 - 55;
                myScroll myscrollviewer = new myScroll(l1, height - 38, height, width, true);
                // A click reported by the scroll viewer opens the new-playlist dialog.
                myscrollviewer.clickEvent += new AddNewPlyDelegate2(m_scrollviewer_clickEvent);

                main_win.img_plylistbg.Width = main_win.cur_resolution.Width - 70 - 39;
                main_win.img_plylistbg.Height = main_win.cur_resolution.Height - 70 - 68;
                main_win.img_plylistbg.Visibility = Visibility.Visible;
                main_win.ply_listview_canvas.Children.Add(myscrollviewer);

                if (l1.Count == 0)
                {
                    main_win.lb_ply_showstatus.Width = main_win.Width;
                    Canvas.SetTop(main_win.lb_ply_showstatus, main_win.Height / 2 - 103);
                    main_win.lb_ply_showstatus.Content = CommonString.strCreatePlyL;
                    main_win.lb_ply_showstatus.Visibility = Visibility.Visible;
                }
                else
                {
                    main_win.lb_ply_showstatus.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Rebuilds the playlist page from main_win.localplaylist.curList; it is called by the
        /// popup's playlist event, by row clicks and after a playlist is added.
        /// </summary>
        private void Refresh_listview()
        {
            // Because m_ContentType is left at featured here, the first call places the animation
            // on free_listview_canvas, so clearing the playlist canvas below does not remove it.
            VisibleAni();

            //get playlist again and init it
            playlist_list = main_win.localplaylist.curList;
            
            //clean "LISTVIEW" page
            main_win.ply_listview_canvas.Children.Clear();

            // New rows are attached to this same method, so a rebuilt page can trigger a further
            // rebuild.
            List<UIElement> l1 = new List<UIElement>();
            for (int i = 0; i < playlist_list.Count; i++)
            {
                Listview l2 = new Listview((PlaylistItem_Dradefen)playlist_list[i], main_win, b_InitPopup);
                l2.clickEvent += new Refresh3Delegate(Refresh_listview);
                l1.Add(l2);
            }
            int width = Convert.ToInt32(main_win.cur_resolution.Width) - 85 - 40;
            int height = Convert.ToInt32(main_win.cur_resolution.Height) - 115 - 55;
            myScroll myscrollviewer = new myScroll(l1, height - 38, height, width, true);
            myscrollviewer.clickEvent += new AddNewPlyDelegate2(m_scrollviewer_clickEvent);
            
            main_win.img_plylistbg.Width = main_win.cur_resolution.Width - 70 - 39;
            main_win.img_plylistbg.Height = main_win.cur_resolution.Height - 70 - 68;
            main_win.img_plylistbg.Visibility = Visibility.Visible;
            main_win.ply_listview_canvas.Children.Add(myscrollviewer);

            // Also shows the outer playlist canvas, which the constructor does not touch.
            main_win.ply_list_canvas.Visibility = Visibility.Visible;
            // Hidden only after the new scroll viewer is in place.
            this.HiddenAni();

            if (l1.Count == 0)
            {
                main_win.lb_ply_showstatus.Width = main_win.Width;
                Canvas.SetTop(main_win.lb_ply_showstatus, main_win.Height / 2 - 103);
                main_win.lb_ply_showstatus.Content = CommonString.strCreatePlyL;
                main_win.lb_ply_showstatus.Visibility = Visibility.Visible;
            }
            else
            {
                main_win.lb_ply_showstatus.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Each click makes a new AddNewPlaylist dialog, puts it on addnewply_canvas above the page
        /// at z-index 10, and sends its result to AddNewPly_Click.
        /// </summary>
        private void m_scrollviewer_clickEvent()
        {
            AddNewPlaylist newply1 = new AddNewPlaylist(main_win);

            main_win.addnewply_canvas.Children.Add(newply1);
            main_win.addnewply_canvas.Visibility = Visibility.Visible;
            Panel.SetZIndex(main_win.addnewply_canvas, 10);

            newply1.clickEvent += new AddNewPlyDelegate(AddNewPly_Click);
        }

        //Add New Playlist
        public void AddNewPly_Click(AddNewPlaylist addnewply, int i)
        {
            // The dialog reports 2 for cancel and 1 for OK; any other value does nothing and
            // leaves the dialog open.
            if (i == 2)//cancel
            {
                main_win.addnewply_canvas.Children.Clear();
                main_win.addnewply_canvas.Visibility = Visibility.Hidden;
                // The z-index goes back to 1 so the hidden canvas no longer sits above the page.
                Panel.SetZIndex(main_win.addnewply_canvas, 1);
            }
            if (i == 1)//ok
            {
                string name = addnewply.tb_newname.Text;
                // Every space is removed, not only leading and trailing ones; the result is used
                // only to test for emptiness, so "My List" is saved as typed.
                name = name.Replace(" ", "");//trim space
                // A name of only spaces, such as "   ", becomes "" here, and the text box is set
                // to "New Playlist" so that this name is saved.
                if (name == "")//if name is null, then call name "New Playlist"
                {
                    addnewply.tb_newname.Text = "New Playlist";
                }
                // Each new playlist is given a fresh Guid string as its id.
                main_win.localplaylist.AddOnePlayList(addnewply.tb_newname.Text, Guid.NewGuid().ToString());
                //refresh listview
                main_win.addnewply_canvas.Children.Clear();
                // The dialog is cleared and hidden before the page is rebuilt, so the rebuilt page
                // is not covered by it.
                main_win.addnewply_canvas.Visibility = Visibility.Hidden;
                Panel.SetZIndex(main_win.addnewply_canvas, 1);
                
                Refresh_listview();
            }
        }

    }
}
