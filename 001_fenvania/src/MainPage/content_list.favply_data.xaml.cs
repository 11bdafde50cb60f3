/*
 * Builds the favorites and playlist view of the content list from the main window's data, in
 * thumbnail mode (m_mode == 1) or list mode. The entry points Datachange_Fav and Datachange_Ply
 * take a list from the caller, refresh_favorite reloads favorites from XML, and refresh_playlist
 * rereads main_win.localplaylist.curList. Each one rebuilds the subcategory dropdown, then builds
 * one item per content entry of the selected subcategory. It then hands off to add_fav_content or
 * add_ply_content, which split those items into pages of content_list_sub panels and reset paging
 * to page 1. The shared fields m_subcate, m_mode and the four item lists carry state between these
 * steps, so they must be set before the add_ methods run.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Resources;
using System.Security.Cryptography;
using System.Web;
using System.Management;
using System.Xml.Serialization;
using AxShockwaveFlashObjects;
using System.Windows.Threading;
using Microsoft.Win32;

namespace fenvania.MainPage
{
    /// <summary>
    /// content_list.xaml 的交互逻辑
    /// </summary>
    public partial class content_list : UserControl
    {
        /// <summary>
        /// Loads a favorites list given by the caller and shows subcategory index, in thumbnail
        /// mode when mode is 1 and list mode otherwise. When list is non-empty, index must be a
        /// valid position in it, because it is used directly to pick the selected subcategory. The
        /// list reference is kept as-is, not copied.
        /// </summary>
        public void Datachange_Fav(ArrayList list, int index, int mode)
        {
            m_subcate = index;//把所选的subcategory序号保存到局部全局变量里面。方便后续的其他功能的调用
            // Keeps the main window's subcategory index in step with this control.
            // refresh_favorite reads it back later to restore the same selection.
            this.main_win.m_subcategory_index = index;
            m_mode = mode;
            m_favoritelist = list;//把数据get成我们想要的系列格式

            // The dropdown is rebuilt from scratch each time. Clearing the panel and replacing
            // subcate_dropdown_list keeps the two in the same order, so a DropDownItem's index i
            // matches its position in m_favoritelist.
            dropdown_list_subcate.Children.Clear();
            subcate_dropdown_list = new ArrayList();
            for (int i = 0; i < m_favoritelist.Count; i++)
            {
                FavlistItem_Dradefen item = (FavlistItem_Dradefen)m_favoritelist[i];
                // Favorite names go through load_str_maincate before display, while playlist names
                // are shown raw. Favorites never use the scrolling dropdown that playlists switch
                // to past dropdown_item_cnt entries.
                DropDownItem tempDi = new DropDownItem(i, load_str_maincate(item.Name), 120, 21);
                tempDi.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);

                dropdown_list_subcate.Children.Add(tempDi);
                subcate_dropdown_list.Add(tempDi);
            }
            // With no favorites the subcategory label and action icon are hidden. The content
            // steps below then leave both item lists empty, so add_fav_content shows the
            // empty-page state.
            if (m_favoritelist.Count != 0)
            {
                lb_subcate.Text = load_str_maincate(((FavlistItem_Dradefen)m_favoritelist[m_subcate]).Name);
                subcate_canvas.Visibility = Visibility.Visible;
                img_action.Visibility = Visibility.Visible;
            }
            else
            { 
                subcate_canvas.Visibility = Visibility.Hidden;
                img_action.Visibility = Visibility.Hidden;
            }
            lb_showstatus.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;
            del_canvas.Visibility = Visibility.Hidden;
            // Both lists are replaced every time, so items from the previously shown subcategory
            // are never reused. Only one of the two is filled, depending on m_mode.
            m_fav_thumbnail_list = new ArrayList();
            m_fav_list_list = new ArrayList();
            if (m_favoritelist.Count != 0)
            {
                for (int j = 0; j < ((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList.Count; j++)
                {
                    ContentData data = (ContentData)((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList[j];
                    if (m_mode == 1)
                    {
                        // Plain Thumbnails are made here for every item. The pass after this loop
                        // replaces them with the final mix of Thumbnail and ThumbnailWithBack.
                        Thumbnail t = new Thumbnail(data, 2, false, this.main_win);
                        m_fav_thumbnail_list.Add(t);
                    }
                    else
                    {
                        ListviewItem li = new ListviewItem(data, this.main_win);
                        // List rows in this view drop their checkbox area and are marked not
                        // deletable. The name area is widened by 40 units, and the name and
                        // category labels are set from the data.
                        li.main_panel.Children.Remove(li.checkbox_canvas);
                        li.b_delete = false;
                        li.name_canvas.Width = li.name_canvas.Width + 40;
                        li.lb_name.Text = data.Name;
                        li.lb_miancate.Content = li.Get_str_maincate(data, true);
                        m_fav_list_list.Add(li);
                    }
                }
            }

            // Second pass: only the ContentData of each first-pass Thumbnail is reused. A new
            // control is built by position, so every Y_NUM-th item by overall index becomes a
            // ThumbnailWithBack. For example, if Y_NUM were 4, indexes 3, 7 and 11 get the back
            // variant. add_fav_content casts by the same (j + 1) % Y_NUM rule, so the two must
            // stay in agreement.
            ArrayList m_fav_thumbnail_list_tmp = new ArrayList();
            for (int j = 0; j < m_fav_thumbnail_list.Count; j++)
            {
                ContentData data = ((Thumbnail)m_fav_thumbnail_list[j]).m_Data;
                if ((j+1) % Y_NUM == 0)
                {
                    ThumbnailWithBack t = new ThumbnailWithBack(data, 2, false, this.main_win);
                    m_fav_thumbnail_list_tmp.Add(t);
                }
                else
                {
                    Thumbnail t = new Thumbnail(data, 2, false, this.main_win);
                    m_fav_thumbnail_list_tmp.Add(t);
                }
            }
            // The first-pass list is cleared and the field then points at the rebuilt list. In
            // list mode both lists are empty here and the swap changes nothing.
            m_fav_thumbnail_list.Clear();
            m_fav_thumbnail_list = m_fav_thumbnail_list_tmp;
            add_fav_content();
        }
		
        /// <summary>
        /// Playlist counterpart of Datachange_Fav. It takes the list and subcategory index from the
        /// caller and builds the final thumbnail mix in one pass instead of two. As with favorites,
        /// index must be in range when list is non-empty.
        /// </summary>
        public void Datachange_Ply(ArrayList list, int index, int mode)
        { 
            m_subcate = index;//把所选的subcategory序号保存到局部全局变量里面。方便后续的其他功能的调用
            this.main_win.m_subcategory_index = index;
            m_mode = mode;
            m_playlist = list;//把数据get成我们想要的系列格式

            dropdown_list_subcate.Children.Clear();
            subcate_dropdown_list = new ArrayList();
            
            // Collects dropdown items that go into the scroll view instead of directly into the
            // dropdown panel.
            List<UIElement> l = new List<UIElement>();
            for (int i = 0; i < m_playlist.Count; i++)
            {
                PlaylistItem_Dradefen item = (PlaylistItem_Dradefen)m_playlist[i];
                DropDownItem tempDi = new DropDownItem(i, item.Name, 120, 21);
                tempDi.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);

                // This test is on the total count, so once there are more playlists than
                // dropdown_item_cnt, every item goes into the scroll view and none directly into
                // the panel. At or below the limit, all items are added directly.
                // subcate_dropdown_list gets every item in both cases.
                if (m_playlist.Count > dropdown_item_cnt)//初始化时把超过的数量的dropiten先存储起来，用于放在一个可滚动区域里面
                {
                    tempDi.Setlb_nameWidth();
                    l.Add(tempDi);
                }
                else
                {
                    dropdown_list_subcate.Children.Add(tempDi);
                }
                subcate_dropdown_list.Add(tempDi);
            }
            if (l.Count != 0)
            {               
                //show scrollviewer to contain more playlist data
                m_scrollviewer = new myScroll(l, dropdown_item_cnt * 21 - 38, dropdown_item_cnt * 21, 117, false);
                // The scroll view's size values come from the 21-unit item height used above. For
                // example, if dropdown_item_cnt were 8, myScroll would receive 8 * 21 - 38 = 130
                // and 8 * 21 = 168, with 117 as a fixed value.
                dropdown_list_subcate.Children.Add(m_scrollviewer);
            }
            if (m_playlist.Count != 0)
            {
                lb_subcate.Text = ((PlaylistItem_Dradefen)m_playlist[m_subcate]).Name;
                subcate_canvas.Visibility = Visibility.Visible;
                img_action.Visibility = Visibility.Visible;
            }
            else
            {
                subcate_canvas.Visibility = Visibility.Hidden;
                img_action.Visibility = Visibility.Hidden;
            }
            // The status text, refresh button and delete canvas are hidden before the content is
            // rebuilt. add_ply_content shows the status text again only when the selected playlist
            // has no items.
            lb_showstatus.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;
            del_canvas.Visibility = Visibility.Hidden;
            m_ply_thumbnail_list = new ArrayList();
            m_ply_list_list = new ArrayList();
            if (m_playlist.Count != 0)
            {
                for (int j = 0; j < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; j++)
                {
                    ContentData data = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[j];
                    if (m_mode == 1)
                    {
                        // Thumbnail type is chosen by overall index: every Y_NUM-th item gets a
                        // ThumbnailWithBack. add_ply_content relies on this when it casts each
                        // entry back out of m_ply_thumbnail_list.
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack t = new ThumbnailWithBack(data, 2, false, this.main_win);
                            m_ply_thumbnail_list.Add(t); 
                        }
                        else
                        {
                            Thumbnail t = new Thumbnail(data, 2, false, this.main_win);
                            m_ply_thumbnail_list.Add(t);                           
                        }
                    }
                    else
                    {
                        ListviewItem li = new ListviewItem(data, this.main_win);
                        li.main_panel.Children.Remove(li.checkbox_canvas);
                        li.b_delete = false;
                        li.name_canvas.Width = li.name_canvas.Width + 40;
                        li.lb_name.Text = data.Name;    
                        li.lb_miancate.Content = li.Get_str_maincate(data, true);
                        m_ply_list_list.Add(li);
                    }
                }
            }
            // Hands off to pagination, which also calls refresh_ply_action first.
            add_ply_content();
        }
		
        
		//另外在我们有些界面，选择使用的data的集合已经有了，还有SubCategory的数量的index已经有了选择回来了就需要去add我content；
        public void refresh_favorite()
        {
            // Rereads favorites from the local XML store and replaces the main window's list.
            // m_favoritelist then points at that same list object, so both see the same data.
            main_win.favorite_list = main_win.localfavorite.ReadFavoriteListXml();
            
            m_favoritelist = main_win.favorite_list;

            #region create favorite list

            // Empty favorites: the pages are cleared and the paging controls are dimmed to 0.3
            // opacity. The page box shows 1 and stops taking input, "of 1" is shown, the empty
            // status appears, and the method returns before the dropdown or items are rebuilt.
            if (main_win.favorite_list.Count == 0)
            {
                main_wrappanel.Children.Clear();
                // Runs a full garbage collection right after the old page panels are dropped from
                // the wrap panel.
                GC.Collect();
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
                return;
            }
            else
            {
                subcate_canvas.Visibility = Visibility.Visible;
                img_action.Visibility = Visibility.Visible;
                del_canvas.Visibility = Visibility.Hidden;

                // Keeps the stored subcategory index when it still fits the reloaded list,
                // otherwise falls back to the first subcategory. For example, with 3 favorite
                // groups and a stored index of 5, both main_win.m_subcategory_index and m_subcate
                // become 0.
                if (main_win.favorite_list.Count > main_win.m_subcategory_index)
                {
                    m_subcate = main_win.m_subcategory_index;
                }
                else
                {
                    main_win.m_subcategory_index = 0;
                    m_subcate = main_win.m_subcategory_index;
                }

            }

            // The dropdown and item lists are built the same way as in Datachange_Fav, but m_mode
            // keeps the value from the last Datachange call.
            dropdown_list_subcate.Children.Clear();
            subcate_dropdown_list = new ArrayList();
            
            for (int i = 0; i < m_favoritelist.Count; i++)
            {
                FavlistItem_Dradefen item = (FavlistItem_Dradefen)m_favoritelist[i];
                DropDownItem tempDi = new DropDownItem(i, load_str_maincate(item.Name), 120, 21);
                tempDi.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);
                
                dropdown_list_subcate.Children.Add(tempDi);
                subcate_dropdown_list.Add(tempDi);
            }
            // Safe to index here because the empty case returned above and m_subcate was just
            // clamped to a valid position.
            lb_subcate.Text = load_str_maincate(((FavlistItem_Dradefen)m_favoritelist[m_subcate]).Name);
            m_fav_thumbnail_list = new ArrayList();
            m_fav_list_list = new ArrayList();
            for (int j = 0; j < ((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList.Count; j++)
            {
                ContentData data = (ContentData)((FavlistItem_Dradefen)m_favoritelist[m_subcate]).ContentList[j];
                if (m_mode == 1)
                {

                    Thumbnail t = new Thumbnail(data, 2, false, this.main_win);
                    m_fav_thumbnail_list.Add(t);
                }
                else
                {
                    ListviewItem li = new ListviewItem(data, this.main_win);
                    li.main_panel.Children.Remove(li.checkbox_canvas);
                    li.b_delete = false;
                    li.name_canvas.Width = li.name_canvas.Width + 40;
                    li.lb_name.Text = data.Name;
                    li.lb_miancate.Content = li.Get_str_maincate(data, true);
                    m_fav_list_list.Add(li);
                } 
            }

            // Same second pass as in Datachange_Fav: each thumbnail is rebuilt by position so
            // every Y_NUM-th item becomes a ThumbnailWithBack, matching the casts in
            // add_fav_content.
            ArrayList m_fav_thumbnail_list_tmp = new ArrayList();
            for (int j = 0; j < m_fav_thumbnail_list.Count; j++)
            {
                ContentData data = ((Thumbnail)m_fav_thumbnail_list[j]).m_Data;
                if ((j+1) % Y_NUM == 0)
                {
                    ThumbnailWithBack t = new ThumbnailWithBack(data, 2, false, this.main_win);
                    m_fav_thumbnail_list_tmp.Add(t);
                }
                else
                {
                    Thumbnail t = new Thumbnail(data, 2, false, this.main_win);
                    m_fav_thumbnail_list_tmp.Add(t);
                }
            }
            m_fav_thumbnail_list.Clear();
            m_fav_thumbnail_list = m_fav_thumbnail_list_tmp;
            // add_fav_content resets to page 1, so a refresh always returns the view to the first
            // page.
            add_fav_content();
            #endregion
        }
      
        public void refresh_playlist()//另外在我们有些界面，选择使用的data的集合已经有了，还有SubCategory的数量的index已经有了选择回来了就需要去add我content；
        {
            // An m_subcate that is out of range for curList falls back to 0, and an empty
            // curList shows the empty state. m_mode stays as it was last
            // set.
            m_playlist = main_win.localplaylist.curList;
            if (m_subcate >= m_playlist.Count)
            {
                m_subcate = 0;
                main_win.m_subcategory_index = 0;
            }

            // As in the other builders, the dropdown becomes a scroll view for every playlist once
            // the count passes dropdown_item_cnt.
            subcate_dropdown_list = new ArrayList();
            dropdown_list_subcate.Children.Clear();

            List<UIElement> l = new List<UIElement>();
            for (int i = 0; i < m_playlist.Count; i++)
            {
                PlaylistItem_Dradefen item = (PlaylistItem_Dradefen)m_playlist[i];

                DropDownItem tempDi = new DropDownItem(i, item.Name, 120, 21);
                tempDi.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);

                if (m_playlist.Count > dropdown_item_cnt)//初始化时把超过的数量的dropiten先存储起来，用于放在一个可滚动区域里面
                {
                    tempDi.Setlb_nameWidth();
                    l.Add(tempDi);
                }
                else
                {
                    dropdown_list_subcate.Children.Add(tempDi);
                }
                subcate_dropdown_list.Add(tempDi);
            }
            if (l.Count != 0)
            {
                //show scrollviewer to contain more playlist data
                m_scrollviewer = new myScroll(l, dropdown_item_cnt * 21 - 38, dropdown_item_cnt * 21, 117, false);
                // The scroll view sizing is the same as in Datachange_Ply, and m_scrollviewer is
                // replaced by the new instance.
                dropdown_list_subcate.Children.Add(m_scrollviewer);
            }
            if (m_playlist.Count != 0)
            {
                lb_subcate.Text = ((PlaylistItem_Dradefen)m_playlist[m_subcate]).Name;
                subcate_canvas.Visibility = Visibility.Visible;
                img_action.Visibility = Visibility.Visible;
            }
            else
            {
                subcate_canvas.Visibility = Visibility.Hidden;
                img_action.Visibility = Visibility.Hidden;
            }
            m_ply_thumbnail_list = new ArrayList();
            m_ply_list_list = new ArrayList();
            // The Count != 0 test in the loop condition is checked first, so the indexer is never
            // reached on an empty playlist. In that case no items are built and add_ply_content
            // shows the empty state.
            for (int j = 0; m_playlist.Count != 0 && j < ((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList.Count; j++)
            {
                ContentData data = (ContentData)((PlaylistItem_Dradefen)m_playlist[m_subcate]).ContentList[j];
                if (m_mode == 1)
                {
                    if ((j + 1) % Y_NUM == 0)
                    {
                        ThumbnailWithBack t = new ThumbnailWithBack(data, 2, false, this.main_win);
                        m_ply_thumbnail_list.Add(t);
                    }
                    else
                    {
                        Thumbnail t = new Thumbnail(data, 2, false, this.main_win);
                        m_ply_thumbnail_list.Add(t);
                    }
                }
                else
                {
                    ListviewItem li = new ListviewItem(data, this.main_win);
                    li.main_panel.Children.Remove(li.checkbox_canvas);
                    li.b_delete = false;
                    li.name_canvas.Width = li.name_canvas.Width + 40;
                    li.lb_name.Text = data.Name;
                    li.lb_miancate.Content = li.Get_str_maincate(data, true);
                    m_ply_list_list.Add(li);
                }
            }

            // m_playlist is now the main window's curList itself, so later edits through the
            // dropdown or rename act on that shared list.
            add_ply_content();
        }

        //下面的函数刷新界面的内容的布局
        private void add_ply_content()
        {
            // Playlists refresh their action controls before layout. The favorites path in
            // add_fav_content has no matching step.
            refresh_ply_action();
            // Both branches first reset paging to page 1, then either show the empty state or
            // build one content_list_sub per page. Thumbnail mode pages by CON_NUM, list mode by
            // LIST_NUM.
            if (m_mode == 1)
            {
                main_wrappanel.Children.Clear();
                // Full garbage collection right after the previous pages are removed.
                GC.Collect();
                this.current_page = 1;
                this.pageNum = 1;
                this.add_page = this.current_page;
                // A zero-length animation from the current left offset to 0 snaps the page strip
                // back to the first page. BeginAnimation replaces any animation still holding
                // Canvas.Left, which setting the property directly would not override.
                DoubleAnimation da = new DoubleAnimation(Canvas.GetLeft(main_wrappanel), 0, new Duration(TimeSpan.FromSeconds(0.00)));
                main_wrappanel.BeginAnimation(Canvas.LeftProperty, da);
                //add next&pre pagenum and content
                if (m_ply_thumbnail_list.Count == 0)
                {
                    // No items: the paging controls are dimmed, the page box is locked at 1, the
                    // empty status is shown, both arrows are hidden, and no page panels are built.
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
                    return;
                }
                else
                {
                    // Items exist, so the paging controls are restored to full opacity and the
                    // page box takes input again.
                    lb_page.Opacity = 1;
                    img_input.Opacity = 1;
                    lb_pagenum.Opacity = 1;
                    tb_curpage.Opacity = 1;
                    tb_curpage.IsHitTestVisible = true;
                }

                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                // num1 counts full pages and num2 the items left for a last, partial page. For
                // example, if CON_NUM were 12, 30 thumbnails give num1 = 2 and num2 = 6, so
                // pageNum ends as 3. Exactly 24 gives num1 = 2, num2 = 0, and pageNum stays 2.
                int num1 = m_ply_thumbnail_list.Count / CON_NUM;
                pageNum = num1;
                int num2 = m_ply_thumbnail_list.Count % CON_NUM;
                // Each full page takes the slice i * CON_NUM up to but not including (i + 1) *
                // CON_NUM. Its wrap panel is shown and its canvas, used by list mode, is hidden.
                for (int i = 0; i < num1; i++)
                {
                    content_list_sub sub_content_list = new content_list_sub(this.main_win);
                    sub_content_list.sub_wrappanel.Visibility = Visibility.Visible;
                    sub_content_list.sub_canvas.Visibility = Visibility.Hidden;
                    for (int j = i * CON_NUM; j < i * CON_NUM + CON_NUM; j++)
                    {
                        // The cast mirrors the rule used to build the list. An item at a (j + 1) %
                        // Y_NUM == 0 position must be a ThumbnailWithBack, and any other must be a
                        // Thumbnail, or the cast fails.
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack tb = (ThumbnailWithBack)m_ply_thumbnail_list[j];
                            sub_content_list.sub_wrappanel.Children.Add(tb);
                        }
                        else
                        {
                            Thumbnail tb = (Thumbnail)m_ply_thumbnail_list[j];
                            sub_content_list.sub_wrappanel.Children.Add(tb);
                        }
                    }
                    main_wrappanel.Children.Add(sub_content_list);
                }

                if (num2 != 0)
                {//下面j的初始设置值，是上面代码的继续
                    // The partial page adds one to the page count, which counts from 1.
                    pageNum = num1 + 1;//1开始
                    content_list_sub sub_content_list = new content_list_sub(this.main_win);
                    sub_content_list.sub_wrappanel.Visibility = Visibility.Visible;
                    sub_content_list.sub_canvas.Visibility = Visibility.Hidden;
                    // Continues from the first index after the full pages and takes the num2
                    // remaining items.
                    for (int j = num1 * CON_NUM; j < num1 * CON_NUM + num2; j++)
                    {
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack tb = (ThumbnailWithBack)m_ply_thumbnail_list[j];
                            sub_content_list.sub_wrappanel.Children.Add(tb);
                        }
                        else
                        {
                            Thumbnail tb = (Thumbnail)m_ply_thumbnail_list[j];
                            sub_content_list.sub_wrappanel.Children.Add(tb);
                        }
                    }
                    main_wrappanel.Children.Add(sub_content_list);
                    // Add_Green_Content runs only for a partial last page. It receives the total
                    // thumbnail count and Y_NUM; a full last page never reaches this call.
                    Add_Green_Content(sub_content_list, m_ply_thumbnail_list.Count, Y_NUM);
                }
                // The view always starts on page 1, so the left arrow stays hidden. The right
                // arrow is shown only when there is more than one page.
                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;

                if (pageNum > 1)
                {
                    img_right.Visibility = Visibility.Visible;
                }

                // The page label shows the total as CommonString.strOf followed by pageNum, next
                // to the current page, which is always 1 here.
                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                tb_curpage.Text = current_page.ToString();
            }
            else
            {
                // List mode: same reset and empty handling as thumbnail mode, but pages are filled
                // with ListviewItem rows in each page's stack panel. The wrap panel is hidden and
                // the canvas shown.
                main_wrappanel.Children.Clear();
                GC.Collect();
                this.current_page = 1;
                this.pageNum = 1;
                this.add_page = this.current_page;
                DoubleAnimation da = new DoubleAnimation(Canvas.GetLeft(main_wrappanel), 0, new Duration(TimeSpan.FromSeconds(0.00)));
                main_wrappanel.BeginAnimation(Canvas.LeftProperty, da);
                //add next&pre pagenum and content
                if (m_ply_list_list.Count == 0)
                {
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
                    return;
                }
                else
                {
                    lb_page.Opacity = 1;
                    img_input.Opacity = 1;
                    lb_pagenum.Opacity = 1;
                    tb_curpage.Opacity = 1;
                    tb_curpage.IsHitTestVisible = true;
                }
                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                // Same page arithmetic with LIST_NUM rows per page. For example, if LIST_NUM were
                // 10, 25 rows give two full pages and one page of 5, so pageNum = 3.
                int num1 = m_ply_list_list.Count / LIST_NUM;
                pageNum = num1;
                int num2 = m_ply_list_list.Count % LIST_NUM;
                for (int i = 0; i < num1; i++)
                {
                    content_list_sub sub_content_list = new content_list_sub(this.main_win);
                    sub_content_list.sub_wrappanel.Visibility = Visibility.Hidden;
                    sub_content_list.sub_canvas.Visibility = Visibility.Visible;
                    // Rows need no type choice by position, since every entry in m_ply_list_list
                    // is a ListviewItem.
                    for (int j = i * LIST_NUM; j < i * LIST_NUM + LIST_NUM; j++)
                    {
                        ListviewItem li = (ListviewItem)m_ply_list_list[j];
                        sub_content_list.sub_stackpanel.Children.Add(li);
                    }
                    main_wrappanel.Children.Add(sub_content_list);
                }
                // The leftover rows form the last page and raise pageNum to num1 + 1. List mode
                // has no Add_Green_Content step.
                if (num2 != 0)
                {
                    pageNum = num1 + 1;
                    content_list_sub sub_content_list = new content_list_sub(this.main_win);
                    sub_content_list.sub_wrappanel.Visibility = Visibility.Hidden;
                    sub_content_list.sub_canvas.Visibility = Visibility.Visible;
                    for (int j = num1 * LIST_NUM; j < num1 * LIST_NUM + num2; j++)
                    {
                        ListviewItem li = (ListviewItem)m_ply_list_list[j];
                        sub_content_list.sub_stackpanel.Children.Add(li);
                    }
                    main_wrappanel.Children.Add(sub_content_list);
                }

                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;
                if (pageNum > 1)
                {
                    img_right.Visibility = Visibility.Visible;
                }
                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                tb_curpage.Text = current_page.ToString();
            }
        }

        /// <summary>
        /// Favorites counterpart of add_ply_content, with the same page-1 reset, empty state and
        /// CON_NUM or LIST_NUM paging. It reads m_fav_thumbnail_list and m_fav_list_list, and does
        /// not call refresh_ply_action.
        /// </summary>
        private void add_fav_content()
        {
            if (m_mode == 1)
            {
                main_wrappanel.Children.Clear();
                GC.Collect();
                this.current_page = 1;
                this.pageNum = 1;
                this.add_page = this.current_page;
                DoubleAnimation da = new DoubleAnimation(Canvas.GetLeft(main_wrappanel), 0, new Duration(TimeSpan.FromSeconds(0.00)));
                main_wrappanel.BeginAnimation(Canvas.LeftProperty, da);
                // No favorites in the selected group: the paging controls are dimmed and locked to
                // page 1, the empty status shows, and the method returns before building any page.
                if (m_fav_thumbnail_list.Count == 0)
                {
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
                    return;
                }
                else
                {
                    lb_page.Opacity = 1;
                    img_input.Opacity = 1;
                    lb_pagenum.Opacity = 1;
                    tb_curpage.Opacity = 1;
                    tb_curpage.IsHitTestVisible = true;
                }
                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                // num1 full pages of CON_NUM thumbnails plus a partial page of num2 when the count
                // does not divide evenly. An empty list never gets here because of the return
                // above.
                int num1 = m_fav_thumbnail_list.Count / CON_NUM;
                pageNum = num1;
                int num2 = m_fav_thumbnail_list.Count % CON_NUM;
                for (int i = 0; i < num1; i++)
                {
                    content_list_sub sub_content_list = new content_list_sub(this.main_win);
                    sub_content_list.sub_wrappanel.Visibility = Visibility.Visible;
                    sub_content_list.sub_canvas.Visibility = Visibility.Hidden;
                    for (int j = i * CON_NUM; j < i * CON_NUM + CON_NUM; j++)
                    {
                        // Relies on the position rule from the second build pass in Datachange_Fav
                        // and refresh_favorite: every Y_NUM-th overall index holds a
                        // ThumbnailWithBack.
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack tb = (ThumbnailWithBack)m_fav_thumbnail_list[j];
                            sub_content_list.sub_wrappanel.Children.Add(tb);
                        }
                        else
                        {
                            Thumbnail tb = (Thumbnail)m_fav_thumbnail_list[j];
                            sub_content_list.sub_wrappanel.Children.Add(tb);
                        }

                    }
                    main_wrappanel.Children.Add(sub_content_list);
                }
                // The last partial page starts at num1 * CON_NUM and raises the page count by one.
                if (num2 != 0)
                {//下面j的初始设置值，是上面代码的继续
                    pageNum = num1 + 1;//1开始
                    content_list_sub sub_content_list = new content_list_sub(this.main_win);
                    sub_content_list.sub_wrappanel.Visibility = Visibility.Visible;
                    sub_content_list.sub_canvas.Visibility = Visibility.Hidden;
                    for (int j = num1 * CON_NUM; j < num1 * CON_NUM + num2; j++)
                    {
                        if ((j + 1) % Y_NUM == 0)
                        {
                            ThumbnailWithBack tb = (ThumbnailWithBack)m_fav_thumbnail_list[j];
                            sub_content_list.sub_wrappanel.Children.Add(tb);
                        }
                        else
                        {
                            Thumbnail tb = (Thumbnail)m_fav_thumbnail_list[j];
                            sub_content_list.sub_wrappanel.Children.Add(tb);
                        }
                    }
                    main_wrappanel.Children.Add(sub_content_list);
                    // As for playlists, Add_Green_Content runs only when the last page is partial.
                    Add_Green_Content(sub_content_list, m_fav_thumbnail_list.Count, Y_NUM);
                }               

                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;

                if (pageNum > 1)
                {
                    img_right.Visibility = Visibility.Visible;
                }

                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                tb_curpage.Text = current_page.ToString();
            }
            else
            {
                // List mode for favorites: the same reset and paging as above, with LIST_NUM rows
                // per page placed in each page's stack panel.
                main_wrappanel.Children.Clear();
                GC.Collect();
                this.current_page = 1;
                this.pageNum = 1;
                this.add_page = this.current_page;
                DoubleAnimation da = new DoubleAnimation(Canvas.GetLeft(main_wrappanel), 0, new Duration(TimeSpan.FromSeconds(0.00)));
                main_wrappanel.BeginAnimation(Canvas.LeftProperty, da);
                if (m_fav_list_list.Count == 0)
                {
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
                    return;
                }
                else
                {
                    lb_page.Opacity = 1;
                    img_input.Opacity = 1;
                    lb_pagenum.Opacity = 1;
                    tb_curpage.Opacity = 1;
                    tb_curpage.IsHitTestVisible = true;
                }
                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                // For example, if LIST_NUM were 10 and there are 10 rows, num1 = 1 and num2 = 0.
                // This gives a single page, and the right arrow stays hidden.
                int num1 = m_fav_list_list.Count / LIST_NUM;
                pageNum = num1;
                int num2 = m_fav_list_list.Count % LIST_NUM;
                for (int i = 0; i < num1; i++)
                {
                    content_list_sub sub_content_list = new content_list_sub(this.main_win);
                    sub_content_list.sub_wrappanel.Visibility = Visibility.Hidden;
                    sub_content_list.sub_canvas.Visibility = Visibility.Visible;
                    for (int j = i * LIST_NUM; j < i * LIST_NUM + LIST_NUM; j++)
                    {
                        ListviewItem li = (ListviewItem)m_fav_list_list[j];
                        sub_content_list.sub_stackpanel.Children.Add(li);
                    }
                    main_wrappanel.Children.Add(sub_content_list);
                }
                // Leftover rows get their own last page, so pageNum becomes num1 + 1.
                if (num2 != 0)
                {
                    pageNum = num1 + 1;//1开始
                    content_list_sub sub_content_list = new content_list_sub(this.main_win);
                    sub_content_list.sub_wrappanel.Visibility = Visibility.Hidden;
                    sub_content_list.sub_canvas.Visibility = Visibility.Visible;
                    for (int j = num1 * LIST_NUM; j < num1 * LIST_NUM + num2; j++)
                    {
                        ListviewItem li = (ListviewItem)m_fav_list_list[j];
                        sub_content_list.sub_stackpanel.Children.Add(li);
                    }
                    main_wrappanel.Children.Add(sub_content_list);
                }

                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;

                if (pageNum > 1)
                {
                    img_right.Visibility = Visibility.Visible;
                }
                lb_pagenum.Content = CommonString.strOf + " " + pageNum.ToString();
                tb_curpage.Text = current_page.ToString();
            }
        }

        /// <summary>
        /// Applies the name typed in lb_1 to the selected playlist. It writes the name through
        /// localplaylist.Rename and onto the in-memory item, and updates last_sel_ply when it is
        /// the same playlist. It then rebuilds the dropdown from curList so the new name appears
        /// there. m_playlist must be non-empty and m_subcate in range, because the selected item is
        /// indexed without a check.
        /// </summary>
        private void rename_func()
        {
            string q = lb_1.Text;
            // Only space characters are removed for the blank test. A name of only spaces becomes
            // "New Playlist", while a name with text keeps its spaces because lb_1.Text is used as
            // typed.
            q = q.Replace(" ", "");
            if (q == "")
            {
                if (lb_subcate != null)
                {
                    lb_subcate.Text = "New Playlist";
                }
            }
            else
            {
                if (lb_subcate != null)
                {
                    lb_subcate.Text = lb_1.Text;
                }
            }
            if (lb_subcate != null)
            {
                // Reassigns the main window's resource dictionary to the label after its text
                // changes.
                lb_subcate.Resources = main_win.resource;
            }
            // Hides the edit box and its input image and shows the label again, ending the inline
            // edit.
            if (lb1_canvas != null)
            {
                lb1_canvas.Visibility = Visibility.Hidden;
            }
            if (img_input_name != null)
            {
                img_input_name.Visibility = Visibility.Hidden;
            }
            if (lb_subcate != null)
            {
                lb_subcate.Visibility = Visibility.Visible;
            }
            // Clears bIsfirst once a rename has been applied.
            bIsfirst = false;
            if (main_win.localplaylist != null)
            {
                // The store is renamed by the playlist's Id with the text already placed in
                // lb_subcate, so "New Playlist" is what gets saved for a blank entry.
                main_win.localplaylist.Rename(((PlaylistItem_Dradefen)m_playlist[m_subcate]).Id, lb_subcate.Text);
            }
            ((PlaylistItem_Dradefen)m_playlist[m_subcate]).Name = lb_subcate.Text;
            // If the renamed playlist is the main window's last selected one, its cached name is
            // updated as well so the two do not drift apart.
            if (((PlaylistItem_Dradefen)m_playlist[m_subcate]).Id == main_win.last_sel_ply.id)
            {
                main_win.last_sel_ply.name = lb_subcate.Text;
            }
            if (main_win.localplaylist != null)
            {
                // Rereads curList after the rename so the dropdown below is built from the store's
                // current list.
                m_playlist = main_win.localplaylist.curList;
            }
            // The dropdown is rebuilt with the same rules as Datachange_Ply and refresh_playlist,
            // including the scroll view past dropdown_item_cnt entries. The content pages are left
            // as they are.
            if (dropdown_list_subcate != null)
            {
                dropdown_list_subcate.Children.Clear();
            }
            subcate_dropdown_list = new ArrayList();
            List<UIElement> l = new List<UIElement>();
            for (int i = 0; i < m_playlist.Count; i++)
            {
                PlaylistItem_Dradefen item = (PlaylistItem_Dradefen)m_playlist[i];

                DropDownItem tempDi = new DropDownItem(i, item.Name, 120, 21);
                tempDi.clickEvent3 += new ComboDelegate(FavPly_ComboItem_Click);

                // Past dropdown_item_cnt playlists, every item goes into the scroll view list and
                // none goes directly into the panel.
                if (m_playlist.Count > dropdown_item_cnt)//初始化时把超过的数量的dropiten先存储起来，用于放在一个可滚动区域里面
                {
                    tempDi.Setlb_nameWidth();
                    l.Add(tempDi);
                }
                else
                {
                    dropdown_list_subcate.Children.Add(tempDi);
                }
                subcate_dropdown_list.Add(tempDi);
            }
            // m_scrollviewer is replaced by a new scroll view holding every item when the list is
            // over the limit.
            if (l.Count != 0)
            {
                //show scrollviewer to contain more playlist data
                m_scrollviewer = new myScroll(l, dropdown_item_cnt * 21 - 38, dropdown_item_cnt * 21, 117, false);
                dropdown_list_subcate.Children.Add(m_scrollviewer);
            }
        }

        /// <summary>
        /// Commits the rename only on the Return key; other keys go on to the edit box as usual.
        /// </summary>
        private void lb_1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                rename_func();
            }
        }
    }
}
