/*
 * Lays out content items for this user control as pages of thumbnails or list rows, and drives the
 * delete-selection mode for favorite and playlist items. Add_Contents clears the panel and derives
 * the page count from the total item count and CON_NUM items per page. It builds one
 * content_list_sub per full page of the supplied list, plus a partial page when the current page
 * is the last one, then sets the pager labels and arrows. The right-panel handlers rebuild
 * favorite or playlist item lists with delete checkboxes on or off and pass them to
 * add_fav_content or add_ply_content. btn_selall_Click toggles checks on those same lists, so it
 * needs one of those handlers to have built them first.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace fenvania.MainPage
{
    /// <summary>
    /// content_list.xaml 的交互逻辑
    /// </summary>
    public partial class content_list : System.Windows.Controls.UserControl
    {
        #region AdditionalMethods

        /// <summary>
        /// contentcount is the total number of items across all pages, while m_contentlist holds
        /// the items to lay out, with its first page numbered current_page. A positive total builds
        /// pages, zero shows the no-content state, and a negative value shows the same greyed pager
        /// but also the refresh control.
        /// </summary>
        private void Add_Contents(int contentcount, System.Collections.ArrayList m_contentlist)
        {
            // Old pages are dropped and the tracking lists are replaced, not cleared. Any
            // reference to a previous AllThumbnail or AllListItem list keeps the old items and
            // does not follow the rebuild.
            main_wrappanel.Children.Clear();
            System.GC.Collect();
            AllThumbnail = new System.Collections.ArrayList();
            AllListItem = new System.Collections.ArrayList();
            // page_num_list is emptied on every path. The zero and negative branches leave it
            // empty, and the empty-list case leaves only current_page in it.
            this.page_num_list.Clear();
            if (contentcount > 0)
            {
                // The total says items exist, but none were supplied for this page. The status and
                // refresh controls are shown and the pager is left exactly as it was.
                if (m_contentlist.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;
                    tb_refresh.Visibility = Visibility.Visible;
                    page_num_list.Add(current_page);
                    return;
                }

                #region 设置页码
                // Restores the full opacity and hit testing that the zero and negative branches
                // lower to 0.3 and turn off.
                this.lb_page.Opacity = 1;
                this.img_input.Opacity = 1;
                this.lb_pagenum.Opacity = 1;
                this.tb_curpage.Opacity = 1;
                this.img_left.Opacity = 1;
                this.img_right.Opacity = 1;
                this.img_left.IsHitTestVisible = true;
                this.img_right.IsHitTestVisible = true;
                this.tb_curpage.IsHitTestVisible = true;
                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                #endregion

                #region 添加内容
                if (!b_ListView)
                {
                    // A zero-length animation to 0 snaps the panel's Canvas.Left back to 0.
                    // Because it is an animation it takes precedence over any earlier animated
                    // Left value, which a plain SetLeft would not override.
                    System.Windows.Media.Animation.DoubleAnimation animation =
                                       new System.Windows.Media.Animation.DoubleAnimation(
                                       Canvas.GetLeft(this.main_wrappanel), 0,
                                       new System.Windows.Duration(
                                           TimeSpan.FromSeconds(0)));
                    this.main_wrappanel.BeginAnimation(Canvas.LeftProperty, animation);
                    // Ceiling division of the total count. For example, with CON_NUM = 12 and
                    // contentcount = 25: pageTemp = 2 and pageRemain = 1, so pageNum = 3.
                    int pageTemp = contentcount / CON_NUM;
                    int pageRemain = contentcount % CON_NUM;
                    if (pageRemain > 0)
                    {
                        pageNum = pageTemp + 1;
                    }
                    else
                    {
                        pageNum = pageTemp;
                    }
                    // m_count counts only full pages in the supplied list. Leftover items go on a
                    // page only through the partial-page branch below, which sizes itself from
                    // pageRemain (taken from the total) rather than from m_contentlist.Count.
                    int m_count = m_contentlist.Count / CON_NUM;
                    for (int i = 0; i < m_count; i++)
                    {
                        content_list_sub temp_contentlist_sub = new content_list_sub(main_win);
                        temp_contentlist_sub.sub_wrappanel.Visibility = System.Windows.Visibility.Visible;
                        temp_contentlist_sub.sub_stackpanel.Visibility = System.Windows.Visibility.Hidden;
                        // j indexes the whole supplied list, so (j + 1) % Y_NUM picks every
                        // Y_NUM-th item. With Y_NUM = 4 these are indices 3, 7, 11 and so on, and
                        // they become ThumbnailWithBack while all others become Thumbnail.
                        for (int j = i * CON_NUM; j < i * CON_NUM + CON_NUM; j++)
                        {
                            ContentData Conditem = (ContentData)m_contentlist[j];
                            if ((j + 1) % Y_NUM == 0)
                            {
                                // The ThumbnailWithBack is added to the page panel here, whereas
                                // add_content is handed the panel itself. Only the returned
                                // thumbnail is added to AllThumbnail in that branch.
                                ThumbnailWithBack temp_thumbnailwithback = new ThumbnailWithBack(Conditem, 2, false, main_win);
                                temp_contentlist_sub.sub_wrappanel.Children.Add(temp_thumbnailwithback);
                                AllThumbnail.Add(temp_thumbnailwithback);
                            }
                            else
                            {
                                Thumbnail temp_thumbnail = add_content(Conditem, temp_contentlist_sub.sub_wrappanel, false);
                                AllThumbnail.Add(temp_thumbnail);
                            }
                        }
                        main_wrappanel.Children.Add(temp_contentlist_sub);
                        // The i-th full page built from the list gets page number current_page +
                        // i.
                        this.page_num_list.Add(this.current_page + i);
                    }
                    // The partial page is built only when the total does not divide evenly and the
                    // current page is the last page. It then reads pageRemain items starting at
                    // m_count * CON_NUM, so the supplied list must hold at least that many.
                    if ((pageRemain != 0)
                        &&
                        (current_page == pageNum))
                    {
                        content_list_sub contentlist_sub = new content_list_sub(main_win);
                        contentlist_sub.sub_wrappanel.Visibility = System.Windows.Visibility.Visible;
                        contentlist_sub.sub_stackpanel.Visibility = System.Windows.Visibility.Hidden;
                        for (int i = m_count * CON_NUM; i < m_count * CON_NUM + pageRemain; i++)
                        {
                            ContentData Conditem = (ContentData)m_contentlist[i];
                            if ((i + 1) % Y_NUM == 0)
                            {
                                ThumbnailWithBack temp_thumbnailwithback = new ThumbnailWithBack(Conditem, 2, false, main_win);
                                contentlist_sub.sub_wrappanel.Children.Add(temp_thumbnailwithback);
                                AllThumbnail.Add(temp_thumbnailwithback);
                            }
                            else
                            {
                                Thumbnail temp_thumbnail = add_content(Conditem, contentlist_sub.sub_wrappanel, false);
                                AllThumbnail.Add(temp_thumbnail);
                            }
                        }
                        main_wrappanel.Children.Add(contentlist_sub);
                        // The page number is current_page + m_count, following the whole pages
                        // built above. The whole-page loop uses current_page + i.
                        this.page_num_list.Add(this.current_page + m_count);
                        // Pads the partial page using m_contentlist.Count rather than pageRemain.
                        // The padding therefore depends on how many items the supplied list holds,
                        // counted modulo Y_NUM.
                        Add_Green_Content(contentlist_sub, m_contentlist.Count, Y_NUM);
                    }
                }
                else
                {
                    // List mode: each page shows its sub_canvas and hides sub_wrappanel, and rows
                    // go into sub_stackpanel. No padding is added here.
                    System.Windows.Media.Animation.DoubleAnimation animation =
                                       new System.Windows.Media.Animation.DoubleAnimation(
                                       Canvas.GetLeft(this.main_wrappanel), 0,
                                       new System.Windows.Duration(
                                           TimeSpan.FromSeconds(0)));
                    this.main_wrappanel.BeginAnimation(Canvas.LeftProperty, animation);

                    int pageTemp = contentcount / CON_NUM;
                    int pageRemain = contentcount % CON_NUM;
                    if (pageRemain > 0)
                    {
                        pageNum = pageTemp + 1;
                    }
                    else
                    {
                        pageNum = pageTemp;
                    }
                    int m_count = m_contentlist.Count / CON_NUM;
                    for (int i = 0; i < m_count; i++)
                    {
                        content_list_sub temp_contentlist_sub = new content_list_sub(main_win);
                        temp_contentlist_sub.sub_wrappanel.Visibility = System.Windows.Visibility.Hidden;
                        temp_contentlist_sub.sub_canvas.Visibility = System.Windows.Visibility.Visible;
                        for (int j = i * CON_NUM; j < i * CON_NUM + CON_NUM; j++)
                        {
                            // Each row is set up in its non-delete form: the checkbox canvas is
                            // removed, b_delete is false and the name canvas is widened by 40.
                            // lb_cancel_MouseLeftButtonUp builds rows the same way, except that it
                            // fills the category text through Get_str_maincate.
                            ListviewItem temp_listviewitem = new ListviewItem((ContentData)m_contentlist[j], main_win);
                            temp_listviewitem.main_panel.Children.Remove(temp_listviewitem.checkbox_canvas);
                            temp_listviewitem.b_delete = false;
                            temp_listviewitem.name_canvas.Width = temp_listviewitem.name_canvas.Width + 40;
                            temp_listviewitem.lb_name.Text = ((ContentData)m_contentlist[j]).Name;
                            temp_listviewitem.lb_miancate.Content = ((ContentData)m_contentlist[j]).MainCategoryName;
                            temp_contentlist_sub.sub_stackpanel.Children.Add(temp_listviewitem);
                            AllListItem.Add(temp_listviewitem);
                        }
                        main_wrappanel.Children.Add(temp_contentlist_sub);
                        this.page_num_list.Add(this.current_page + i);
                    }
                    // Same last-page condition and pageRemain range as the thumbnail branch,
                    // building list rows instead of thumbnails.
                    if ((pageRemain != 0)
                        &&
                        (current_page == pageNum))
                    {
                        content_list_sub contentlist_sub = new content_list_sub(main_win);
                        contentlist_sub.sub_wrappanel.Visibility = System.Windows.Visibility.Hidden;
                        contentlist_sub.sub_canvas.Visibility = System.Windows.Visibility.Visible;
                        for (int i = m_count * CON_NUM; i < m_count * CON_NUM + pageRemain; i++)
                        {
                            ListviewItem temp_listviewitem = new ListviewItem((ContentData)m_contentlist[i], main_win);
                            temp_listviewitem.main_panel.Children.Remove(temp_listviewitem.checkbox_canvas);
                            temp_listviewitem.b_delete = false;
                            temp_listviewitem.name_canvas.Width = temp_listviewitem.name_canvas.Width + 40;
                            temp_listviewitem.lb_name.Text = ((ContentData)m_contentlist[i]).Name;
                            temp_listviewitem.lb_miancate.Content = ((ContentData)m_contentlist[i]).MainCategoryName;
                            contentlist_sub.sub_stackpanel.Children.Add(temp_listviewitem);
                            AllListItem.Add(temp_listviewitem);
                        }
                        main_wrappanel.Children.Add(contentlist_sub);
                        this.page_num_list.Add(this.current_page + m_count);
                    }
                }
                #endregion
                #region 更新箭头显示
                // The left arrow shows on any page after the first, and the right arrow whenever
                // more than one page exists and this is not the last one. For example, pageNum = 3
                // with current_page = 3 shows only the left arrow.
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
                // Shows the page total after CommonString.strOf, for example strOf followed by "
                // 3", and the current page in the text box.
                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                tb_curpage.Text = current_page.ToString();
                #endregion
            }
            else if (contentcount == 0)
            {
                // No items at all: the refresh control is hidden, the pager is greyed to 0.3 with
                // its page box fixed at "1" and not clickable, and both arrows are hidden. Arrow
                // hit testing is left unchanged, but the arrows cannot be clicked while hidden.
                tb_refresh.Visibility = Visibility.Hidden;
                #region 更新箭头显示
                this.lb_page.Opacity = 0.3;
                this.img_input.Opacity = 0.3;
                this.lb_pagenum.Opacity = 0.3;
                this.tb_curpage.Opacity = 0.3;
                this.tb_curpage.Text = "1";
                this.tb_curpage.IsHitTestVisible = false;
                lb_pagenum.Content = CommonString.strOf + " 1";
                #endregion
                #region 无内容提示
                lb_showstatus.Visibility = Visibility.Visible;
                #endregion
                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;
            }

            else
            {
                // Negative count: identical to the zero case except that tb_refresh is shown.
                tb_refresh.Visibility = Visibility.Visible;
                #region 更新箭头显示
                this.lb_page.Opacity = 0.3;
                this.img_input.Opacity = 0.3;
                this.lb_pagenum.Opacity = 0.3;
                this.tb_curpage.Opacity = 0.3;
                this.tb_curpage.Text = "1";
                this.tb_curpage.IsHitTestVisible = false;
                lb_pagenum.Content = CommonString.strOf + " 1";
                #endregion
                #region 无内容提示
                lb_showstatus.Visibility = Visibility.Visible;
                #endregion
                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Adds one extra column to a partial last row of thumbnails, made of Column_Count -
        /// (Content_Num % Column_Count) - 1 front images followed by one back image. Nothing is
        /// added when Content_Num is an exact multiple of Column_Count.
        /// </summary>
        private void Add_Green_Content(content_list_sub contentlist_sub, int Content_Num, int Column_Count)
        {
            if (Content_Num % Column_Count != 0)
            {
                Canvas temp_canvas = new Canvas();
                temp_canvas.Width = 101;
                // Worked example with Column_Count = 4 and Content_Num = 10. The remainder is 2,
                // so there is 1 front image and the height is 1 * 130 + 160 = 290.
                temp_canvas.Height = (Column_Count - Content_Num % Column_Count - 1) * 130 + 160;
                // i is declared outside the loop, so after the loop it equals the number of front
                // images and places the back image directly below them. In the example the front
                // image sits at top 2.5 and the back image at 132.5.
                int i = 0;
                for (i = 0; i < Column_Count - Content_Num % Column_Count - 1; i++)
                {
                    // Front images are 97 by 128 on a 130 pitch, offset 4 from the left inside a
                    // canvas 101 wide.
                    Image img_front = new Image();
                    img_front.Width = 97;
                    img_front.Height = 128;
                    img_front.Stretch = System.Windows.Media.Stretch.Fill;
                    new SetImgBinding("Rows[5][2]", img_front);
                    temp_canvas.Children.Add(img_front);
                    Canvas.SetLeft(img_front, 4);
                    Canvas.SetTop(img_front, i * 130 + 2.5);
                }

                // The back image is 160 high, which is why the canvas height adds 160 for it
                // rather than 130.
                Image img_back = new Image();
                img_back.Width = 97;
                img_back.Height = 160;
                img_back.Stretch = System.Windows.Media.Stretch.Fill;
                new SetImgBinding("Rows[6][2]", img_back);
                temp_canvas.Children.Add(img_back);
                Canvas.SetLeft(img_back, 4);
                Canvas.SetTop(img_back, i * 130 + 2.5);
                contentlist_sub.sub_wrappanel.Children.Add(temp_canvas);
            }
        }

        #endregion

        #region MouseEvent

        /// <summary>
        /// Only records that the action image was pressed. btn_selall_Click clears this flag.
        /// </summary>
        private void img_action_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            b_dropdown_click = true;
        }

        #endregion

        #region RightPanelClick
        /// <summary>
        /// Enters delete mode for the chosen favorite list (m_func == 1) or playlist, indexed by
        /// m_subcate. Items are built with their delete option on: thumbnails get true as the third
        /// argument, and list rows keep their checkbox canvas with b_delete = true.
        /// </summary>
        private void lb_del_content_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Resets the select-all button text, so the next click on it takes the select branch
            // for the freshly built lists.
            btn_selall.Content = CommonString.strSelectAll;
            if (m_func == 1)
            {
                // Favorites are re-read from localfavorite's XML here. The result is kept in
                // m_favoritelist, which lb_cancel_MouseLeftButtonUp reuses without reading again.
                m_favoritelist = this.main_win.localfavorite.ReadFavoriteListXml();
                this.m_fav_thumbnail_list = new System.Collections.ArrayList();
                this.m_fav_list_list = new System.Collections.ArrayList();
                // Uses the same (j + 1) % Y_NUM rule as Add_Contents. btn_selall_Click picks its
                // casts by the same index rule, so changing the rule in one place breaks the casts
                // in the other.
                for (int j = 0; j < ((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList.Count; j++)
                {
                    ContentData Conditem = (ContentData)((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList[j];
                    // m_mode == 1 builds thumbnails, and any other value builds list rows. Nothing
                    // is placed on a panel here; add_fav_content receives the lists.
                    if (m_mode == 1)
                    {
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack temp_thumbnailwithback = new ThumbnailWithBack(Conditem, 2, true, main_win);
                            m_fav_thumbnail_list.Add(temp_thumbnailwithback);
                        }
                        else
                        {
                            Thumbnail temp_thumbnail = new Thumbnail(Conditem, 2, true, main_win);
                            m_fav_thumbnail_list.Add(temp_thumbnail);
                        }
                    }
                    else
                    {
                        ListviewItem temp_listviewitem = new ListviewItem(Conditem, main_win);
                        temp_listviewitem.b_delete = true;
                        temp_listviewitem.lb_name.Text = Conditem.Name;
                        temp_listviewitem.lb_miancate.Content = temp_listviewitem.Get_str_maincate(Conditem, true);
                        m_fav_list_list.Add(temp_listviewitem);
                    }
                }
                add_fav_content();
            }
            else
            {
                // Playlists come from localplaylist.curList as held in memory, with no reload, and
                // are stored in m_playlist for use by the cancel handler.
                m_playlist = this.main_win.localplaylist.curList;
                this.m_ply_thumbnail_list = new System.Collections.ArrayList();
                this.m_ply_list_list = new System.Collections.ArrayList();
                for (int j = 0; j < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; j++)
                {
                    ContentData Conditem = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[j];
                    if (m_mode == 1)
                    {
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack temp_thumbnailwithback = new ThumbnailWithBack(Conditem, 2, true, main_win);
                            m_ply_thumbnail_list.Add(temp_thumbnailwithback);
                        }
                        else
                        {
                            Thumbnail temp_thumbnail = new Thumbnail(Conditem, 2, true, main_win);
                            m_ply_thumbnail_list.Add(temp_thumbnail);
                        }
                    }
                    else
                    {
                        ListviewItem temp_listviewitem = new ListviewItem(Conditem, main_win);
                        temp_listviewitem.b_delete = true;
                        temp_listviewitem.lb_name.Text = Conditem.Name;
                        temp_listviewitem.lb_miancate.Content = temp_listviewitem.Get_str_maincate(Conditem, true);
                        m_ply_list_list.Add(temp_listviewitem);
                    }
                }
                add_ply_content();
            }
            // After the lists are handed over, the playlist dropdown is closed and the delete
            // panel is shown.
            ply_dropdown.Visibility = Visibility.Hidden;
            del_canvas.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaves delete mode by rebuilding the same lists with the delete option off, then hiding
        /// del_canvas. It reads m_favoritelist and m_playlist as already loaded and does not reload
        /// them.
        /// </summary>
        private void lb_cancel_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_func == 1)
            {
                this.m_fav_thumbnail_list = new System.Collections.ArrayList();
                this.m_fav_list_list = new System.Collections.ArrayList();
                for (int j = 0; j < ((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList.Count; j++)
                {
                    ContentData Conditem = (ContentData)((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList[j];
                    if (m_mode == 1)
                    {
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack temp_thumbnailwithback = new ThumbnailWithBack(Conditem, 2, false, main_win);
                            m_fav_thumbnail_list.Add(temp_thumbnailwithback);
                        }
                        else
                        {
                            Thumbnail temp_thumbnail = new Thumbnail(Conditem, 2, false, main_win);
                            m_fav_thumbnail_list.Add(temp_thumbnail);
                        }
                    }
                    else
                    {
                        // List rows get the same non-delete setup as in Add_Contents: checkbox
                        // canvas removed and name canvas widened by 40.
                        ListviewItem temp_listviewitem = new ListviewItem(Conditem, main_win);
                        temp_listviewitem.main_panel.Children.Remove(temp_listviewitem.checkbox_canvas);
                        temp_listviewitem.b_delete = false;
                        temp_listviewitem.name_canvas.Width = temp_listviewitem.name_canvas.Width + 40;
                        temp_listviewitem.lb_name.Text = Conditem.Name;
                        temp_listviewitem.lb_miancate.Content = temp_listviewitem.Get_str_maincate(Conditem, true);
                        m_fav_list_list.Add(temp_listviewitem);
                    }
                }
                add_fav_content();
            }
            else
            {
                this.m_ply_thumbnail_list = new System.Collections.ArrayList();
                this.m_ply_list_list = new System.Collections.ArrayList();
                for (int j = 0; j < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; j++)
                {
                    ContentData Conditem = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[j];
                    if (m_mode == 1)
                    {
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack temp_thumbnailwithback = new ThumbnailWithBack(Conditem, 2, false, main_win);
                            m_ply_thumbnail_list.Add(temp_thumbnailwithback);
                        }
                        else
                        {
                            Thumbnail temp_thumbnail = new Thumbnail(Conditem, 2, false, main_win);
                            m_ply_thumbnail_list.Add(temp_thumbnail);
                        }
                    }
                    else
                    {
                        ListviewItem temp_listviewitem = new ListviewItem(Conditem, main_win);
                        temp_listviewitem.main_panel.Children.Remove(temp_listviewitem.checkbox_canvas);
                        temp_listviewitem.b_delete = false;
                        temp_listviewitem.name_canvas.Width = temp_listviewitem.name_canvas.Width + 40;
                        temp_listviewitem.lb_name.Text = Conditem.Name;
                        temp_listviewitem.lb_miancate.Content = temp_listviewitem.Get_str_maincate(Conditem, true);
                        m_ply_list_list.Add(temp_listviewitem);
                    }
                }
                add_ply_content();
            }
            del_canvas.Visibility = Visibility.Hidden;
        }

        #endregion

        #region DropDown
        /// <summary>
        /// Each of the three dropdowns swaps its arrow image through the same three keys:
        /// Rows[31][1] on enter, Rows[30][1] on leave and Rows[29][1] on press.
        /// </summary>
        private void Dropdown_btn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            new SetImgBinding("Rows[31][1]", this.dropdown_subcate);
        }

        private void Dropdown_btn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            new SetImgBinding("Rows[30][1]", this.dropdown_subcate);
        }

        private void Dropdown_btn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            new SetImgBinding("Rows[29][1]", this.dropdown_subcate);
            // The click flag is set only while the matching label is visible, so a press on a
            // hidden dropdown changes only its image.
            if (this.lb_subcate.Visibility == System.Windows.Visibility.Visible)
            {
                b_subcate_dropdown_click = true;
            }
        }

        private void Dropdown_sp_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            new SetImgBinding("Rows[31][1]", this.dropdown_sp);
        }

        private void Dropdown_sp_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            new SetImgBinding("Rows[30][1]", this.dropdown_sp);
        }

        private void Dropdown_sp_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            new SetImgBinding("Rows[29][1]", this.dropdown_sp);
            // Same rule as the sub-category dropdown, gated on lb_sp being visible.
            if (this.lb_sp.Visibility == System.Windows.Visibility.Visible)
            {
                b_sp_dropdown_click = true;
            }
        }

        private void Dropdown_contentprice_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            new SetImgBinding("Rows[31][1]", this.dropdown_contentprice);
        }

        private void Dropdown_contentprice_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            new SetImgBinding("Rows[30][1]", this.dropdown_contentprice);
        }

        private void Dropdown_contentprice_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            new SetImgBinding("Rows[29][1]", this.dropdown_contentprice);
            // Same rule again, gated on lb_contentprice being visible.
            if (this.lb_contentprice.Visibility == System.Windows.Visibility.Visible)
            {
                b_contentprice_dropdown_click = true;
            }
        }

        /// <summary>
        /// Closes the playlist and sub-category dropdowns and clears their flags first. It then
        /// toggles selection by comparing the button text with strSelectAll or strDisSelectAll; if
        /// the text matches neither, nothing else changes.
        /// </summary>
        private void btn_selall_Click(object sender, RoutedEventArgs e)
        {
            this.ply_dropdown.Visibility = Visibility.Hidden;
            this.b_dropdown_click = false;
            this.dropdown_list_subcate.Visibility = Visibility.Hidden;
            this.b_subcate_dropdown_click = false;

            // Select branch: shows each item's check image and sets b_checkbox_del on every item
            // of the list for the current m_func and m_mode.
            if (this.btn_selall.Content.ToString() == CommonString.strSelectAll)
            {
                this.btn_selall.Content = CommonString.strDisSelectAll;
                if (m_func == 1)
                {
                    if (this.m_mode == 1)
                    {
                        for (int i = 0; i < this.m_fav_thumbnail_list.Count; i++)
                        {
                            // The cast is chosen by the index rule used when the list was built,
                            // so every Y_NUM-th item is treated as a ThumbnailWithBack.
                            if ((i+1) % Y_NUM == 0)
                            {
                                ((ThumbnailWithBack)this.m_fav_thumbnail_list[i]).img_checked.Visibility = Visibility.Visible;
                                ((ThumbnailWithBack)this.m_fav_thumbnail_list[i]).b_checkbox_del = true;
                            }
                            else
                            {
                                ((Thumbnail)this.m_fav_thumbnail_list[i]).img_checked.Visibility = Visibility.Visible;
                                ((Thumbnail)this.m_fav_thumbnail_list[i]).b_checkbox_del = true;
                            }
                        }

                    }
                    else
                    {
                        // List rows have a single type, so no index rule is needed here.
                        for (int i = 0; i < this.m_fav_list_list.Count; i++)
                        {
                            ((ListviewItem)this.m_fav_list_list[i]).img_checked.Visibility = Visibility.Visible;
                            ((ListviewItem)this.m_fav_list_list[i]).b_checkbox_del = true;
                        }
                    }
                }
                else
                {
                    if (this.m_mode == 1)
                    {
                        for (int i = 0; i < this.m_ply_thumbnail_list.Count; i++)
                        {
                            if ((i+1) % Y_NUM == 0)
                            {
                                ((ThumbnailWithBack)this.m_ply_thumbnail_list[i]).img_checked.Visibility = Visibility.Visible;
                                ((ThumbnailWithBack)this.m_ply_thumbnail_list[i]).b_checkbox_del = true;
                            }
                            else
                            {
                                ((Thumbnail)this.m_ply_thumbnail_list[i]).img_checked.Visibility = Visibility.Visible;
                                ((Thumbnail)this.m_ply_thumbnail_list[i]).b_checkbox_del = true;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < this.m_ply_list_list.Count; i++)
                        {
                            ((ListviewItem)this.m_ply_list_list[i]).img_checked.Visibility = Visibility.Visible;
                            ((ListviewItem)this.m_ply_list_list[i]).b_checkbox_del = true;
                        }
                    }
                }

            }
            else if (this.btn_selall.Content.ToString() == CommonString.strDisSelectAll)
            {
                // Deselect branch: mirrors the select branch, hiding the check images and clearing
                // b_checkbox_del, and sets the button back to strSelectAll.
                this.btn_selall.Content = CommonString.strSelectAll;
                if (m_func == 1)
                {
                    if (this.m_mode == 1)
                    {
                        for (int i = 0; i < this.m_fav_thumbnail_list.Count; i++)
                        {
                            // Same index-based cast as in the select branch.
                            if ((i+1) % Y_NUM == 0)
                            {
                                ((ThumbnailWithBack)this.m_fav_thumbnail_list[i]).img_checked.Visibility = Visibility.Hidden;
                                ((ThumbnailWithBack)this.m_fav_thumbnail_list[i]).b_checkbox_del = false;
                            }
                            else
                            {
                                ((Thumbnail)this.m_fav_thumbnail_list[i]).img_checked.Visibility = Visibility.Hidden;
                                ((Thumbnail)this.m_fav_thumbnail_list[i]).b_checkbox_del = false;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < this.m_fav_list_list.Count; i++)
                        {
                            ((ListviewItem)this.m_fav_list_list[i]).img_checked.Visibility = Visibility.Hidden;
                            ((ListviewItem)this.m_fav_list_list[i]).b_checkbox_del = false;
                        }
                    }
                }
                else
                {
                    if (this.m_mode == 1)
                    {
                        for (int i = 0; i < this.m_ply_thumbnail_list.Count; i++)
                        {
                            // Playlist thumbnails use the same index-based cast.
                            if ((i+1) % Y_NUM == 0)
                            {
                                ((ThumbnailWithBack)this.m_ply_thumbnail_list[i]).img_checked.Visibility = Visibility.Hidden;
                                ((ThumbnailWithBack)this.m_ply_thumbnail_list[i]).b_checkbox_del = false;
                            }
                            else
                            {
                                ((Thumbnail)this.m_ply_thumbnail_list[i]).img_checked.Visibility = Visibility.Hidden;
                                ((Thumbnail)this.m_ply_thumbnail_list[i]).b_checkbox_del = false;
                            }
                        }
                    }
                    else
                    {
                        // Playlist rows are cleared the same way as favorite rows.
                        for (int i = 0; i < this.m_ply_list_list.Count; i++)
                        {
                            ((ListviewItem)this.m_ply_list_list[i]).img_checked.Visibility = Visibility.Hidden;
                            ((ListviewItem)this.m_ply_list_list[i]).b_checkbox_del = false;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
