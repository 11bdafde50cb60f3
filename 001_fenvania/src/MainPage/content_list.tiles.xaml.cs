/*
 * Lays content items out as pages in this control, either as tiles (Thumbnail and
 * ThumbnailWithBack in each page's sub_wrappanel) or as list rows (ListviewItem in each page's
 * sub_stackpanel), and every page is a content_list_sub appended to main_wrappanel.
 * Add_Content_Search builds the first pages from a result list; on later calls it tops up the
 * partly filled last page and then opens new pages. Add_Contents_TEMP instead pours items into the
 * existing last page, resumes after the items already built, and stops at REQ_NUM. Both keep
 * AllThumbnail or AllListItem, last_content_list_sub and pageNum in step, and each later call
 * relies on those counts matching what is on screen. main_win_clickEvent runs on window clicks: it
 * closes or reopens four dropdowns and can trigger rename_func.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Collections;


namespace fenvania.MainPage
{
    /// <summary>
    /// Interaction logic for content_list.xaml
    /// </summary>
    public partial class content_list : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Splits ContentList into pages of CON_NUM tiles or LIST_NUM rows, depending on
        /// b_ListView. When last_content_list_sub is null it builds from scratch and assigns
        /// pageNum; otherwise it treats the list as more results for the same view and adds to
        /// pageNum. Items already built are kept, so passing the same list twice shows each item
        /// twice.
        /// </summary>
        public void Add_Content_Search(ArrayList ContentList)
        {
            // Any exception ends the method silently, such as the NullReferenceException from a
            // null ContentList or an InvalidCastException from an element that is not a
            // ContentData. Pages and items added before the failure stay in main_wrappanel and in
            // the item lists.
            try
            {
                // An empty list changes nothing: the paging controls keep their visibility and
                // pageNum is untouched.
                if (ContentList.Count == 0)
                    return;

                // This is a second reference to the caller's list; items are read in place, not
                // copied.
                ArrayList m_contentlist = ContentList;
                // The page label, page input box, current page box and page count are shown for
                // any non-empty result, in both view modes.
                lb_page.Visibility = Visibility.Visible;
                img_input.Visibility = Visibility.Visible;
                tb_curpage.Visibility = Visibility.Visible;
                lb_pagenum.Visibility = Visibility.Visible;

                // A null last page means no page has been built yet, so this is the first batch
                // and pageNum is assigned rather than added to.
                if (last_content_list_sub == null)
                {
                    // Tile mode: pages hold CON_NUM items laid out in each page's wrap panel.
                    if (!b_ListView)
                    {
						// Moves main_wrappanel back to the left edge so the first page is in view.
						// A zero-length animation is used because an animated value outranks a
						// local one: it sets Canvas.Left to 0 at once and replaces any earlier
						// animation that still holds the property.
						DoubleAnimation mydoubleani = new DoubleAnimation(Canvas.GetLeft(main_wrappanel), 0f, new Duration(TimeSpan.FromSeconds(0f)));
						main_wrappanel.BeginAnimation(Canvas.LeftProperty, mydoubleani);
                        // li counts the full pages and lm the items left over for one partial
                        // page. With a page size of 12 and 30 items, li is 2 and lm is 6, which
                        // gives pages of 12, 12 and 6 and a pageNum of 3.
                        int li = m_contentlist.Count / CON_NUM;
                        pageNum = li;
                        int lm = m_contentlist.Count % CON_NUM;
                        for (int i = 0; i < li; i++)
                        {
                            // Each tile page shows its wrap panel and hides its canvas, which list
                            // mode uses instead.
                            content_list_sub new_sub = new content_list_sub(main_win);
                            new_sub.sub_wrappanel.Visibility = Visibility.Visible;
                            new_sub.sub_canvas.Visibility = Visibility.Hidden;

                            // Page i takes indices i*CON_NUM up to, but not including,
                            // (i+1)*CON_NUM.
                            for (int j = i * CON_NUM; j < i * CON_NUM + CON_NUM; j++)
                            {
                                ContentData temp_cd = (ContentData)m_contentlist[j];
                                // Every Y_NUM-th item, counted by its index in the whole list,
                                // becomes a ThumbnailWithBack and the rest become plain
                                // Thumbnails. With Y_NUM 4, indices 3, 7, 11 and so on get the
                                // backed tile. This matches each page's own slots as long as
                                // CON_NUM is a multiple of Y_NUM.
                                if ((j + 1) % Y_NUM == 0)
                                {
                                    ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                                    new_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                                    AllThumbnail.Add(new_thumbnailwithback);
                                }
                                else
                                {
                                    // add_content creates the Thumbnail and places it in this
                                    // page's wrap panel. It is also recorded in AllThumbnail,
                                    // whose count later calls use to work out how full the last
                                    // page is.
                                    Thumbnail new_thumbnail = add_content(temp_cd, new_sub.sub_wrappanel, false);
                                    AllThumbnail.Add(new_thumbnail);
                                }
                            }
                            // last_content_list_sub always ends up as the newest page, which later
                            // calls fill first.
                            main_wrappanel.Children.Add(new_sub);
                            last_content_list_sub = new_sub;
                        }
                        // The partial page covers indices li*CON_NUM to li*CON_NUM+lm-1, the tail
                        // of the list.
                        if (lm != 0)
                        {
                            pageNum += 1;
                            content_list_sub new_sub = new content_list_sub(main_win);
                            new_sub.sub_wrappanel.Visibility = Visibility.Visible;
                            new_sub.sub_canvas.Visibility = Visibility.Hidden;
                            for (int j = li * CON_NUM; j < li * CON_NUM + lm; j++)
                            {
                                ContentData temp_cd = (ContentData)m_contentlist[j];
                                if ((j + 1) % Y_NUM == 0)
                                {
                                    ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                                    new_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                                    AllThumbnail.Add(new_thumbnailwithback);
                                }
                                else
                                {
                                    Thumbnail new_thumbnail = add_content(temp_cd, new_sub.sub_wrappanel, false);
                                    AllThumbnail.Add(new_thumbnail);
                                }
                            }
                            main_wrappanel.Children.Add(new_sub);
                            last_content_list_sub = new_sub;
                        }

                        // Both arrows are hidden first and then shown by condition, so each call
                        // leaves them matching the current page and the page count.
                        img_left.Visibility = Visibility.Hidden;
                        img_right.Visibility = Visibility.Hidden;

                        // current_page is only read here; the left arrow shows only when a page
                        // before it exists.
                        if (current_page > 1)
                        {
                            img_left.Visibility = Visibility.Visible;
                        }
                        // The right arrow shows whenever there is more than one page, whatever
                        // current_page is.
                        if (pageNum > 1)
                        {
                            img_right.Visibility = Visibility.Visible;
                        }
                        // The total reads as CommonString.strOf, a space, and the page count,
                        // shown beside the current page number.
                        lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                        tb_curpage.Text = current_page.ToString();
                    }
                    else
                    {
						// List mode resets the horizontal position the same way tile mode does.
						DoubleAnimation mydoubleani = new DoubleAnimation(Canvas.GetLeft(main_wrappanel), 0f, new Duration(TimeSpan.FromSeconds(0f)));
						main_wrappanel.BeginAnimation(Canvas.LeftProperty, mydoubleani);
                        // Same paging arithmetic as the tile branch, with LIST_NUM as the page
                        // size.
                        int li = m_contentlist.Count / LIST_NUM;
                        pageNum = li;
                        int lm = m_contentlist.Count % LIST_NUM;
                        for (int i = 0; i < li; i++)
                        {
                            // List pages hide the wrap panel and show the canvas that holds
                            // sub_stackpanel.
                            content_list_sub new_sub = new content_list_sub(main_win);
                            new_sub.sub_wrappanel.Visibility = Visibility.Hidden;
                            new_sub.sub_canvas.Visibility = Visibility.Visible;
                            for (int j = i * LIST_NUM; j < i * LIST_NUM + LIST_NUM; j++)
                            {
                                ContentData temp_cd = (ContentData)m_contentlist[j];
                                ListviewItem newlistviewitem = new ListviewItem(temp_cd, main_win);
                                // Search rows drop their checkbox area and are marked as not
                                // deletable, and name_canvas is widened by 40.
                                newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                                newlistviewitem.b_delete = false;
                                newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                                newlistviewitem.lb_name.Text = temp_cd.Name;
                                // Category text comes from Get_str_maincate called with true,
                                // whereas Add_Contents_TEMP uses MainCategoryName directly.
                                newlistviewitem.lb_miancate.Content = newlistviewitem.Get_str_maincate(temp_cd, true);
                                new_sub.sub_stackpanel.Children.Add(newlistviewitem);
                                // AllListItem plays the same role for rows that AllThumbnail plays
                                // for tiles: its count tells later calls how full the last page
                                // is.
                                AllListItem.Add(newlistviewitem);
                            }
                            main_wrappanel.Children.Add(new_sub);
                            last_content_list_sub = new_sub;
                        }
                        // Leftover rows, fewer than LIST_NUM, form one more page and add one to
                        // pageNum.
                        if (lm != 0)
                        {
                            pageNum += 1;
                            content_list_sub new_sub = new content_list_sub(main_win);
                            new_sub.sub_wrappanel.Visibility = Visibility.Hidden;
                            new_sub.sub_canvas.Visibility = Visibility.Visible;
                            for (int j = li * LIST_NUM; j < li * LIST_NUM + lm; j++)
                            {
                                ContentData temp_cd = (ContentData)m_contentlist[j];
                                ListviewItem newlistviewitem = new ListviewItem(temp_cd, main_win);
                                newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                                newlistviewitem.b_delete = false;
                                newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                                newlistviewitem.lb_name.Text = temp_cd.Name;
                                newlistviewitem.lb_miancate.Content = newlistviewitem.Get_str_maincate(temp_cd, true);
                                new_sub.sub_stackpanel.Children.Add(newlistviewitem);
                                AllListItem.Add(newlistviewitem);
                            }
                            main_wrappanel.Children.Add(new_sub);
                            last_content_list_sub = new_sub;
                        }
                        img_left.Visibility = Visibility.Hidden;
                        img_right.Visibility = Visibility.Hidden;

                        if (current_page > 1)
                        {
                            img_left.Visibility = Visibility.Visible;
                        }
                        if (pageNum > 1)
                        {
                            img_right.Visibility = Visibility.Visible;
                        }
                        lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                        tb_curpage.Text = current_page.ToString();
                    }
                }
                else
                {
                    // A page already exists, so the new items continue the current view rather
                    // than replace it, and main_wrappanel keeps its position.
                    if (!b_ListView)
                    {
                        // When the tile count is an exact multiple of CON_NUM, the last page is
                        // full. New items then start on fresh pages, split the same way as the
                        // first batch but added to pageNum. A tile count of 0 also takes this
                        // path.
                        if (AllThumbnail.Count % CON_NUM == 0)
                        {
                            // With 24 tiles on two full pages of 12 and 5 new items, li is 0 and
                            // lm is 5, so one page of 5 is added and pageNum goes from 2 to 3.
                            int li = m_contentlist.Count / CON_NUM;
                            pageNum += li;
                            int lm = m_contentlist.Count % CON_NUM;
                            for (int i = 0; i < li; i++)
                            {
                                content_list_sub new_sub = new content_list_sub(main_win);
                                new_sub.sub_wrappanel.Visibility = Visibility.Visible;
                                new_sub.sub_canvas.Visibility = Visibility.Hidden;

                                // Indices here count from 0 within the new batch, not within
                                // everything built so far.
                                for (int j = i * CON_NUM; j < i * CON_NUM + CON_NUM; j++)
                                {
                                    ContentData temp_cd = (ContentData)m_contentlist[j];
                                    if ((j + 1) % Y_NUM == 0)
                                    {
                                        ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                                        new_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                                        AllThumbnail.Add(new_thumbnailwithback);
                                    }
                                    else
                                    {
                                        Thumbnail new_thumbnail = add_content(temp_cd, new_sub.sub_wrappanel, false);
                                        AllThumbnail.Add(new_thumbnail);
                                    }
                                }
                                main_wrappanel.Children.Add(new_sub);
                                last_content_list_sub = new_sub;
                            }
                            if (lm != 0)
                            {
                                pageNum += 1;
                                content_list_sub new_sub = new content_list_sub(main_win);
                                new_sub.sub_wrappanel.Visibility = Visibility.Visible;
                                new_sub.sub_canvas.Visibility = Visibility.Hidden;
                                for (int j = li * CON_NUM; j < li * CON_NUM + lm; j++)
                                {
                                    ContentData temp_cd = (ContentData)m_contentlist[j];
                                    if ((j + 1) % Y_NUM == 0)
                                    {
                                        ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                                        new_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                                        AllThumbnail.Add(new_thumbnailwithback);
                                    }
                                    else
                                    {
                                        Thumbnail new_thumbnail = add_content(temp_cd, new_sub.sub_wrappanel, false);
                                        AllThumbnail.Add(new_thumbnail);
                                    }
                                }
                                main_wrappanel.Children.Add(new_sub);
                                last_content_list_sub = new_sub;
                            }
                            // The arrows and label are refreshed as for the first batch, now with
                            // the larger pageNum.
                            img_left.Visibility = Visibility.Hidden;
                            img_right.Visibility = Visibility.Hidden;

                            if (current_page > 1)
                            {
                                img_left.Visibility = Visibility.Visible;
                            }
                            if (pageNum > 1)
                            {
                                img_right.Visibility = Visibility.Visible;
                            }
                            lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                            tb_curpage.Text = current_page.ToString();
                        }
                        else
                        {
                            // all_count % CON_NUM is the number of tiles on the partly filled last
                            // page. This holds because tiles are only ever appended in order,
                            // filling one page before starting the next. CON_NUM minus that number
                            // is the page's free slots.
                            int all_count = AllThumbnail.Count;
                            // If the new items fit into the free slots, they all go onto the last
                            // page and no page is added, so pageNum, the arrows and the label stay
                            // as they were.
                            if (m_contentlist.Count <= CON_NUM - all_count % CON_NUM)
                            {
                                for (int j = 0; j < m_contentlist.Count; j++)
                                {
                                    ContentData temp_cd = (ContentData)m_contentlist[j];
                                    // Adding all_count % CON_NUM makes the Y_NUM test count from
                                    // the start of the partly filled page, so the pattern
                                    // continues from the tiles already there. With 8 tiles on that
                                    // page and Y_NUM 4, new item j=0 is slot 9 and j=3 is slot 12,
                                    // which gets the backed tile.
                                    if ((j + all_count % CON_NUM + 1) % Y_NUM == 0)
                                    {
                                        ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                                        last_content_list_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                                        AllThumbnail.Add(new_thumbnailwithback);
                                    }
                                    else
                                    {
                                        Thumbnail new_thumbnail = add_content(temp_cd, last_content_list_sub.sub_wrappanel, false);
                                        AllThumbnail.Add(new_thumbnail);
                                    }
                                }
                            }
                            else
                            {
                                // The first items of the batch fill exactly the free slots of the
                                // last page before any new page is made.
                                for (int j = 0; j < CON_NUM - all_count % CON_NUM; j++)
                                {
                                    ContentData temp_cd = (ContentData)m_contentlist[j];
                                    if ((j + all_count % CON_NUM + 1) % Y_NUM == 0)
                                    {
                                        ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                                        last_content_list_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                                        AllThumbnail.Add(new_thumbnailwithback);
                                    }
                                    else
                                    {
                                        Thumbnail new_thumbnail = add_content(temp_cd, last_content_list_sub.sub_wrappanel, false);
                                        AllThumbnail.Add(new_thumbnail);
                                    }
                                }
                                // Whatever remains after the free slots is split into full pages
                                // and one partial page. With 20 tiles (8 on a last page of 12) and
                                // 30 new items, 4 fill the last page and the other 26 give li 2
                                // and lm 2, so pageNum grows by 3.
                                int li = (m_contentlist.Count - CON_NUM + all_count % CON_NUM) / CON_NUM;
                                pageNum += li;
                                int lm = (m_contentlist.Count - CON_NUM + all_count % CON_NUM) % CON_NUM;
                                for (int i = 0; i < li; i++)
                                {
                                    content_list_sub new_sub = new content_list_sub(main_win);
                                    new_sub.sub_wrappanel.Visibility = Visibility.Visible;
                                    new_sub.sub_canvas.Visibility = Visibility.Hidden;

                                    // Each new page starts after the free slots just used. In the
                                    // example above, the two full pages take indices 4 to 15 and
                                    // 16 to 27.
                                    for (int j = i * CON_NUM + CON_NUM - all_count % CON_NUM; j < i * CON_NUM + CON_NUM + CON_NUM - all_count % CON_NUM; j++)
                                    {
                                        ContentData temp_cd = (ContentData)m_contentlist[j];
                                        if ((j + all_count % CON_NUM + 1) % Y_NUM == 0)
                                        {
                                            ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                                            new_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                                            AllThumbnail.Add(new_thumbnailwithback);
                                        }
                                        else
                                        {
                                            Thumbnail new_thumbnail = add_content(temp_cd, new_sub.sub_wrappanel, false);
                                            AllThumbnail.Add(new_thumbnail);
                                        }
                                    }
                                    main_wrappanel.Children.Add(new_sub);
                                    last_content_list_sub = new_sub;
                                }
                                if (lm != 0)
                                {
                                    pageNum += 1;
                                    content_list_sub new_sub = new content_list_sub(main_win);
                                    new_sub.sub_wrappanel.Visibility = Visibility.Visible;
                                    new_sub.sub_canvas.Visibility = Visibility.Hidden;
                                    // The final partial page takes the last lm items; in the
                                    // example, indices 28 and 29.
                                    for (int j = li * CON_NUM + CON_NUM - all_count % CON_NUM; j < li * CON_NUM + lm + CON_NUM - all_count % CON_NUM; j++)
                                    {
                                        ContentData temp_cd = (ContentData)m_contentlist[j];
                                        if ((j + all_count % CON_NUM + 1) % Y_NUM == 0)
                                        {
                                            ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                                            new_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                                            AllThumbnail.Add(new_thumbnailwithback);
                                        }
                                        else
                                        {
                                            Thumbnail new_thumbnail = add_content(temp_cd, new_sub.sub_wrappanel, false);
                                            AllThumbnail.Add(new_thumbnail);
                                        }
                                    }
                                    main_wrappanel.Children.Add(new_sub);
                                    last_content_list_sub = new_sub;
                                }
                                // Among the top-up paths, only this one refreshes the arrows and
                                // label, since only this one can add pages.
                                img_left.Visibility = Visibility.Hidden;
                                img_right.Visibility = Visibility.Hidden;

                                if (current_page > 1)
                                {
                                    img_left.Visibility = Visibility.Visible;
                                }
                                if (pageNum > 1)
                                {
                                    img_right.Visibility = Visibility.Visible;
                                }
                                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                                tb_curpage.Text = current_page.ToString();
                            }
                        }
                    }
                    else
                    {
                        // List mode mirrors the tile logic with AllListItem and LIST_NUM: if the
                        // last page is full, new rows go onto new pages.
                        if (AllListItem.Count % LIST_NUM == 0)
                        {
                            // The whole batch is split as in the first batch, and its page count
                            // is added to pageNum.
                            int li = m_contentlist.Count / LIST_NUM;
                            pageNum += li;
                            int lm = m_contentlist.Count % LIST_NUM;
                            for (int i = 0; i < li; i++)
                            {
                                content_list_sub new_sub = new content_list_sub(main_win);
                                new_sub.sub_wrappanel.Visibility = Visibility.Hidden;
                                new_sub.sub_canvas.Visibility = Visibility.Visible;
                                for (int j = i * LIST_NUM; j < i * LIST_NUM + LIST_NUM; j++)
                                {
                                    ContentData temp_cd = (ContentData)m_contentlist[j];
                                    ListviewItem newlistviewitem = new ListviewItem(temp_cd, main_win);
                                    newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                                    newlistviewitem.b_delete = false;
                                    newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                                    newlistviewitem.lb_name.Text = temp_cd.Name;
                                    newlistviewitem.lb_miancate.Content = newlistviewitem.Get_str_maincate(temp_cd, true);
                                    new_sub.sub_stackpanel.Children.Add(newlistviewitem);
                                    AllListItem.Add(newlistviewitem);
                                }
                                main_wrappanel.Children.Add(new_sub);
                                last_content_list_sub = new_sub;
                            }
                            if (lm != 0)
                            {
                                pageNum += 1;
                                content_list_sub new_sub = new content_list_sub(main_win);
                                new_sub.sub_wrappanel.Visibility = Visibility.Hidden;
                                new_sub.sub_canvas.Visibility = Visibility.Visible;
                                for (int j = li * LIST_NUM; j < li * LIST_NUM + lm; j++)
                                {
                                    ContentData temp_cd = (ContentData)m_contentlist[j];
                                    ListviewItem newlistviewitem = new ListviewItem(temp_cd, main_win);
                                    newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                                    newlistviewitem.b_delete = false;
                                    newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                                    newlistviewitem.lb_name.Text = temp_cd.Name;
                                    newlistviewitem.lb_miancate.Content = newlistviewitem.Get_str_maincate(temp_cd, true);
                                    new_sub.sub_stackpanel.Children.Add(newlistviewitem);
                                    AllListItem.Add(newlistviewitem);
                                }
                                main_wrappanel.Children.Add(new_sub);
                                last_content_list_sub = new_sub;
                            }

                            img_left.Visibility = Visibility.Hidden;
                            img_right.Visibility = Visibility.Hidden;

                            if (current_page > 1)
                            {
                                img_left.Visibility = Visibility.Visible;
                            }
                            if (pageNum > 1)
                            {
                                img_right.Visibility = Visibility.Visible;
                            }
                            lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                            tb_curpage.Text = current_page.ToString();
                        }
                        else
                        {
                            // all_count % LIST_NUM rows sit on the partial last page, and LIST_NUM
                            // minus that is how many more it can hold.
                            int all_count = AllListItem.Count;
                            // If the rows fit on the partial page, no page is added and pageNum,
                            // the arrows and the label stay unchanged.
                            if (m_contentlist.Count <= LIST_NUM - all_count % LIST_NUM)
                            {
                                for (int j = 0; j < m_contentlist.Count; j++)
                                {
                                    ContentData temp_cd = (ContentData)m_contentlist[j];
                                    ListviewItem newlistviewitem = new ListviewItem(temp_cd, main_win);
                                    newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                                    newlistviewitem.b_delete = false;
                                    newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                                    newlistviewitem.lb_name.Text = temp_cd.Name;
                                    newlistviewitem.lb_miancate.Content = newlistviewitem.Get_str_maincate(temp_cd, true);
                                    last_content_list_sub.sub_stackpanel.Children.Add(newlistviewitem);
                                    AllListItem.Add(newlistviewitem);
                                }
                            }
                            else
                            {
                                // The first rows of the batch fill the free places on the last
                                // page.
                                for (int j = 0; j < LIST_NUM - all_count % LIST_NUM; j++)
                                {
                                    ContentData temp_cd = (ContentData)m_contentlist[j];
                                    ListviewItem newlistviewitem = new ListviewItem(temp_cd, main_win);
                                    newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                                    newlistviewitem.b_delete = false;
                                    newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                                    newlistviewitem.lb_name.Text = temp_cd.Name;
                                    newlistviewitem.lb_miancate.Content = newlistviewitem.Get_str_maincate(temp_cd, true);
                                    last_content_list_sub.sub_stackpanel.Children.Add(newlistviewitem);
                                    AllListItem.Add(newlistviewitem);
                                }
                                // Splits the remainder after the free places. With LIST_NUM 10, 15
                                // rows present (5 on the last page) and 23 new rows, 5 fill that
                                // page and 18 remain, so li is 1, lm is 8 and pageNum grows by 2.
                                int li = (m_contentlist.Count - LIST_NUM + all_count % LIST_NUM) / LIST_NUM;
                                pageNum += li;
                                int lm = (m_contentlist.Count - LIST_NUM + all_count % LIST_NUM) % LIST_NUM;
                                for (int i = 0; i < li; i++)
                                {
                                    content_list_sub new_sub = new content_list_sub(main_win);
                                    new_sub.sub_wrappanel.Visibility = Visibility.Hidden;
                                    new_sub.sub_canvas.Visibility = Visibility.Visible;
                                    // Each new page starts after the rows used to fill the last
                                    // page; in the example, the full page takes indices 5 to 14.
                                    for (int j = i * LIST_NUM + LIST_NUM - all_count % LIST_NUM; j < i * LIST_NUM + LIST_NUM + LIST_NUM - all_count % LIST_NUM; j++)
                                    {
                                        ContentData temp_cd = (ContentData)m_contentlist[j];
                                        ListviewItem newlistviewitem = new ListviewItem(temp_cd, main_win);
                                        newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                                        newlistviewitem.b_delete = false;
                                        newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                                        newlistviewitem.lb_name.Text = temp_cd.Name;
                                        newlistviewitem.lb_miancate.Content = newlistviewitem.Get_str_maincate(temp_cd, true);
                                        new_sub.sub_stackpanel.Children.Add(newlistviewitem);
                                        AllListItem.Add(newlistviewitem);
                                    }
                                    main_wrappanel.Children.Add(new_sub);
                                    last_content_list_sub = new_sub;
                                }
                                if (lm != 0)
                                {
                                    pageNum += 1;
                                    content_list_sub new_sub = new content_list_sub(main_win);
                                    new_sub.sub_wrappanel.Visibility = Visibility.Hidden;
                                    new_sub.sub_canvas.Visibility = Visibility.Visible;
                                    // The final partial page takes the last lm rows; in the
                                    // example, indices 15 to 22.
                                    for (int j = li * LIST_NUM + LIST_NUM - all_count % LIST_NUM; j < li * LIST_NUM + lm + LIST_NUM - all_count % LIST_NUM; j++)
                                    {
                                        ContentData temp_cd = (ContentData)m_contentlist[j];
                                        ListviewItem newlistviewitem = new ListviewItem(temp_cd, main_win);
                                        newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                                        newlistviewitem.b_delete = false;
                                        newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                                        newlistviewitem.lb_name.Text = temp_cd.Name;
                                        newlistviewitem.lb_miancate.Content = newlistviewitem.Get_str_maincate(temp_cd, true);
                                        new_sub.sub_stackpanel.Children.Add(newlistviewitem);
                                        AllListItem.Add(newlistviewitem);
                                    }
                                    main_wrappanel.Children.Add(new_sub);
                                    last_content_list_sub = new_sub;
                                }
                                img_left.Visibility = Visibility.Hidden;
                                img_right.Visibility = Visibility.Hidden;

                                if (current_page > 1)
                                {
                                    img_left.Visibility = Visibility.Visible;
                                }
                                if (pageNum > 1)
                                {
                                    img_right.Visibility = Visibility.Visible;
                                }
                                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                                tb_curpage.Text = current_page.ToString();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles a click on the main window. For each of the four dropdowns whose click flag is
        /// set, an open dropdown closes and clears its flag when none of its items has a visible
        /// img_bg, and a hidden one is shown again. A dropdown whose flag is clear is left alone.
        /// </summary>
        private void main_win_clickEvent(MainWindow test)
        {
            // Counts the items whose img_bg is hidden. The dropdown closes only when that count
            // equals the item count, so a single item with a visible img_bg keeps it open. An
            // empty item list gives 0 equal to 0, which closes it.
            if (b_dropdown_click && ply_dropdown.Visibility == Visibility.Visible)
            {
                int num = 0;
                for (int i = 0; i < dropdown_list.Count; i++)
                {
                    if (((DropDownItem)dropdown_list[i]).img_bg.Visibility == Visibility.Hidden)
                    {
                        num++;
                    }
                }
                if (num == dropdown_list.Count)
                {
                    ply_dropdown.Visibility = Visibility.Hidden;
                    b_dropdown_click = false;
                }
            }
            else if (b_dropdown_click && ply_dropdown.Visibility == Visibility.Hidden)
            {
                // A flag that is still set while the dropdown is hidden reopens the dropdown on
                // this click.
                ply_dropdown.Visibility = Visibility.Visible;
            }
            // Same close-or-reopen check for dropdown_list_sp, driven by sp_dropdown_list.
            if (b_sp_dropdown_click && dropdown_list_sp.Visibility == Visibility.Visible)
            {
                int num = 0;
                for (int i = 0; i < sp_dropdown_list.Count; i++)
                {
                    if (((DropDownItem)sp_dropdown_list[i]).img_bg.Visibility == Visibility.Hidden)
                    {
                        num++;
                    }
                }
                if (num == sp_dropdown_list.Count)
                {
                    dropdown_list_sp.Visibility = Visibility.Hidden;
                    b_sp_dropdown_click = false;
                }
            }
            else if (b_sp_dropdown_click && dropdown_list_sp.Visibility == Visibility.Hidden)
            {
                dropdown_list_sp.Visibility = Visibility.Visible;
            }
            // Same check for dropdown_list_contentprice, driven by contentprice_dropdown_list.
            if (b_contentprice_dropdown_click && dropdown_list_contentprice.Visibility == Visibility.Visible)
            {
                int num = 0;
                for (int i = 0; i < contentprice_dropdown_list.Count; i++)
                {
                    if (((DropDownItem)contentprice_dropdown_list[i]).img_bg.Visibility == Visibility.Hidden)
                    {
                        num++;
                    }
                }
                if (num == contentprice_dropdown_list.Count)
                {
                    dropdown_list_contentprice.Visibility = Visibility.Hidden;
                    b_contentprice_dropdown_click = false;
                }
            }
            else if (b_contentprice_dropdown_click && dropdown_list_contentprice.Visibility == Visibility.Hidden)
            {
                dropdown_list_contentprice.Visibility = Visibility.Visible;
            }
            // The subcategory dropdown uses the same check but adds one more condition before it
            // closes.
            if (b_subcate_dropdown_click && dropdown_list_subcate.Visibility == Visibility.Visible)
            {
                int num = 0;
                for (int i = 0; i < subcate_dropdown_list.Count; i++)
                {
                    if (((DropDownItem)subcate_dropdown_list[i]).img_bg.Visibility == Visibility.Hidden)
                    {
                        num++;
                    }
                }
                if (num == subcate_dropdown_list.Count)
                {
                    // Without an m_scrollviewer it closes just like the other dropdowns.
                    if (m_scrollviewer == null)
                    {
                        dropdown_list_subcate.Visibility = Visibility.Hidden;
                        b_subcate_dropdown_click = false;
                    }
                    else
                    {
                        // While m_scrollviewer reports b_scroll_click, the dropdown stays open and
                        // its flag stays set.
                        if (!m_scrollviewer.b_scroll_click)
                        {
                            dropdown_list_subcate.Visibility = Visibility.Hidden;
                            b_subcate_dropdown_click = false;
                        }
                    }
                }
            }
            else if (b_subcate_dropdown_click && dropdown_list_subcate.Visibility == Visibility.Hidden)
            {
                dropdown_list_subcate.Visibility = Visibility.Visible;
            }

            // After the dropdowns are handled, a click while lb_1 has focus and bIsfirst is set
            // calls rename_func.
            if (lb_1.IsFocused && bIsfirst)
            {
                rename_func();
            }
        }

        /// <summary>
        /// Builds a Thumbnail with the same 2 and main_win arguments that ThumbnailWithBack gets
        /// elsewhere, adds it to the given panel and returns it. The caller still has to record it
        /// in AllThumbnail.
        /// </summary>
        private Thumbnail add_content(ContentData newcontent, System.Windows.Controls.WrapPanel wrappanel, bool b_delete)
        {
            Thumbnail tnail = new Thumbnail(newcontent, 2, b_delete, main_win);
            wrappanel.Children.Add(tnail);
            return tnail;
        }

        /// <summary>
        /// Pours items into the existing last page rather than building separate pages. It starts
        /// at the index equal to the number of items already built, so repeated calls with a
        /// growing list add only the new tail. It stops at REQ_NUM or at the end of the list,
        /// whichever comes first. pageNum is derived from contentcount, not from the list size.
        /// last_content_list_sub must already exist, because it is used without a null check.
        /// </summary>
        private void Add_Contents_TEMP(int contentcount, ArrayList m_contentlist)
        {
            // Either count at zero or below makes the call do nothing, not even hide the status
            // label. There is no try here, so a null list with a positive contentcount throws to
            // the caller.
            if (contentcount > 0 && m_contentlist.Count > 0)
            {
                if (!b_ListView)
                {
					// Same zero-length reset of Canvas.Left as in Add_Content_Search, which brings
					// the first page back into view.
					DoubleAnimation mydoubleani = new DoubleAnimation(Canvas.GetLeft(main_wrappanel), 0f, new Duration(TimeSpan.FromSeconds(0f)));
					main_wrappanel.BeginAnimation(Canvas.LeftProperty, mydoubleani);

                    // Ceiling division: with a page size of 12, a contentcount of 30 gives li 2
                    // and lm 6, so pageNum is 3; a contentcount of 24 gives exactly 2.
                    int li = contentcount / CON_NUM;
                    int lm = contentcount % CON_NUM;
                    if (lm > 0)
                    {
                        pageNum = li + 1;
                    }
                    else
                    {
                        pageNum = li;
                    }
                    // Tile mode shows the last page's wrap panel and hides its stack panel.
                    last_content_list_sub.sub_wrappanel.Visibility = Visibility.Visible;
                    last_content_list_sub.sub_stackpanel.Visibility = Visibility.Hidden;

                    // Items already built are skipped. With 40 tiles built, a list of 60 and a
                    // REQ_NUM of 50, indices 40 to 49 are added. If all_count is already at or
                    // above the cap, the loop adds nothing.
                    int all_count = AllThumbnail.Count;
                    int t_count = m_contentlist.Count;
                    if (t_count > REQ_NUM)
                    {
                        t_count = REQ_NUM;
                    }
                    for (int j = all_count; j < t_count; j++)
                    {
                        ContentData temp_cd = (ContentData)m_contentlist[j];
                        // The backed tile goes to every Y_NUM-th item by its overall index, the
                        // same rule Add_Content_Search uses for first batches.
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack new_thumbnailwithback = new ThumbnailWithBack(temp_cd, 2, false, main_win);
                            last_content_list_sub.sub_wrappanel.Children.Add(new_thumbnailwithback);
                            AllThumbnail.Add(new_thumbnailwithback);
                        }
                        else
                        {
                            Thumbnail new_thumbnail = add_content(temp_cd, last_content_list_sub.sub_wrappanel, false);
                            AllThumbnail.Add(new_thumbnail);
                        }
                    }
                    // current_page is added to page_num_list only if IndexOf does not find it
                    // there, so each page number is recorded once.
                    if (page_num_list.IndexOf(current_page) == -1)
                    {
                        page_num_list.Add(current_page);
                    }
                }
                else
                {
					DoubleAnimation mydoubleani = new DoubleAnimation(Canvas.GetLeft(main_wrappanel), 0f, new Duration(TimeSpan.FromSeconds(0f)));
					main_wrappanel.BeginAnimation(Canvas.LeftProperty, mydoubleani);

                    // Same ceiling division for the page count as the tile branch.
                    int li = contentcount / CON_NUM;
                    int lm = contentcount % CON_NUM;
                    if (lm > 0)
                    {
                        pageNum = li + 1;
                    }
                    else
                    {
                        pageNum = li;
                    }
                    // List mode hides the last page's wrap panel and shows its canvas.
                    last_content_list_sub.sub_wrappanel.Visibility = Visibility.Hidden;
                    last_content_list_sub.sub_canvas.Visibility = Visibility.Visible;

                    // Same resume-and-cap logic as the tile branch, counted against AllListItem
                    // instead.
                    int all_count = AllListItem.Count;
                    int t_count = m_contentlist.Count;
                    if (t_count > REQ_NUM)
                    {
                        t_count = REQ_NUM;
                    }
                    for (int j = all_count; j < t_count; j++)
                    {
                        ListviewItem newlistviewitem = new ListviewItem((ContentData)m_contentlist[j], main_win);
                        // Rows are set up as in the search path: the checkbox area is removed, the
                        // row is marked not deletable, and name_canvas is widened by 40.
                        newlistviewitem.main_panel.Children.Remove(newlistviewitem.checkbox_canvas);
                        newlistviewitem.b_delete = false;
                        newlistviewitem.name_canvas.Width = newlistviewitem.name_canvas.Width + 40;
                        newlistviewitem.lb_name.Text = ((ContentData)m_contentlist[j]).Name;
                        // Here the category text is taken straight from MainCategoryName instead
                        // of from Get_str_maincate.
                        newlistviewitem.lb_miancate.Content = ((ContentData)m_contentlist[j]).MainCategoryName;
                        last_content_list_sub.sub_stackpanel.Children.Add(newlistviewitem);
                        AllListItem.Add(newlistviewitem);
                    }
                    if (page_num_list.IndexOf(current_page) == -1)
                    {
                        page_num_list.Add(current_page);
                    }
                }

                // Once items are in place, the status label and the refresh control are hidden and
                // PageNumState is called with 2.
                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                PageNumState(2);
            }
        }
    }
}
