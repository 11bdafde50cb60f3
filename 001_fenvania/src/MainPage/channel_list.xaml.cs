/*
 * Handles the delete and cancel buttons of the favorites and playlist views, and the left and
 * right page arrows of a paged content panel. These are members of content_list and share its
 * fields. m_func picks favorites (1) or playlists (any other value), and m_mode picks the
 * thumbnail grid (1) or list rows. Each combination keeps its own ArrayList of item controls,
 * which is rebuilt from fresh, unchecked controls and passed to add_fav_content or add_ply_content
 * to redraw. In the grid lists every Y_NUM-th item is a ThumbnailWithBack and the rest are
 * Thumbnail, so any shift in positions forces a full re-wrap. Paging changes current_page, slides
 * main_wrappanel by one screen width, and locks the arrows until myTimer fires; for store, premium
 * or paid pages not yet in page_num_list it restarts a background fetch thread and a 500 ms poll
 * once the slide ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Threading;

namespace fenvania.MainPage
{
    public partial class content_list : UserControl //right_contents
    {
        /// <summary>
        /// Commits the deletion of every item whose checkbox is ticked in the current view.
        /// Deletions go to the local store and to main_win's id lists at once. Kept items are
        /// copied into new controls, so their checkbox state is dropped. If nothing was ticked,
        /// bDelete stays false, and the panel, its lists and the delete bar are left as they were.
        /// </summary>
        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            // Both dropdowns are closed and their click flags cleared first, so no popup stays
            // open over a rebuilt panel and the flags match what is visible.
            ply_dropdown.Visibility = Visibility.Hidden;
            b_dropdown_click = false;
            dropdown_list_subcate.Visibility = Visibility.Hidden;
            b_subcate_dropdown_click = false;
            // Set when at least one item is removed; only then are the lists replaced and the
            // panel redrawn.
            bool bDelete = false;
            // The select-all caption is reset even when nothing ends up deleted.
            btn_selall.Content = CommonString.strSelectAll;
            
            //fav
            if (m_func == 1)
            {                
                if (m_mode == 1)
                {
                    // Collects fresh, unchecked Thumbnail controls for the kept items. Every entry
                    // here is a plain Thumbnail whatever its old type, because positions will
                    // shift and the back variant is reassigned afterwards.
                    ArrayList temp_list = new ArrayList();
                    for (int i = 0; i < m_fav_thumbnail_list.Count; i++)
                    {
                        // The cast below relies on the list keeping the grid pattern: the item at
                        // 1-based position k is a ThumbnailWithBack exactly when k is a multiple
                        // of Y_NUM. With a Y_NUM of 4 these are indices 3, 7 and 11. A list built
                        // any other way would throw InvalidCastException here.
                        if ((i + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack temp = (ThumbnailWithBack)m_fav_thumbnail_list[i];

                            Thumbnail t = new Thumbnail(temp.m_Data, 2, false, main_win);

                            if (!temp.b_checkbox_del)
                            {
                                temp_list.Add(t);
                            }
                            else
                            {
                                bDelete = true;
                                // Removes the item from the stored favorites, and removes its
                                // SPContentID from main_win.fav_id_list so the id list stays in
                                // step with the store.
                                main_win.localfavorite.DeleteItem(temp.m_Data);
                                main_win.fav_id_list.Remove(temp.m_Data.SPContentID);
                            }
                        }
                        else
                        {
                            Thumbnail temp = (Thumbnail)m_fav_thumbnail_list[i];

                            Thumbnail t = new Thumbnail(temp.m_Data, 2, false, main_win);

                            if (!temp.b_checkbox_del)
                            {
                                temp_list.Add(t);
                            }
                            else
                            {
                                bDelete = true;
                                main_win.localfavorite.DeleteItem(temp.m_Data);
                                main_win.fav_id_list.Remove(temp.m_Data.SPContentID);
                            }

                        }
                    }

                    // Re-wraps the survivors so the back variant lands on their new positions.
                    // With a Y_NUM of 4 and six items, deleting index 1 leaves five: the old back
                    // item at index 3 moves to index 2 and becomes a plain Thumbnail, while old
                    // index 4 moves to index 3 and becomes the ThumbnailWithBack.
                    if (bDelete)
                    {
                        ArrayList temp_list2 = new ArrayList();
                        for (int i = 0; i < temp_list.Count; i++)
                        {
                            ContentData temp = ((Thumbnail)(temp_list[i])).m_Data;
                            if ((i + 1) % Y_NUM == 0)
                            {
                                ThumbnailWithBack t = new ThumbnailWithBack(temp, 2, false, main_win);
                                temp_list2.Add(t);
                            }
                            else
                            {
                                Thumbnail t = new Thumbnail(temp, 2, false, main_win);
                                temp_list2.Add(t);
                            }
                        }

                        m_fav_thumbnail_list.Clear();
                        m_fav_thumbnail_list = temp_list2;

                        // While the current favorite group still has items, it is simply redrawn.
                        // Otherwise the groups are reloaded from storage to decide what to show
                        // next.
                        if (m_fav_thumbnail_list.Count != 0)
                            add_fav_content();
                        else
                        {
                            // Reloads all groups from the favorites XML after the DeleteItem calls
                            // above, instead of reusing the cached m_favoritelist.
                            m_favoritelist = main_win.localfavorite.ReadFavoriteListXml();
                            if (m_favoritelist.Count == 0)
                            {
                                // No favorite groups remain. The panel is emptied, the pager is
                                // dimmed to 0.3 and pinned to page 1 of 1 with the page box not
                                // clickable, the arrows and group selector are hidden, and the
                                // status label is shown.
                                main_wrappanel.Children.Clear();
                                // Forces a garbage collection right after the item controls are
                                // dropped from the panel.
                                System.GC.Collect();
                                subcate_canvas.Visibility = Visibility.Hidden;
                                img_action.Visibility = Visibility.Hidden;
                                del_canvas.Visibility = Visibility.Hidden;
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
                            else
                            {
                                // Groups remain. The pager is restored to full opacity and made
                                // clickable, and the group dropdown is rebuilt from scratch.
                                lb_page.Opacity = 1.0;
                                img_input.Opacity = 1.0;
                                lb_pagenum.Opacity = 1.0;
                                tb_curpage.Opacity = 1.0;
                                subcate_canvas.Visibility = Visibility.Visible;
                                img_action.Visibility = Visibility.Visible;
                                del_canvas.Visibility = Visibility.Hidden;
                                tb_curpage.IsHitTestVisible = true;
                                lb_showstatus.Visibility = Visibility.Hidden;
                                tb_refresh.Visibility = Visibility.Hidden;
                                dropdown_list_subcate.Children.Clear();
                                subcate_dropdown_list = new ArrayList();

                                // Adds one DropDownItem per group, carrying the group's position
                                // in m_favoritelist and wired to FavPly_ComboItem_Click through
                                // clickEvent3. That index is what ties a dropdown entry back to
                                // its group.
                                for (int i = 0; i < m_favoritelist.Count; i++)
                                {
                                    FavlistItem_Dradefen fav = (FavlistItem_Dradefen)m_favoritelist[i];
                                    DropDownItem sub = new DropDownItem(i, load_str_maincate(fav.Name), 120,21);
                                    sub.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);
                                    dropdown_list_subcate.Children.Add(sub);
                                    subcate_dropdown_list.Add(sub);
                                }

                                // Falls back to the first group and mirrors the choice into
                                // main_win.m_subcategory_index, so both sides agree on the
                                // selection. m_favoritelist is non-empty in this branch, so index
                                // 0 exists.
                                m_subcate = 0;
                                main_win.m_subcategory_index = m_subcate;
                                // The selector text shows the first group's name, passed through
                                // load_str_maincate.
                                lb_subcate.Text = load_str_maincate(((FavlistItem_Dradefen)(m_favoritelist[m_subcate])).Name);
                                del_canvas.Visibility = Visibility.Hidden;

                                // Both view lists are reset, so the list-mode collection ends
                                // empty while the grid view is active.
                                m_fav_thumbnail_list = new ArrayList();
                                m_fav_list_list = new ArrayList();

                                // Loads the first group's content as plain thumbnails. The next
                                // loop then re-wraps them exactly as after a deletion.
                                for (int i = 0; i < ((FavlistItem_Dradefen)(m_favoritelist[m_subcate])).ContentList.Count; i++)
                                {
                                    ContentData content = (ContentData)((FavlistItem_Dradefen)(m_favoritelist[m_subcate])).ContentList[i];

                                    Thumbnail t = new Thumbnail(content, 2, false, main_win);
                                    m_fav_thumbnail_list.Add(t);
                                }

                                temp_list2 = new ArrayList();
                                for (int i = 0; i < m_fav_thumbnail_list.Count; i++)
                                {
                                    ContentData temp = ((Thumbnail)(m_fav_thumbnail_list[i])).m_Data;
                                    if ((i + 1) % Y_NUM == 0)
                                    {
                                        ThumbnailWithBack t = new ThumbnailWithBack(temp, 2, false, main_win);
                                        temp_list2.Add(t);
                                    }
                                    else
                                    {
                                        Thumbnail t = new Thumbnail(temp, 2, false, main_win);
                                        temp_list2.Add(t);
                                    }
                                }

                                m_fav_thumbnail_list.Clear();
                                m_fav_thumbnail_list = temp_list2;

                                add_fav_content();
                                
                            }
                        }

                        // Reached after either redraw path. If the grid ended up empty, the action
                        // image is hidden as well.
                        del_canvas.Visibility = Visibility.Hidden;
                        if (m_fav_thumbnail_list.Count == 0)
                        {
                            img_action.Visibility = Visibility.Hidden;
                            return;
                        }                        
                    }
                }
                else
                {
                    // List mode. Each row is recreated as a ListviewItem with its checkbox canvas
                    // removed, b_delete cleared, and the name area widened by 33 into the freed
                    // room. Its name and main-category text are filled in again. Rows have no
                    // Y_NUM pattern, so no re-wrap pass follows.
                    ArrayList temp_list = new ArrayList();

                    for (int i = 0; i < m_fav_list_list.Count; i++)
                    {
                        ListviewItem list = (ListviewItem)m_fav_list_list[i];

                        ListviewItem t = new ListviewItem(list.m_Data, main_win);
                        t.main_panel.Children.Remove(t.checkbox_canvas);
                        t.b_delete = false;

                        t.name_canvas.Width = t.name_canvas.Width + 33;
                        t.lb_name.Text = list.m_Data.Name;
                        t.lb_miancate.Content = t.Get_str_maincate(list.m_Data, true);

                        if (!list.b_checkbox_del)
                        {
                            temp_list.Add(t);
                        }
                        else
                        {
                            bDelete = true;
                            // Same store and fav_id_list removal as in grid mode.
                            main_win.localfavorite.DeleteItem(list.m_Data);
                            main_win.fav_id_list.Remove(list.m_Data.SPContentID);
                        }
                    }

                    // The freshly built rows become the new list directly. If that list is empty,
                    // the same reload path as the grid branch runs, building rows instead of
                    // thumbnails.
                    if (bDelete)
                    {
                        m_fav_list_list.Clear();
                        m_fav_list_list = temp_list;

                        if (m_fav_list_list.Count != 0)
                            add_fav_content();
                        else
                        {
                            // Same outcomes as the grid branch above: the empty pager when no
                            // groups are left, otherwise the first group with a rebuilt dropdown.
                            m_favoritelist = main_win.localfavorite.ReadFavoriteListXml();
                            if (m_favoritelist.Count == 0)
                            {
                                main_wrappanel.Children.Clear();
                                System.GC.Collect();
                                subcate_canvas.Visibility = Visibility.Hidden;
                                img_action.Visibility = Visibility.Hidden;
                                del_canvas.Visibility = Visibility.Hidden;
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
                            else
                            {
                                lb_page.Opacity = 1.0;
                                img_input.Opacity = 1.0;
                                lb_pagenum.Opacity = 1.0;
                                tb_curpage.Opacity = 1.0;
                                subcate_canvas.Visibility = Visibility.Visible;
                                img_action.Visibility = Visibility.Visible;
                                del_canvas.Visibility = Visibility.Hidden;
                                tb_curpage.IsHitTestVisible = true;
                                lb_showstatus.Visibility = Visibility.Hidden;
                                tb_refresh.Visibility = Visibility.Hidden;
                                dropdown_list_subcate.Children.Clear();
                                subcate_dropdown_list = new ArrayList();

                                for (int i = 0; i < m_favoritelist.Count; i++)
                                {
                                    FavlistItem_Dradefen fav = (FavlistItem_Dradefen)m_favoritelist[i];
                                    DropDownItem sub = new DropDownItem(i, load_str_maincate(fav.Name), 120, 21);
                                    sub.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);
                                    dropdown_list_subcate.Children.Add(sub);
                                    subcate_dropdown_list.Add(sub);
                                }

                                m_subcate = 0;
                                main_win.m_subcategory_index = m_subcate;
                                lb_subcate.Text = load_str_maincate(((FavlistItem_Dradefen)(m_favoritelist[m_subcate])).Name);
                                del_canvas.Visibility = Visibility.Hidden;

                                m_fav_thumbnail_list = new ArrayList();
                                m_fav_list_list = new ArrayList();

                                for (int i = 0; i < ((FavlistItem_Dradefen)(m_favoritelist[m_subcate])).ContentList.Count; i++)
                                {
                                    ContentData content = (ContentData)((FavlistItem_Dradefen)(m_favoritelist[m_subcate])).ContentList[i];

                                    ListviewItem t = new ListviewItem(content, main_win);
                                    t.main_panel.Children.Remove(t.checkbox_canvas);
                                    t.b_delete = false;
                                    t.name_canvas.Width = t.name_canvas.Width + 40;
                                    t.lb_name.Text = content.Name;
                                    t.lb_miancate.Content = t.Get_str_maincate(content, true);
                                    m_fav_list_list.Add(t);
                                }

                                add_fav_content();
                            }
                        }


                        // If the list view ended up empty, the action image is hidden too.
                        del_canvas.Visibility = Visibility.Hidden;
                        if (m_fav_list_list.Count == 0)
                        {
                            img_action.Visibility = Visibility.Hidden;
                            return;
                        }   
                    }
                }
            }
            else
            {
                //ply
                if (m_mode == 1)
                {
                    // Playlist grid. This is the same walk as the favorites grid, with the same
                    // reliance on the Y_NUM pattern for the casts, but deletions go through
                    // localplaylist.DeleteAllItem and the id bookkeeping is kept per playlist.
                    ArrayList temp_list = new ArrayList();
                    for (int i = 0; i < m_ply_thumbnail_list.Count; i++)
                    {
                        if ((i + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack temp = (ThumbnailWithBack)m_ply_thumbnail_list[i];

                            Thumbnail t = new Thumbnail(temp.m_Data, 2, false, main_win);

                            if (!temp.b_checkbox_del)
                            {
                                temp_list.Add(t);
                            }
                            else
                            {
                                bDelete = true;
                                main_win.localplaylist.DeleteAllItem(temp.m_Data);
                                // main_win.ply_id_list holds PlyId entries. Only entries whose id
                                // equals the item's PlayListId lose its SPContentID, so lists
                                // under other ids are not touched.
                                for (int j = 0; j < main_win.ply_id_list.Count; j++)
                                {
                                    if (((PlyId)main_win.ply_id_list[j]).id == temp.m_Data.PlayListId)
                                    {
                                        ((PlyId)main_win.ply_id_list[j]).list.Remove(temp.m_Data.SPContentID);
                                    }
                                }

                            }
                        }
                        else
                        {
                            Thumbnail temp = (Thumbnail)m_ply_thumbnail_list[i];

                            Thumbnail t = new Thumbnail(temp.m_Data, 2, false, main_win);

                            if (!temp.b_checkbox_del)
                            {
                                temp_list.Add(t);
                            }
                            else
                            {
                                bDelete = true;

                                main_win.localplaylist.DeleteAllItem(temp.m_Data);
                                for (int j = 0; j < main_win.ply_id_list.Count; j++)
                                {
                                    if (((PlyId)main_win.ply_id_list[j]).id == temp.m_Data.PlayListId)
                                    {
                                        ((PlyId)main_win.ply_id_list[j]).list.Remove(temp.m_Data.SPContentID);
                                    }
                                }
                            }
                        }
                    }

                    // Renumbers the survivors and re-wraps them. Each kept item's playlist_index
                    // becomes its new position: keeping indices 0, 2 and 3 out of four gives them
                    // 0, 1 and 2. The data objects are gathered in that order for adding back to
                    // the store.
                    if (bDelete)
                    {
                        ArrayList temp_list2 = new ArrayList();
                        ArrayList temp_list3 = new ArrayList();
                        for (int i = 0; i < temp_list.Count; i++)
                        {
                            ((Thumbnail)(temp_list[i])).m_Data.playlist_index = i;
                            // The index was written into the ContentData itself, so temp and every
                            // control built from it carry the new number.
                            ContentData temp = ((Thumbnail)(temp_list[i])).m_Data;
                            temp_list3.Add(temp);
                            if ((i + 1) % Y_NUM == 0)
                            {
                                ThumbnailWithBack t = new ThumbnailWithBack(temp, 2, false, main_win);
                                temp_list2.Add(t);
                            }
                            else
                            {
                                Thumbnail t = new Thumbnail(temp, 2, false, main_win);
                                temp_list2.Add(t);
                            }
                        }

                        m_ply_thumbnail_list.Clear();
                        m_ply_thumbnail_list = temp_list2;
                        // Each survivor is passed to localplaylist.AddItem in its new order, after
                        // the deleted items were removed with DeleteAllItem above.
                        for (int i = 0; i < temp_list3.Count; i++)
                        {
                            main_win.localplaylist.AddItem((ContentData)temp_list3[i]);
                        }

                        // Playlist views have no empty-list fallback. The redraw runs even when
                        // every item was deleted, and the method returns right after.
                        add_ply_content();
                        del_canvas.Visibility = Visibility.Hidden;
                        return;
                    }                    
                }
                else
                {
                    // Playlist list mode follows the favorites list mode for rebuilding rows, and
                    // the playlist grid for store and id bookkeeping.
                    ArrayList temp_list = new ArrayList();

                    for (int i = 0; i < m_ply_list_list.Count; i++)
                    {
                        ListviewItem list = (ListviewItem)m_ply_list_list[i];

                        ListviewItem t = new ListviewItem(list.m_Data, main_win);
                        t.main_panel.Children.Remove(t.checkbox_canvas);
                        t.b_delete = false;

                        t.name_canvas.Width = t.name_canvas.Width + 33;
                        t.lb_name.Text = list.m_Data.Name;
                        t.lb_miancate.Content = t.Get_str_maincate(list.m_Data, true);

                        if (!list.b_checkbox_del)
                        {
                            temp_list.Add(t);
                        }
                        else
                        {
                            bDelete = true;

                            main_win.localplaylist.DeleteAllItem(list.m_Data);
                            for (int j = 0; j < main_win.ply_id_list.Count; j++)
                            {
                                if (((PlyId)main_win.ply_id_list[j]).id == list.m_Data.PlayListId)
                                {
                                    ((PlyId)main_win.ply_id_list[j]).list.Remove(list.m_Data.SPContentID);
                                }
                            }
                        }
                    }

                    if (bDelete)
                    {
                        // Only the data is collected here for adding back. The kept rows in
                        // temp_list already exist and become m_ply_list_list as they are.
                        ArrayList temp_list2 = new ArrayList();
                        for (int i = 0; i < temp_list.Count; i++)
                        {
                            ((ListviewItem)(temp_list[i])).m_Data.playlist_index = i;
                            ContentData temp = ((ListviewItem)(temp_list[i])).m_Data;
                            temp_list2.Add(temp);
                        }


                        m_ply_list_list.Clear();
                        m_ply_list_list = temp_list;
                        for (int i = 0; i < temp_list2.Count; i++)
                        {
                            main_win.localplaylist.AddItem((ContentData)temp_list2[i]);
                        }

                        add_ply_content();
                        del_canvas.Visibility = Visibility.Hidden;

                    }
                }
            }
        }

        /// <summary>
        /// Discards any ticked checkboxes by rebuilding the current group's item controls from the
        /// model, rather than unticking the existing ones. It reads m_favoritelist or m_playlist at
        /// index m_subcate, so that list must hold at least m_subcate + 1 entries or the lookup
        /// throws. Both mode lists are reset, so only the active mode's list is filled.
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            ply_dropdown.Visibility = Visibility.Hidden;
            b_dropdown_click = false;
            dropdown_list_subcate.Visibility = Visibility.Hidden;
            b_subcate_dropdown_click = false;
            //fav
            if (m_func == 1)
            {
                m_fav_thumbnail_list = new ArrayList();
                m_fav_list_list = new ArrayList();

                // The loop casts each group entry and each ContentList entry, so they must be
                // FavlistItem_Dradefen and ContentData.
                for (int i = 0; i < ((FavlistItem_Dradefen)(m_favoritelist[m_subcate])).ContentList.Count; i++)
                {
                    ContentData content = (ContentData)((FavlistItem_Dradefen)(m_favoritelist[m_subcate])).ContentList[i];
                    if (m_mode == 1)
                    {
                        Thumbnail t = new Thumbnail(content, 2, false, main_win);
                        m_fav_thumbnail_list.Add(t);
                    }
                    else
                    {
                        ListviewItem t = new ListviewItem(content, main_win);
                        t.main_panel.Children.Remove(t.checkbox_canvas);
                        t.b_delete = false;
                        t.name_canvas.Width = t.name_canvas.Width + 40;
                        t.lb_name.Text = content.Name;
                        t.lb_miancate.Content = t.Get_str_maincate(content, true);
                        m_fav_list_list.Add(t);
                    }
                }

                // In list mode the thumbnail list is empty, so this re-wrap loop runs zero times
                // and add_fav_content gets the rows.
                ArrayList temp_list2 = new ArrayList();
                for (int i = 0; i < m_fav_thumbnail_list.Count; i++)
                {
                    ContentData temp = ((Thumbnail)(m_fav_thumbnail_list[i])).m_Data;
                    if ((i + 1) % Y_NUM == 0)
                    {
                        ThumbnailWithBack t = new ThumbnailWithBack(temp, 2, false, main_win);
                        temp_list2.Add(t);
                    }
                    else
                    {
                        Thumbnail t = new Thumbnail(temp, 2, false, main_win);
                        temp_list2.Add(t);
                    }
                }

                m_fav_thumbnail_list.Clear();
                m_fav_thumbnail_list = temp_list2;

                add_fav_content();

            }
            else
            {
                m_ply_thumbnail_list = new ArrayList();
                m_ply_list_list = new ArrayList();

                // The playlist branch places ThumbnailWithBack at every Y_NUM-th position while
                // building, so it needs no separate re-wrap pass.
                for (int i = 0; i < ((PlaylistItem_Dradefen)(m_playlist[m_subcate])).ContentList.Count; i++)
                {
                    ContentData content = (ContentData)((PlaylistItem_Dradefen)(m_playlist[m_subcate])).ContentList[i];
                    if (m_mode == 1)
                    {
                        if ((i + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack t = new ThumbnailWithBack(content, 2, false, main_win);
                            m_ply_thumbnail_list.Add(t);
                        }
                        else
                        {
                            Thumbnail t = new Thumbnail(content, 2, false, main_win);
                            m_ply_thumbnail_list.Add(t);
                        }
                    }
                    else
                    {
                        ListviewItem t = new ListviewItem(content, main_win);
                        t.main_panel.Children.Remove(t.checkbox_canvas);
                        t.b_delete = false;
                        t.name_canvas.Width = t.name_canvas.Width + 40;
                        t.lb_name.Text = content.Name;
                        t.lb_miancate.Content = t.Get_str_maincate(content, true);
                        m_ply_list_list.Add(t);
                    }
                }

                add_ply_content();

            }
            // The select-all caption and the delete bar are reset after either redraw.
            btn_selall.Content = CommonString.strSelectAll;
            del_canvas.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Moves one page back. A page of 1 or less is ignored, so current_page never drops below
        /// 1.
        /// </summary>
        private void img_left_Click(object sender, RoutedEventArgs e)
        {            
            if (current_page <= 1)
                return;

            // The poll timer and fetch thread from the page being left are stopped before the page
            // changes, so no fetch for the old page keeps running.
            if (Check_Content_OK != null)
            {
                Check_Content_OK.Stop();
            }
            if (Get_Content_Thread != null)
            {
                Get_Content_Thread.Abort();
            }

            // Going back always leaves a later page, so the right arrow is shown. The left arrow
            // hides on reaching page 1.
            img_right.Visibility = Visibility.Visible;
            current_page--;
            // add_page is kept equal to the page now being shown.
            add_page = current_page;
            if (current_page == 1)
                img_left.Visibility = Visibility.Hidden;
            tb_curpage.Text = current_page.ToString();

            // Slides the panel one screen width to the right over half a second, starting from its
            // current Canvas left value. With a width of 1280, a left of -2560 animates to -1280.
            // HoldEnd keeps the final value after the storyboard ends.
            DoubleAnimation doubleanimation_add = new DoubleAnimation();
            doubleanimation_add.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            doubleanimation_add.From = Canvas.GetLeft(main_wrappanel);
            doubleanimation_add.To = Canvas.GetLeft(main_wrappanel) + main_win.cur_resolution.Width;
            doubleanimation_add.FillBehavior = FillBehavior.HoldEnd;

            Storyboard storyboard_add = new Storyboard();
            // sb_Completed_left runs when the slide finishes and decides whether the page has to
            // be fetched.
            storyboard_add.Completed += new EventHandler(sb_Completed_left);
            storyboard_add.Children.Add(doubleanimation_add);
          
            Storyboard.SetTargetProperty(doubleanimation_add, new PropertyPath(Window.LeftProperty));
            // Begin with isControllable set to true makes the storyboard controllable through
            // main_wrappanel.
            storyboard_add.Begin(main_wrappanel, true);
            // Both arrows stay disabled until myTimer fires DisableButton, so clicks made during
            // the slide cannot stack or start from a mid-slide offset.
            img_left.IsEnabled = false;
            img_right.IsEnabled = false;

            myTimer.Start();

            // In the store, premium or paid view with both search canvases hidden, a page missing
            // from page_num_list is treated as not loaded. The pager and arrows are then dimmed to
            // 0.3 and made unclickable. Arrow visibility is worked out first: on page 2 of 5 both
            // show, on page 1 only the right one, on page 5 only the left one.
            if (((main_win.img_store.Visibility == Visibility.Visible) || (main_win.img_premium.Visibility == Visibility.Visible) || (main_win.img_paid.Visibility == Visibility.Visible)) && ((main_win.search_canvas.Visibility == Visibility.Hidden) && (main_win.search_list_canvas.Visibility == Visibility.Hidden) && (page_num_list.IndexOf(current_page) == -1)))
            {
                lb_page.Opacity = 0.3;
                img_input.Opacity = 0.3;
                lb_pagenum.Opacity = 0.3;
                tb_curpage.Opacity = 0.3;
                tb_curpage.Text = current_page.ToString();
                tb_curpage.IsHitTestVisible = false;
                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;
                if (current_page > 1)
                    img_left.Visibility = Visibility.Visible;
                if (pageNum > 1 && current_page != pageNum)
                    img_right.Visibility = Visibility.Visible;
                img_left.Opacity = 0.3;
                img_right.Opacity = 0.3;
                img_left.IsHitTestVisible = false;
                img_right.IsHitTestVisible = false;
            }

            // The status label and refresh prompt from the previous page are hidden whichever
            // branch ran.
            lb_showstatus.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs after the left slide completes and rechecks the same condition against the final
        /// current_page. For a page not yet loaded, it resets the animations and data, starts a
        /// fresh Get_Content_Thread with the argument true, and replaces Check_Content_OK with a
        /// new DispatcherTimer that calls Check_Content_OK_Thread on the UI thread. The pager is
        /// then dimmed as in the click handler.
        /// </summary>
        private void sb_Completed_left(object sender, EventArgs e)
        {
            if (((main_win.img_store.Visibility == Visibility.Visible) || (main_win.img_premium.Visibility == Visibility.Visible) || (main_win.img_paid.Visibility == Visibility.Visible)) && ((main_win.search_canvas.Visibility == Visibility.Hidden) && (main_win.search_list_canvas.Visibility == Visibility.Hidden) && (page_num_list.IndexOf(current_page) == -1)))
            {
                HiddenAni();
                // The old timer is stopped before it is replaced, so its ticks do not keep firing
                // next to the new timer's.
                if (Check_Content_OK != null)
                {
                    Check_Content_OK.Stop();
                }
                VisibleAni();
                Init_Data();
                
                ParameterizedThreadStart fav_paramstart = new ParameterizedThreadStart(Start_Get_Content_Thread);
                Get_Content_Thread = new Thread(fav_paramstart);
                Get_Content_Thread.Start(true);

                // Polls every 500 ms; the TimeSpan arguments are days, hours, minutes, seconds and
                // milliseconds.
                Check_Content_OK = new DispatcherTimer();
                Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
                Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
                Check_Content_OK.Start();

                lb_page.Opacity = 0.3;
                img_input.Opacity = 0.3;
                lb_pagenum.Opacity = 0.3;
                tb_curpage.Opacity = 0.3;
                tb_curpage.Text = current_page.ToString();
                tb_curpage.IsHitTestVisible = false;
                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;
                if (current_page > 1)
                    img_left.Visibility = Visibility.Visible;
                if (pageNum > 1 && current_page != pageNum)
                    img_right.Visibility = Visibility.Visible;
                img_left.Opacity = 0.3;
                img_right.Opacity = 0.3;
                img_left.IsHitTestVisible = false;
                img_right.IsHitTestVisible = false;
            }
            
        }

        /// <summary>
        /// Moves one page forward. It is ignored on the last page, so current_page never passes
        /// pageNum. It mirrors the left arrow with the direction and arrow roles swapped.
        /// </summary>
        private void img_right_Click(object sender, RoutedEventArgs e)
        {
            if (current_page >= pageNum)
                return;

            if (Check_Content_OK != null)
            {
                Check_Content_OK.Stop();
            }
            if (Get_Content_Thread != null)
            {
                Get_Content_Thread.Abort();
            }

            // Going forward always leaves an earlier page, so the left arrow is shown. The right
            // arrow hides on reaching the last page.
            img_left.Visibility = Visibility.Visible;
            current_page++;
            add_page = current_page;
            if (current_page == pageNum)
                img_right.Visibility = Visibility.Hidden;
            tb_curpage.Text = current_page.ToString();

            // Slides the panel one screen width to the left: with a width of 1280, a left of -1280
            // animates to -2560.
            DoubleAnimation doubleanimation_add = new DoubleAnimation();
            doubleanimation_add.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            doubleanimation_add.From = Canvas.GetLeft(main_wrappanel);
            doubleanimation_add.To = Canvas.GetLeft(main_wrappanel) - main_win.cur_resolution.Width;
            doubleanimation_add.FillBehavior = FillBehavior.HoldEnd;

            Storyboard storyboard_add = new Storyboard();
            storyboard_add.Children.Add(doubleanimation_add);

            storyboard_add.Completed += new EventHandler(sb_Completed_right);

            Storyboard.SetTargetProperty(doubleanimation_add, new PropertyPath(Window.LeftProperty));
            storyboard_add.Begin(main_wrappanel, true);

            // Both arrows are locked until myTimer fires, as with the left arrow.
            img_right.IsEnabled = false;
            img_left.IsEnabled = false;

            myTimer.Start();

            // Same not-loaded test and dimmed pager as the left arrow.
            if (((main_win.img_store.Visibility == Visibility.Visible) || (main_win.img_premium.Visibility == Visibility.Visible) || (main_win.img_paid.Visibility == Visibility.Visible)) && (main_win.search_canvas.Visibility == Visibility.Hidden) && (main_win.search_list_canvas.Visibility == Visibility.Hidden) && (page_num_list.IndexOf(current_page) == -1))
            {
                lb_page.Opacity = 0.3;
                img_input.Opacity = 0.3;
                lb_pagenum.Opacity = 0.3;
                tb_curpage.Opacity = 0.3;
                tb_curpage.Text = current_page.ToString();
                tb_curpage.IsHitTestVisible = false;
                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;
                if (current_page > 1)
                    img_left.Visibility = Visibility.Visible;
                if (pageNum > 1 && current_page != pageNum)
                    img_right.Visibility = Visibility.Visible;
                img_left.Opacity = 0.3;
                img_right.Opacity = 0.3;
                img_left.IsHitTestVisible = false;
                img_right.IsHitTestVisible = false;
            }

            lb_showstatus.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Restarts the fetch for a page not yet loaded after the right slide, like
        /// sb_Completed_left. It leaves the pager as the click handler set it.
        /// </summary>
        private void sb_Completed_right(object sender, EventArgs e)
        {
            if (((main_win.img_store.Visibility == Visibility.Visible) || (main_win.img_premium.Visibility == Visibility.Visible) || (main_win.img_paid.Visibility == Visibility.Visible)) && (main_win.search_canvas.Visibility == Visibility.Hidden) && (main_win.search_list_canvas.Visibility == Visibility.Hidden) && (page_num_list.IndexOf(current_page) == -1))
            {
                HiddenAni();
                if (Check_Content_OK != null)
                {
                    Check_Content_OK.Stop();
                }
                VisibleAni();
                Init_Data();

                ParameterizedThreadStart fav_paramstart = new ParameterizedThreadStart(Start_Get_Content_Thread);
                Get_Content_Thread = new Thread(fav_paramstart);
                Get_Content_Thread.Start(true);

                Check_Content_OK = new DispatcherTimer();
                Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
                Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
                Check_Content_OK.Start();
            }               
        }

        /// <summary>
        /// Tick handler for myTimer. It stops the timer so it fires once per click, then re-enables
        /// both arrows. It does not touch IsHitTestVisible or Opacity, so arrows dimmed by the
        /// not-loaded branch stay unclickable after this runs.
        /// </summary>
        private void DisableButton(object source, EventArgs e)
        {
            myTimer.Stop();
            img_left.IsEnabled = true;
            img_right.IsEnabled = true;
        } 
    }

}
