/*
 * Drives the paged content list for the selected sp item, subcategory and price filter. Each
 * dropdown handler resets paging, starts Start_Get_Content_Thread on a worker thread and starts
 * the 500 ms Check_Content_OK timer. DataChange instead stores the selection, sizes the page and
 * hands off to Create_ContentList_Page. The worker clears the subcategory's b_contentOk flag and
 * asks the UserManager list object for the visible tab for an index range of items. Each timer
 * tick on the UI thread waits for b_contentOk to return to true, then filters and trims
 * ContentList, passes it to Add_Contents_TEMP, and either fetches the next block or stops the
 * timer and sets the pager through PageNumState. Selection indexes are mirrored onto main_win, and
 * refresh_fav_icon and refresh_down_icon re-mark shown items against main_win's favourite and
 * download-history id lists.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Media.Animation;

namespace fenvania.MainPage
{
    /// <summary>
    /// content_list.xaml 的互動邏輯
    /// </summary>
    public partial class content_list : UserControl
    {
        // ------------------------------- Get Content -------------------------------
        // --------- 檢查資料是否存在 ---------
        void Check_Content_OK_Thread(object source, EventArgs e)
        {
            // Tick handler of the Check_Content_OK DispatcherTimer, so it runs on the UI thread
            // every 500 ms. It does nothing until b_contentOk on the current subcategory is true
            // again; Start_Get_Content_Thread clears it before each request. Each finishing path
            // stops the timer, hides the loading animation and sets b_checkcontentok_finish. The
            // one path that fetches more leaves the timer running, so a later tick handles the
            // next block.
            if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).b_contentOk)
            {
                // After more than one error, while still on the first block of the current page
                // (add_page == current_page), an empty list ends polling here with the status
                // label and refresh link shown. A non-empty list falls through to the checks below
                // instead.
                if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_errorcount > 1 && add_page == current_page)
                {
                    // Stop is called before the empty check. With a non-empty list, control
                    // continues to the branches below, which stop the timer again.
                    Check_Content_OK.Stop();
                    HiddenAni();                    
                    if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count == 0)
                    {
                        lb_showstatus.Visibility = Visibility.Visible;
                        tb_refresh.Visibility = Visibility.Visible;

                        // PageNumState(1) gives a dimmed single-page pager; 2 enables it for
                        // current_page and pageNum.
                        if (current_page == 1)
                            PageNumState(1);
                        else
                            PageNumState(2);
                        b_checkcontentok_finish = true;
                        return;
                    }
                }

                // Fetching ends once errors pass three or add_page has reached pageNum. The
                // add_page > 1 term keeps the first block from ending here when pageNum is still
                // 1, so that case goes to the else branch. E.g. pageNum 3 with add_page 3 ends
                // here; add_page 2 does not.
                if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_errorcount > 3 || (add_page >= pageNum && add_page > 1))
                {
                    // The filter, including its REQ_NUM trim, is skipped when the sp item has
                    // exactly one subcategory and its id is empty.
                    if ((((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count != 1) || (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[0]).strSubcategoryId != ""))
                    {
                        ContentList_Filter(((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList);
                    }
                    if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count == 0)
                    {
                        lb_showstatus.Visibility = Visibility.Visible;

                        // The refresh link is hidden when the reported total (Int_ContentCount) is
                        // 0, and shown when items were reported but the list is empty.
                        if(((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount == 0)
                            tb_refresh.Visibility = Visibility.Hidden;
                        else
                            tb_refresh.Visibility = Visibility.Visible;

                        if (current_page == 1)
                            PageNumState(1);
                        else
                            PageNumState(2);
                    }
                    else
                    {
                        // Add_Contents_TEMP receives the reported total together with the filtered
                        // list.
                        Add_Contents_TEMP(((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount, ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);
                    }

                    Check_Content_OK.Stop();
                    HiddenAni();
                    b_checkcontentok_finish = true;
                }
                else
                {
                    // Same single-empty-id exception as in the branch above.
                    if ((((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count != 1) || (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[0]).strSubcategoryId != ""))
                    {
                        ContentList_Filter(((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList);
                    }

                    // The pager is made visible before deciding whether to fetch more, so it shows
                    // while later blocks load.
                    lb_page.Visibility = Visibility.Visible;
                    img_input.Visibility = Visibility.Visible;
                    tb_curpage.Visibility = Visibility.Visible;
                    lb_pagenum.Visibility = Visibility.Visible;
                    
                    // Replaces myTimer with a new 500 ms timer whose tick runs DisableButton; this
                    // method does not start it.
                    myTimer = new System.Windows.Threading.DispatcherTimer();
                    myTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                    myTimer.Tick += new EventHandler(DisableButton);
                    
                    // More is fetched only when this block holds fewer than REQ_NUM items and
                    // fewer than the reported total. E.g. REQ_NUM 12, 5 items held,
                    // Int_ContentCount 40: the 5 are shown, add_page moves on and a fetch for the
                    // next index range starts.
                    if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count < REQ_NUM && ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count < ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount)
                    {
                        Add_Contents_TEMP(((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount, ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);
                        // add_page advances before the thread starts because
                        // Start_Get_Content_Thread derives its index range from it.
                        add_page++;
                        // false is passed as b_newsort for follow-up blocks; the dropdown handlers
                        // pass true for a new selection.
                        bool b = false;
                        ParameterizedThreadStart starter = new ParameterizedThreadStart(Start_Get_Content_Thread);
                        Get_Content_Thread = new Thread(starter);
                        Get_Content_Thread.Name = "GetContentThread";
                        Get_Content_Thread.Start(b);
                        // Returns without stopping Check_Content_OK, so the same timer polls for
                        // this new request.
                        return;
                    }
                    else
                    {
                        // The list is full or nothing more is reported: show what is held, or the
                        // empty status.
                        if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Count == 0)
                        {
                            lb_showstatus.Visibility = Visibility.Visible;

                            if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount == 0)
                                tb_refresh.Visibility = Visibility.Hidden;
                            else
                                tb_refresh.Visibility = Visibility.Visible;

                            if (current_page == 1)
                                PageNumState(1);
                            else
                                PageNumState(2);
                        }
                        else
                        {
                            Add_Contents_TEMP(((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).Int_ContentCount, ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList);                            
                        }
                    }

                    Check_Content_OK.Stop();
                    HiddenAni();
                    b_checkcontentok_finish = true;
                }
            }
        }

        // --------- 設定頁面按鈕狀態 ---------
        void PageNumState(int state)
        {
            // State 1 is a dimmed, non-editable single page labelled "of 1" with both arrows
            // hidden. State 2 is full opacity and editable, with the text box set to current_page
            // and the label to pageNum. Any other value leaves the controls unchanged.
            switch (state)
            {
                case 1:
                    lb_page.Visibility = Visibility.Visible;
                    img_input.Visibility = Visibility.Visible;
                    tb_curpage.Visibility = Visibility.Visible;
                    lb_pagenum.Visibility = Visibility.Visible;

                    lb_page.Opacity = 0.3;
                    img_input.Opacity = 0.3;
                    lb_pagenum.Opacity = 0.3;
                    tb_curpage.Opacity = 0.3;
                    tb_curpage.Text = "1";
                    tb_curpage.IsHitTestVisible = false;
                    lb_pagenum.Content = CommonString.strOf + " 1";

                    img_left.Visibility = Visibility.Hidden;
                    img_right.Visibility = Visibility.Hidden;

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

                    // Case 2 only ever shows arrows. Left needs a previous page; right needs a
                    // page after current_page. The dropdown handlers hide both arrows before a
                    // reload.
                    if(current_page > 1)
                        img_left.Visibility = Visibility.Visible;
                    if(pageNum > 1 && current_page != pageNum)
                        img_right.Visibility = Visibility.Visible;

                    lb_pagenum.Content = CommonString.strOf + " " + pageNum;
                    tb_curpage.Text = current_page.ToString();                   
                    break;
                default:
                    break;
            }
        }
        // --------- Content 過濾 ---------
        private void ContentList_Filter(ArrayList subcategorylist)
        {
            // 去掉"All"裡面的元素
            if (m_subcategory_index == AllIndex)
            {
                // For the All entry (AllIndex), drops items whose subcategory this sp item does
                // not list and items from other pages. Then, for any selected subcategory, the
                // list is trimmed to REQ_NUM items. It returns early, before the trim, when the
                // only subcategory is the empty-id one.
                if (subcategorylist.Count == 1 && ((CommonSubcategoryItem)subcategorylist[0]).strSubcategoryId == "")
                    return;

                // Collects every subcategory id, the empty one at AllIndex included, for the
                // membership test.
                ArrayList subcategory_arr = new ArrayList();
                for (int i = 0; i < subcategorylist.Count; i++)
                {
                    subcategory_arr.Add(((CommonSubcategoryItem)subcategorylist[i]).strSubcategoryId);
                }
                // Walks a shallow clone, so removing from the live ContentList does not shift the
                // indexes being iterated.
                ArrayList list_All = (ArrayList)((CommonSubcategoryItem)subcategorylist[AllIndex]).ContentList.Clone();
                for (int i = 0; i < list_All.Count; i++)
                {
                    // An item is kept when its SubcategoryID is empty or matches one of the listed
                    // ids.
                    if (subcategory_arr.IndexOf(((ContentData)list_All[i]).SubcategoryID) == -1 && ((ContentData)list_All[i]).SubcategoryID != "")//若上一層裡面沒有此ID, 則移除此Content
                    {
                        ((CommonSubcategoryItem)subcategorylist[AllIndex]).ContentList.Remove((ContentData)list_All[i]);                        
                    }
                    // Items stamped with a different CurrentPage are dropped too. ArrayList.Remove
                    // does nothing if the check above already removed the item.
                    if(((ContentData)list_All[i]).CurrentPage != current_page) ((CommonSubcategoryItem)subcategorylist[AllIndex]).ContentList.Remove((ContentData)list_All[i]);
                }
            }
            {
                // Keeps the first REQ_NUM items. E.g. 15 held with REQ_NUM 12 removes the 3 at
                // indexes 12 to 14.
                if (((CommonSubcategoryItem)subcategorylist[m_subcategory_index]).ContentList.Count > REQ_NUM)
                {
                    ((CommonSubcategoryItem)subcategorylist[m_subcategory_index]).ContentList.RemoveRange(REQ_NUM, ((CommonSubcategoryItem)subcategorylist[m_subcategory_index]).ContentList.Count - REQ_NUM);
                }                
            }
        }
        /// <summary>
        /// The fetch threads branch on the tab marks (img_store, img_premium, img_paid), which
        /// only the UI thread may read.
        /// </summary>
        private bool TabShown(Image mark)
        {
            // Dispatcher.Invoke blocks the calling worker until the UI thread has run the
            // delegate, so b_shown is set before it is returned.
            bool b_shown = false;
            this.Dispatcher.Invoke(new noarg(delegate { b_shown = mark.Visibility == Visibility.Visible; }));
            return b_shown;
        }
        // --------- 進入Thread開始抓Content ---------
        private void Start_Get_Content_Thread(object obj)
        {
            // Runs on Get_Content_Thread. The loading animation is queued to the UI thread with
            // BeginInvoke at Send priority, so this thread does not wait for it.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(VisibleAni));

            bool b_newsort = (bool)obj;
            // Tabs are tested in the order store, premium, paid, and the first one shown picks the
            // list source. If none is shown, no request is made and b_contentOk stays false.
            bool b_store = TabShown(main_win.img_store);
            bool b_premium = TabShown(main_win.img_premium);
            bool b_paid = TabShown(main_win.img_paid);
            string strUserId = "";
            // A login status of 1 sends the user id; otherwise the id stays empty.
            if (main_win.UserManager.m_loginStatus == 1)
            {
                // Records add_page - 1 in pageNologin when a refresh has started with no refresh
                // guid yet. The pageNologin == 0 test limits this to while it is still 0.
                if (pageNologin == 0 && current_refreshData_guid == "" && b_startrefreshdata) pageNologin = add_page - 1;
                strUserId = main_win.UserManager.m_UserId;
            }
            else strUserId = "";

            // Both terms reduce to (add_page - 1) * CON_NUM, and end - start + 1 equals REQ_NUM.
            // E.g. CON_NUM = REQ_NUM = 12, current_page 2, add_page 3: start 25, end 36.
            int start_index = (current_page - 1) * CON_NUM + (add_page - current_page) * CON_NUM + 1;
            int end_index = (current_page - 1) * CON_NUM + (add_page - current_page) * CON_NUM + REQ_NUM;
            {
                ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).b_contentOk = false;
                {
                    // When b_contentlist_clear is set, the list is cleared and the flag is reset,
                    // so only the next request after the flag is set clears it.
                    if (b_contentlist_clear)
                    {
                        b_contentlist_clear = false;
                        ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).ContentList.Clear();
                    }
                }                
                
                if (b_store)
                {

                    // Store tab uses GetFeatureContentList with ContentType.free.
                    // m_contentprice_index 0, 1 and 2 pick ContentPrice.all, free and paid; any
                    // other index sends no request.
                    if (m_contentprice_index == 0)
                        main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(m_MainCategoryItem, (CommonSpItem)m_MainCategoryItem.SpList[m_sp_index], (CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index], start_index, end_index, ContentType.free, ContentPrice.all, strUserId, "0", "", current_page, b_newsort);
                    else if (m_contentprice_index == 1)
                        main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(m_MainCategoryItem, (CommonSpItem)m_MainCategoryItem.SpList[m_sp_index], (CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index], start_index, end_index, ContentType.free, ContentPrice.free, strUserId, "0", "", current_page, b_newsort);
                    else if (m_contentprice_index == 2)
                        main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(m_MainCategoryItem, (CommonSpItem)m_MainCategoryItem.SpList[m_sp_index], (CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index], start_index, end_index, ContentType.free, ContentPrice.paid, strUserId, "0", "", current_page, b_newsort);

                }
                else if (b_premium)
                {
                    // Premium tab uses the same price mapping against GetAllContentList with
                    // ContentType.premium.
                    if (m_contentprice_index == 0)
                        main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(m_MainCategoryItem, (CommonSpItem)m_MainCategoryItem.SpList[m_sp_index], (CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index], start_index, end_index, ContentType.premium, ContentPrice.all, strUserId, "0", "", current_page, b_newsort);
                    else if (m_contentprice_index == 1)
                        main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(m_MainCategoryItem, (CommonSpItem)m_MainCategoryItem.SpList[m_sp_index], (CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index], start_index, end_index, ContentType.premium, ContentPrice.free, strUserId, "0", "", current_page, b_newsort);
                    else if (m_contentprice_index == 2)
                        main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(m_MainCategoryItem, (CommonSpItem)m_MainCategoryItem.SpList[m_sp_index], (CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index], start_index, end_index, ContentType.premium, ContentPrice.paid, strUserId, "0", "", current_page, b_newsort);
                }
                else if (b_paid)
                {
                    // Paid tab ignores the price index. It passes main_win.UserManager.m_UserId
                    // directly rather than strUserId, with "1" where the other calls pass "0".
                    main_win.UserManager.GetPaidContentList.GetAllContentInSubcategory(m_MainCategoryItem, (CommonSpItem)m_MainCategoryItem.SpList[m_sp_index], (CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index], start_index, end_index, ContentType.premium, ContentPrice.all, main_win.UserManager.m_UserId,"1","", current_page, b_newsort);
                }
            }            
        }
        // ------------------------------ Public --------------------------------
        public void DataChange(CommonMainCategoryItem maincategoryitem, int sp_index, int subcategory_index, int contentprice_index, bool b_listview)
        {
            // Polling for an earlier selection stops before the state it reads is replaced.
            if (Check_Content_OK != null) 
                Check_Content_OK.Stop();
            // Each selection index is kept locally and mirrored onto main_win.
            m_MainCategoryItem = maincategoryitem;
            m_sp_index = sp_index;
            main_win.m_sp_index = sp_index;
            m_subcategory_index = subcategory_index;
            main_win.m_subcategory_index = subcategory_index;
            m_contentprice_index = contentprice_index;
            main_win.m_contentprice_index = contentprice_index;
            b_ListView = b_listview;

            // Grid capacity is computed with integer division: columns = (Width - 109) / 101 and
            // rows = (panel Height - 30) / 130. E.g. Width 715 and Height 550 give 6 and 4, so
            // CON_NUM is 24.
            int x_num = (Convert.ToInt32(this.Width) - 109) / 101;
            int y_num = (Convert.ToInt32(main_wrappanel.Height) - 30) / 130;
            // Y_NUM is kept for refresh_fav_icon and refresh_down_icon, which use it to pick out
            // ThumbnailWithBack entries.
            Y_NUM = y_num;
            // List view sizes by rows of the screen height instead, (cur_resolution.Height - 247)
            // / 34; e.g. a height of 768 gives 15.
            if (!b_ListView)
                CON_NUM = x_num * y_num;
            else
                CON_NUM = (Convert.ToInt32(main_win.cur_resolution.Height) - 247) / 34;

            // Each request asks for exactly one page of items.
            REQ_NUM = CON_NUM;

            Create_ContentList_Page();
        }

        // Web Service 序新Content list上的fav圖示
        public void refresh_fav_icon()
        {
            // In grid mode, each index i with (i + 1) % Y_NUM == 0 is cast to ThumbnailWithBack
            // and the rest to Thumbnail; e.g. Y_NUM 4 picks indexes 3, 7 and 11. Y_NUM must be
            // nonzero or the modulo throws.
            if (!b_ListView)
            {
                for (int i = 0; i < AllThumbnail.Count; i++)
                {
                    if ((i + 1) % Y_NUM == 0)
                    {
                        ((ThumbnailWithBack)AllThumbnail[i]).imageFav.Visibility = Visibility.Hidden;
                        // Each icon is hidden first, then shown if the item's SPContentID appears
                        // anywhere in main_win.fav_id_list, so favourites that were removed are
                        // cleared too.
                        for (int j = 0; j < main_win.fav_id_list.Count; j++)
                        {
                            if ((string)main_win.fav_id_list[j] == ((ThumbnailWithBack)AllThumbnail[i]).m_Data.SPContentID)
                            {
                                ((ThumbnailWithBack)AllThumbnail[i]).imageFav.Visibility = Visibility.Visible;
                            }
                        }                        
                    }
                    else
                    {
                        ((Thumbnail)AllThumbnail[i]).imageFav.Visibility = Visibility.Hidden;
                        for (int j = 0; j < main_win.fav_id_list.Count; j++)
                        {
                            if ((string)main_win.fav_id_list[j] == ((Thumbnail)AllThumbnail[i]).m_Data.SPContentID)
                            {
                                ((Thumbnail)AllThumbnail[i]).imageFav.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
            else
            {
                // List view does the same over AllListItem, with no Y_NUM split.
                for (int i = 0; i < AllListItem.Count; i++)
                {
                    ((ListviewItem)AllListItem[i]).imageFav.Visibility = Visibility.Hidden;
                    for (int j = 0; j < main_win.fav_id_list.Count; j++)
                    {
                        if ((string)main_win.fav_id_list[j] == ((ListviewItem)AllListItem[i]).m_Data.SPContentID)
                        {
                            ((ListviewItem)AllListItem[i]).imageFav.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        // Web Service 序新Content list上的download圖示
        public void refresh_down_icon()
        {
            // Only grid thumbnails are updated; in list view the method does nothing.
            if (!b_ListView)
            {
                for (int i = 0; i < AllThumbnail.Count; i++)
                {
                    if ((i + 1) % Y_NUM == 0)
                    {
                        // The first id match in downloadhis_id_list sets the Downloaded tag and
                        // ends the scan. No match resets the tag to None, so earlier marks are
                        // cleared.
                        bool b_downloaded = false;
                        for (int j = 0; j < main_win.downloadhis_id_list.Count; j++)
                        {
                            if ((string)main_win.downloadhis_id_list[j] == ((ThumbnailWithBack)AllThumbnail[i]).m_Data.SPContentID)
                            {
                                ((ThumbnailWithBack)AllThumbnail[i]).UpdateStatusTag((int)ThumbnailStatusTag.Downloaded);
                                b_downloaded = true;
                                break;                                
                            }
                        }
                        if (!b_downloaded)
                        {
                            ((ThumbnailWithBack)AllThumbnail[i]).UpdateStatusTag((int)ThumbnailStatusTag.None);
                        }
                    }
                    else
                    {
                        bool b_downloaded = false;
                        for (int j = 0; j < main_win.downloadhis_id_list.Count; j++)
                        {
                            if ((string)main_win.downloadhis_id_list[j] == ((Thumbnail)AllThumbnail[i]).m_Data.SPContentID)
                            {
                                ((Thumbnail)AllThumbnail[i]).UpdateStatusTag((int)ThumbnailStatusTag.Downloaded);
                                b_downloaded = true;
                                break;
                            }
                        }
                        if (!b_downloaded)
                        {
                            ((Thumbnail)AllThumbnail[i]).UpdateStatusTag((int)ThumbnailStatusTag.None);
                        }
                    }
                }
            }
        }
        // ------------------------------ Event Click ------------------------------
        // --------- 三層下拉式選單 ---------
        private void SP_DropdownItem_Click(int sp_index, string name)
        {
            // Choosing an sp item resets subcategory and price to 0, here and on main_win. It
            // clears the shown items and stops polling, then rebuilds the subcategory dropdown and
            // starts a new fetch.
            m_sp_index = sp_index;
            main_win.m_sp_index = sp_index;
            m_subcategory_index = 0;
            main_win.m_subcategory_index = 0;
            m_contentprice_index = 0;
            main_win.m_contentprice_index = 0;

            img_arrow3.Visibility = Visibility.Hidden;
            subcate_canvas.Visibility = Visibility.Hidden;
            img_arrow4.Visibility = Visibility.Hidden;
            contentprice_canvas.Visibility = Visibility.Hidden;
            lb_page.Visibility = Visibility.Hidden;
            img_input.Visibility = Visibility.Hidden;
            tb_curpage.Visibility = Visibility.Hidden;
            lb_pagenum.Visibility = Visibility.Hidden;
            img_left.Visibility = Visibility.Hidden;
            img_right.Visibility = Visibility.Hidden;
            lb_showstatus.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;

            main_wrappanel.Children.Clear();
            GC.Collect();
            if (Check_Content_OK != null) 
                Check_Content_OK.Stop();

            lb_sp.Text = ((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).strSpName;
            if (((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count > 0)
            {
                // The arrow and canvas are added to title_stackpanel only when absent, because WPF
                // throws when an element that already has a parent is added again.
                if (title_stackpanel.Children.IndexOf(img_arrow3) == -1)
                {
                    title_stackpanel.Children.Add(img_arrow3);
                }
                if (title_stackpanel.Children.IndexOf(subcate_canvas) == -1)
                {
                    title_stackpanel.Children.Add(subcate_canvas);
                }
                img_arrow3.Visibility = Visibility.Visible;
                subcate_canvas.Visibility = Visibility.Visible;

                dropdown_list_subcate.Children.Clear();
                subcate_dropdown_list = new ArrayList();
                
                // AllIndex is recomputed below as the last listed subcategory with an empty id, or
                // stays -1 when there is none.
                AllIndex = -1;
                List<UIElement> list = new List<UIElement>();
                for (int i = 0; i < ((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count; i++)
                {                     
                    // Entries flagged b_add_all get no dropdown item. Each item carries its
                    // SubcategoryList index i, so Subcate_DropdownItem_Click receives that index
                    // directly.
                    if (!((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[i]).b_add_all)
                    {
                        DropDownItem item = new DropDownItem(i, ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[i]).strSubcategoryName, 120, 21);
                        item.clickEvent3 += new ComboDelegate(Subcate_DropdownItem_Click);

                        // When the subcategory count, b_add_all entries included, exceeds
                        // dropdown_item_cnt, items are gathered for a scrolling list instead of
                        // being added directly.
                        if (((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count > dropdown_item_cnt)
                        {
                            item.Setlb_nameWidth();
                            list.Add(item);
                        }
                        else
                        {
                            dropdown_list_subcate.Children.Add(item);
                        }
                        subcate_dropdown_list.Add(item);

                        if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[i]).strSubcategoryId == "") AllIndex = i;
                    }                    
                }
                if (list.Count != 0)
                {
                    // Scroll sizes follow the 21-pixel item height; e.g. dropdown_item_cnt 8 gives
                    // 130 and 168.
                    m_scrollviewer = new myScroll(list, dropdown_item_cnt * 21 - 38, dropdown_item_cnt * 21, 117, false);
                    dropdown_list_subcate.Children.Add(m_scrollviewer);
                }

                // The label shows subcategory 0, the index just reset.
                lb_subcate.Text = ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).strSubcategoryName;

                // When the price dropdown stays hidden, m_contentprice_index remains 0, which
                // Start_Get_Content_Thread maps to ContentPrice.all.
                if (((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).strApiVersion != "2.0" && main_win.img_paid.Visibility == Visibility.Hidden)
                {
                    img_arrow4.Visibility = Visibility.Visible;
                    contentprice_canvas.Visibility = Visibility.Visible;                    
                }
                else
                {
                    img_arrow4.Visibility = Visibility.Hidden;
                    contentprice_canvas.Visibility = Visibility.Hidden;
                }
                lb_contentprice.Text = ((DropDownItem)contentprice_dropdown_list[m_contentprice_index]).sel_name;

                // Paging restarts at page 1 with add_page on it, so the first request covers items
                // 1 to REQ_NUM.
                current_page = 1;                
                pageNum = 1;
                add_page = current_page;

                VisibleAni();
                Init_Data();

                // true is passed as b_newsort for a new selection.
                bool b = true;
                ParameterizedThreadStart starter = new ParameterizedThreadStart(Start_Get_Content_Thread);
                Get_Content_Thread = new Thread(starter);
                Get_Content_Thread.Name = "Get_Content_Thread";
                Get_Content_Thread.Start(b);

                // A new timer replaces the stopped one. Its first tick comes at least 500 ms after
                // the fetch thread starts, and it keeps polling until Check_Content_OK_Thread
                // stops it.
                Check_Content_OK = new System.Windows.Threading.DispatcherTimer();
                Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
                Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
                Check_Content_OK.Start();
            }
            else
            {
                // With no subcategories, no fetch or polling starts. The pager is dimmed as a
                // single page and only the status label is shown.
                lb_page.Opacity = 0.3;
                img_input.Opacity = 0.3;
                lb_pagenum.Opacity = 0.3;
                tb_curpage.Opacity = 0.3;
                tb_curpage.Text = "1";
                tb_curpage.IsHitTestVisible = false;
                lb_pagenum.Content = CommonString.strOf + " 1";

                lb_showstatus.Visibility = Visibility.Visible;

                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;
            }
            // The sp dropdown closes and its open flag resets on both branches.
            dropdown_list_sp.Visibility = Visibility.Hidden;
            b_sp_dropdown_click = false;
        }

        private void Subcate_DropdownItem_Click(int subcategory_index, string name)
        {
            // Same reload as an sp choice, but the sp item and its dropdown stay as they are.
            // Price resets to 0 and paging restarts at page 1.
            m_subcategory_index = subcategory_index;
            main_win.m_subcategory_index = subcategory_index;
            m_contentprice_index = 0;
            main_win.m_contentprice_index = 0;

            lb_page.Visibility = Visibility.Hidden;
            img_input.Visibility = Visibility.Hidden;
            tb_curpage.Visibility = Visibility.Hidden;
            lb_pagenum.Visibility = Visibility.Hidden;
            img_left.Visibility = Visibility.Hidden;
            img_right.Visibility = Visibility.Hidden;
            lb_showstatus.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;

            main_wrappanel.Children.Clear();
            GC.Collect();
            
            lb_subcate.Text = ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).strSubcategoryName;
            // After the reset, contentprice_dropdown_list[0] supplies the price label.
            lb_contentprice.Text = ((DropDownItem)contentprice_dropdown_list[m_contentprice_index]).sel_name;

            if (Check_Content_OK != null) 
                Check_Content_OK.Stop();
            current_page = 1;
            pageNum = 1;
            add_page = current_page;

            VisibleAni();
            Init_Data();

            bool b = true;
            ParameterizedThreadStart starter = new ParameterizedThreadStart(Start_Get_Content_Thread);
            Get_Content_Thread = new Thread(starter);
            Get_Content_Thread.Start(b);

            // Polling restarts with a fresh 500 ms timer, as in SP_DropdownItem_Click.
            Check_Content_OK = new System.Windows.Threading.DispatcherTimer();
            Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
            Check_Content_OK.Start();
            
            dropdown_list_subcate.Visibility = Visibility.Hidden;
            b_subcate_dropdown_click = false;
        }

        private void ContentPrice_DropdownItem_Click(int contentprice_index, string name)
        {
            // Only the price filter changes. The sp item and subcategory stay, paging restarts at
            // page 1 and the list is fetched again with b_newsort true.
            m_contentprice_index = contentprice_index;
            main_win.m_contentprice_index = contentprice_index;

            lb_page.Visibility = Visibility.Hidden;
            img_input.Visibility = Visibility.Hidden;
            tb_curpage.Visibility = Visibility.Hidden;
            lb_pagenum.Visibility = Visibility.Hidden;
            img_left.Visibility = Visibility.Hidden;
            img_right.Visibility = Visibility.Hidden;
            lb_showstatus.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;

            main_wrappanel.Children.Clear();
            GC.Collect();
            if (Check_Content_OK != null) 
                Check_Content_OK.Stop();

            lb_contentprice.Text = ((DropDownItem)contentprice_dropdown_list[m_contentprice_index]).sel_name;

            current_page = 1;
            pageNum = 1;
            add_page = current_page;
       
            VisibleAni();
            Init_Data();

            bool b = true;
            ParameterizedThreadStart starter = new ParameterizedThreadStart(Start_Get_Content_Thread);
            Get_Content_Thread = new Thread(starter);
            Get_Content_Thread.Start(b);

            Check_Content_OK = new System.Windows.Threading.DispatcherTimer();
            Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
            Check_Content_OK.Start();

            dropdown_list_contentprice.Visibility = Visibility.Hidden;
            b_contentprice_dropdown_click = false;
        }
    }
}
