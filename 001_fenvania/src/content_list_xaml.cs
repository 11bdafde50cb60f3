/*
 * A partial WPF UserControl that shows one page of content for the selected main category, SP,
 * subcategory and price filter, and that handles the SP, subcategory and price dropdowns. Each
 * dropdown handler stores the new indexes both here and on main_win, hides the pager, clears
 * main_wrappanel and resets paging to page 1. It then calls Init_Data, starts a worker thread
 * running Start_Get_Content_Thread with a reset flag of true, and starts a 500 ms DispatcherTimer
 * that runs Check_Content_OK_Thread. DataChange instead derives the per-page item count from the
 * control's size and rebuilds the page through Create_ContentList_Page. The icon refresh methods
 * re-mark items already on screen from main_win's favourite and download-history id lists.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using System.Windows.Threading;

namespace fenvania
{
    public partial class content_list : UserControl
    {
        #region constructure
        /// <summary>
        /// Switches the pager between two looks. State 1 shows the pager dimmed at 0.3 opacity,
        /// locks the page box at "1" with "of 1", and hides both arrows. State 2 restores full
        /// opacity and hit testing, shows the left arrow when current_page &gt; 1, and shows the
        /// right arrow when there is more than one page and this is not the last one. State 2 never
        /// hides an arrow or sets the labels' Visibility. Other values change nothing. Example:
        /// current_page 3 and pageNum 3 makes the left arrow visible, and the right arrow keeps
        /// whatever visibility it had.
        /// </summary>
        private void PageNumState(int state)
        {
            switch (state)
            {
                case 1:
                    lb_page.Visibility = System.Windows.Visibility.Visible;
                    img_input.Visibility = System.Windows.Visibility.Visible;
                    tb_curpage.Visibility = System.Windows.Visibility.Visible;
                    lb_pagenum.Visibility = System.Windows.Visibility.Visible;

                    lb_page.Opacity = 0.3;
                    img_input.Opacity = 0.3;
                    lb_pagenum.Opacity = 0.3;
                    tb_curpage.Opacity = 0.3;
                    tb_curpage.Text = "1";

                    tb_curpage.IsHitTestVisible = false;
                    lb_pagenum.Content = CommonString.strOf + " " + "1";

                    img_left.Visibility = System.Windows.Visibility.Hidden;
                    img_right.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case 2:
                    lb_page.Opacity = 1;
                    img_input.Opacity = 1;
                    lb_pagenum.Opacity = 1;
                    tb_curpage.Opacity = 1;
                    img_left.Opacity = 1;
                    img_right.Opacity = 1;

                    img_left.IsHitTestVisible = true;
                    img_right.IsHitTestVisible = true;
                    tb_curpage.IsHitTestVisible = true;
                    if (current_page > 1)
                    {
                        img_left.Visibility = System.Windows.Visibility.Visible;
                    }
                    if (pageNum > 1 && current_page != pageNum)
                    {
                        img_right.Visibility = System.Windows.Visibility.Visible;
                    }
                    lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();

                    tb_curpage.Text = current_page.ToString();
                    break;
            }
        }
        /// <summary>
        /// When the All entry is selected, prunes its cached ContentList to the current page and
        /// known subcategories. Then, for any selected entry, it caps the list at REQ_NUM items.
        /// </summary>
        private void ContentList_Filter(ArrayList subcategorylist)
        {
            // If the only entry is one with an empty id (All on its own), the method returns here,
            // before the REQ_NUM cap below.
            if (m_subcategory_index == AllIndex) //all
            {
                if (subcategorylist.Count == 1 && ((common_SubcategoryItem)subcategorylist[0]).strSubcategoryId == "")
                {
                    return;
                }
                ArrayList list = new ArrayList();
                // These are the ids of every subcategory in the list, including the empty id of
                // All.
                for (int i = 0; i < subcategorylist.Count; i++)
                {
                    list.Add(((common_SubcategoryItem)subcategorylist[i]).strSubcategoryId);
                }
                // The loop walks a clone so that removing items from the real list does not shift
                // the indexes being iterated.
                ArrayList list2 = (ArrayList)((common_SubcategoryItem)subcategorylist[AllIndex]).ContentList.Clone();
                for (int i = 0; i < list2.Count; i++)
                {
                    // Items with an empty SubcategoryID are kept by this test. Any other id must
                    // match one of the subcategories. Both tests can remove the same item, and
                    // ArrayList.Remove ignores an item that is already gone.
                    if (list.IndexOf(((ContentData)list2[i]).SubcategoryID) == -1 && ((ContentData)list2[i]).SubcategoryID != "")
                    {
                        ((common_SubcategoryItem)subcategorylist[AllIndex]).ContentList.Remove((ContentData)list2[i]);
                    }
                    // Entries cached for a different page are dropped, so only the page being
                    // shown stays in the All list.
                    if (((ContentData)list2[i]).CurrentPage != current_page)
                    {
                        ((common_SubcategoryItem)subcategorylist[AllIndex]).ContentList.Remove((ContentData)list2[i]);
                    }
                }
            }
            // Trims everything past REQ_NUM. Example: with REQ_NUM 24 and 30 items,
            // RemoveRange(24, 6) leaves items 0 to 23.
            if (((common_SubcategoryItem)subcategorylist[m_subcategory_index]).ContentList.Count > REQ_NUM)
            {
                ((common_SubcategoryItem)subcategorylist[m_subcategory_index]).ContentList.RemoveRange(REQ_NUM, ((common_SubcategoryItem)subcategorylist[m_subcategory_index]).ContentList.Count-REQ_NUM);
            }
           
        }

        /// <summary>
        /// Runs on the worker thread started by the dropdown handlers. The argument is the boxed
        /// reset flag, which is passed through unchanged to the list request.
        /// </summary>
        private void Start_Get_Content_Thread(object obj)
        {
            bool b_reset = (bool)obj;
            string user_id = "";
            // A logged-in request sends m_UserId, and a logged-out one sends an empty id.
            // pageNologin is set to add_page - 1 only once: while it is still 0, no refresh guid
            // is set, and b_startrefreshdata is true.
            if (main_win.UserManager.m_loginStatus == 1)
            {
                if(pageNologin  == 0 && current_refreshData_guid == "" && b_startrefreshdata)
                {
                    pageNologin = add_page-1;
                }
                user_id = main_win.UserManager.m_UserId;
            }
            else
            {
                user_id = "";
            }
            // The two current_page terms cancel, so start_num is (add_page - 1) * CON_NUM + 1 and
            // end_num is (add_page - 1) * CON_NUM + REQ_NUM. Example: CON_NUM = REQ_NUM = 20 and
            // add_page 3 gives the range 41 to 60.
            int start_num = (current_page-1)*CON_NUM+(add_page-current_page)*CON_NUM + 1;
            int end_num = (current_page-1)*CON_NUM+(add_page-current_page)*CON_NUM + REQ_NUM;
            ((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).b_contentOk = false;
            // b_contentlist_clear is a one-shot flag. It empties the cached list once and turns
            // itself off.
            if (b_contentlist_clear)
            {
                b_contentlist_clear = false;
                ((common_SubcategoryItem)((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Clear();
            }
            // Whichever of main_win's store, premium and paid images is visible chooses the list
            // source, checked in that order. If none is visible, no request is made.
            if (main_win.img_store.Visibility == Visibility.Visible)
            {
                // In the store and premium branches, price index 0, 1 and 2 maps to
                // ContentPrice.all, free and paid. Any other index sends no request.
                if (m_contentprice_index == 0)
                {
                    main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(m_MainCategoryItem, (common_SpItem)(m_MainCategoryItem.SpList[m_sp_index]),
                        (common_SubcategoryItem)(((common_SpItem)(m_MainCategoryItem.SpList[m_sp_index])).SubcategoryList[m_subcategory_index]),
                        start_num, end_num, ContentType.free, ContentPrice.all,
                        user_id, "0", "", current_page, b_reset);
                }
                else if (m_contentprice_index == 1)
                {
                    main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(m_MainCategoryItem, (common_SpItem)(m_MainCategoryItem.SpList[m_sp_index]),
                        (common_SubcategoryItem)(((common_SpItem)(m_MainCategoryItem.SpList[m_sp_index])).SubcategoryList[m_subcategory_index]),
                        start_num, end_num, ContentType.free, ContentPrice.free, 
                        user_id, "0", "", current_page, b_reset);
                    
                }
                else if (m_contentprice_index == 2)
                {
                    main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(m_MainCategoryItem, (common_SpItem)(m_MainCategoryItem.SpList[m_sp_index]),
                        (common_SubcategoryItem)(((common_SpItem)(m_MainCategoryItem.SpList[m_sp_index])).SubcategoryList[m_subcategory_index]),
                        start_num, end_num, ContentType.free, ContentPrice.paid,
                        user_id, "0", "", current_page, b_reset);
                }
            }
            else if (main_win.img_premium.Visibility == Visibility.Visible)
            {
                if (m_contentprice_index == 0)
                {
                    main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(m_MainCategoryItem, (common_SpItem)(m_MainCategoryItem.SpList[m_sp_index]),
                        (common_SubcategoryItem)(((common_SpItem)(m_MainCategoryItem.SpList[m_sp_index])).SubcategoryList[m_subcategory_index]),
                        start_num, end_num, ContentType.premium, ContentPrice.all,
                        user_id, "0", "", current_page, b_reset);
                }
                else if (m_contentprice_index == 1)
                {
                    main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(m_MainCategoryItem, (common_SpItem)(m_MainCategoryItem.SpList[m_sp_index]),
                        (common_SubcategoryItem)(((common_SpItem)(m_MainCategoryItem.SpList[m_sp_index])).SubcategoryList[m_subcategory_index]),
                        start_num, end_num, ContentType.premium, ContentPrice.free,
                        user_id, "0", "", current_page, b_reset);
                    
                }
                else if (m_contentprice_index == 2)
                {
                    main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(m_MainCategoryItem, (common_SpItem)(m_MainCategoryItem.SpList[m_sp_index]),
                        (common_SubcategoryItem)(((common_SpItem)(m_MainCategoryItem.SpList[m_sp_index])).SubcategoryList[m_subcategory_index]),
                        start_num, end_num, ContentType.premium, ContentPrice.paid,
                        user_id, "0", "", current_page, b_reset);
                }
            }
            else if (main_win.img_paid.Visibility == Visibility.Visible)
            {
                // The paid branch ignores the price index. It passes main_win.UserManager.m_UserId
                // directly instead of user_id, and sends "1" where the other branches send "0".
                main_win.UserManager.GetPaidContentList.GetAllContentInSubcategory(m_MainCategoryItem, (common_SpItem)(m_MainCategoryItem.SpList[m_sp_index]),
                    (common_SubcategoryItem)(((common_SpItem)(m_MainCategoryItem.SpList[m_sp_index])).SubcategoryList[m_subcategory_index]),
                    start_num, end_num, ContentType.premium, ContentPrice.all,
                   main_win.UserManager.m_UserId, "1", "", current_page, b_reset);
            }
        }

        /// <summary>
        /// Stops the status timer and records the new selection here and on main_win. It then
        /// computes how many items fit on one page and rebuilds the page with
        /// Create_ContentList_Page.
        /// </summary>
        public void DataChange(common_MainCategoryItem maincategoryitem, int sp_index, int subcategory_index, int contentprice_index, bool b_listview)
        {
            if (Check_Content_OK != null)
            {
                Check_Content_OK.Stop();
            }
            m_MainCategoryItem = maincategoryitem;
            m_sp_index = sp_index;
            main_win.m_sp_index = sp_index;
            m_subcategory_index = subcategory_index;
            main_win.m_subcategory_index = subcategory_index;
            m_contentprice_index = contentprice_index;
            main_win.m_contentprice_index = contentprice_index;
            b_ListView = b_listview;
            
            // Integer division gives whole columns and rows. Example: Width 918 gives (918 - 109)
            // / 101 = 8 columns, and a panel Height of 550 gives (550 - 30) / 130 = 4 rows.
            int X = (Convert.ToInt32(this.Width) - 109) / 101;
            int Y = (Convert.ToInt32(main_wrappanel.Height) - 30) / 130;

            // Y_NUM is kept because the icon refresh methods use it to tell which grid items are
            // ThumbnailWithBack.
            Y_NUM = Y;
            if (!b_ListView)
            {
                // In grid view a page holds columns × rows items, which is 32 in the example
                // above.
                CON_NUM = X * Y;
            }
            else
            {
                // In list view the count comes from the screen resolution height. Example: a
                // height of 1080 gives (1080 - 247) / 34 = 24 rows.
                CON_NUM = (Convert.ToInt32(main_win.cur_resolution.Height) - 247) / 34;
            }
            // Requests ask for exactly one page, so the range in Start_Get_Content_Thread spans
            // CON_NUM items.
            REQ_NUM = CON_NUM;



            Create_ContentList_Page();
        }
        /// <summary>
        /// Recomputes the favourite marker on every item currently shown. Each marker is hidden
        /// first and shown only if the item's SPContentID is in main_win.fav_id_list, so a removed
        /// favourite also loses its marker.
        /// </summary>
        public void refresh_fav_icon()
        {
            if (!b_ListView)
            {
                for (int i = 0; i < AllThumbnail.Count; i++)
                {
                    // In grid view every Y_NUM-th item, counting from 1, is a ThumbnailWithBack
                    // and every other item is a Thumbnail, so the cast must follow this test.
                    // Example: Y_NUM 4 gives indexes 3, 7, 11 and so on. The modulo needs a
                    // non-zero Y_NUM.
                    if ((i + 1) % Y_NUM == 0)
                    {
                        ((ThumbnailWithBack)AllThumbnail[i]).imageFav.Visibility = System.Windows.Visibility.Hidden;
                        for (int j = 0; j < main_win.fav_id_list.Count; j++)
                        {
                            if ((string)(main_win.fav_id_list[j]) == ((ThumbnailWithBack)AllThumbnail[i]).m_Data.SPContentID)
                            {
                                ((ThumbnailWithBack)AllThumbnail[i]).imageFav.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }
                    else
                    {
                        ((Thumbnail)AllThumbnail[i]).imageFav.Visibility = System.Windows.Visibility.Hidden;
                        for (int j = 0; j < main_win.fav_id_list.Count; j++)
                        {
                            if ((string)(main_win.fav_id_list[j]) == ((Thumbnail)AllThumbnail[i]).m_Data.SPContentID)
                            {
                                ((Thumbnail)AllThumbnail[i]).imageFav.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }
                }
            }
            else
            {
                // List view walks AllListItem instead, where every item is a ListviewItem.
                for (int i = 0; i < AllListItem.Count; i++)
                {
                    ((ListviewItem)AllListItem[i]).imageFav.Visibility = System.Windows.Visibility.Hidden;
                    for (int j = 0; j < main_win.fav_id_list.Count; j++)
                    {
                        if ((string)(main_win.fav_id_list[j]) == ((ListviewItem)AllListItem[i]).m_Data.SPContentID)
                        {
                            ((ListviewItem)AllListItem[i]).imageFav.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Marks shown grid items whose SPContentID appears in main_win.downloadhis_id_list. It
        /// only ever sets the tag and never clears it, and it does nothing in list view.
        /// </summary>
        public void refresh_down_icon()
        {
            if (!b_ListView)
            {
                for (int i = 0; i < AllThumbnail.Count; i++)
                {
                    // The same Y_NUM rule as in refresh_fav_icon chooses between the
                    // ThumbnailWithBack and Thumbnail casts.
                    if ((i + 1) % Y_NUM == 0)
                    {
                        for (int j = 0; j < main_win.downloadhis_id_list.Count; j++)
                        {
                            if ((string)(main_win.downloadhis_id_list[j]) == ((ThumbnailWithBack)AllThumbnail[i]).m_Data.SPContentID)
                            {
                                ((ThumbnailWithBack)AllThumbnail[i]).UpdateStatusTag(4);//update downloaded tag
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < main_win.downloadhis_id_list.Count; j++)
                        {
                            if ((string)(main_win.downloadhis_id_list[j]) == ((Thumbnail)AllThumbnail[i]).m_Data.SPContentID)
                            {
                                ((Thumbnail)AllThumbnail[i]).UpdateStatusTag(4);//update downloaded tag
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles a pick in the SP dropdown. It resets the subcategory and price to index 0, hides
        /// the dependent selectors and the pager, clears the items, and tears down the loading
        /// animation and the status timer before loading the new SP.
        /// </summary>
        private void SP_DropdownItem_Click(int sp_index, string name)
        {
            m_sp_index = sp_index;
            main_win.m_sp_index = sp_index;
            
            m_subcategory_index = 0;
            main_win.m_subcategory_index = 0;

            m_contentprice_index = 0;
            main_win.m_contentprice_index = 0;

            img_arrow3.Visibility = System.Windows.Visibility.Hidden;
            subcate_canvas.Visibility = System.Windows.Visibility.Hidden;
            img_arrow4.Visibility = System.Windows.Visibility.Hidden;
            contentprice_canvas.Visibility = System.Windows.Visibility.Hidden;
            lb_page.Visibility = System.Windows.Visibility.Hidden;
            img_input.Visibility = System.Windows.Visibility.Hidden;
            tb_curpage.Visibility = System.Windows.Visibility.Hidden;
            lb_pagenum.Visibility = System.Windows.Visibility.Hidden;
            img_left.Visibility = System.Windows.Visibility.Hidden;
            img_right.Visibility = System.Windows.Visibility.Hidden;
            lb_showstatus.Visibility = System.Windows.Visibility.Hidden;
            tb_refresh.Visibility = System.Windows.Visibility.Hidden;
            main_wrappanel.Children.Clear();
            // A full garbage collection is forced right after the old thumbnails are removed from
            // the panel.
            GC.Collect();
            if (loadani_more != null)
            {
                ContentList_Canvas.Children.Remove(loadani_more);
            }
            if (Check_Content_OK != null)
            {
                Check_Content_OK.Stop();
            }
            lb_sp.Text = ((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).strSpName;
            // Only an SP that has subcategories gets the subcategory selector and a content fetch.
            // Otherwise the else branch shows the status label.
            if (((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count > 0)
            {
                // The arrow and the subcategory canvas are added back to the title bar only if
                // they are not already children, so repeated clicks do not add them twice.
                if (this.title_stackpanel.Children.IndexOf(img_arrow3) == -1)
                {
                    this.title_stackpanel.Children.Add(img_arrow3);
                }
                if (this.title_stackpanel.Children.IndexOf(subcate_canvas) == -1)
                {
                    this.title_stackpanel.Children.Add(subcate_canvas);
                }
                img_arrow3.Visibility = System.Windows.Visibility.Visible;
                subcate_canvas.Visibility = System.Windows.Visibility.Visible;
                dropdown_list_subcate.Children.Clear();
                subcate_dropdown_list = new ArrayList();
                // AllIndex stays -1 unless a listed subcategory has an empty id.
                // ContentList_Filter relies on this index to find the All entry.
                AllIndex = -1;
                List<UIElement> sub_item_list = new List<UIElement>();
                for (int i = 0; i < ((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count; i++)
                {
                    // Entries flagged b_add_all get no dropdown item. Each item still carries its
                    // SubcategoryList index i, so a click selects the right entry even when some
                    // entries are skipped.
                    if (!((common_SubcategoryItem)(((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[i])).b_add_all)
                    {
                        DropDownItem item = new DropDownItem(i, ((common_SubcategoryItem)(((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[i])).strSubcategoryName, 120, 21);
                        item.clickEvent3 += new ComboDelegate(Subcate_DropdownItem_Click);
                        // The comparison uses the full SubcategoryList count, skipped entries
                        // included. Above dropdown_item_cnt, items are collected for a scroll
                        // viewer instead of going straight into the dropdown.
                        if (((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count > dropdown_item_cnt)
                        {
                            item.Setlb_nameWidth();

                            sub_item_list.Add(item);
                        }
                        else
                        {
                            dropdown_list_subcate.Children.Add(item);
                        }
                        subcate_dropdown_list.Add(item);
                        if (((common_SubcategoryItem)(((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[i])).strSubcategoryId == "")//ALL
                        {
                            AllIndex = i;
                        }
                    }
                }
                if (sub_item_list.Count != 0)
                {
                    // Example: with dropdown_item_cnt 10, the scroll viewer gets 10 × 21 - 38 =
                    // 172 and 10 × 21 = 210.
                    m_scrollviewer = new myScroll(sub_item_list, dropdown_item_cnt * 21 - 38, dropdown_item_cnt * 21, 117, false);
                    dropdown_list_subcate.Children.Add(m_scrollviewer);
                }
                
                // The label shows subcategory 0, because m_subcategory_index was reset at the top.
                lb_subcate.Text = ((common_SubcategoryItem)(((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index])).strSubcategoryName;
                // The price selector is shown only when the SP's strApiVersion is not "2.0" and
                // the paid view's image is hidden.
                if (((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).strApiVersion != "2.0" 
                    && main_win.img_paid.Visibility == Visibility.Hidden)
                {
                    img_arrow4.Visibility = System.Windows.Visibility.Visible;
                    contentprice_canvas.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    img_arrow4.Visibility = System.Windows.Visibility.Hidden;
                    contentprice_canvas.Visibility = System.Windows.Visibility.Hidden;
                }
                lb_contentprice.Text = ((DropDownItem)contentprice_dropdown_list[m_contentprice_index]).sel_name;
                // Paging restarts at page 1 of 1. Setting add_page equal to current_page makes the
                // first request start at item 1.
                current_page = 1;
                pageNum = 1;
                add_page = current_page;

                // One LoadingAni is created on first use and reused. It is re-added and positioned
                // only when it is not already on the canvas.
                if (loadani_more == null)
                {
                    loadani_more = new LoadingAni(main_win);
                }
                if (ContentList_Canvas.Children.IndexOf(loadani_more) == -1)
                {
                    ContentList_Canvas.Children.Add(loadani_more);
                    loadani_more.SetPosition_Contentlist();
                }
                // Init_Data is called before the worker thread starts, and the fetch is started
                // with the reset flag set to true.
                Init_Data();
                ParameterizedThreadStart pts = new ParameterizedThreadStart(Start_Get_Content_Thread);
                Get_Content_Thread = new Thread(pts);
                Get_Content_Thread.Start(true);
              

                // A new timer is created on each selection. The previous one was stopped above, so
                // only the new one ticks every 500 ms.
                Check_Content_OK = new System.Windows.Threading.DispatcherTimer();
                Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
                Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
                Check_Content_OK.Start();
            }
            else
            {
                // With no subcategories the pager is only dimmed and locked at page 1. Its labels
                // and box were hidden above and are not made visible again, while the status label
                // is shown.
                lb_page.Opacity = 0.3;
                img_input.Opacity = 0.3;
                lb_pagenum.Opacity = 0.3;
                tb_curpage.Opacity = 0.3;
                tb_curpage.Text = "1";

                tb_curpage.IsHitTestVisible = false;
                lb_pagenum.Content = CommonString.strOf + " " + "1";

                lb_showstatus.Visibility = System.Windows.Visibility.Visible;
                img_left.Visibility = System.Windows.Visibility.Hidden;
                img_right.Visibility = System.Windows.Visibility.Hidden;
            }
            // Closes the SP dropdown and clears its open flag whichever branch ran.
            dropdown_list_sp.Visibility = System.Windows.Visibility.Hidden;
            b_sp_dropdown_click = false;
        }
        /// <summary>
        /// Handles a pick in the subcategory dropdown. It keeps the SP, resets the price to index
        /// 0, and runs the same clear, reset-to-page-1, fetch and timer sequence as an SP change,
        /// without rebuilding any dropdown.
        /// </summary>
        private void Subcate_DropdownItem_Click(int subcategory_index, string name)
        {
            m_subcategory_index = subcategory_index;
            main_win.m_subcategory_index = subcategory_index;
            
            m_contentprice_index = 0;
            main_win.m_contentprice_index = 0;

            lb_page.Visibility = System.Windows.Visibility.Hidden;
            img_input.Visibility = System.Windows.Visibility.Hidden;
            tb_curpage.Visibility = System.Windows.Visibility.Hidden;
            lb_pagenum.Visibility = System.Windows.Visibility.Hidden;
            img_left.Visibility = System.Windows.Visibility.Hidden;
            img_right.Visibility = System.Windows.Visibility.Hidden;
            lb_showstatus.Visibility = System.Windows.Visibility.Hidden;
            tb_refresh.Visibility = System.Windows.Visibility.Hidden;
            main_wrappanel.Children.Clear();
            GC.Collect();

            lb_subcate.Text = ((common_SubcategoryItem)(((common_SpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index])).strSubcategoryName;
            // The price label is set from entry 0 of contentprice_dropdown_list to match the reset
            // index.
            lb_contentprice.Text = ((DropDownItem)contentprice_dropdown_list[m_contentprice_index]).sel_name;
            if (loadani_more != null)
            {
                ContentList_Canvas.Children.Remove(loadani_more);
            }
            if (Check_Content_OK != null)
            {
                Check_Content_OK.Stop();
            }
            // Paging is reset before the fetch, because Start_Get_Content_Thread derives its item
            // range from current_page and add_page.
            current_page = 1;
            pageNum = 1;
            add_page = current_page;


            if (loadani_more == null)
            {
                loadani_more = new LoadingAni(main_win);
            }
            if (ContentList_Canvas.Children.IndexOf(loadani_more) == -1)
            {
                ContentList_Canvas.Children.Add(loadani_more);
                loadani_more.SetPosition_Contentlist();
            }
            // As in the SP handler, Init_Data runs before the worker thread starts with a reset
            // flag of true.
            Init_Data();
            ParameterizedThreadStart pts = new ParameterizedThreadStart(Start_Get_Content_Thread);
            Get_Content_Thread = new Thread(pts);
            Get_Content_Thread.Start(true);

            Check_Content_OK = new System.Windows.Threading.DispatcherTimer();
            Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
            Check_Content_OK.Start();


            // Closes the subcategory dropdown and clears its open flag.
            dropdown_list_subcate.Visibility = System.Windows.Visibility.Hidden;
            b_subcate_dropdown_click = false;
        }

        /// <summary>
        /// Handles a pick in the price dropdown. It keeps the SP and subcategory, then clears the
        /// items and starts a fresh page-1 fetch with the new price index. Start_Get_Content_Thread
        /// maps that index to ContentPrice.
        /// </summary>
        private void ContentPrice_DropdownItem_Click(int contentprice_index, string name)
        {
            m_contentprice_index = contentprice_index;
            main_win.m_contentprice_index = contentprice_index;

            lb_page.Visibility = System.Windows.Visibility.Hidden;
            img_input.Visibility = System.Windows.Visibility.Hidden;
            tb_curpage.Visibility = System.Windows.Visibility.Hidden;
            lb_pagenum.Visibility = System.Windows.Visibility.Hidden;
            img_left.Visibility = System.Windows.Visibility.Hidden;
            img_right.Visibility = System.Windows.Visibility.Hidden;
            lb_showstatus.Visibility = System.Windows.Visibility.Hidden;
            tb_refresh.Visibility = System.Windows.Visibility.Hidden;
            main_wrappanel.Children.Clear();
            GC.Collect();
            if (loadani_more != null)
            {
                ContentList_Canvas.Children.Remove(loadani_more);
            }
            if (Check_Content_OK != null)
            {
                Check_Content_OK.Stop();
            }
            lb_contentprice.Text = ((DropDownItem)contentprice_dropdown_list[m_contentprice_index]).sel_name;
            // Paging restarts at page 1 so the new price filter is requested from item 1.
            current_page = 1;
            pageNum = 1;
            add_page = current_page;

            if (loadani_more == null)
            {
                loadani_more = new LoadingAni(main_win);
            }
            if (ContentList_Canvas.Children.IndexOf(loadani_more) == -1)
            {
                ContentList_Canvas.Children.Add(loadani_more);
                loadani_more.SetPosition_Contentlist();
            }


            Init_Data();
            ParameterizedThreadStart pts = new ParameterizedThreadStart(Start_Get_Content_Thread);
            Get_Content_Thread = new Thread(pts);
            Get_Content_Thread.Start(true);
            // The previous timer was stopped above, so only this one polls through
            // Check_Content_OK_Thread.
            Check_Content_OK = new System.Windows.Threading.DispatcherTimer();
            Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
            Check_Content_OK.Start();


            // Closes the price dropdown and clears its open flag.
            dropdown_list_contentprice.Visibility = System.Windows.Visibility.Hidden;
            b_contentprice_dropdown_click = false;
        }
        #endregion
    }
}
