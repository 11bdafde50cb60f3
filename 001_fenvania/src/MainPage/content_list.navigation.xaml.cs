/*
 * Handles the page box, page changes, back navigation out of search, tab-label clicks and data
 * refreshes for a control that lays pages side by side in main_wrappanel and slides it sideways
 * one window width per page. Pages that are not loaded yet start a new load. Init_Data resets the
 * shared state (page_num_list, AllThumbnail, the subcategory item's ContentList, counts and GUID).
 * After that, a loader thread runs Start_Get_Content_Thread while a 500 ms DispatcherTimer polls
 * for the result. RefreshData waits on b_checkcontentok_finish before re-fetching. The re-fetched
 * data then updates the existing thumbnails in place through RefreshAllThumbnailList instead of
 * rebuilding the grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System;
using System.Collections;
using System.Web;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text.RegularExpressions;

namespace fenvania.MainPage
{
    /// <summary>
    /// Interaction logic for content_list.xaml
    /// </summary>

 
    public partial class content_list : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Runs only on Return. It reads the typed page number, checks it against 1..pageNum and
        /// slides main_wrappanel to that page. Invalid, out-of-range or unparsable text is replaced
        /// by the current page number. In every case the status label and refresh button are hidden
        /// afterwards.
        /// </summary>
        private void tb_curpage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    // Takes the first branch only when the store, premium or paid tab is shown and
                    // no search canvas is open. Only that branch knows about page_num_list and
                    // partial loading. Every other view moves straight to the page, in the else
                    // branch below.
                    if ((main_win.img_store.Visibility == System.Windows.Visibility.Visible || main_win.img_premium.Visibility == System.Windows.Visibility.Visible || main_win.img_paid.Visibility == System.Windows.Visibility.Visible) && main_win.search_canvas.Visibility == System.Windows.Visibility.Hidden && main_win.search_list_canvas.Visibility == System.Windows.Visibility.Hidden)
                    {                        
                        // Both conversions throw on empty or non-numeric text, so such input ends
                        // in the catch block, which restores the old number.
                        if (Convert.ToInt32(tb_curpage.Text) <= pageNum && Convert.ToInt32(tb_curpage.Text) > 0)
                        {
                            // Stop the poll timer and the running loader before moving to a page
                            // that is not loaded yet, so a fetch for the old page cannot keep filling
                            // the grid after the jump. sb_Completed_PageChanged starts them again.
                            if (page_num_list.IndexOf(Convert.ToInt32(tb_curpage.Text)) == -1)
                            {
                                if (Check_Content_OK != null)
                                {
                                    Check_Content_OK.Stop();
                                }
                                if (Get_Content_Thread != null)
                                {
                                    Get_Content_Thread.Abort();
                                }
                            }
                            // temp keeps the page the user leaves. It is needed to measure the
                            // slide distance below.
                            int temp = current_page;
                            current_page = Convert.ToInt32(tb_curpage.Text);
                            add_page = current_page;
                            img_left.Visibility = Visibility.Visible;
                            img_right.Visibility = Visibility.Visible;
                            // Arrows are hidden at the ends, so page 1 has no left arrow and page
                            // pageNum has no right arrow. With one page, both are hidden.
                            if (current_page == 1)
                            {
                                img_left.Visibility = Visibility.Hidden;
                            }
                            if (current_page == pageNum)
                            {
                                img_right.Visibility = Visibility.Hidden;
                            }


                            DoubleAnimation doubleanimation = new DoubleAnimation();
                            doubleanimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                            doubleanimation.From = Canvas.GetLeft(main_wrappanel);
                            // When the target page is already loaded, the panel moves by the page
                            // difference. For example, with width 1024, moving from page 2 to page
                            // 4 moves the left edge by -2048.
                            if (page_num_list.IndexOf(current_page) != -1)
                            {
                                doubleanimation.To = Canvas.GetLeft(main_wrappanel) - (current_page - temp) * (main_win.cur_resolution.Width);
                            }
                            else
                            {
                                // For an unloaded target, the panel moves to the slot just past
                                // the loaded pages, counted from temp's index. Forward from temp=2
                                // in page_num_list [1,2,3] (index 1, count 3) moves 2 widths left.
                                // Backward moves IndexOf(temp)+1 widths right, which is 2 widths
                                // for that same case.
                                if ((current_page - temp) > 0)
                                {
                                    doubleanimation.To = Canvas.GetLeft(main_wrappanel) - (page_num_list.Count - page_num_list.IndexOf(temp)) * main_win.cur_resolution.Width;
                                }
                                else
                                {
                                    doubleanimation.To = Canvas.GetLeft(main_wrappanel) + (page_num_list.IndexOf(temp) + 1) * main_win.cur_resolution.Width;
                                }
                            }
                            
                            // HoldEnd keeps the panel at the target offset after the 0.5 s
                            // animation ends instead of snapping back.
                            doubleanimation.FillBehavior = FillBehavior.HoldEnd;
                            Storyboard sb = new Storyboard();
                            // The completion handler starts the load for an unloaded page. That
                            // load waits until the slide has finished.
                            sb.Completed += new EventHandler(sb_Completed_PageChanged);
                            sb.Children.Add(doubleanimation);
                            Storyboard.SetTargetProperty(doubleanimation, new PropertyPath(Window.LeftProperty));
                            sb.Begin(main_wrappanel, true);
                            // While the new page loads, the pager controls and arrows are dimmed
                            // to 0.3 and made unclickable, so no second jump can start. The arrows
                            // keep only the visibility that matches the target's position.
                            if (page_num_list.IndexOf(current_page) == -1)
                            {
                                lb_page.Opacity = 0.3;
                                img_input.Opacity = 0.3;
                                lb_pagenum.Opacity = 0.3;
                                tb_curpage.Opacity = 0.3;
                                tb_curpage.Text = Convert.ToString(current_page);
                                tb_curpage.IsHitTestVisible = false;
                                lb_pagenum.Content = CommonString.strOf + " " + Convert.ToString(pageNum);
                                img_left.Visibility = Visibility.Hidden;
                                img_right.Visibility = Visibility.Hidden;

                                if (current_page > 1)
                                {
                                    img_left.Visibility = Visibility.Visible;
                                }
                                if (pageNum > 1 && current_page != pageNum)
                                {
                                    img_right.Visibility = Visibility.Visible;
                                }
                                img_left.Opacity = 0.3;
                                img_right.Opacity = 0.3;
                                img_left.IsHitTestVisible = false;
                                img_right.IsHitTestVisible = false;
                            }
                        }
                        else
                        {
                            tb_curpage.Text = Convert.ToString(current_page);
                        }
                    }
                    else
                    {
                        // Outside the paged store views, every page is taken as laid out from
                        // offset 0. The target is -(current_page - 1) * width, so page 3 at width
                        // 1024 gives -2048. No completion handler is attached, so nothing is
                        // fetched.
                        if (Convert.ToInt32(tb_curpage.Text) <= pageNum && Convert.ToInt32(tb_curpage.Text) > 0)
                        {
                            current_page = Convert.ToInt32(tb_curpage.Text);
                            add_page = current_page;
                            img_left.Visibility = Visibility.Visible;
                            img_right.Visibility = Visibility.Visible;
                            if (current_page == 1)
                            {
                                img_left.Visibility = Visibility.Hidden;
                            }
                            if (current_page == pageNum)
                            {
                                img_right.Visibility = Visibility.Hidden;
                            }

                            DoubleAnimation doubleanimation = new DoubleAnimation();
                            doubleanimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                            doubleanimation.From = Canvas.GetLeft(main_wrappanel);
                            doubleanimation.To = (current_page - 1) * -1 * (main_win.cur_resolution.Width);
                            doubleanimation.FillBehavior = FillBehavior.HoldEnd;
                            Storyboard sb = new Storyboard();
                            sb.Children.Add(doubleanimation);
                            Storyboard.SetTargetProperty(doubleanimation, new PropertyPath(Window.LeftProperty));
                            sb.Begin(main_wrappanel, true);
                        }
                        else
                        {
                            tb_curpage.Text = Convert.ToString(current_page);
                        }
                    }
                }
                catch
                {
                    // Any exception from parsing (empty, non-numeric or too large for Int32)
                    // restores the box to the current page.
                    tb_curpage.Text = Convert.ToString(current_page);
                }
                // Both paths hide the status label and the refresh button once Return has been
                // handled.
                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Runs after the slide of a Return-key jump. It acts only when the target page is not yet
        /// in page_num_list. It then restarts the loading animation, clears the old data with
        /// Init_Data, and starts the loader thread with true. A new 500 ms timer then polls
        /// Check_Content_OK_Thread for the result. Init_Data must run before the thread starts,
        /// because it resets the lists and the GUID that the fetch fills in.
        /// </summary>
        private void sb_Completed_PageChanged(object sender, EventArgs e)
        {
            if (page_num_list.IndexOf(current_page) == -1)
            {
                HiddenAni();
                if (Check_Content_OK != null)
                {
                    Check_Content_OK.Stop();
                }
                VisibleAni();
                Init_Data();
                ParameterizedThreadStart refreshstart = new ParameterizedThreadStart(Start_Get_Content_Thread);
                Get_Content_Thread = new System.Threading.Thread(refreshstart);
                Get_Content_Thread.Start(true);
                Check_Content_OK = new DispatcherTimer();
                Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
                Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
                Check_Content_OK.Start();
            }
        }

        /// <summary>
        /// Filters typing in the page box. It removes the character just before the caret when the
        /// text fails `pattern` or gives a number outside 1..pageNum. Reassigning Text raises this
        /// handler again for the corrected text.
        /// </summary>
        private void tb_curpage_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A caret at position 0 means nothing was typed before it, and editpos - 1 would be
            // -1. So the check is skipped.
            if (tb_curpage.SelectionStart != 0)
            {
                int editpos = tb_curpage.SelectionStart;
                Match m = Regex.Match(tb_curpage.Text, pattern);
                if (!m.Success)
                {
                    // Removes every occurrence of the character before the caret, not only the one
                    // typed. For example, "12a" with the caret at 3 becomes "12". The caret then
                    // goes to the end.
                    int len = tb_curpage.Text.Length;
                    string tmp = tb_curpage.Text.Substring(editpos - 1, 1);
                    string tmp1 = tb_curpage.Text.Replace(tmp, "");
                    tb_curpage.Text = tmp1;
                    tb_curpage.SelectionStart = tb_curpage.Text.Length;
                }
                else
                {
                    if (tb_curpage.Text != "")
                    {
                        // A well-formed but out-of-range number loses only the character at
                        // editpos - 1. For example, with pageNum 12, typing 5 after "1" gives "15"
                        // with the caret at 2. Index 1 is dropped, so the text becomes "1".
                        if (Convert.ToInt32(tb_curpage.Text) > pageNum || Convert.ToInt32(tb_curpage.Text) < 1)
                        {
                            int len = tb_curpage.Text.Length;
                            string tmp = "";
                            for (int i = 0; i < tb_curpage.Text.Length; i++)
                            {
                                if (i != editpos - 1)
                                {
                                    tmp = tmp + tb_curpage.Text.Substring(i, 1);
                                }
                            }
                            tb_curpage.Text = tmp;
                            tb_curpage.SelectionStart = tb_curpage.Text.Length;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// back_fenvania_clickEvent is only called when something is attached to it.
        /// </summary>
        private void tb_fenvania_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (back_fenvania_clickEvent != null)
            {
                back_fenvania_clickEvent();
            }
                
        }

        /// <summary>
        /// Leaves search and goes back to the tab's own view. Hidden_Search runs before
        /// Visible_Search. For each visible tab, it switches the shared content list control to the
        /// layout that matches the search canvas that was open. It then re-parents the control into
        /// that tab's canvas, stores that canvas as last_search_canvas and shows it. Finally it
        /// refreshes the favourite and download icons.
        /// </summary>
        private void tb_back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            main_win.uifunc.Hidden_Search();
            main_win.uifunc.Visible_Search();
            // search_canvas and search_list_canvas are checked in that order. Only the first
            // visible one is handled, and when neither is visible only the icon refresh at the end
            // runs.
            if (main_win.search_canvas.Visibility == Visibility.Visible)
            {
                if (main_win.img_store.Visibility == System.Windows.Visibility.Visible && !main_win.contentlist_free.b_isimg)
                {
                    main_win.contentlist_free.DataChange(main_win.maincategoryitem_free, main_win.m_sp_index, main_win.m_subcategory_index, main_win.m_contentprice_index, false);
                    // A WPF element can have only one parent. Clearing the other canvas detaches
                    // the control before it is added here. Clear removes every child of that
                    // canvas, not just this control.
                    main_win.free_more_list_canvas.Children.Clear();
                    GC.Collect();
                    main_win.free_more_canvas.Children.Add(main_win.contentlist_free);
                    main_win.last_search_canvas = main_win.free_more_canvas;
                }
                if (main_win.img_paid.Visibility == System.Windows.Visibility.Visible && !main_win.contentlist_paid.b_isimg)
                {
                    main_win.contentlist_paid.DataChange(main_win.maincategoryitem_paid, main_win.m_sp_index, main_win.m_subcategory_index, main_win.m_contentprice_index, false);
                    main_win.paid_more_list_canvas.Children.Clear();
                    GC.Collect();
                    main_win.paid_more_canvas.Children.Add(main_win.contentlist_paid);
                    main_win.last_search_canvas = main_win.paid_more_canvas;
                }
                if (main_win.img_premium.Visibility == System.Windows.Visibility.Visible && !main_win.contentlist_all.b_isimg)
                {
                    main_win.contentlist_all.DataChange(main_win.maincategoryitem_all, main_win.m_sp_index, main_win.m_subcategory_index, main_win.m_contentprice_index, false);
                    main_win.all_more_list_canvas.Children.Clear();
                    GC.Collect();
                    main_win.all_more_canvas.Children.Add(main_win.contentlist_all);
                    main_win.last_search_canvas = main_win.all_more_canvas;
                }     
                // History is re-read from its XML store before the list is rebuilt, so entries
                // changed during search are shown.
                if (main_win.img_history.Visibility == System.Windows.Visibility.Visible)
                {
                    main_win.history_list = main_win.localhistory.ReadHistoryListXml();
                    if (!main_win.contentlist_his.b_isimg)
                    {
                        main_win.contentlist_his.Datachange_His(main_win.history_list, false, "");
                        main_win.history_list_canvas.Children.Clear();
                        GC.Collect();
                        main_win.history_content_canvas.Children.Add(main_win.contentlist_his);
                        main_win.last_search_canvas = main_win.history_content_canvas;
                    }                    
                }
                if (main_win.img_fav.Visibility == System.Windows.Visibility.Visible)
                {
                    main_win.favorite_list = main_win.localfavorite.ReadFavoriteListXml();
                    // For favourites and playlists, only the "more" view re-parents the shared
                    // control. The first-page view just records which canvas to show.
                    if (main_win.b_Ismore)
                    {
                        if (!main_win.contentlist_fav.b_isimg)
                        {
                            main_win.contentlist_fav.Datachange_Fav(main_win.favorite_list, main_win.m_subcategory_index, 1);
                            main_win.fav_more_list_canvas.Children.Clear();
                            GC.Collect();
                            main_win.fav_more_canvas.Children.Add(main_win.contentlist_fav);
                            main_win.last_search_canvas = main_win.fav_more_canvas;
                        }
                    }
                    else
                    {
                        if (main_win.b_islist)
                        {
                            main_win.last_search_canvas = main_win.fav_content_canvas;
                        }                        
                    }
                }
                if (main_win.img_ply.Visibility == System.Windows.Visibility.Visible)
                {
                    main_win.playlist_list = main_win.localplaylist.curList;
                    if (main_win.b_Ismore)
                    {
                        if (!main_win.contentlist_ply.b_isimg)
                        {                        
                            main_win.contentlist_ply.Datachange_Ply(main_win.playlist_list, main_win.m_subcategory_index, 1);
                            main_win.ply_more_list_canvas.Children.Clear();
                            GC.Collect();
                            main_win.playlist_more_canvas.Children.Add(main_win.contentlist_ply);
                            main_win.last_search_canvas = main_win.playlist_more_canvas;
                        }
                    }
                    else
                    {
                        if (main_win.b_islist)
                        {
                            main_win.last_search_canvas = main_win.playlist_content_canvas;
                        }                        
                    }
                }
                // With bOpenAni set, the switch is animated by Hidden_Last_Canvas from
                // search_canvas to last_search_canvas. Otherwise the two canvases just swap
                // visibility. If no branch above set last_search_canvas, whatever value it held
                // before is used.
                if (main_win.bOpenAni == true)
                {
                    main_win.current_canvas = main_win.last_search_canvas;
                    main_win.last_canvas = main_win.search_canvas;
                    main_win.uifunc.Hidden_Last_Canvas(true);
                }
                else
                {
                    main_win.last_search_canvas.Visibility = Visibility.Visible;
                    main_win.search_canvas.Visibility = Visibility.Hidden;
                }
            }
            else if (main_win.search_list_canvas.Visibility == Visibility.Visible)
            {
                // Mirrors the branch above for search_list_canvas. The control is switched with
                // true and placed in the list canvases, and the other canvas is cleared first.
                if (main_win.img_store.Visibility == System.Windows.Visibility.Visible && main_win.contentlist_free.b_isimg)
                {
                    main_win.contentlist_free.DataChange(main_win.maincategoryitem_free, main_win.m_sp_index, main_win.m_subcategory_index, main_win.m_contentprice_index, true);
                    main_win.free_more_canvas.Children.Clear();
                    GC.Collect();
                    main_win.free_more_list_canvas.Children.Add(main_win.contentlist_free);
                    main_win.last_search_canvas = main_win.free_more_list_canvas;
                }
                if (main_win.img_paid.Visibility == System.Windows.Visibility.Visible && main_win.contentlist_paid.b_isimg)
                {
                    main_win.contentlist_paid.DataChange(main_win.maincategoryitem_paid, main_win.m_sp_index, main_win.m_subcategory_index, main_win.m_contentprice_index, true);
                    main_win.paid_more_canvas.Children.Clear();
                    GC.Collect();
                    main_win.paid_more_list_canvas.Children.Add(main_win.contentlist_paid);
                    main_win.last_search_canvas = main_win.paid_more_list_canvas;
                }
                if (main_win.img_premium.Visibility == System.Windows.Visibility.Visible && main_win.contentlist_all.b_isimg)
                {
                    main_win.contentlist_all.DataChange(main_win.maincategoryitem_all, main_win.m_sp_index, main_win.m_subcategory_index, main_win.m_contentprice_index, true);
                    main_win.all_more_canvas.Children.Clear();
                    GC.Collect();
                    main_win.all_more_list_canvas.Children.Add(main_win.contentlist_all);
                    main_win.last_search_canvas = main_win.all_more_list_canvas;
                }
                if (main_win.img_history.Visibility == System.Windows.Visibility.Visible)
                {
                    main_win.history_list = main_win.localhistory.ReadHistoryListXml();
                    if (main_win.contentlist_his.b_isimg)
                    {
                        main_win.contentlist_his.Datachange_His(main_win.history_list, true, "");
                        main_win.history_content_canvas.Children.Clear();
                        GC.Collect();
                        main_win.history_list_canvas.Children.Add(main_win.contentlist_his);
                        main_win.last_search_canvas = main_win.history_list_canvas;
                    }
                }
                if (main_win.img_fav.Visibility == System.Windows.Visibility.Visible)
                {
                    main_win.favorite_list = main_win.localfavorite.ReadFavoriteListXml();
                    if (main_win.b_Ismore)
                    {
                        if (main_win.contentlist_fav.b_isimg)
                        {
                            main_win.contentlist_fav.Datachange_Fav(main_win.favorite_list, main_win.m_subcategory_index, 2);
                            main_win.fav_more_canvas.Children.Clear();
                            GC.Collect();
                            main_win.fav_more_list_canvas.Children.Add(main_win.contentlist_fav);
                            main_win.last_search_canvas = main_win.fav_more_list_canvas;
                        }
                    }
                    else
                    {
                        // firstpage_fav may be null here, so it is checked before its b_isimg is
                        // read.
                        if (main_win.firstpage_fav != null && main_win.firstpage_fav.b_isimg)
                        {
                            main_win.last_search_canvas = main_win.fav_list_canvas;
                        }                        
                    }
                }
                if (main_win.img_ply.Visibility == System.Windows.Visibility.Visible)
                {
                    main_win.playlist_list = main_win.localplaylist.curList;
                    if (main_win.b_Ismore)
                    {
                        if (main_win.contentlist_ply.b_isimg)
                        {
                            main_win.contentlist_ply.Datachange_Ply(main_win.playlist_list, main_win.m_subcategory_index, 2);
                            main_win.playlist_more_canvas.Children.Clear();
                            GC.Collect();
                            main_win.ply_more_list_canvas.Children.Add(main_win.contentlist_ply);
                            main_win.last_search_canvas = main_win.ply_more_list_canvas;
                        }
                    }
                    else
                    {
                        if (main_win.firstpage_ply != null && main_win.firstpage_ply.b_isimg)
                        {
                            main_win.last_search_canvas = main_win.ply_list_canvas;
                        }                       
                    }
                }
                if (main_win.bOpenAni == true)
                {
                    main_win.current_canvas = main_win.last_search_canvas;
                    main_win.last_canvas = main_win.search_list_canvas;
                    main_win.uifunc.Hidden_Last_Canvas(true);
                }
                else
                {
                    main_win.last_search_canvas.Visibility = Visibility.Visible;
                    main_win.search_list_canvas.Visibility = Visibility.Hidden;
                }
            }
            // Only the first visible tab in this order gets its icons refreshed: store, premium,
            // paid, history, favourites, playlist.
            if (main_win.img_store.Visibility == System.Windows.Visibility.Visible)
            {
                main_win.contentlist_free.refresh_fav_icon();
                main_win.contentlist_free.refresh_down_icon();
            }
            else if (main_win.img_premium.Visibility == System.Windows.Visibility.Visible)
            {
                main_win.contentlist_all.refresh_fav_icon();
                main_win.contentlist_all.refresh_down_icon();
            }
            else if (main_win.img_paid.Visibility == System.Windows.Visibility.Visible)
            {
                main_win.contentlist_paid.refresh_fav_icon();
                main_win.contentlist_paid.refresh_down_icon();
            }
            else if (main_win.img_history.Visibility == System.Windows.Visibility.Visible)
            {
                main_win.contentlist_his.refresh_fav_icon();
                main_win.contentlist_his.refresh_down_icon();
            }
            else if(main_win.img_fav.Visibility == System.Windows.Visibility.Visible)
            {
                if (main_win.b_Ismore)
                {
                    main_win.contentlist_fav.refresh_favorite();
                }
                else
                {
                    if (!main_win.b_islist)
                    {
                        main_win.firstpage_fav.refresh_favorite();
                    }
                    else
                    {
                        // In list mode, the favourites list view is rebuilt from a fresh read of
                        // the favourites XML. The ListviewContainer is given main_win, and the
                        // instance is not stored here.
                        main_win.fav_listview_canvas.Children.Clear();
                        main_win.favorite_list = main_win.localfavorite.ReadFavoriteListXml();
                        ListviewContainer lc_fav = new ListviewContainer(main_win.favorite_list, main_win, 1, false);
                    }
                }
            }
            else if (main_win.img_ply.Visibility == System.Windows.Visibility.Visible)
            {
                if (main_win.b_Ismore)
                {
                    main_win.contentlist_ply.refresh_playlist();
                }
                else
                {
                    if (!main_win.b_islist)
                    {
                        main_win.firstpage_ply.refresh_playlist();
                    }
                    else
                    {
                        main_win.ply_listview_canvas.Children.Clear();
                        main_win.playlist_list = main_win.localplaylist.curList;
                        ListviewContainer lc_ply = new ListviewContainer(main_win.playlist_list, main_win, 2, false);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a click on the tab label to the back event whose CommonString text equals the
        /// label. Text that matches none of the five strings does nothing.
        /// </summary>
        private void lb_tab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (lb_tab.Text.ToString() == CommonString.strFeatured)
            {
                back_free_clickEvent();
            }
            else if (lb_tab.Text.ToString() == CommonString.strMyCollection)
            {
                back_paid_clickEvent();
            }
            else if (lb_tab.Text.ToString() == CommonString.strFav)
            {
                back_fav_clickEvent();
            }
            else if (lb_tab.Text.ToString() == CommonString.strPly)
            {
                back_ply_clickEvent();
            }
            else if (lb_tab.Text.ToString() == CommonString.strAll)
            {
                back_all_clickEvent();
            }
        }

        /// <summary>
        /// Reloads the current page from scratch. The pager is dimmed and disabled and the arrows
        /// are dimmed as during a page jump. The grid is emptied, and then the same load sequence
        /// as sb_Completed_PageChanged runs: Init_Data, loader thread started with true, and a 500
        /// ms poll timer.
        /// </summary>
        private void tb_refresh_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            lb_page.Opacity = 0.3;
            img_input.Opacity = 0.3;
            lb_pagenum.Opacity = 0.3;
            tb_curpage.Opacity = 0.3;
            tb_curpage.Text = Convert.ToString(current_page);
            tb_curpage.IsHitTestVisible = false;
            lb_pagenum.Content = CommonString.strOf + " " + Convert.ToString(pageNum);
            img_left.Visibility = Visibility.Hidden;
            img_right.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;
            lb_showstatus.Visibility = Visibility.Hidden;
            if (current_page > 1)
            {
                img_left.Visibility = Visibility.Visible;
            }
            if (pageNum > 1 && current_page != pageNum)
            {
                img_right.Visibility = Visibility.Visible;
            }
            img_left.Opacity = 0.3;
            img_right.Opacity = 0.3;
            img_left.IsHitTestVisible = false;
            img_right.IsHitTestVisible = false;
            // Clearing the panel and calling GC.Collect drops the old thumbnails before the new
            // ones are built. Init_Data clears the panel again.
            main_wrappanel.Children.Clear();
            GC.Collect();
            HiddenAni();
            if (Check_Content_OK != null)
            {
                Check_Content_OK.Stop();
            }
            VisibleAni();
            Init_Data();
            ParameterizedThreadStart refreshstart = new ParameterizedThreadStart(Start_Get_Content_Thread);
            Get_Content_Thread = new System.Threading.Thread(refreshstart);
            Get_Content_Thread.Start(true);
            Check_Content_OK = new DispatcherTimer();
            Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
            Check_Content_OK.Start();
        }

        /// <summary>
        /// Resets all per-load state before a new fetch starts. It stops the poll timer and aborts
        /// any running loader, so an old fetch cannot write into the new lists.
        /// </summary>
        private void Init_Data()
        {
            if (Check_Content_OK != null)
            {
                Check_Content_OK.Stop();
            }
            if (Get_Content_Thread != null)
            {
                Get_Content_Thread.Abort();
            }
            b_contentlist_clear = true;
            // A new GUID in "N" format (32 hex digits, no dashes), upper-cased, is stored both
            // here and on the subcategory item. A poll can then compare the two, as
            // Check_RefreshData_OK_Thread does with current_refreshData_guid. Int_ContentCount -1
            // is kept apart from 0, which that poll reads as an empty result.
            current_guid = Guid.NewGuid().ToString("N").ToUpper();
            ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).m_GUID = current_guid;
            ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Clear();
            ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount = -1;
            ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_errorcount = 0;
            // The panel is emptied before the new content_list_sub is added, so the new sub is its
            // first child.
            main_wrappanel.Children.Clear();
            GC.Collect();
            last_content_list_sub = new content_list_sub(main_win);
            AllThumbnail = new ArrayList();
            AllListItem = new ArrayList();
            // Emptying page_num_list marks every page as unloaded, so the next jump to any page
            // starts a fetch.
            page_num_list.Clear();
            main_wrappanel.Children.Add(last_content_list_sub);
            add_page = current_page;
            // Clearing b_checkcontentok_finish makes a pending RefreshData wait until this new
            // load finishes.
            b_checkcontentok_finish = false;
        }

        /// <summary>
        /// Prepares a search load. It creates new index lists, clears last_content_list_sub,
        /// creates a new GUID for Init_Search_List, and counts the subcategories in the SP list.
        /// </summary>
        private void Init_SearchData()
        {
            sp_index_list = new ArrayList();
            subcategory_index_list = new ArrayList();
            last_content_list_sub = null;
            current_guid = Guid.NewGuid().ToString("N").ToUpper();
            Init_Search_List(current_guid);
            subcategory_totalcount = Get_Subcategory_TotalCount(m_MainCategoryItem.SpList);
        }

        /// <summary>
        /// Prepares a re-fetch without touching the grid. Unlike Init_Data, it leaves
        /// main_wrappanel and AllThumbnail in place, so RefreshAllThumbnailList can update the
        /// existing thumbnails. Only the subcategory item's list, counts and GUID are reset, using
        /// current_refreshData_guid.
        /// </summary>
        private void Init_RefreshData()
        {
            b_contentlist_clear = true;
            current_refreshData_guid = Guid.NewGuid().ToString("N").ToUpper();
            ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).m_GUID = current_refreshData_guid;
            ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Clear();
            ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount = -1;
            ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_errorcount = 0;            
            page_num_list.Clear();
            add_page = current_page;
            // pageNologin is the last page the re-fetch should reach. It is taken from pageNum
            // only when no re-fetch is already running, which is the case when it is 0.
            if (pageNologin == 0)
            {
                pageNologin = pageNum;
            }
        }

        /// <summary>
        /// Asks for a re-fetch of the shown data. It only sets b_startrefreshdata and starts a 500
        /// ms timer. The actual fetch begins in Check_RefreshData_OK_Thread once the normal load
        /// has finished.
        /// </summary>
        public void RefreshData()
        {
            b_startrefreshdata = true;
            
            Check_RefreshData_OK = new DispatcherTimer();
            Check_RefreshData_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Check_RefreshData_OK.Tick += new EventHandler(Check_RefreshData_OK_Thread);
            Check_RefreshData_OK.Start();
        }

        /// <summary>
        /// Polls every 500 ms and does nothing until b_checkcontentok_finish is set. The first tick
        /// after that starts the re-fetch. Later ticks wait until the subcategory item reports
        /// b_contentOk with the current refresh GUID. They then either fetch the next page or apply
        /// the gathered data to the thumbnails and stop. Each stop path stops the timer, hides the
        /// animation, clears the GUID and sets pageNologin back to 0 so a later RefreshData starts
        /// fresh.
        /// </summary>
        private void Check_RefreshData_OK_Thread(object source, EventArgs e)
        {
            if (b_checkcontentok_finish)
            {
                // The first tick returns right after starting the loader with false. The result is
                // checked only on later ticks.
                if (b_startrefreshdata)
                {
                    VisibleAni();
                    Init_RefreshData();
                    ParameterizedThreadStart refreshstart = new ParameterizedThreadStart(Start_Get_Content_Thread);
                    Get_Content_Thread = new System.Threading.Thread(refreshstart);
                    Get_Content_Thread.Start(false);
                    b_startrefreshdata = false;
                    return;
                }
                // The GUID comparison ignores data stamped by any other request, such as a normal
                // load started in between.
                if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).b_contentOk && current_refreshData_guid == ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).m_GUID)
                {
                    if (pageNologin > 0)
                    {
                        lb_page.Visibility = Visibility.Visible;
                        img_input.Visibility = Visibility.Visible;
                        tb_curpage.Visibility = Visibility.Visible;
                        lb_pagenum.Visibility = Visibility.Visible;
                        myTimer = new DispatcherTimer();
                        myTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                        myTimer.Tick += new EventHandler(DisableButton);
                        // A total count of 0 means there is nothing to update. The refresh ends
                        // without touching the thumbnails.
                        if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount == 0)
                        {
                            Check_RefreshData_OK.Stop();
                            HiddenAni();
                            current_refreshData_guid = "";
                            pageNologin = 0;
                            return;
                        }
                        else if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_errorcount > 1 && current_page == add_page)
                        {
                            // More than one error while still on the starting page (add_page ==
                            // current_page) ends the refresh with nothing applied.
                            Check_RefreshData_OK.Stop();
                            HiddenAni();
                            current_refreshData_guid = "";
                            pageNologin = 0;
                            return;
                        }
                        else if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_errorcount > 3)
                        {
                            // Filtering is skipped only when the SP has a single subcategory with
                            // an empty id. More than three errors after moving past the first page
                            // still applies whatever was gathered before stopping.
                            if (((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count != 1 || ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[0]).strSubcategoryId != "")
                            {
                                ContentList_Filter(((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList);
                            }
                            if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count > 0)
                            {
                                RefreshAllThumbnailList(((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);
                            }
                            Check_RefreshData_OK.Stop();
                            HiddenAni();
                            current_refreshData_guid = "";
                            pageNologin = 0;
                            return;
                        }
                        else
                        {
                            if (((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count != 1 || ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[0]).strSubcategoryId != "")
                            {
                                ContentList_Filter(((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList);
                            }
                            // Once add_page has reached pageNologin, the pages asked for have all
                            // been fetched, so the data is applied and polling stops.
                            if (add_page >= pageNologin)
                            {
                                if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count > 0)
                                {
                                    RefreshAllThumbnailList(((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);
                                }
                                Check_RefreshData_OK.Stop();
                                HiddenAni();
                                current_refreshData_guid = "";
                                pageNologin = 0;
                            }
                            else
                            {
                                // Another page is fetched while the gathered list is still below
                                // both REQ_NUM and the server total. For example, with REQ_NUM 20,
                                // 15 items kept and Int_ContentCount 40, add_page rises by one and
                                // the loader runs again. ContentList is not cleared, so the next
                                // page adds to it.
                                if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count < REQ_NUM && ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count < ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount)
                                {
                                    add_page = add_page + 1;
                                    ParameterizedThreadStart refreshstart = new ParameterizedThreadStart(Start_Get_Content_Thread);
                                    Get_Content_Thread = new System.Threading.Thread(refreshstart);
                                    Get_Content_Thread.Start(false);
                                }
                                else
                                {
                                    if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count > 0)
                                    {
                                        RefreshAllThumbnailList(((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);
                                    }
                                    Check_RefreshData_OK.Stop();
                                    HiddenAni();
                                    current_refreshData_guid = "";
                                    pageNologin = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A pageNologin of 0 or less means no page range was recorded, so the
                        // refresh stops without updating anything.
                        Check_RefreshData_OK.Stop();
                        HiddenAni();
                        current_refreshData_guid = "";
                        pageNologin = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Updates every shown thumbnail whose SPContentID matches an item in m_contentlist. Each
        /// item is compared with every thumbnail, so duplicate ids are all updated.
        /// </summary>
        private void RefreshAllThumbnailList(ArrayList m_contentlist)
        {

            for (int i = 0; i < m_contentlist.Count; i++)
            {
                for (int j = 0; j < AllThumbnail.Count; j++)
                {
                    // Every Y_NUM-th entry of AllThumbnail is cast as ThumbnailWithBack and every
                    // other entry as Thumbnail. For example, with Y_NUM 4, indices 3, 7 and 11 are
                    // ThumbnailWithBack. The casts rely on AllThumbnail being filled in that
                    // order.
                    if ((j + 1) % Y_NUM == 0)
                    {
                        if (((ThumbnailWithBack)AllThumbnail[j]).m_Data.SPContentID == ((ContentData)m_contentlist[i]).SPContentID)
                        {
                            ((ThumbnailWithBack)AllThumbnail[j]).Thumbnail_changedata(((ContentData)m_contentlist[i]));
                        }
                    }
                    else
                    {
                        if (((Thumbnail)AllThumbnail[j]).m_Data.SPContentID == ((ContentData)m_contentlist[i]).SPContentID)
                        {
                            ((Thumbnail)AllThumbnail[j]).Thumbnail_changedata(((ContentData)m_contentlist[i]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the shown thumbnails of one item with fresh data, matched by SPContentID.
        /// </summary>
        public void RefreshAllThumbnailList(ContentData m_data)
        {
            // Uses the same layout rule as the list overload: an entry whose index plus one is a
            // multiple of Y_NUM is a ThumbnailWithBack. Every matching entry is updated, not just
            // the first one.
            for (int i = 0; i < AllThumbnail.Count; i++)
            {
                if ((i + 1) % Y_NUM == 0)
                {
                    if (((ThumbnailWithBack)AllThumbnail[i]).m_Data.SPContentID == m_data.SPContentID)
                    {
                        ((ThumbnailWithBack)AllThumbnail[i]).Thumbnail_changedata(m_data);
                    }
                }
                else
                {
                    if (((Thumbnail)AllThumbnail[i]).m_Data.SPContentID == m_data.SPContentID)
                    {
                        ((Thumbnail)AllThumbnail[i]).Thumbnail_changedata(m_data);
                    }
                }
            }
        }

    }
}
