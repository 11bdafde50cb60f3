/*
 * Builds and refreshes the favorites or playlist content page. The constructor sizes the layout
 * from main_win.cur_resolution and fills a selector dropdown with one DropDownItem per favorite
 * list or playlist. It then turns the selected entry's ContentList into
 * Thumbnail/ThumbnailWithBack tiles (mode 1) or ListviewItem rows, which it hands to
 * add_fav_content or add_ply_content. FavPly_ComboItem_Click switches the selected entry,
 * Ply_Click runs the action-menu commands (delete mode, playlist deletion behind a confirmation
 * box, rename), and MyMessageBox_clickEvent carries out a confirmed deletion. The selected index
 * is kept in both m_subcate and main_win.m_subcategory_index, and main_win.contentpopup and
 * main_win.messagebox are shared with the main window and reused.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Management;


namespace fenvania.MainPage
{
    public partial class content_list : UserControl
    {
        /// <summary>
        /// Parameters as the code uses them: list holds FavlistItem_Dradefen entries when func is 1
        /// and PlaylistItem_Dradefen entries otherwise, index selects the entry shown first and
        /// must be a valid position in list whenever list is not empty, and mode 1 renders tiles
        /// while any other value renders list rows.
        /// </summary>
        public content_list(ArrayList list, MainWindow mainwindow, int index, int func, int mode)
        {
            InitializeComponent();

            btn_cancel.Content = CommonString.strCancel;
            btn_delete.Content = CommonString.strDel;
            btn_selall.Content = CommonString.strSelectAll;
            lb_showstatus.Content = CommonString.strNoContent;
            lb_page.Content = CommonString.strPage;
            
            main_win = mainwindow;

			// Number of 21-pixel dropdown rows that fit the screen. For example, a height of 768
			// gives (768 - 200) / 21 = 27.04, which is cast down to 27. Playlist selectors with
			// more entries than this are put in a scroll viewer.
			dropdown_item_cnt = (int)((main_win.cur_resolution.Height - 200) / 21);

            // The control takes the full screen width and the screen height minus 140, and the
            // status grid is centred vertically from the same resolution.
            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height - 140;
            status_grid.Width = main_win.cur_resolution.Width;
            
            Canvas.SetTop(status_grid, main_win.cur_resolution.Height / 2 - 140);

            main_wrappanel.Height = main_win.cur_resolution.Height - 180;
            Canvas.SetLeft(page_canvas, (main_win.cur_resolution.Width-188) / 2);
            
            // Grid capacity in tiles, from tiles 101 pixels wide and 130 pixels tall. At 1024x768,
            // hnum = (1024 - 109) / 101 = 9 and the wrap panel is 768 - 180 = 588 high, so vnum =
            // (588 - 30) / 130 = 4.
            int hnum = ( Convert.ToInt32(this.Width)-109) / 101;
            int vnum = (Convert.ToInt32(main_wrappanel.Height) - 30) / 130;
            
            // Y_NUM is the tile count per column. Every Y_NUM-th tile is built as a
            // ThumbnailWithBack, so the modulo tests below need Y_NUM to be above zero.
            Y_NUM = vnum;

           
            // Tiles per page, for example 9 * 4 = 36 at 1024x768.
            CON_NUM = hnum * vnum;

            // Rows per page in list mode, from 34-pixel rows. At height 768 this is (768 - 247) /
            // 34 = 15.
            LIST_NUM = ( Convert.ToInt32(main_win.cur_resolution.Height) - 247) / 34;
            // Main-window rename clicks are routed to this page's main_win_clickEvent.
            main_win.RenameclickEvent += new RenameclickDelegate(main_win_clickEvent);
            main_win.m_subcategory_index = index;

            // The content popup lives on the main window and is created only on first use. Later
            // pages reuse it, so the popup and its z-index of 15 above the canvas content are set
            // up once.
            if (main_win.contentpopup == null)
            {
                main_win.contentpopup = new content_popup(main_win);
                main_win.contentpopup.Margin = new Thickness(0, 0, 0, 0); 
                Panel.SetZIndex(main_win.contentpopup, 15);
    
                main_win.main_canvas.Children.Add(main_win.contentpopup);
            }

            m_subcate = index;
            m_mode = mode;
            m_func = func;

            // The 500 ms timer is wired to DisableButton here but is not started in this
            // constructor.
            myTimer = new DispatcherTimer();
            myTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            myTimer.Tick += new EventHandler(DisableButton);

            /// favorite
            if (m_func == 1)
            {
                // Favorite mode listens to the shared popup's favorite-refresh event, so changes
                // made from the popup reload this list through refresh_favorite.
                lb_showstatus.Content = CommonString.strAddMoreCon;
                main_win.contentpopup.FavRefresh_Contentlist_Event += new FavRefresh_Contentlist_Delegate(refresh_favorite);
                
                lb_tab.Text = CommonString.strFav;
                // ActualWidth is only valid after layout, so the canvas width is copied at Render
                // priority, once the tab text has been measured.
                lb_tab.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new System.Windows.Threading.DispatcherOperationCallback(delegate
                {
                    lb_tab_cnavas.Width = lb_tab.ActualWidth;
                    return null;
                }), null);

                m_favoritelist = list;

                // The main-category breadcrumb, price area and extra arrows do not apply to
                // favorites, so they are taken out of the title bar.
                title_stackpanel.Children.Remove(lb_maincategory);
                title_stackpanel.Children.Remove(img_arrow2);
                title_stackpanel.Children.Remove(sp_canvas);
                title_stackpanel.Children.Remove(img_arrow3);
                title_stackpanel.Children.Remove(img_arrow4);
                title_stackpanel.Children.Remove(contentprice_canvas);

                subcate_dropdown_list = new ArrayList();

                // One selector entry per favorite list, labelled through load_str_maincate. Each
                // entry carries its position i, which FavPly_ComboItem_Click later receives as the
                // index into the list.
                for (int i = 0; i < m_favoritelist.Count; i++)
                {
                    FavlistItem_Dradefen favitem = (FavlistItem_Dradefen)m_favoritelist[i];
                    
                    DropDownItem dropdown_item = new DropDownItem(i, load_str_maincate(favitem.Name), 120, 21);
                    dropdown_item.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);
                    dropdown_list_subcate.Children.Add(dropdown_item);
                    
                    subcate_dropdown_list.Add(dropdown_item);
                }

                if (m_favoritelist.Count != 0)
                {
                    // Only shown when at least one list exists, because m_subcate indexes straight
                    // into m_favoritelist. With no lists the selector and action icon are
                    // collapsed.
                    lb_subcate.Text = load_str_maincate(((FavlistItem_Dradefen)m_favoritelist[m_subcate]).Name);
                    subcate_canvas.Visibility = Visibility.Visible;
                    img_action.Visibility = Visibility.Visible;
                }
                else
                {
                    subcate_canvas.Visibility = Visibility.Collapsed;
                    img_action.Visibility = Visibility.Collapsed;
                }

                lb_showstatus.Visibility = Visibility.Collapsed;
                tb_refresh.Visibility = Visibility.Collapsed;

                del_canvas.Visibility = Visibility.Collapsed;

                // In favorite mode the action menu has a single command, delete content, which
                // Ply_Click recognises by its text.
                DropDownItem dropdown_item2 = new DropDownItem(CommonString.strDelContent, 109, 21);
                dropdown_item2.clickEvent2 += new PlyDelegate(Ply_Click);
                ply_dropdown.Children.Add(dropdown_item2);
                ply_dropdown.Width = 109;
                dropdown_list.Add(dropdown_item2);

                m_fav_thumbnail_list = new ArrayList();
                m_fav_list_list = new ArrayList();

				// With no favorite lists both item lists stay empty, so add_fav_content receives
				// nothing to show.
				if (m_favoritelist.Count != 0)
				{
	                for (int i = 0; i < ((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList.Count; i++)
	                {
	                    ContentData data = (ContentData)((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList[i];
	                    if (m_mode == 1)
	                    {
	                        Thumbnail tb = new Thumbnail(data, 2, false, main_win);
	                        m_fav_thumbnail_list.Add(tb);
	                    }
	                    else
	                    {
	                        ListviewItem li = new ListviewItem(data, main_win);
	                        // Read-only rows drop their checkbox and widen the name area by 40
	                        // pixels to fill the gap. b_delete false marks the row as not in
	                        // delete mode.
	                        li.main_panel.Children.Remove(li.checkbox_canvas);
	                        li.b_delete = false;
	                        li.name_canvas.Width = li.name_canvas.Width + 40;
                        	li.lb_name.Text = data.Name;
                        
                        	li.lb_miancate.Content = li.Get_str_maincate(data, true);
	                        m_fav_list_list.Add(li);
	                    }
	                }
				}

                // A second pass rebuilds the tiles so that every Y_NUM-th one, counted from 1, is
                // a ThumbnailWithBack. With Y_NUM = 4, the tiles at 0-based positions 3, 7 and 11
                // get the back variant and the rest stay plain.
                ArrayList fav = new ArrayList();
                for (int i = 0; i < m_fav_thumbnail_list.Count; i++)
                {
                    ContentData data = ((Thumbnail)m_fav_thumbnail_list[i]).m_Data;

                    if ((i + 1) % Y_NUM == 0)
                    {
                        ThumbnailWithBack tb = new ThumbnailWithBack(data, 2, false, main_win);
                        fav.Add(tb);
                    }
                    else
                    {
                        Thumbnail tb = new Thumbnail(data, 2, false, main_win);
                        fav.Add(tb);
                    }
                }

                // The first-pass tiles are only used to read m_Data. The list is cleared and
                // replaced by the rebuilt sequence before add_fav_content lays it out.
                m_fav_thumbnail_list.Clear();
                m_fav_thumbnail_list = fav;
                add_fav_content();
            }
            /// playlist
            else
            {
                // Playlist mode listens to the shared popup's playlist-refresh event, so edits
                // made from the popup reload this page through refresh_playlist.
                main_win.contentpopup.PlyRefresh_Contentlist_Event += new PlyRefresh_Contentlist_Delegate(refresh_playlist);
                
                lb_tab.Text = CommonString.strPly;
                lb_tab.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new System.Windows.Threading.DispatcherOperationCallback(delegate
                {
                    lb_tab_cnavas.Width = lb_tab.ActualWidth;
                    return null;
                }), null);

                m_playlist = list;

                title_stackpanel.Children.Remove(lb_maincategory);
                title_stackpanel.Children.Remove(img_arrow2);
                title_stackpanel.Children.Remove(sp_canvas);
                title_stackpanel.Children.Remove(img_arrow3);
                title_stackpanel.Children.Remove(img_arrow4);
                title_stackpanel.Children.Remove(contentprice_canvas);

                subcate_dropdown_list = new ArrayList();
                List<UIElement> sublist = new List<UIElement>();

                // Playlist names are shown as stored, without the load_str_maincate lookup used
                // for favorites. subcate_dropdown_list always holds every entry, whichever
                // container it ends up in.
                for (int i = 0; i < m_playlist.Count; i++)
                {
                    PlaylistItem_Dradefen playitem = (PlaylistItem_Dradefen)m_playlist[i];
                    
                    DropDownItem dropdown_item = new DropDownItem(i, playitem.Name, 120, 21);
                    dropdown_item.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);
                    
                    // Once the playlist count exceeds dropdown_item_cnt, every entry goes into
                    // sublist and none is added directly. Setlb_nameWidth is applied only to these
                    // scrolled entries.
                    if (m_playlist.Count > dropdown_item_cnt)
                    {
                    	dropdown_item.Setlb_nameWidth();
                        sublist.Add(dropdown_item);
                    }
                    else
                    {
                        dropdown_list_subcate.Children.Add(dropdown_item);
                    }
                    subcate_dropdown_list.Add(dropdown_item);
                }

                if (sublist.Count != 0)
                {
                    // The scroll viewer gets dropdown_item_cnt * 21 - 38 and dropdown_item_cnt *
                    // 21 as its sizes. With 27 rows that is 529 and 567, with 117 as the width
                    // argument.
                    m_scrollviewer = new myScroll(sublist, dropdown_item_cnt * 21 - 38, dropdown_item_cnt * 21, 117, false);
                    dropdown_list_subcate.Children.Add(m_scrollviewer);
                } 

				if (m_playlist.Count != 0)
				{
	                // As with favorites, m_subcate must index an existing playlist. An empty
	                // collection hides the selector and action icon.
	                lb_subcate.Text = ((PlaylistItem_Dradefen)m_playlist[m_subcate]).Name;
	                subcate_canvas.Visibility = Visibility.Visible;
	                img_action.Visibility = Visibility.Visible;
				}
				else
				{
	                subcate_canvas.Visibility = Visibility.Collapsed;
	                img_action.Visibility = Visibility.Collapsed;
				} 

                lb_showstatus.Visibility = Visibility.Collapsed;
                tb_refresh.Visibility = Visibility.Collapsed;

                del_canvas.Visibility = Visibility.Collapsed;

                m_ply_thumbnail_list = new ArrayList();
                m_ply_list_list = new ArrayList();

				if (m_playlist.Count != 0)
				{
	                for (int i = 0; i < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; i++)
	                {
	                    ContentData data = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[i];

	                    if (m_mode == 1)
	                    {
	                        // Unlike the favorite path, playlist tiles are chosen in one pass,
	                        // using the same every-Y_NUM-th rule for ThumbnailWithBack.
	                        if ((i + 1) % Y_NUM == 0)
	                        {
	                            ThumbnailWithBack tb = new ThumbnailWithBack(data, 2, false, main_win);
	                            m_ply_thumbnail_list.Add(tb);
	                        }
	                        else
	                        {
	                            Thumbnail tb = new Thumbnail(data, 2, false, main_win);
	                            m_ply_thumbnail_list.Add(tb);
	                        }
	                    }
	                    else
	                    {
	                        ListviewItem list_item = new ListviewItem(data, main_win);
	                        list_item.main_panel.Children.Remove(list_item.checkbox_canvas);
	                        list_item.b_delete = false;
	                        list_item.name_canvas.Width = list_item.name_canvas.Width + 40;
	                        list_item.lb_name.Text = data.Name;
	                        
	                        list_item.lb_miancate.Content = list_item.Get_str_maincate(data, true);
	                        m_ply_list_list.Add(list_item);
	                    }
	                }
				}

                // The playlist action menu is not filled in this branch. refresh_ply_action builds
                // it from the current playlist state.
                add_ply_content();
            }
        }
        
        /// <summary>
        /// Selector click handler. index is the position stored in the clicked DropDownItem and is
        /// used directly as the list index. The selection is written to both m_subcate and
        /// main_win.m_subcategory_index before the items are rebuilt in normal, non-delete mode.
        /// </summary>
        public void FavPly_ComboItem_Click(int index, string name)
        {
            // Switching entries always leaves delete mode, so the delete bar is hidden first.
            del_canvas.Visibility = Visibility.Collapsed;

            if (m_func == 1)
            {
                m_subcate = index;
                main_win.m_subcategory_index = index;
                lb_subcate.Text = name;
                // Favorites are re-read from the stored XML, so the rebuilt page reflects what is
                // saved rather than the list passed to the constructor.
                m_favoritelist = main_win.localfavorite.ReadFavoriteListXml();

                m_fav_thumbnail_list = new ArrayList();
                m_fav_list_list = new ArrayList();
                
                for (int i = 0; i < ((FavlistItem_Dradefen)m_favoritelist[index]).ContentList.Count; i++)
                {
                    ContentData data = (ContentData)((FavlistItem_Dradefen)m_favoritelist[index]).ContentList[i];

                    if (m_mode == 1)
                    {
                        Thumbnail tb = new Thumbnail(data, 2, false, main_win);
                        m_fav_thumbnail_list.Add(tb);
                    }
                    else
                    {
                        ListviewItem li = new ListviewItem(data, main_win);
                        li.main_panel.Children.Remove(li.checkbox_canvas);
                        li.b_delete = false;
                        li.name_canvas.Width = li.name_canvas.Width + 40;
                        li.lb_name.Text = data.Name;
                        
                        li.lb_miancate.Content = li.Get_str_maincate(data, true);
                        m_fav_list_list.Add(li);
                    }
                }

                // Same two-pass tile build as in the constructor: every Y_NUM-th tile becomes a
                // ThumbnailWithBack.
                ArrayList fav = new ArrayList();
                for (int i = 0; i < m_fav_thumbnail_list.Count; i++)
                {
                    ContentData data = ((Thumbnail)m_fav_thumbnail_list[i]).m_Data;

                    if ((i + 1) % Y_NUM == 0)
                    {
                        ThumbnailWithBack tb = new ThumbnailWithBack(data, 2, false, main_win);
                        fav.Add(tb);
                    }
                    else
                    {
                        Thumbnail tb = new Thumbnail(data, 2, false, main_win);
                        fav.Add(tb);
                    }
                }

                m_fav_thumbnail_list.Clear();
                m_fav_thumbnail_list = fav;

                add_fav_content();
            }
            else
            {
                m_subcate = index;
                main_win.m_subcategory_index = index;
                lb_subcate.Text = name;
                // Playlists come from the in-memory curList of main_win.localplaylist rather than
                // being re-read from storage.
                m_playlist = main_win.localplaylist.curList;

                m_ply_thumbnail_list = new ArrayList();
                m_ply_list_list = new ArrayList();

                for (int i = 0; i < ((PlaylistItem_Dradefen)m_playlist[index]).ContentList.Count; i++)
                {
                    ContentData data = (ContentData)((PlaylistItem_Dradefen)m_playlist[index]).ContentList[i];
                    if (m_mode == 1)
                    {
                        if ((i + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack tb = new ThumbnailWithBack(data, 2, false, main_win);
                            m_ply_thumbnail_list.Add(tb);
                        }
                        else
                        {
                            Thumbnail tb = new Thumbnail(data, 2, false, main_win);
                            m_ply_thumbnail_list.Add(tb);
                        }
                    }
                    else
                    {
                        ListviewItem list_item = new ListviewItem(data, main_win);
                        list_item.main_panel.Children.Remove(list_item.checkbox_canvas);
                        list_item.b_delete = false;
                        list_item.name_canvas.Width = list_item.name_canvas.Width + 40;
                        list_item.lb_name.Text = data.Name;
                        
                        list_item.lb_miancate.Content = list_item.Get_str_maincate(data, true);
                        m_ply_list_list.Add(list_item);
                    }
                }

                add_ply_content();
            }

            // Closing the selector and clearing b_subcate_dropdown_click keeps the dropdown's open
            // flag in step with its visibility.
            dropdown_list_subcate.Visibility = Visibility.Hidden;
            b_subcate_dropdown_click = false;
        }

        /// <summary>
        /// Handles the answer from the shared confirmation box, which Ply_Click opens for playlist
        /// deletion. Case 1 deletes the selected playlist and rebuilds the page, and case 2 does
        /// nothing.
        /// </summary>
        void MyMessageBox_clickEvent(int i)
        {
			try
			{
	            switch (i)
	            {
	                //delete
	                case 1:
	                    // If the deleted playlist is the one recorded as last selected on the main
	                    // window, that record is reset to an empty PlaylistInfo.
	                    if (((PlaylistItem_Dradefen)m_playlist[m_subcate]).Id == main_win.last_sel_ply.id)
	                    {
	                        main_win.last_sel_ply = new PlaylistInfo();
	                    }
	                    // The playlist is removed through localplaylist by its Id. The entry in
	                    // m_playlist is still read below to walk its contents.
	                    main_win.localplaylist.DeleteOnePlayList(((PlaylistItem_Dradefen)m_playlist[m_subcate]).Id);
	                    
	                    // For each content item of the deleted playlist, its SPContentID is
	                    // removed from every main_win.ply_id_list entry whose id equals the item's
	                    // PlayListId.
	                    for (int ii = 0; ii < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; ii++)
	                    {
	                        ContentData data = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[ii];
	                        for (int j = 0; j < main_win.ply_id_list.Count; j++)
	                        {
	                            if (((PlyId)main_win.ply_id_list[j]).id == data.PlayListId)
	                            {
	                                ((PlyId)main_win.ply_id_list[j]).list.Remove(data.SPContentID);
	                            }
	                        }
	                    }
	
	                    // Reloaded after the deletion, so the count and indexes below describe the
	                    // remaining playlists.
	                    m_playlist = main_win.localplaylist.curList;
	
	                    // No playlists left: the grid is emptied, the selector, action icon and
	                    // delete bar are hidden, paging is fixed at page 1 of 1 with its input
	                    // disabled, and the empty-status label is shown.
	                    if (m_playlist.Count == 0)
	                    {
	                        main_wrappanel.Children.Clear();
	                        // A full garbage collection is forced after the grid's children are
	                        // dropped.
	                        GC.Collect();
	                        subcate_canvas.Visibility = Visibility.Collapsed;
	                        img_action.Visibility = Visibility.Collapsed;
	                        del_canvas.Visibility = Visibility.Collapsed;
	
	                        // Dimming to 0.3 opacity marks the paging controls as inactive. The
	                        // else branch restores them to 1.
	                        lb_page.Opacity = 0.3;
	                        img_input.Opacity = 0.3;
	                        lb_pagenum.Opacity = 0.3;
	                        tb_curpage.Opacity = 0.3;
	
	                        tb_curpage.Text = "1";
	                        tb_curpage.IsHitTestVisible = false;
	                        lb_pagenum.Content = CommonString.strOf + " " + 1;
	                        lb_showstatus.Visibility = Visibility.Visible;
	                        img_left.Visibility = Visibility.Collapsed;
	                        img_right.Visibility = Visibility.Collapsed;
	                    }
	                    else
	                    {
	                    	lb_page.Opacity = 1;
	                        img_input.Opacity = 1;
	                        lb_pagenum.Opacity = 1;
	                        tb_curpage.Opacity = 1;
	
	                        subcate_canvas.Visibility = Visibility.Visible;
	                        img_action.Visibility = Visibility.Visible;
	                        del_canvas.Visibility = Visibility.Collapsed;
	                        tb_curpage.IsHitTestVisible = true;
	                        lb_showstatus.Visibility = Visibility.Collapsed;
	                        tb_refresh.Visibility = Visibility.Collapsed;
	                        // The selector is rebuilt from scratch with the same rules as the
	                        // constructor, so positions stored in the new DropDownItems match the
	                        // shortened list.
	                        dropdown_list_subcate.Children.Clear();
	
							subcate_dropdown_list = new ArrayList();
							
							List<UIElement> sublist = new List<UIElement>();
							
	                        for (int ii = 0; ii < m_playlist.Count; ii++)
	                        {
	                            PlaylistItem_Dradefen playitem = (PlaylistItem_Dradefen)m_playlist[ii];
	                            DropDownItem dropdown_item = new DropDownItem(ii, playitem.Name, 120, 21);
	                            dropdown_item.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);
	                            
	                            if (m_playlist.Count > dropdown_item_cnt)
		                        {
			                        dropdown_item.Setlb_nameWidth();
	                                sublist.Add(dropdown_item);
	                            }
	                            else
	                            {
	                                dropdown_list_subcate.Children.Add(dropdown_item);
	                            }
	                            subcate_dropdown_list.Add(dropdown_item);
	                        }
	                        if (sublist.Count != 0)
	                        {
	                            m_scrollviewer = new myScroll(sublist, dropdown_item_cnt * 21 - 38, dropdown_item_cnt * 21, 117, false);
	                            dropdown_list_subcate.Children.Add(m_scrollviewer);
	                        } 
	
	                        // After a deletion the first remaining playlist is selected, because
	                        // the old m_subcate may now be past the end of the list.
	                        m_subcate = 0;
	                        main_win.m_subcategory_index = m_subcate;
	                        lb_subcate.Text = ((PlaylistItem_Dradefen)m_playlist[m_subcate]).Name;
	                        
	                        del_canvas.Visibility = Visibility.Collapsed;
	
	                        m_ply_thumbnail_list = new ArrayList();
	                        m_ply_list_list = new ArrayList();
	
							if (m_playlist.Count != 0)
							{
		                        for (int ii = 0; ii < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; ii++)
		                        {
		                            ContentData data = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[ii];
		
		                            if (m_mode == 1)
		                            {
		                                if ((ii + 1) % Y_NUM == 0)
		                                {
		                                    ThumbnailWithBack tb = new ThumbnailWithBack(data, 2, false, main_win);
		                                    m_ply_thumbnail_list.Add(tb);
		                                }
		                                else
		                                {
		                                    Thumbnail tb = new Thumbnail(data, 2, false, main_win);
		                                    m_ply_thumbnail_list.Add(tb);
		                                }
		                            }
		                            else
		                            {
		                                ListviewItem list_item = new ListviewItem(data, main_win);
		                                list_item.main_panel.Children.Remove(list_item.checkbox_canvas);
		                                list_item.b_delete = false;
		                                list_item.name_canvas.Width = list_item.name_canvas.Width + 40;
		                                list_item.lb_name.Text = data.Name;
		                                
		                                list_item.lb_miancate.Content = list_item.Get_str_maincate(data, true);
		                                m_ply_list_list.Add(list_item);
		                            }
		                        }
							}
	                        

	                        // The page is redrawn with the first playlist's contents in normal,
	                        // non-delete mode.
	                        add_ply_content();
	                    }
	                    break;
	
	                // Second button (cancel): nothing changes.
	                case 2:
	
	                    break;
	            }
	            // Ply_Click subscribes this handler every time a deletion is requested, so it
	            // removes itself after each answer. This line sits inside the try and only runs
	            // when the switch completes.
	            main_win.messagebox.clickEvent -= MyMessageBox_clickEvent; 
			}
			catch(Exception ex)
			{
				// Any exception in the handler is written to the console and not rethrown.
				Console.WriteLine(ex.ToString());
			}
        }

        /// <summary>
        /// Action-menu handler. The command is chosen by comparing the clicked item's text with the
        /// localized CommonString values. Delete content enters delete mode and returns early,
        /// while delete playlist and rename fall through to a common tail that closes the menus and
        /// redraws the playlist in normal mode.
        /// </summary>
        public void Ply_Click(String action)
        {
            // Delete mode: every item is rebuilt with its delete flag on, and the select-all
            // button label is reset.
            if (action == CommonString.strDelContent)
            {
                btn_selall.Content = CommonString.strSelectAll;
                if (m_func == 1)
                {
                    m_favoritelist = main_win.localfavorite.ReadFavoriteListXml();
                    m_fav_thumbnail_list = new ArrayList();
                    m_fav_list_list = new ArrayList();

                    for (int i = 0; i < ((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList.Count; i++)
                    {
                        ContentData data = (ContentData)((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList[i];

                        if (m_mode == 1)
                        {
                            // The third Thumbnail argument is true here and false in normal mode,
                            // matching the b_delete setting on list rows.
                            Thumbnail tb = new Thumbnail(data, 2, true, main_win);
                            m_fav_thumbnail_list.Add(tb);
                        }
                        else
                        {
                            // Rows in delete mode keep their checkbox, so the 40-pixel name
                            // widening used in normal mode is left out.
                            ListviewItem li = new ListviewItem(data, main_win);
                            li.b_delete = true;
                            li.lb_name.Text = data.Name;
                            
                            li.lb_miancate.Content = li.Get_str_maincate(data, true);
                            m_fav_list_list.Add(li);
                        }
                    }

                    // Same every-Y_NUM-th ThumbnailWithBack rebuild as elsewhere, with the delete
                    // flag kept on.
                    ArrayList fav = new ArrayList();
                    for (int i = 0; i < m_fav_thumbnail_list.Count; i++)
                    {
                        ContentData data = ((Thumbnail)m_fav_thumbnail_list[i]).m_Data;

                        if ((i + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack tb = new ThumbnailWithBack(data, 2, true, main_win);
                            fav.Add(tb);
                        }
                        else
                        {
                            Thumbnail tb = new Thumbnail(data, 2, true, main_win);
                            fav.Add(tb);
                        }
                    }

                    m_fav_thumbnail_list.Clear();
                    m_fav_thumbnail_list = fav;

                    add_fav_content();
                }
                else
                {
                    m_playlist = main_win.localplaylist.curList;

                    m_ply_thumbnail_list = new ArrayList();
                    m_ply_list_list = new ArrayList();

                    // The playlist is taken from curList, and m_subcate must still index an
                    // existing playlist.
                    for (int i = 0; i < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; i++)
                    {
                        ContentData data = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[i];
                        if (m_mode == 1)
                        {

                            if ((i + 1) % Y_NUM == 0)
                            {
                                ThumbnailWithBack tb = new ThumbnailWithBack(data, 2, true, main_win);
                                m_ply_thumbnail_list.Add(tb);
                            }
                            else
                            {
                                Thumbnail tb = new Thumbnail(data, 2, true, main_win);
                                m_ply_thumbnail_list.Add(tb);
                            }
                        }
                        else
                        {
                            ListviewItem list_item = new ListviewItem(data, main_win);
                            list_item.b_delete = true;
                            list_item.lb_name.Text = data.Name;
                            
                            list_item.lb_miancate.Content = list_item.Get_str_maincate(data, true);
                            m_ply_list_list.Add(list_item);
                        }
                    }

                    add_ply_content();
                }

                // The early return keeps the common tail below from rebuilding the items in normal
                // mode and undoing delete mode.
                del_canvas.Visibility = Visibility.Visible;
                ply_dropdown.Visibility = Visibility.Hidden;
                b_dropdown_click = false;
                dropdown_list_subcate.Visibility = Visibility.Hidden;
                b_subcate_dropdown_click = false;
                return;
            }

            else if (action == CommonString.strDeletePly)
            {
                // The confirmation box is shared through main_win. It is created on first use, and
                // later its text is swapped with ChangeData and reused.
                if (main_win.messagebox == null)
                {
                    main_win.messagebox = new MyMessageBox(CommonString.strSureToDelt, CommonString.strOk, CommonString.strCancel, main_win);
                    main_win.messagebox.Show();
                }
                else
                {
                    main_win.messagebox.ChangeData(CommonString.strSureToDelt, CommonString.strOk, CommonString.strCancel);
                    
                    // When main_win.bOpenAni is set, the reused box's viewbox gets a popup
                    // animation. Its size arguments are 416 by 308 and the window size, each
                    // divided by the current DPI values.
                    DPI dpi = common.GetCurrentDPI();
                    if (main_win.bOpenAni == true)
    				{
				        Popup_Animation pa = new Popup_Animation(main_win.messagebox.viewbox, 416.0 / dpi.dpi_x, 308.0 / dpi.dpi_y, main_win.Width / dpi.dpi_x, main_win.Height / dpi.dpi_y, true);
				        pa.sb.Begin(main_win.messagebox.viewbox, true);
    				}
                    main_win.messagebox.Show();
                }

                // The answer is handled by MyMessageBox_clickEvent, which unsubscribes itself once
                // it has run.
                main_win.messagebox.clickEvent += new WarningclickDelegate(MyMessageBox_clickEvent);
            }
            else if (action == CommonString.strRenamePLY)
            {
                // Rename starts inline editing: the edit field takes the current name, replaces
                // the title label, and gets focus with all its text selected.
                lb_1.Text = lb_subcate.Text;
                img_input_name.Visibility = Visibility.Visible;
                lb1_canvas.Visibility = Visibility.Visible;
                lb_subcate.Visibility = Visibility.Collapsed;
                lb_1.Focus();
                lb_1.SelectAll();
                bIsfirst = true;
            }

            // Common tail for the delete-playlist and rename commands. In favorite mode the
            // constructor's menu offers only delete content, which returns before this point.
            del_canvas.Visibility = Visibility.Collapsed;
			ply_dropdown.Visibility = Visibility.Hidden;
            b_dropdown_click = false;
            dropdown_list_subcate.Visibility = Visibility.Hidden;
            b_subcate_dropdown_click = false;

            // The playlist is redrawn in normal mode from m_playlist[m_subcate]. When a deletion
            // is pending, this runs with the playlist that is still selected.
            m_ply_thumbnail_list = new ArrayList();
            m_ply_list_list = new ArrayList();

            for (int i = 0; i < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; i++)
            {
                ContentData data = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[i];

                if (m_mode == 1)
                {
                    if ((i + 1) % Y_NUM == 0)
                    {
                        ThumbnailWithBack tb = new ThumbnailWithBack(data, 2, false, main_win);
                        m_ply_thumbnail_list.Add(tb);
                    }
                    else
                    {
                        Thumbnail tb = new Thumbnail(data, 2, false, main_win);
                        m_ply_thumbnail_list.Add(tb);
                    }
                }
                else
                {
                    ListviewItem list_item = new ListviewItem(data, main_win);
                    list_item.main_panel.Children.Remove(list_item.checkbox_canvas);
                    list_item.b_delete = false;
                    list_item.name_canvas.Width = list_item.name_canvas.Width + 40;
                    list_item.lb_name.Text = data.Name;
                    
                    list_item.lb_miancate.Content = list_item.Get_str_maincate(data, true);
                    m_ply_list_list.Add(list_item);
                }
            }

            add_ply_content();

            // Ends with delete mode off and the select-all label reset, whatever state the page
            // was in before.
            btn_selall.Content = CommonString.strSelectAll;
            del_canvas.Visibility = Visibility.Collapsed;
            
        }
        
        /// <summary>
        /// Rebuilds the playlist action menu from the current curList. Rename and delete playlist
        /// are always offered, and delete content only when playlists exist and the selected one
        /// has content. The action icon is hidden when there are no playlists.
        /// </summary>
        void refresh_ply_action()
        {
            m_playlist = main_win.localplaylist.curList;

            // The old menu items are discarded and dropdown_list is recreated, so the menu and the
            // list stay in step.
            ply_dropdown.Children.Clear();
            dropdown_list = new ArrayList();

            ply_dropdown.Width = 109;

            DropDownItem dropdown_item = new DropDownItem(CommonString.strRenamePLY, 109, 21);
            dropdown_item.clickEvent2 += new PlyDelegate(Ply_Click);
            ply_dropdown.Children.Add(dropdown_item);
            dropdown_list.Add(dropdown_item);

            DropDownItem dropdown_item2 = new DropDownItem(CommonString.strDeletePly, 109, 21);
            dropdown_item2.clickEvent2 += new PlyDelegate(Ply_Click);
            ply_dropdown.Children.Add(dropdown_item2);
            dropdown_list.Add(dropdown_item2);

            if (m_playlist.Count != 0)
            {
                img_action.Visibility = Visibility.Visible;

                // m_subcate must index an existing playlist here. That is only checked indirectly,
                // through the non-empty test above.
                if (((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count != 0)
                {
                    DropDownItem dropdown_item3 = new DropDownItem(CommonString.strDelContent, 109, 21);
                    dropdown_item3.clickEvent2 += new PlyDelegate(Ply_Click);
                    ply_dropdown.Children.Add(dropdown_item3);
                    dropdown_list.Add(dropdown_item3);
                }
            }
            else
            {
                img_action.Visibility = Visibility.Collapsed;
            }
        }
    }
}
