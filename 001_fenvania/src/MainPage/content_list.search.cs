/*
 * Runs a keyword search across every entry of the current main category's SpList and adds the
 * results to the content list as they arrive. Start_Get_Content_Thread_SEARCH empties the
 * thumbnail and list-item collections. For each SpList entry it then picks the "all" subcategory,
 * or the last subcategory, resets that item's ready flag and results, and passes it to one of
 * three UserManager loaders chosen by the visible tab and price filter. CheckContentOkThreadSearch
 * rescans those subcategories and, for each one that is ready under current_guid, filters its
 * results with SearchList_Filter and adds them once through Add_Content_Search. When the ready
 * count reaches subcategory_totalcount, it stops Check_Content_OK and updates the paging controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;


namespace fenvania.MainPage
{
    /// <summary>
    /// content_list.xaml 的互動邏輯
    /// </summary>
    public partial class content_list : UserControl
    {
        /// <summary>
        /// Issues one search request per SpList entry, starting with the selected entry
        /// (m_sp_index) and then covering the others in list order. The object parameter matches
        /// the ParameterizedThreadStart shape and must be a boxed bool, because the unboxing cast
        /// below throws for any other type or for null. Nothing is returned: results are expected
        /// in each subcategory item's SearchList, where CheckContentOkThreadSearch picks them up.
        /// </summary>
        private void Start_Get_Content_Thread_SEARCH(object obj)
        {
            // Retry flag, passed unchanged to every GetAllContentInSubcategory call.
            bool b_RetryLoad = (bool)obj;
            // Captures the search GUID once, so every later block can compare it with the live
            // current_guid field. Once the two differ, that block's reset and request are skipped.
            // The AllThumbnail and AllListItem reset below is not guarded this way.
            string guid = this.current_guid;
            // The three tab flags select the loader in strict priority: store, then premium, then
            // paid. If none of the three tabs is shown, no request is sent, although the selected
            // subcategories are still reset.
            bool b_store = TabShown(this.main_win.img_store);
            bool b_premium = TabShown(this.main_win.img_premium);
            bool b_paid = TabShown(this.main_win.img_paid);

            // Fresh collections for this search, which Add_Content_Search fills later.
            // CheckContentOkThreadSearch reads one of them, chosen by b_ListView, to decide
            // whether the result is empty.
            AllThumbnail = new ArrayList();
            AllListItem = new ArrayList();

            string userid = "";

            // Only login status 1 sends the user id to the store and premium loaders; any other
            // status sends an empty string. The paid loader below reads m_UserId directly,
            // whatever the login status is.
            if (this.main_win.UserManager.m_loginStatus == 1)
            {
                userid = this.main_win.UserManager.m_UserId;

            } else {
                userid = "";

            }

            // Gets the position of the "all" subcategory in the selected entry's list, or -1 when
            // that entry has none. The result chooses which single subcategory receives the
            // request.
            int subcategory_index = Get_AllSubcategory_Index(((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList);

            // With no "all" subcategory, the request goes to the last item of the list. For
            // example, a list of 4 items gives Count - 1 = 3.
            if (subcategory_index == -1)
            {
                int subcategory_count = ((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList.Count - 1;

                // The reset must come before the request: b_searckOk = false and an empty
                // SearchList make CheckContentOkThreadSearch ignore this subcategory until fresh
                // results mark it ready again.
                if (guid == this.current_guid)
                {
                    ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count]).b_searckOk = false;
                    ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count]).SearchList.Clear();

                    // Store tab: the GetFeatureContentList loader with ContentType.free.
                    // m_contentprice_index maps 0 to ContentPrice.all, 1 to ContentPrice.free and
                    // 2 to ContentPrice.paid; any other value sends no request. The fixed
                    // arguments 1 and REQ_NUM, the "0" flag, m_searchkey and current_page are the
                    // same in every store and premium call.
                    if (b_store)
                    {
                        if (this.m_contentprice_index == 0)
                        {
                            this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.free, ContentPrice.all, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                        }
                        else if (this.m_contentprice_index == 1)
                        {
                            this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.free, ContentPrice.free, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                        }
                        else if (this.m_contentprice_index == 2)
                        {
                            this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.free, ContentPrice.paid, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);
                        }
                    }
                    else if (b_premium)
                    {
                        // Premium tab: the same price mapping, with the GetAllContentList loader
                        // and ContentType.premium.
                        if (this.m_contentprice_index == 0)
                        {
                            this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.premium, ContentPrice.all, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                        }
                        else if (this.m_contentprice_index == 1)
                        {
                            this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.premium, ContentPrice.free, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                        }
                        else if (this.m_contentprice_index == 2)
                        {
                            this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.premium, ContentPrice.paid, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);
                        }

                    } else if (b_paid) {
                        // Paid tab: one call, with no price choice. It passes ContentType.premium,
                        // ContentPrice.all, the "1" flag instead of "0", and UserManager.m_UserId
                        // instead of the login-gated userid.
                        this.main_win.UserManager.GetPaidContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.premium, ContentPrice.all, this.main_win.UserManager.m_UserId, "1", this.m_searchkey, this.current_page, b_RetryLoad);
                    }
                }

            } else {
                // The same reset and loader choice as the branch above, aimed at the "all"
                // subcategory that was found.
                if (guid == this.current_guid)
                {
                    ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index]).b_searckOk = false;
                    ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index]).SearchList.Clear();

                    if (b_store)
                    {
                        if (this.m_contentprice_index == 0)
                        {
                            this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.free, ContentPrice.all, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                        }
                        else if (this.m_contentprice_index == 1)
                        {
                            this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.free, ContentPrice.free, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                        }
                        else if (this.m_contentprice_index == 2)
                        {
                            this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.free, ContentPrice.paid, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);
                        }
                    }
                    else if (b_premium)
                    {
                        if (this.m_contentprice_index == 0)
                        {
                            this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.premium, ContentPrice.all, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                        }
                        else if (this.m_contentprice_index == 1)
                        {
                            this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.premium, ContentPrice.free, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                        }
                        else if (this.m_contentprice_index == 2)
                        {
                            this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.premium, ContentPrice.paid, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);
                        }

                    }
                    else if (b_paid)
                    {
                        this.main_win.UserManager.GetPaidContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[this.m_sp_index]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.premium, ContentPrice.all, this.main_win.UserManager.m_UserId, "1", this.m_searchkey, this.current_page, b_RetryLoad);
                    }
                }
            }

            // Repeats the request for every other SpList entry, so the search spans the whole main
            // category. Skipping k == m_sp_index stops the entry handled above from being
            // requested twice. The branch order here is the reverse of the one above (found index
            // first), but the choice of target is the same.
            for (int k = 0; k < this.m_MainCategoryItem.SpList.Count; k++)
            {
                if (k != this.m_sp_index)
                {
                    // Reuses subcategory_index for each entry k. Each entry's own list decides
                    // between its "all" subcategory and its last one.
                    subcategory_index = Get_AllSubcategory_Index(((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList);

                    if (subcategory_index != -1)
                    {
                        // Guarded per entry, so a GUID change partway through the loop stops
                        // requests for the remaining entries only.
                        if (guid == this.current_guid)
                        {
                            ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index]).b_searckOk = false;
                            ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index]).SearchList.Clear();

                            if (b_store)
                            {
                                if (this.m_contentprice_index == 0)
                                {
                                    this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.free, ContentPrice.all, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                                }
                                else if (this.m_contentprice_index == 1)
                                {
                                    this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.free, ContentPrice.free, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                                }
                                else if (this.m_contentprice_index == 2)
                                {
                                    this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.free, ContentPrice.paid, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);
                                }
                            }
                            else if (b_premium)
                            {
                                if (this.m_contentprice_index == 0)
                                {
                                    this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.premium, ContentPrice.all, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                                }
                                else if (this.m_contentprice_index == 1)
                                {
                                    this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.premium, ContentPrice.free, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                                }
                                else if (this.m_contentprice_index == 2)
                                {
                                    this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.premium, ContentPrice.paid, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);
                                }

                            } else if (b_paid) {
                                // Paid tab for entry k: the same fixed arguments as the
                                // selected-entry paid call, with entry k's item as the target.
                                this.main_win.UserManager.GetPaidContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index], 1, this.REQ_NUM, ContentType.premium, ContentPrice.all, this.main_win.UserManager.m_UserId, "1", this.m_searchkey, this.current_page, b_RetryLoad);
                            }

                        }
                    }
                    else
                    {
                        // Entry k has no "all" subcategory, so its last item is the target,
                        // exactly as for the selected entry.
                        int subcategory_count = ((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList.Count - 1;

                        if (guid == this.current_guid)
                        {
                            ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count]).b_searckOk = false;
                            ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count]).SearchList.Clear();

                            if (b_store)
                            {
                                if (this.m_contentprice_index == 0)
                                {
                                    this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.free, ContentPrice.all, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                                }
                                else if (this.m_contentprice_index == 1)
                                {
                                    this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.free, ContentPrice.free, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                                }
                                else if (this.m_contentprice_index == 2)
                                {
                                    this.main_win.UserManager.GetFeatureContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.free, ContentPrice.paid, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);
                                }
                            }
                            else if (b_premium)
                            {
                                if (this.m_contentprice_index == 0)
                                {
                                    this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.premium, ContentPrice.all, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                                }
                                else if (this.m_contentprice_index == 1)
                                {
                                    this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.premium, ContentPrice.free, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);

                                }
                                else if (this.m_contentprice_index == 2)
                                {
                                    this.main_win.UserManager.GetAllContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.premium, ContentPrice.paid, userid, "0", this.m_searchkey, this.current_page, b_RetryLoad);
                                }

                            } else if (b_paid) {
                                this.main_win.UserManager.GetPaidContentList.GetAllContentInSubcategory(this.m_MainCategoryItem, (CommonSpItem)this.m_MainCategoryItem.SpList[k], (CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_count], 1, this.REQ_NUM, ContentType.premium, ContentPrice.all, this.main_win.UserManager.m_UserId, "1", this.m_searchkey, this.current_page, b_RetryLoad);
                            }
                        }
                    }

                }
            }

        }


        /// <summary>
        /// Event-handler signature. Each call recounts, from zero, how many subcategories are ready
        /// for the current search. Results from any newly ready subcategory are added to the list,
        /// and the display is finished once the count equals subcategory_totalcount. Stopping
        /// Check_Content_OK at that point is the only exit, so the handler keeps running on every
        /// event until the two counts match.
        /// </summary>
        private void CheckContentOkThreadSearch(object source, EventArgs e)
        {
            // A local that starts at 0 on every call. It therefore counts every subcategory that
            // is ready now, not just the ones that became ready since the last call, which is what
            // lets it be compared with the total.
            int subcategory_count = 0;
            int subcategory_index;

            // Scans every SpList entry, including the selected one. The readiness rule is
            // b_searckOk set and m_GUID equal to current_guid, so an item tagged with an earlier
            // search never counts.
            for (int k = 0; k < this.m_MainCategoryItem.SpList.Count; k++)
            {
                // Entries with an "all" subcategory count as one unit; entries without one have
                // each of their subcategories examined separately below.
                subcategory_index = Get_AllSubcategory_Index(((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList);

                if (subcategory_index != -1)
                {
                    if (((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index]).b_searckOk && ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index]).m_GUID == this.current_guid)
                    {
                        subcategory_count++;

                        // Adds results once per entry per search. The key is k followed by the
                        // GUID string (int + string concatenates), so entry 2 gives "2" plus
                        // current_guid. A new GUID produces new keys, which lets the same entry
                        // add results again in a later search without clearing sp_index_list.
                        if (this.sp_index_list.IndexOf(k + this.current_guid) == -1 && ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index]).m_GUID == this.current_guid)
                        {
                            this.sp_index_list.Add(k + this.current_guid);
                            // The filter must run before the add, so that only items belonging to
                            // this entry's subcategories reach the list.
                            SearchList_Filter(((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList, subcategory_index);
                            Add_Content_Search(((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[subcategory_index]).SearchList);
                        }
                    }

                }
                else
                {
                    // Without an "all" subcategory, every subcategory of the entry is checked.
                    // Each ready one adds 1 to subcategory_count; for example, two ready items out
                    // of four add 2.
                    for (int z = 0; z < ((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList.Count; z++)
                    {
                        if (((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[z]).b_searckOk && ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[z]).m_GUID == this.current_guid)
                        {
                            subcategory_count++;

                            // The entry key is still recorded here, but results for this path are
                            // tracked per subcategory in the next step.
                            if (this.sp_index_list.IndexOf(k + this.current_guid) == -1)
                            {
                                this.sp_index_list.Add(k + this.current_guid);
                            }

                            // The per-subcategory key is strSpId + strSubcategoryId +
                            // current_guid. For example, entry id "S", subcategory id "7" and GUID
                            // g give "S7" followed by g. This keeps a subcategory that stays ready
                            // across many calls from being added to the list more than once.
                            if (this.subcategory_index_list.IndexOf(((CommonSpItem)this.m_MainCategoryItem.SpList[k]).strSpId + ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[z]).strSubcategoryId + this.current_guid) == -1 && ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[z]).m_GUID == this.current_guid)
                            {
                                this.subcategory_index_list.Add(((CommonSpItem)this.m_MainCategoryItem.SpList[k]).strSpId + ((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[z]).strSubcategoryId + this.current_guid);
                                SearchList_Filter(((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList, z);
                                Add_Content_Search(((CommonSubcategoryItem)((CommonSpItem)this.m_MainCategoryItem.SpList[k]).SubcategoryList[z]).SearchList);
                            }
                        }
                    }
                }
            }

            // The finish condition is exact equality with subcategory_totalcount, which is
            // maintained outside this handler.
            if (subcategory_count == this.subcategory_totalcount)
            {
                // Clears the remembered search key and stops Check_Content_OK first, so this
                // finishing block runs once per completed search.
                this.m_last_searchkey = "";
                this.Check_Content_OK.Stop();

                this.main_win.uifunc.DisableSwitcher(false);

                this.HiddenAni();

                ArrayList arraylist = new ArrayList();

                // Picks the collection that matches the current view mode. Only its count is used,
                // to choose the empty or non-empty layout.
                if (!this.b_ListView)
                    arraylist = this.AllThumbnail;
                else
                    arraylist = this.AllListItem;

                // No results: the paging controls are dimmed to 0.3 opacity, the page box is fixed
                // at "1" and stops taking clicks, both page arrows are hidden, and the status
                // label is shown.
                if (arraylist.Count == 0)
                {
                    this.lb_page.Opacity = 0.3;
                    this.img_input.Opacity = 0.3;
                    this.lb_pagenum.Opacity = 0.3;
                    this.tb_curpage.Opacity = 0.3;
                    this.tb_curpage.Text = "1";
                    this.tb_curpage.IsHitTestVisible = false;
                    // Page total text, made from CommonString.strOf followed by " 1", so an empty
                    // search always shows a single page.
                    this.lb_pagenum.Content = CommonString.strOf + " 1";

                    lb_showstatus.Visibility = Visibility.Visible;

                    img_left.Visibility = Visibility.Hidden;
                    img_right.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Results exist: restores full opacity and clicks on the page box, and hides
                    // the status label and the refresh control. The arrows and page text are left
                    // as they were.
                    this.lb_page.Opacity = 1;
                    this.img_input.Opacity = 1;
                    this.lb_pagenum.Opacity = 1;
                    this.tb_curpage.Opacity = 1;
                    this.tb_curpage.IsHitTestVisible = true;

                    lb_showstatus.Visibility = Visibility.Hidden;

                    this.tb_refresh.Visibility = Visibility.Hidden;
                }
            }

        }

        /// <summary>
        /// Removes from one subcategory's SearchList every ContentData whose SubcategoryID is not
        /// among the ids of the same entry's subcategories. For example, with ids {"A", "B"} and
        /// results tagged "A", "C" and "", only the "C" item is removed. An empty SubcategoryID is
        /// always exempt from removal.
        /// </summary>
        private void SearchList_Filter(ArrayList subcategorylist, int all_subcategory_index)
        {
            // The set of ids counted as belonging to this entry, taken from every item in
            // subcategorylist, including the one being filtered.
            ArrayList subcategory_id_list = new ArrayList();

            for (int l = 0; l < subcategorylist.Count; l++)
            {
                subcategory_id_list.Add(((CommonSubcategoryItem)subcategorylist[l]).strSubcategoryId);
            }

            // Iterates over a clone, because removing from the live SearchList while indexing
            // through it would shift the later items and skip some of them. ArrayList.Clone is
            // shallow, so the clone holds the same ContentData objects, and Remove finds them in
            // the original list.
            ArrayList sub_searchlist = (ArrayList)(((CommonSubcategoryItem)subcategorylist[all_subcategory_index]).SearchList).Clone();

            for (int j = 0; j < sub_searchlist.Count; j++)
            {
                // ArrayList.IndexOf compares with Equals, so string ids match by value. Remove
                // deletes the first matching occurrence in the original list.
                if (subcategory_id_list.IndexOf(((ContentData)sub_searchlist[j]).SubcategoryID) == -1 && ((ContentData)sub_searchlist[j]).SubcategoryID != "")
                {
                    ((CommonSubcategoryItem)subcategorylist[all_subcategory_index]).SearchList.Remove((ContentData)sub_searchlist[j]);
                }

            }

        }
    }
}
