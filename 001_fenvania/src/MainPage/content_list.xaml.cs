/*
 * A WPF user control that shows one main category's content as pages of thumbnails or as list
 * rows, sized from the main window's resolution. The constructor stores the selected SP,
 * subcategory and price indices both here and on the main window. It then works out how many items
 * fit on a page, hooks rename and popup-refresh events, builds the three price filter items and
 * calls Create_ContentList_Page. That method resets the title bar and paging controls and fills
 * the SP and subcategory dropdowns from m_MainCategoryItem. When the selected SP has subcategories
 * it starts a background thread running Start_Get_Content_Thread and a 500 ms timer ticking
 * Check_Content_OK_Thread; otherwise it shows the empty "page 1 of 1" state. The loading animation
 * is created lazily, and a static helper turns main category names into display strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;

namespace fenvania.MainPage
{
    public partial class content_list : System.Windows.Controls.UserControl
    {
        private DispatcherTimer myTimer;
        
        /// <summary>
        /// Category whose SpList drives the SP and subcategory dropdowns; it is assigned once in
        /// the constructor.
        /// </summary>
        public CommonMainCategoryItem m_MainCategoryItem;
        private MainWindow main_win;
        /// <summary>
        /// Number of thumbnail rows that fit in main_wrappanel, computed in the constructor.
        /// </summary>
        private int Y_NUM;
        /// <summary>
        /// Items per page: columns times rows in thumbnail mode, or a row count derived from the
        /// window height in list mode.
        /// </summary>
        private int CON_NUM;
        private int LIST_NUM;
        public bool b_isimg=false;
        private ArrayList m_historylist;
        private ArrayList m_favoritelist;
        private ArrayList m_playlist;

        private int m_mode=0;
        private int m_func=0;
        private int m_subcate=0;

        /// <summary>
        /// The three paging values are all reset to 1 each time Create_ContentList_Page finds
        /// subcategories to load.
        /// </summary>
        private int current_page=1;
        private int pageNum=1;
        private int add_page = 1;

        /// <summary>
        /// Index into m_MainCategoryItem.SpList; it must be in range when Create_ContentList_Page
        /// runs because it is used without a check.
        /// </summary>
        private int m_sp_index = 0;
        /// <summary>
        /// Index into the full SubcategoryList of the selected SP, including entries flagged
        /// b_add_all.
        /// </summary>
        private int m_subcategory_index = 0;
        /// <summary>
        /// Index into contentprice_dropdown_list, so only 0 (all), 1 (free) or 2 (premium) are
        /// valid.
        /// </summary>
        private int m_contentprice_index = 0;
        private PaidItem m_paidlist = new PaidItem();
        private ArrayList m_fav_thumbnail_list = new ArrayList();
        private ArrayList m_fav_list_list = new ArrayList();
        private ArrayList m_ply_thumbnail_list = new ArrayList();
        private ArrayList m_ply_list_list = new ArrayList();
        private ArrayList subcate_dropdown_list = new ArrayList();
        private ArrayList sp_dropdown_list = new ArrayList();
        private ArrayList contentprice_dropdown_list = new ArrayList();
        private ArrayList dropdown_list = new ArrayList();
        private bool bIsfirst = true;
        /// <summary>
        /// Regular expression that matches an empty string or a string of decimal digits only.
        /// </summary>
        private string pattern = @"^[0-9]*$";
        /// <summary>
        /// Position in SubcategoryList of the visible subcategory whose id is empty, or -1 when
        /// there is none.
        /// </summary>
        private int AllIndex = -1;
        private bool b_subcate_dropdown_click = false;
        private bool b_sp_dropdown_click = false;
        private bool b_contentprice_dropdown_click = false;
        private bool b_dropdown_click = false;
        private bool b_ListView = false;

        /// <summary>
        /// Replaced each time content loading starts; the previous instance is stopped first in
        /// Create_ContentList_Page.
        /// </summary>
        private DispatcherTimer Check_Content_OK = null;
        private DispatcherTimer Check_RefreshData_OK = null;

        /// <summary>
        /// The default of 19 is overwritten in the constructor with the number of 21-pixel dropdown
        /// rows that fit the screen.
        /// </summary>
        private int dropdown_item_cnt = 19;
        /// <summary>
        /// The default of 108 is overwritten in the constructor with CON_NUM.
        /// </summary>
        private int REQ_NUM = 108;
        private bool b_checkcontentok_finish = false;
        private int pageNologin = 0;
        private Thread Get_Content_Thread = null;
        private int subcategory_totalcount;
        /// <summary>
        /// Created only when a subcategory list is longer than dropdown_item_cnt, so it can be
        /// null.
        /// </summary>
        private myScroll m_scrollviewer = null;
        private ArrayList page_num_list = new ArrayList();
        private string m_searchkey = "";
        private string m_last_searchkey = "";
        private content_list_sub last_content_list_sub = null;
        private ArrayList AllThumbnail = new ArrayList();
        private ArrayList AllListItem = new ArrayList();
		private ArrayList sp_index_list = new ArrayList();
		private ArrayList subcategory_index_list = new ArrayList();
        private string current_guid;
        private string current_refreshData_guid = "";
        private bool b_contentlist_clear = false;
        private bool b_startrefreshdata;
        /// <summary>
        /// Each public event forwards add and remove to a private backing event, so subscribers
        /// attached from outside end up on the field this class holds.
        /// </summary>
        private event back_fenvania back_fenvania_clickEvent;
        public event back_fenvania back_to_fenvania_clickEvent
        {
            add
            {
                back_fenvania_clickEvent += value;
            }
            remove
            {
                back_fenvania_clickEvent -= value;
            }
        }
        private event back_free back_free_clickEvent;
        public event back_free back_to_free_clickEvent
        {
            add
            {
                back_free_clickEvent += value;
            }
            remove
            {
                back_free_clickEvent -= value;
            }
        }
        private event back_paid back_paid_clickEvent;
        public event back_paid back_to_paid_clickEvent
        {
            add
            {
                back_paid_clickEvent += value;
            }
            remove
            {
                back_paid_clickEvent -= value;
            }
        }
        private event back_fav back_fav_clickEvent;
        public event back_fav back_to_fav_clickEvent
        {
            add
            {
                back_fav_clickEvent += value;
            }
            remove
            {
                back_fav_clickEvent -= value;
            }
        }
        private event back_ply back_ply_clickEvent;
        public event back_ply back_to_ply_clickEvent
        {
            add
            {
                back_ply_clickEvent += value;
            }
            remove
            {
                back_ply_clickEvent -= value;
            }
        }
        private event back_all back_all_clickEvent;
        public event back_all back_to_all_clickEvent
        {
            add
            {
                back_all_clickEvent += value;
            }
            remove
            {
                back_all_clickEvent -= value;
            }
        }

        /// <summary>
        /// Created on the first VisibleAni call and kept for the lifetime of the control.
        /// </summary>
        private LoadingAni loadingWinCtrl;

        /// <summary>
        /// Does nothing if the animation was never shown, because the control is only created by
        /// VisibleAni.
        /// </summary>
        public void HiddenAni()
        {
            if (loadingWinCtrl != null)
            {
                loadingWinCtrl.StopAni();
                loadingWinCtrl.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// The first call creates the animation, adds it to ContentList_Canvas, starts it and
        /// positions it; later calls only make it visible and restart it if it was hidden.
        /// </summary>
        public void VisibleAni()
        {
            if (loadingWinCtrl == null)
            {
                loadingWinCtrl = new LoadingAni(main_win);
                ContentList_Canvas.Children.Add(loadingWinCtrl);
                loadingWinCtrl.StartAni();
                loadingWinCtrl.SetPosition_Contentlist();
            }
            if (loadingWinCtrl.Visibility == Visibility.Hidden)
            {
                loadingWinCtrl.Visibility = Visibility.Visible;
                loadingWinCtrl.StartAni();
            }
        }
        /// <summary>
        /// Instance shortcut that passes this control's main window to the static overload.
        /// </summary>
        private string load_str_maincate(string maincatename)
        {
            return load_str_maincate(main_win, maincatename);
        }
        /// <summary>
        /// The feature content list's own name for the category wins; only when it is absent or
        /// returns "" is the name upper-cased and matched against known names. For example "music"
        /// becomes "MUSIC" and maps to CommonString.strMusic, while an unknown "sports" comes back
        /// as "SPORTS".
        /// </summary>
        internal static string load_str_maincate(MainWindow main_win, string maincatename)
        {
            string ret = "";
            if (main_win.UserManager.GetFeatureContentList != null)
            {
                ret = main_win.UserManager.GetFeatureContentList.GetMaincategoryName(maincatename);
            }
            if (ret == "")
            {
                maincatename = maincatename.ToUpper();
                ret = maincatename;
                switch (maincatename)
                {
                    case "GAME":
                        ret = CommonString.strGame;
                        break;
                    case "LEARNING":
                        ret = CommonString.strLearning;
                        break;
                    case "MAGAZINE":
                        ret = CommonString.strMagazine;
                        break;
                    case "RADIO":
                        ret = CommonString.strRadio;
                        break;
                    case "MUSIC":
                        ret = CommonString.strMusic;
                        break;
                    case "TV":
                        ret = CommonString.strLiveTV;
                        break;
                    case "Live TV":
                        ret = CommonString.strLiveTV;
                        break;
                    case "VIDEO":
                        ret = CommonString.strVideo;
                        break;				
                    case "COMICS":
                        ret = CommonString.strComics;
                        break;
                    case "READING":
                        ret = CommonString.strEreading;
                        break;
                    case "E-READING":
                        ret = CommonString.strEreading;
                        break;
                    case "BOOK":
                        ret = CommonString.strBook;
                        break;
                    case "NEWS":
                        ret = CommonString.strNews;
                        break;
                    case "AUDIOBOOK":
                        ret = CommonString.strAudioBook;
                        break;
                }
            }
            return ret;
        }
        public content_list(CommonMainCategoryItem maincategoryitem, MainWindow mainwindow, int sp_index, int subcategory_index, int contentprice_index,bool b_listview)
        {
            // These start as pixel sizes and are then reused to hold the column and row counts.
            int nCanvasWidth, nCanvasHeight;

            InitializeComponent();

            // Static labels take their text from CommonString before any data is loaded.
            lb_showstatus.Content = CommonString.strNoContent;
            tb_refresh.Text = CommonString.strReload;
            lb_page.Content = CommonString.strPage;

            m_MainCategoryItem=maincategoryitem;
            main_win=mainwindow;

            m_sp_index = sp_index;
            // The indices are mirrored onto the main window so the current selection is also
            // stored there.
            main_win.m_sp_index = sp_index;
            m_subcategory_index = subcategory_index;
            main_win.m_subcategory_index = subcategory_index;
            m_contentprice_index = contentprice_index;
            main_win.m_contentprice_index = contentprice_index;

            b_ListView = b_listview;

            // Rows of 21 pixels that fit below a 200-pixel margin; at a height of 768 this gives
            // (768-200)/21 = 27 after truncation.
            dropdown_item_cnt = (int)((main_win.cur_resolution.Height - 200) / 21);

            this.Width = main_win.cur_resolution.Width;
            // The control leaves 140 pixels of the window height for the surrounding chrome, and
            // the wrap panel below leaves 180.
            this.Height = main_win.cur_resolution.Height - 140;

			status_grid.Width = main_win.cur_resolution.Width;
			Canvas.SetTop(status_grid, ((main_win.cur_resolution.Height / 2) - 140));
            
            main_wrappanel.Height = main_win.cur_resolution.Height - 180;

            // Centres page_canvas horizontally, taking it to be 188 pixels wide.
            Canvas.SetLeft(page_canvas, (main_win.cur_resolution.Width-188) / 2.0);
            nCanvasWidth=System.Convert.ToInt32(this.Width);
            nCanvasHeight = System.Convert.ToInt32(main_wrappanel.Height);
            // Each thumbnail cell takes 101 by 130 pixels after margins of 109 and 30. At 1366x768
            // this gives (1366-109)/101 = 12 columns and (588-30)/130 = 4 rows, so CON_NUM is 48.
            nCanvasWidth = (nCanvasWidth - 109) / 101;
            nCanvasHeight = (nCanvasHeight - 30) / 130; 

            Y_NUM=nCanvasHeight;
            if (!b_ListView)
            {
                CON_NUM = nCanvasWidth * nCanvasHeight;
            }
            else
            {
                // List mode uses 34-pixel rows below a 247-pixel margin; at a height of 768 this
                // gives (768-247)/34 = 15 rows.
                CON_NUM = (System.Convert.ToInt32(main_win.cur_resolution.Height) - 247) / 34; 
            }
            // REQ_NUM is made equal to the page capacity just computed.
            REQ_NUM = CON_NUM;
            main_win.RenameclickEvent += new RenameclickDelegate(main_win_clickEvent);
            // The content popup lives on the main window and is shared; it is created and added at
            // z-index 15 only if no earlier control has already made it.
            if (main_win.contentpopup == null)
            {
                main_win.contentpopup = new content_popup(main_win);
                main_win.contentpopup.Margin = new Thickness(0, 0, 0, 0);
                Panel.SetZIndex(main_win.contentpopup, 15);
                main_win.main_canvas.Children.Add(main_win.contentpopup);
            }
            // Lets the shared popup ask this list to refresh its favourite icons through
            // refresh_fav_icon.
            main_win.contentpopup.Refresh_Contentlist_Event += new Refresh_Contentlist_Delegate(refresh_fav_icon);

            // Queued at Background priority so lb_tab has been laid out and ActualWidth holds its
            // real width when the canvas copies it.
            lb_tab.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(
            delegate
            {
                lb_tab_cnavas.Width = lb_tab.ActualWidth;
                return null;
            }), null);


            // The price filter has three fixed items whose positions 0, 1 and 2 match the values
            // m_contentprice_index may take.
            dropdown_list_contentprice.Children.Clear();
            contentprice_dropdown_list = new ArrayList();
            DropDownItem combo2;
            combo2 = new DropDownItem(0, CommonString.strAll, 120, 21);  
            combo2.clickEvent3 += new ComboDelegate(ContentPrice_DropdownItem_Click);
            dropdown_list_contentprice.Children.Add(combo2);
            contentprice_dropdown_list.Add(combo2);
            //combo3: free
            DropDownItem combo3;
            combo3 = new DropDownItem(1, CommonString.strFree, 120, 21);
            combo3.clickEvent3 += new ComboDelegate(ContentPrice_DropdownItem_Click); 
            dropdown_list_contentprice.Children.Add(combo3);
            contentprice_dropdown_list.Add(combo3);
            //combo4: paid
            DropDownItem combo4;
            combo4 = new DropDownItem(2, CommonString.strPremium, 120, 21);
            combo4.clickEvent3 += new ComboDelegate(ContentPrice_DropdownItem_Click); 
            dropdown_list_contentprice.Children.Add(combo4);
            contentprice_dropdown_list.Add(combo4);
        
            // Called last because it reads contentprice_dropdown_list and the sizes set above.
            Create_ContentList_Page();
        }
        /// <summary>
        /// Measures the text in the given font family and size with invariant culture, left to
        /// right; the result counts trailing spaces.
        /// </summary>
        private double MeasureTextWidth(String text, double fontSize, FontFamily fontFamily)
        {
            FormattedText formatted = new FormattedText
            (
             text,
              System.Globalization.CultureInfo.InvariantCulture,
              System.Windows.FlowDirection.LeftToRight,
              new Typeface(fontFamily.ToString()),
              fontSize,
              System.Windows.Media.Brushes.Black
            );
            return formatted.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// Rebuilds the header and starts loading for the current m_sp_index and
        /// m_subcategory_index; it is called from the constructor after all sizes and price items
        /// are ready.
        /// </summary>
        private void Create_ContentList_Page()
        {
            lb_maincategory.Content = m_MainCategoryItem.strMainCategoryName;
            // The play-action and delete canvases are taken out of the title bar for this view.
            title_stackpanel.Children.Remove(plyaction_canvas);
            title_stackpanel.Children.Remove(del_canvas);

            // Paging and filter controls start hidden and are shown again below only when their
            // data exists.
            lb_page.Visibility = Visibility.Hidden;
            img_input.Visibility = Visibility.Hidden;
            tb_curpage.Visibility = Visibility.Hidden;
            lb_pagenum.Visibility = Visibility.Hidden;
            img_left.Visibility = Visibility.Hidden;
            img_right.Visibility = Visibility.Hidden;
            sp_canvas.Visibility = Visibility.Hidden;
            img_arrow3.Visibility = Visibility.Hidden;
            contentprice_canvas.Visibility = Visibility.Hidden;
            img_arrow4.Visibility = Visibility.Hidden;
            subcate_canvas.Visibility = Visibility.Hidden;
            lb_showstatus.Visibility = Visibility.Hidden;
            tb_refresh.Visibility = Visibility.Hidden;
            // Clears the previous page's items and forces a collection to release them.
            main_wrappanel.Children.Clear();
            GC.Collect();

			// Stops any earlier load timer before a new one may be created and assigned to the
			// same field.
			if (Check_Content_OK != null)
			{
				Check_Content_OK.Stop();
			}

            // The tab caption follows whichever main window tab image is visible; if none of the
            // three is visible the caption is left as it was.
            if (main_win.img_store.Visibility == Visibility.Visible)
            {
                lb_tab.Text = CommonString.strFeatured;
            }
            else if (main_win.img_paid.Visibility == Visibility.Visible)
            {
                lb_tab.Text = CommonString.strMyCollection;
            }
            else if (main_win.img_premium.Visibility == Visibility.Visible)
            {
                lb_tab.Text = CommonString.strAll;
            }
            if (m_MainCategoryItem.SpList.Count > 0)
            {
                sp_canvas.Visibility = Visibility.Visible;
               
                // The SP dropdown is rebuilt on every call, and each item's index is its position
                // in SpList.
                dropdown_list_sp.Children.Clear();
                sp_dropdown_list = new ArrayList();
                for(int n=0;n<m_MainCategoryItem.SpList.Count;n++)
                {
                    DropDownItem combo1 = new DropDownItem(n, ((CommonSpItem)m_MainCategoryItem.SpList[n]).strSpName, 120, 21);
                    combo1.clickEvent3 += new ComboDelegate(SP_DropdownItem_Click);
                    dropdown_list_sp.Children.Add(combo1);
                    sp_dropdown_list.Add(combo1);
                }
                // Throws if m_sp_index is outside SpList.
                lb_sp.Text = ((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).strSpName;
                if (((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count > 0)
                {
                    // The arrow and subcategory canvas are added back to the title bar only when
                    // missing, so repeated calls never add them twice.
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
                    AllIndex = -1;
                    List<UIElement> list = new List<UIElement>();
                    for (int n = 0; n < ((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count; n++)
                    {
                        // Subcategories flagged b_add_all get no dropdown item, but the items that
                        // are made keep their index n in the full list, so a click maps back to
                        // the right SubcategoryList entry.
                        if (!((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[n]).b_add_all)
                        {
                            DropDownItem combo2 = new DropDownItem(n, ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[n]).strSubcategoryName, 120, 21);
                            combo2.clickEvent3 += new ComboDelegate(Subcate_DropdownItem_Click);
                            // The count checked here includes flagged entries. When it exceeds
                            // dropdown_item_cnt, items go into a scroll view rather than straight
                            // into the panel; with 27 rows that view is 21*27-38 = 529 and 567
                            // pixels tall and 117 wide.
                            if (((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList.Count > dropdown_item_cnt)
                            {
                                combo2.Setlb_nameWidth();
                                list.Add(combo2);
                            }
                            else
                            {
                                dropdown_list_subcate.Children.Add(combo2);
                            }
                            subcate_dropdown_list.Add(combo2);
                            if (((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[n]).strSubcategoryId == "")
                            {
                                AllIndex = n;
                            }
                        }
                    }
                    if (list.Count != 0)
                    {
                        m_scrollviewer = new myScroll(list, 21 * dropdown_item_cnt-38, 21 * dropdown_item_cnt,117,false);
                        dropdown_list_subcate.Children.Add(m_scrollviewer);
                    }
                    // m_subcategory_index is read against the full SubcategoryList, flagged
                    // entries included.
                    lb_subcate.Text = ((CommonSubcategoryItem)((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).SubcategoryList[m_subcategory_index]).strSubcategoryName;

                    // The price filter is offered only when the SP's API version is not "2.0" and
                    // the paid tab image is hidden.
                    if (((CommonSpItem)m_MainCategoryItem.SpList[m_sp_index]).strApiVersion != "2.0" && main_win.img_paid.Visibility==Visibility.Hidden)
                    {
                        img_arrow4.Visibility = Visibility.Visible;
                        contentprice_canvas.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        img_arrow4.Visibility = Visibility.Hidden;
                        contentprice_canvas.Visibility = Visibility.Hidden;
                    }
                    lb_contentprice.Text=((DropDownItem)contentprice_dropdown_list[m_contentprice_index]).sel_name;

                    // Loading always restarts on page 1 after a change of SP or subcategory.
                    current_page = 1;
                    pageNum = 1;
                    add_page = current_page;
                    // Init_Data runs on the UI thread before the worker thread starts, and the
                    // thread receives true as its argument.
                    Init_Data();
                    ParameterizedThreadStart pts = new ParameterizedThreadStart(this.Start_Get_Content_Thread);
                    Get_Content_Thread = new Thread(pts);
                    Get_Content_Thread.Start(true);
                    // DispatcherTimer ticks on the UI thread, so Check_Content_OK_Thread can touch
                    // controls directly.
                    Check_Content_OK = new DispatcherTimer();
                    Check_Content_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
                    Check_Content_OK.Tick += new EventHandler(Check_Content_OK_Thread);
                    Check_Content_OK.Start();

                }
                else
                {
                    // Empty state: the paging controls are dimmed to 30% opacity, the page box is
                    // fixed to 1 and made unclickable, and the no-content label is shown.
                    lb_page.Opacity=0.3;
                    img_input.Opacity=0.3;
                    lb_pagenum.Opacity=0.3;
                    tb_curpage.Opacity=0.3;
                    tb_curpage.Text = "1";
                    tb_curpage.IsHitTestVisible = false;

                    lb_pagenum.Content = CommonString.strOf + " 1";
                    lb_showstatus.Visibility = Visibility.Visible;
                    img_left.Visibility = Visibility.Hidden;
                    img_right.Visibility = Visibility.Hidden;
                }
            }
            else
            {    
		        // Same empty state as above, used when the category has no SPs at all.
		        lb_page.Opacity=0.3;
		        img_input.Opacity=0.3;
		        lb_pagenum.Opacity=0.3;
		        tb_curpage.Opacity=0.3;
		        tb_curpage.Text = "1";
		        tb_curpage.IsHitTestVisible = false;

                lb_pagenum.Content = CommonString.strOf + " 1";
                lb_showstatus.Visibility = Visibility.Visible;
                img_left.Visibility = Visibility.Hidden;
                img_right.Visibility = Visibility.Hidden;
            }
        }
    }

}
