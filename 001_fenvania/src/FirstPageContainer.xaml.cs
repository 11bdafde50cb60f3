/*
 * Builds and runs a strip of content columns that scrolls sideways, in one of three modes: the
 * home view (showMode 1, fed by a CommonMainCategoryList for featured, all or premium content),
 * the favorites view (2) or the playlists view (3). Columns are placed in wrapPanel1 by
 * Canvas.SetLeft at multiples of their width. wrapPanel1's own Canvas.Left is the scroll offset,
 * running from 0 down to this.Width minus the strip width, and the thumb img_scroll_c mirrors it
 * between 16 and 51. DispatcherTimers carry the work across ticks: they poll until the category
 * list is ready, poll main_win's ok and error counters for each type while columns load, slide
 * main_con in and back, and scroll while the mouse rests near an edge. Create_First_Page sets the
 * mode, and DataChange and the refresh methods later clear and rebuild the strip in that same
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using System.Collections;
using WPF.BRIVERIA.Controls.Utilities;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using fenvania.MainPage;

namespace fenvania
{
    /// <summary>
    /// FirstPageContainer.xaml 的交互逻辑
    /// </summary>
    public partial class FirstPageContainer : UserControl
    {
        /// <summary>
        /// Win32 ShowCursor: true raises and false lowers the cursor display counter, and the
        /// cursor is shown while that counter is zero or more.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ShowCursor(bool bShow);

        /// <summary>
        /// Source items for the current view. The element type follows showMode:
        /// CommonMainCategoryItem in mode 1, FavlistItem_Dradefen in mode 2 and
        /// PlaylistItem_Dradefen in mode 3. Each builder casts the elements to that type.
        /// </summary>
        public ArrayList m_CategoryItemDataList;
        /// <summary>
        /// Column controls in creation order, one per source item. In playlist mode, index 0 is the
        /// newplaylist tile, so playlist i sits at index i + 1. In premium mode it also holds
        /// columns that have not yet been added to wrapPanel1.
        /// </summary>
        public ArrayList freeContentList = new ArrayList();
        /// <summary>
        /// Indices into freeContentList of premium columns already placed in wrapPanel1. LookForPos
        /// sorts this list to find the slot for a newly ready column.
        /// </summary>
        private ArrayList countList = new ArrayList();
        /// <summary>
        /// Pointer position at the previous drag event. Each MouseMove scrolls by the X change
        /// since this point and then overwrites it.
        /// </summary>
        private Point m_ptLast;
        private Point m_ptOri;
        /// <summary>
        /// True between a left press on wrapPanel1 and its release. MouseLeave also clears it, so a
        /// drag does not resume after the pointer leaves and comes back.
        /// </summary>
        private bool m_down;
        /// <summary>
        /// Reference point and pressed flag for dragging the scroll thumb, kept apart from the
        /// strip-drag state above.
        /// </summary>
        private Point m_ptLast_scroll;
        private bool m_down_scroll;
        /// <summary>
        /// Thumb travel per arrow click. The thumb runs from 16 to 51, a span of 35, so five steps
        /// of 7 cover it. This matches canvas_step, which is one fifth of the strip's overflow.
        /// </summary>
        private double scroll_step = 7;
        /// <summary>
        /// Owning window. Counters, tab images, canvases and the user manager are all read and
        /// written through it.
        /// </summary>
        MainWindow main_win;

        /// <summary>
        /// Gate for ItemMove. While it is false, a tick only sets it to true, so the strip is
        /// revealed one tick later. DataChange sets it back to false for each rebuild.
        /// </summary>
        public bool AllItemOk = false;
        /// <summary>
        /// All five timers get a 1 ms interval, so their pace comes from how often the dispatcher
        /// fires them and from the size of each step (40 px for the slide, 6 px for edge
        /// scrolling).
        /// </summary>
        DispatcherTimer myTimer_ItemMove;
        DispatcherTimer myTimer_ItemMoveAni;
        DispatcherTimer myTimer_ItemMoveAni_Back;
        DispatcherTimer myTimer_ContentContainer_OK;
        DispatcherTimer myTimer_AllItemMove;
        /// <summary>
        /// Direction flags read by AllItemMove on every tick. MouseMove sets at most one of them to
        /// true.
        /// </summary>
        private bool rightmove = false;
        private bool leftmove = false;
        
        public bool b_isimg;
        /// <summary>
        /// Number of premium columns placed so far. It is the next free slot, and the strip width
        /// becomes column width × (count + 1).
        /// </summary>
        public int count;
        /// <summary>
        /// Set only by the Create_First_Page overloads; DataChange rebuilds in whatever mode is
        /// stored here.
        /// </summary>
        private int showMode;//1 扶뒬못 2 fav 3 ply

        /// <summary>
        /// Distance one arrow click scrolls: one fifth of how far wrapPanel1 is wider than the
        /// view. It is recomputed wherever the arrows are enabled and again on each click.
        /// </summary>
        private double canvas_step;

        /// <summary>
        /// Loading animation, created by the first VisibleAni call as a child of wrapPanel1. Later
        /// calls only show or hide it.
        /// </summary>
        private LoadingAni loadingWinCtrl;

        public FirstPageContainer(MainWindow mainwindow)
        {
            InitializeComponent();
            this.main_win = mainwindow;


            tb_refresh.Text = CommonString.strReload;
            tb_refresh.Resources = main_win.resource;

            // Each handler below has its own timer, so the reveal, the edge scroll, the slide out,
            // the slide back and the load poll can be started and stopped independently.
            myTimer_ItemMove = new DispatcherTimer();
            myTimer_ItemMove.Interval = new TimeSpan(0, 0, 0, 0, 1);
            myTimer_ItemMove.Tick += new EventHandler(ItemMove);

            myTimer_AllItemMove = new DispatcherTimer();
            myTimer_AllItemMove.Interval = new TimeSpan(0, 0, 0, 0, 1);
            myTimer_AllItemMove.Tick += new EventHandler(AllItemMove);

            myTimer_ItemMoveAni = new DispatcherTimer();
            myTimer_ItemMoveAni.Interval = new TimeSpan(0, 0, 0, 0, 1);
            myTimer_ItemMoveAni.Tick += new EventHandler(AllItemMoveAni);

            myTimer_ItemMoveAni_Back = new DispatcherTimer();
            myTimer_ItemMoveAni_Back.Interval = new TimeSpan(0, 0, 0, 0, 1);
            myTimer_ItemMoveAni_Back.Tick += new EventHandler(AllItemMoveAniBack);

            myTimer_ContentContainer_OK = new DispatcherTimer();
            myTimer_ContentContainer_OK.Interval = new TimeSpan(0, 0, 0, 0, 1);
            myTimer_ContentContainer_OK.Tick += new EventHandler(AllContentContainerOK);
            // At width 0 every arrow check sees the strip as fitting, until the builders widen it
            // column by column.
            wrapPanel1.Width = 0;

            this.Loaded += new RoutedEventHandler(FirstPageContainer_Loaded);

            // Preview (tunneling) events reach wrapPanel1 before the thumbnails inside it, so a
            // drag can start with the pointer over any child control.
            wrapPanel1.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(FirstPageContainer_PreviewMouseLeftButtonDown);
            wrapPanel1.MouseMove += new MouseEventHandler(FirstPageContainer_MouseMove);
            wrapPanel1.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(FirstPageContainer_PreviewMouseLeftButtonUp);
            wrapPanel1.MouseLeave += new MouseEventHandler(FirstPageContainer_MouseLeave);
        }

        /// <summary>
        /// Stops and hides the loading animation. It does nothing if VisibleAni has never created
        /// one.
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
        /// On first use, creates the animation, adds it to wrapPanel1, starts it and positions it.
        /// After that, only a Hidden animation is made visible and restarted, so a visible one is
        /// not started a second time.
        /// </summary>
        public void VisibleAni()
        {
            if (null == loadingWinCtrl)
            {
                loadingWinCtrl = new LoadingAni(main_win);
                wrapPanel1.Children.Add(loadingWinCtrl);
                loadingWinCtrl.StartAni();
                loadingWinCtrl.SetPosition_Contentlist();
            }
			
			if (Visibility.Hidden == loadingWinCtrl.Visibility)
			{
				loadingWinCtrl.Visibility = Visibility.Visible;
                loadingWinCtrl.StartAni();
			}
        }

        /// <summary>
        /// Builds the favorites strip ("favorite") or the playlists strip ("playlist") from local
        /// lists. Any other type string only stores the list and builds nothing. Both branches
        /// create the shared content_popup if it is missing, subscribe this control's refresh
        /// method to its event, and start myTimer_ItemMove to reveal the strip.
        /// </summary>
        public void Create_First_Page(ArrayList CategoryItemDataList, string type)
        {
            m_CategoryItemDataList = CategoryItemDataList;
            if (type == "favorite")
            {
                showMode = 2;
                lb_showstatus.Content = CommonString.strAddMoreCon;
                

                // The popup is created lazily and shared through main_win.contentpopup, so
                // whichever view arrives first creates it. Z index 15 keeps it above lower
                // siblings in main_canvas.
                if (main_win.contentpopup == null)
                {
                    main_win.contentpopup = new content_popup(main_win);
                    main_win.contentpopup.Margin = new Thickness(0, 0, 0, 0);
                    Panel.SetZIndex(main_win.contentpopup, 15);
                    main_win.main_canvas.Children.Add(main_win.contentpopup);
                }
                main_win.contentpopup.FavRefresh_Firstpage_Event += new FavRefresh_Firstpage_Delegate(refresh_favorite);
                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
					FavlistItem_Dradefen m_FavlistItem = (FavlistItem_Dradefen)m_CategoryItemDataList[i];
                    fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer(m_FavlistItem, main_win);
                    // Favorite and playlist columns drop lb1_canvas from their title row; mode 1
                    // columns keep it.
                    column.title_stackpanel.Children.Remove(column.lb1_canvas);
                    column.clickEvent += new fenvania.MainPage.MoreclickDelegate(Fav_More_clickEvent);

                    // The width grows with each column, so after the loop it equals count × column
                    // width, and column i sits at i × width. Example: three columns 300 wide get
                    // lefts 0, 300 and 600, and the strip is 900 wide.
                    wrapPanel1.Width = column.Width * (i + 1);
                    Canvas.SetLeft(column, i * column.Width);
                    freeContentList.Add(column);
                    wrapPanel1.Children.Add(column);
                }
                // An empty list shows the "add more" status text. In favorites mode the reload
                // button stays hidden in both cases.
                if (m_CategoryItemDataList.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                else
                {
                    lb_showstatus.Visibility = Visibility.Hidden;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                myTimer_ItemMove.Start();
            }
            else if (type == "playlist")
            {
                showMode = 3;
                lb_showstatus.Content = CommonString.strCreatePlyL;
                if (main_win.contentpopup == null)
                {
                    main_win.contentpopup = new content_popup(main_win);
                    main_win.contentpopup.Margin = new Thickness(0, 0, 0, 0);
                    Panel.SetZIndex(main_win.contentpopup, 15);
                    main_win.main_canvas.Children.Add(main_win.contentpopup);
                }
                main_win.contentpopup.PlyRefresh_Firstpage_Event += new PlyRefresh_Firstpage_Delegate(refresh_playlist);
                // The newplaylist tile gets no Canvas.Left, so it stays at the strip's left edge
                // in slot 0, and playlist i goes to slot i + 1.
                newplaylist newply = new newplaylist(main_win);
                freeContentList.Add(newply);
                newply.clickEvent += new NewPlyDelegate(NewPly_Click);
                wrapPanel1.Children.Add(newply);
                double playlistwidth = newply.Width;
                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
                    
                    fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((PlaylistItem_Dradefen)m_CategoryItemDataList[i], main_win);
                    column.title_stackpanel.Children.Remove(column.lb1_canvas);
                    column.tb_1.Text = ((PlaylistItem_Dradefen)m_CategoryItemDataList[i]).Name;
                    column.clickEvent += new fenvania.MainPage.MoreclickDelegate(Playlist_More_clickEvent);
                    column.clickEvent2 += new fenvania.MainPage.Refresh2Delegate(refresh_playlist);
                    
                    wrapPanel1.Children.Add(column);
                    wrapPanel1.Width = column.Width * (i + 2);
                    Canvas.SetLeft(column, (i + 1) * column.Width);
                    
                    freeContentList.Add(column); 
                    playlistwidth = column.Width;

                }
                if (m_CategoryItemDataList.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                else
                {
                    lb_showstatus.Visibility = Visibility.Hidden;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                    // The tile takes the last column's width and the strip width is recomputed
                    // from it. Example: three playlists 300 wide give a tile of 300 and a strip of
                    // 300 + 3 × 300 = 1200. With no playlists, playlistwidth is still the tile's
                    // own width and the strip is just the tile.
                    newply.Width = playlistwidth;
                    if (m_CategoryItemDataList != null && m_CategoryItemDataList.Count != 0)
                        wrapPanel1.Width = (newply.Width + m_CategoryItemDataList.Count*playlistwidth);
                    else
                        wrapPanel1.Width = newply.Width;
                    myTimer_ItemMove.Start();
            }
        }

        /// <summary>
        /// Category list and content type of the home view. DataChange_First_Page and the polling
        /// handlers read them after Create_First_Page has stored them.
        /// </summary>
        private CommonMainCategoryList m_MainCategoryList;
        private ContentType m_ContentType;
        /// <summary>
        /// Builds the home strip (showMode 1) for one content type. If the category list is already
        /// complete, it builds at once. Otherwise Check_Maincategory_OK polls every 100 ms and
        /// builds the same way once b_AllMaincategoryOk turns true.
        /// </summary>
        public void Create_First_Page(CommonMainCategoryList maincategorylist, ContentType tempCT)
        {
            showMode = 1;
            m_ContentType = tempCT;
            m_MainCategoryList = maincategorylist;
			m_CategoryItemDataList = m_MainCategoryList.MainCategoryList;
            lb_showstatus.Content = CommonString.strNoContent;

            if (m_MainCategoryList.b_AllMaincategoryOk)
            {
                // main_win's own loading animation gives way to this control's animation while the
                // columns load.
                main_win.HiddenAni();
                VisibleAni();

                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
					Log.Debug(Log.GetLineNum(),"Generation ContentContainer : " + ((CommonMainCategoryItem)m_CategoryItemDataList[i]).strMainCategoryId);

					// Every column is created and kept in freeContentList, but premium columns are
					// not put into wrapPanel1 here. AllContentContainerOK adds each one as it
					// reports ready.
					fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((CommonMainCategoryItem)m_CategoryItemDataList[i], main_win, m_ContentType);
					
                    if (m_ContentType != ContentType.premium) //premium 类型的后面放进去
                    {
                       wrapPanel1.Width = column.Width * (i + 1);
					   wrapPanel1.Children.Add(column);
                       Canvas.SetLeft(column, i * column.Width);
                    }
                    freeContentList.Add(column);
                }
                // An empty category list shows the "no content" text together with the reload
                // button.
                if (m_CategoryItemDataList.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;                    
                    tb_refresh.Visibility = Visibility.Visible;
                }
                else
                {
                    lb_showstatus.Visibility = Visibility.Hidden;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                // The ok and error counters for this content type live on main_win. They are
                // zeroed before any column starts loading, because AllContentContainerOK compares
                // them with freeContentList.Count to decide when loading is over.
                if (m_ContentType == ContentType.featured)
                {
                    main_win.contentcontainer_ok = 0;
                    main_win.contentcontainer_error = 0;
				}
				else if (m_ContentType == ContentType.all)
				{
					main_win.contentcontainer_allok = 0;
                    main_win.contentcontainer_allerror = 0;
				}
				else    
				{
					main_win.contentcontainer_paidok = 0;
                    main_win.contentcontainer_paiderror = 0;
				}
                //开启获取category中所有影片json线程
                for (int i = 0; i < freeContentList.Count; i++)
                {
                    ((ContentContainer)freeContentList[i]).StartGetData();
                }
                // The reveal timer starts only while the store, paid or premium tab image is
                // visible. The load poll below starts in every case.
                if (main_win.img_store.Visibility == Visibility.Visible || main_win.img_paid.Visibility == Visibility.Visible ||
                    main_win.img_premium.Visibility == Visibility.Visible)
                {
                    myTimer_ItemMove.Start();
                }
                myTimer_ContentContainer_OK.Start();
            }
            else
            {
                // Polls every 100 ms until the list reports complete. Check_Maincategory_OK_Thread
                // then stops the poll and builds the columns.
                Check_Maincategory_OK = new DispatcherTimer();
                Check_Maincategory_OK.Interval = new TimeSpan(0, 0, 0, 0, 100);
                Check_Maincategory_OK.Tick += new EventHandler(Check_Maincategory_OK_Thread);
                Check_Maincategory_OK.Start();
            }
        }


        /// <summary>
        /// Sorts countList in place and returns how many placed indices are less than or equal to
        /// num, which is the slot that column takes among those on screen. Example: [5, 0, 3] sorts
        /// to [0, 3, 5]. For num 4 the loop stops at 5 and returns 2; for num 3 it also returns 2;
        /// for num 7 it runs off the end and returns 3.
        /// </summary>
        private int LookForPos(int num)
        {
            countList.Sort();
            int i = 0;
            for (; i < countList.Count; i++)
            {
                if (num < (int)countList[i])
                { break; }
            }
            return i;
        }

        /// <summary>
        /// Loading is done when every column loaded, or when some loaded and the rest failed.
        /// </summary>
        private bool ColumnsDone(int ok, int error)
        {
            // With an empty freeContentList both tests pass at once (0 == 0). Example with five
            // columns: 5 ok means done; 3 ok and 2 errors means done; 3 ok and 1 error means still
            // waiting; 0 ok and 5 errors is not done here and is left to the all-failed check.
            return ok == freeContentList.Count || (ok > 0 && ok + error == freeContentList.Count);
        }

        /// <summary>
        /// Tick handler of myTimer_ContentContainer_OK while columns load. For premium, it first
        /// places the columns that have become ready. For each type, it then stops the timer and
        /// hides the animation once that type's counters say loading is done, and shows the status
        /// text and reload button when every column failed. Featured and all also start thumbnail
        /// caching then, and featured starts the promotion page.
        /// </summary>
        public void AllContentContainerOK(object source, EventArgs e)
        {

            if (m_ContentType == ContentType.premium)
            {
                for (int i = 0; i < freeContentList.Count; i++)
                {
                    // b_countok marks a column as ready to place. Clearing it after placement
                    // keeps the same column from being added again on later ticks.
                    if (((fenvania.MainPage.ContentContainer)freeContentList[i]).b_countok == true)
                    {
                        // Example: the third column to arrive (count 2) widens the strip to 3 ×
                        // column width.
                        wrapPanel1.Width = ((fenvania.MainPage.ContentContainer)freeContentList[i]).Width * (count + 1);
                        wrapPanel1.Children.Add((fenvania.MainPage.ContentContainer)freeContentList[i]);
                        if (countList.Count == 0)
                        {
                            Canvas.SetLeft((fenvania.MainPage.ContentContainer)freeContentList[i], (count) * (((fenvania.MainPage.ContentContainer)freeContentList[i]).Width));
                        }
                        else
                        {
                            // Later arrivals keep source order: the column takes the slot
                            // LookForPos returns, and each placed column with a higher index moves
                            // one slot right. Example: with [0, 3, 5] placed, column 4 arrives,
                            // pos is 2, column 4 goes to 2 × width and column 5 shifts to 3 ×
                            // width.
                            int pos = LookForPos(i);
                            Canvas.SetLeft((fenvania.MainPage.ContentContainer)freeContentList[i], (pos) * (((fenvania.MainPage.ContentContainer)freeContentList[i]).Width));
                            for (int x = pos; x < countList.Count; x++)
                            {
                                int temp_cnt = (int)countList[x];
                                Canvas.SetLeft((fenvania.MainPage.ContentContainer)freeContentList[temp_cnt], (x + 1) * (((fenvania.MainPage.ContentContainer)freeContentList[temp_cnt]).Width));
                            }
                        }
                        ((fenvania.MainPage.ContentContainer)freeContentList[i]).b_countok = false;
                        countList.Add(i);
                        count++;
                    }
                }

                // This block recurs across the class. A strip that fits hides the thumb and edge
                // images and disables the arrows at 0.3 opacity; a wider strip shows and enables
                // them and sets canvas_step. This test is strict, unlike the <= used elsewhere, so
                // a strip exactly as wide as the view enables the arrows with canvas_step 0.
                // Example: strip 2920 and view 1920 give canvas_step 200.
                if (wrapPanel1.Width < this.Width)
                {
                    img_left1.Visibility = Visibility.Hidden;
                    img_scroll.Visibility = Visibility.Hidden;
                    img_right1.Visibility = Visibility.Hidden;
                    img_left.IsEnabled = false;
                    img_right.IsEnabled = false;

                    img_left.Opacity = 0.3;
                    img_right.Opacity = 0.3;
                    img_left1_bg.Opacity = 0.3;
                    img_right1_bg.Opacity = 0.3;
                    img_scroll_bg.Opacity = 0.3;
                }
                else
                {
                    img_left1.Visibility = Visibility.Visible;
                    img_scroll.Visibility = Visibility.Visible;
                    img_right1.Visibility = Visibility.Visible;
                    img_left.IsEnabled = true;
                    img_right.IsEnabled = true;
                    img_left.Opacity = 1;
                    img_right.Opacity = 1;
                    img_left1_bg.Opacity = 1;
                    img_right1_bg.Opacity = 1;
                    img_scroll_bg.Opacity = 1;
                    canvas_step = (wrapPanel1.Width - this.Width) / 5;
                }
                if (ColumnsDone(main_win.contentcontainer_paidok, main_win.contentcontainer_paiderror))
                {
                    myTimer_ContentContainer_OK.Stop();
                    HiddenAni();
                }
				// This is not an else branch: if every column failed, the status is shown.
				if (main_win.contentcontainer_paiderror == freeContentList.Count)
                {
                    myTimer_ContentContainer_OK.Stop();
                    lb_showstatus.Visibility = Visibility.Visible;
                    tb_refresh.Visibility = Visibility.Visible;

                    HiddenAni();
                }
            }
           
		   // The three content-type checks are separate ifs, and only the one matching
		   // m_ContentType does anything.
		   if (m_ContentType == ContentType.all)
                {
                    if (ColumnsDone(main_win.contentcontainer_allok, main_win.contentcontainer_allerror))
                    {
                        myTimer_ContentContainer_OK.Stop();
                        HiddenAni();
						// Caching starts only once loading has ended, and CacheThumbnailImages
						// waits another ten seconds on a worker thread before it fetches anything.
						CacheThumbnailImages();
                    }
					if (main_win.contentcontainer_allerror == freeContentList.Count)
					{
						myTimer_ContentContainer_OK.Stop();
						lb_showstatus.Visibility = Visibility.Visible;
                        tb_refresh.Visibility = Visibility.Visible;
						
						HiddenAni();
						CacheThumbnailImages();
					}
                }

            if (m_ContentType == ContentType.featured)
            {
                if (ColumnsDone(main_win.contentcontainer_ok, main_win.contentcontainer_error))
                {
                    myTimer_ContentContainer_OK.Stop();
                    HiddenAni();
					Log.Debug(Log.GetLineNum(), "Firstpage Created OK");
					// The promotion page is prepared only after a featured load that ended with at
					// least one column ok.
					backgroundPromotionPageInit();
					CacheThumbnailImages();
                }
				if (main_win.contentcontainer_error == freeContentList.Count)
                {
                    myTimer_ContentContainer_OK.Stop();
                    lb_showstatus.Visibility = Visibility.Visible;
                    tb_refresh.Visibility = Visibility.Visible;
					
					HiddenAni();
					CacheThumbnailImages();
                }

                // These two blocks run on each featured tick while b_IsAllowLogin is true, and the
                // flag is cleared right after them, whether or not loading has finished. The first
                // passes the command line to init_custom_protocol. The second starts a login when
                // loginmethod is "1" and m_loginStatus is 0. Both also require the feature list's
                // m_webexception to be empty.
                if (main_win.UserManager.GetFeatureContentList.m_webexception == "" && main_win.b_IsAllowLogin)
                {
                    main_win.strAutoLaunchUrl = MainWindow.command_line;
                    main_win.init_custom_protocol();
                }

                if (main_win.b_IsAllowLogin &&
                    main_win.UserManager.loginmethod == "1" &&
                    main_win.UserManager.m_loginStatus == 0 && main_win.UserManager.GetFeatureContentList.m_webexception == "")
                {
                    // b_logining is set before StartLogin. ItemMove and AllItemMoveAniBack read it
                    // to keep tb_login from taking clicks.
                    main_win.b_logining = true;
                    main_win.StartLogin();
                    // A new empty list makes refresh_downloadicon_free_and_paid return at once
                    // until the list is filled again.
                    main_win.downloadhis_id_list = new ArrayList();
                }
                main_win.b_IsAllowLogin = false;

            }


        }

		/// <summary>
		/// Creates the promotion browser once, two seconds after the featured strip finished
		/// loading. The sleep runs on a BackgroundWorker thread, so the UI thread is not blocked.
		/// The browser is created and navigated on main_win's dispatcher, and only while
		/// Promotion_WebBrowser is still null. The URL is the configured promotionpageurl with
		/// region and platform query parameters.
		/// </summary>
		private void backgroundPromotionPageInit()
		{
			BackgroundWorker workerHandler = new BackgroundWorker();
			workerHandler.DoWork += (sender, args) =>
			{
				Thread.Sleep(2000);
				// The try covers only queuing the call with BeginInvoke. The lambda runs later on
				// the UI thread, outside this try.
				try
				{
					main_win.Dispatcher.BeginInvoke(new Action(() =>
					{
						if (main_win.Promotion_WebBrowser == null)
						{
							main_win.Promotion_WebBrowser = new ExtendWebBrowser();
							string url = Config.getValue("promotionpageurl")+"?region="+main_win.UserManager.region_info+"&platform=windows";
							main_win.Promotion_WebBrowser.Navigate(url);
							main_win.Promotion_WebBrowser.ScriptErrorsSuppressed = true;
						}
					}));
				}
				catch (Exception)
				{

				}
			};

			workerHandler.RunWorkerAsync();
		}

		/// <summary>
		/// Ten seconds after loading ends, a worker thread asks FileCache to fetch the cover image
		/// of the first iRowCount × iColumnCount entries of each category's first-page list. It
		/// uses the featured list or the all list according to m_ContentType; for premium, the
		/// loops run but fetch nothing. Example: 3 rows × 4 columns fetches covers 0 to 11 of every
		/// category. Any exception, such as a list shorter than that count, silently ends the whole
		/// pass.
		/// </summary>
		private void CacheThumbnailImages()
		{
			BackgroundWorker workerHandler = new BackgroundWorker();
			
			workerHandler.DoWork += (sender, args) =>
			{
				Thread.Sleep(10000);
				try 
				{
                    foreach (CommonMainCategoryItem oC in m_CategoryItemDataList)
                    {
                        for (int i = 0; i < main_win.iRowCount * main_win.iColumnCount; i++)
                        {
                            if (m_ContentType == ContentType.featured)
                            {
                                FileCache fileCache = FileCache.getFileCache();
                                fileCache.FromUrl(((ContentData)oC.FeatureFirstPageShowList[i]).CoverPicURI1);
                            }
                            else if (m_ContentType == ContentType.all)
                            {
                                FileCache fileCache = FileCache.getFileCache();
                                fileCache.FromUrl(((ContentData)oC.AllFirstPageShowList[i]).CoverPicURI1);
                            }
                        }
                    }
				}
				catch(Exception)
				{
					
				}
			};
			workerHandler.RunWorkerAsync();
		}

        /// <summary>
        /// Tick of the 100 ms poll started by Create_First_Page. Once the list is complete, it
        /// stops the poll and builds the mode 1 columns and counters the same way Create_First_Page
        /// does.
        /// </summary>
        private void Check_Maincategory_OK_Thread(object source, EventArgs e)
        {
            if (m_MainCategoryList.b_AllMaincategoryOk)
            {
                Check_Maincategory_OK.Stop();
                main_win.HiddenAni();
                VisibleAni();
                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
					Log.Debug(Log.GetLineNum(), "Generation ContentContainer : " + ((CommonMainCategoryItem)m_CategoryItemDataList[i]).strMainCategoryId);

					fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((CommonMainCategoryItem)m_CategoryItemDataList[i], main_win, m_ContentType);
					
                    if (m_ContentType != ContentType.premium) //premium 类型的后面放进去
                    {
                        // This handler already runs on the UI thread, so Dispatcher.Invoke runs
                        // the lambda at once and the captured i still holds this iteration's
                        // value.
                        this.main_win.Dispatcher.Invoke(new System.Action(() =>
                        {
                        wrapPanel1.Width = column.Width * (i + 1);
                        wrapPanel1.Children.Add(column);
                        Canvas.SetLeft(column, i * column.Width);
                        }));
                    }
                    freeContentList.Add(column);
                }
				if (m_ContentType == ContentType.featured)
                {
                    main_win.contentcontainer_ok = 0;
                    main_win.contentcontainer_error = 0;
				}
				else if (m_ContentType == ContentType.all)
				{
					main_win.contentcontainer_allok = 0;
                    main_win.contentcontainer_allerror = 0;
				}
				else    
				{
					main_win.contentcontainer_paidok = 0;
                    main_win.contentcontainer_paiderror = 0;
				}
                //开启获取category中所有影片json线程
                for (int i = 0; i < freeContentList.Count; i++)
                {
                    ((ContentContainer)freeContentList[i]).StartGetData();
                }
                if (main_win.img_store.Visibility == Visibility.Visible || main_win.img_paid.Visibility == Visibility.Visible ||
                    main_win.img_premium.Visibility == Visibility.Visible)
                {
                    myTimer_ItemMove.Start();
                }
                myTimer_ContentContainer_OK.Start();
            }
        }


        /// <summary>
        /// Rebuilds mode 1 columns after DataChange has cleared the strip. It follows
        /// Create_First_Page, but the reveal depends on main_win.bOpenAni: with animation on and
        /// the store tab visible, the ItemMove timer reveals the strip; otherwise main_con goes
        /// back to 0 and the strip is shown at once. If the list is not yet complete, a 500 ms poll
        /// waits for it instead.
        /// </summary>
        private void DataChange_First_Page()
        {
            lb_showstatus.Content = CommonString.strNoContent;

            if (m_MainCategoryList.b_AllMaincategoryOk)
            {
                main_win.HiddenAni();
                VisibleAni();
				
				
                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
					Log.Debug(Log.GetLineNum(),"Generation ContentContainer : " + ((CommonMainCategoryItem)m_CategoryItemDataList[i]).strMainCategoryId);
					fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((CommonMainCategoryItem)m_CategoryItemDataList[i], main_win, m_ContentType);
					
                    if (m_ContentType != ContentType.premium) //premium 类型的后面放进去
                    {
                       wrapPanel1.Width = column.Width * (i + 1);
					   wrapPanel1.Children.Add(column);
                       Canvas.SetLeft(column, i * column.Width);
                    }
                    freeContentList.Add(column);
                }
                if (m_CategoryItemDataList.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;                    
                    tb_refresh.Visibility = Visibility.Visible;
                }
                else
                {
                    lb_showstatus.Visibility = Visibility.Hidden;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }                

                if (m_ContentType == ContentType.featured)
                {
                    main_win.contentcontainer_ok = 0;
                    main_win.contentcontainer_error = 0;
				}
				else if (m_ContentType == ContentType.all)
				{
					main_win.contentcontainer_allok = 0;
                    main_win.contentcontainer_allerror = 0;
				}
				else    
				{
					main_win.contentcontainer_paidok = 0;
                    main_win.contentcontainer_paiderror = 0;
				}
                //开启获取category中所有影片json线程
                for (int i = 0; i < freeContentList.Count; i++)
                {
                    ((ContentContainer)freeContentList[i]).StartGetData();
                }
                // Only the store tab takes the timer reveal here. Other tabs with animation on are
                // shown immediately, just as when animation is off.
                if (main_win.bOpenAni)
                {
                    if (main_win.img_store.Visibility == Visibility.Visible)
                    {
                        myTimer_ItemMove.Start();
                    }
                    else
                    {
                        Canvas.SetLeft(this.main_win.main_con, 0);
                        wrapPanel1.Visibility = Visibility.Visible;

                        if (wrapPanel1.Width <= this.Width)
                        {
                            img_left1.Visibility = Visibility.Hidden;
                            img_scroll.Visibility = Visibility.Hidden;
                            img_right1.Visibility = Visibility.Hidden;
                            img_left.IsEnabled = false;
                            img_right.IsEnabled = false;

                            img_left.Opacity = 0.3;
                            img_right.Opacity = 0.3;
                            img_left1_bg.Opacity = 0.3;
                            img_right1_bg.Opacity = 0.3;
                            img_scroll_bg.Opacity = 0.3;
                        }
                        else
                        {
                            img_left1.Visibility = Visibility.Visible;
                            img_scroll.Visibility = Visibility.Visible;
                            img_right1.Visibility = Visibility.Visible;
                            img_left.IsEnabled = true;
                            img_right.IsEnabled = true;
                            img_left.Opacity = 1;
                            img_right.Opacity = 1;
                            img_left1_bg.Opacity = 1;
                            img_right1_bg.Opacity = 1;
                            img_scroll_bg.Opacity = 1;
                            canvas_step = (wrapPanel1.Width - this.Width) / 5;
                        }
                    }
                }
                else
                {
                    Canvas.SetLeft(this.main_win.main_con, 0);
                    wrapPanel1.Visibility = Visibility.Visible;

                    if (wrapPanel1.Width <= this.Width)
                    {
                        img_left1.Visibility = Visibility.Hidden;
                        img_scroll.Visibility = Visibility.Hidden;
                        img_right1.Visibility = Visibility.Hidden;
                        img_left.IsEnabled = false;
                        img_right.IsEnabled = false;

                        img_left.Opacity = 0.3;
                        img_right.Opacity = 0.3;
                        img_left1_bg.Opacity = 0.3;
                        img_right1_bg.Opacity = 0.3;
                        img_scroll_bg.Opacity = 0.3;
                    }
                    else
                    {
                        img_left1.Visibility = Visibility.Visible;
                        img_scroll.Visibility = Visibility.Visible;
                        img_right1.Visibility = Visibility.Visible;
                        img_left.IsEnabled = true;
                        img_right.IsEnabled = true;
                        img_left.Opacity = 1;
                        img_right.Opacity = 1;
                        img_left1_bg.Opacity = 1;
                        img_right1_bg.Opacity = 1;
                        img_scroll_bg.Opacity = 1;
                        canvas_step = (wrapPanel1.Width - this.Width) / 5;
                    }

                    if (wrapPanel1.Width <= this.Width)
                    {
                        img_left1.Visibility = Visibility.Hidden;
                        img_scroll.Visibility = Visibility.Hidden;
                        img_right1.Visibility = Visibility.Hidden;
                        img_left.IsEnabled = false;
                        img_right.IsEnabled = false;

                        img_left.Opacity = 0.3;
                        img_right.Opacity = 0.3;
                        img_left1_bg.Opacity = 0.3;
                        img_right1_bg.Opacity = 0.3;
                        img_scroll_bg.Opacity = 0.3;
                    }
                    else
                    {
                        img_left1.Visibility = Visibility.Visible;
                        img_scroll.Visibility = Visibility.Visible;
                        img_right1.Visibility = Visibility.Visible;
                        img_left.IsEnabled = true;
                        img_right.IsEnabled = true;
                        img_left.Opacity = 1;
                        img_right.Opacity = 1;
                        img_left1_bg.Opacity = 1;
                        img_right1_bg.Opacity = 1;
                        img_scroll_bg.Opacity = 1;
                        canvas_step = (wrapPanel1.Width - this.Width) / 5;
                    }
                }
                myTimer_ContentContainer_OK.Start();
            }
            else
            {
                // Any earlier poll is stopped first, so only one timer waits on the list.
                if (Check_Maincategory_DataChange_OK != null)
                    Check_Maincategory_DataChange_OK.Stop();
                Check_Maincategory_DataChange_OK = new DispatcherTimer();
                Check_Maincategory_DataChange_OK.Interval = new TimeSpan(0, 0, 0, 0, 500);
                Check_Maincategory_DataChange_OK.Tick += new EventHandler(Check_Maincategory_DataChange_OK_Thread);
                Check_Maincategory_DataChange_OK.Start();
            }
        }

        DispatcherTimer Check_Maincategory_OK;
        DispatcherTimer Check_Maincategory_DataChange_OK;
        /// <summary>
        /// Tick of the 500 ms poll. Once the list is complete, it stops the poll and does the same
        /// build and reveal as DataChange_First_Page.
        /// </summary>
        private void Check_Maincategory_DataChange_OK_Thread(object source, EventArgs e)
        {
            if (m_MainCategoryList.b_AllMaincategoryOk)
            {
                main_win.HiddenAni();
                VisibleAni();
				
                Check_Maincategory_DataChange_OK.Stop();
                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
					Log.Debug(Log.GetLineNum(), "Generation ContentContainer : " + ((CommonMainCategoryItem)m_CategoryItemDataList[i]).strMainCategoryId);

					fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((CommonMainCategoryItem)m_CategoryItemDataList[i], main_win, m_ContentType);
					
                    if (m_ContentType != ContentType.premium) //premium 类型的后面放进去
                    {
                        wrapPanel1.Width = column.Width * (i + 1);
					   wrapPanel1.Children.Add(column);
                       Canvas.SetLeft(column, i * column.Width);
                    }
                    freeContentList.Add(column);
                }
                if (m_ContentType == ContentType.featured)
                {
                    main_win.contentcontainer_ok = 0;
                    main_win.contentcontainer_error = 0;
				}
				else if (m_ContentType == ContentType.all)
				{
					main_win.contentcontainer_allok = 0;
                    main_win.contentcontainer_allerror = 0;
				}
				else    
				{
					main_win.contentcontainer_paidok = 0;
                    main_win.contentcontainer_paiderror = 0;
				}
                //开启获取category中所有影片json线程
                for (int i = 0; i < freeContentList.Count; i++)
                {
                    ((ContentContainer)freeContentList[i]).StartGetData();
                }

                if (main_win.bOpenAni)
                {
                    if (main_win.img_store.Visibility == Visibility.Visible)
                    {
                        myTimer_ItemMove.Start();
                    }
                    else
                    {
                        Canvas.SetLeft(this.main_win.main_con, 0);
                        wrapPanel1.Visibility = Visibility.Visible;

                        if (wrapPanel1.Width <= this.Width)
                        {
                            img_left1.Visibility = Visibility.Hidden;
                            img_scroll.Visibility = Visibility.Hidden;
                            img_right1.Visibility = Visibility.Hidden;
                            img_left.IsEnabled = false;
                            img_right.IsEnabled = false;

                            img_left.Opacity = 0.3;
                            img_right.Opacity = 0.3;
                            img_left1_bg.Opacity = 0.3;
                            img_right1_bg.Opacity = 0.3;
                            img_scroll_bg.Opacity = 0.3;
                        }
                        else
                        {
                            img_left1.Visibility = Visibility.Visible;
                            img_scroll.Visibility = Visibility.Visible;
                            img_right1.Visibility = Visibility.Visible;
                            img_left.IsEnabled = true;
                            img_right.IsEnabled = true;
                            img_left.Opacity = 1;
                            img_right.Opacity = 1;
                            img_left1_bg.Opacity = 1;
                            img_right1_bg.Opacity = 1;
                            img_scroll_bg.Opacity = 1;
                            canvas_step = (wrapPanel1.Width - this.Width) / 5;
                        }
                    }
                }
                else
                {
                    Canvas.SetLeft(this.main_win.main_con, 0);
                    wrapPanel1.Visibility = Visibility.Visible;

                    if (wrapPanel1.Width <= this.Width)
                    {
                        img_left1.Visibility = Visibility.Hidden;
                        img_scroll.Visibility = Visibility.Hidden;
                        img_right1.Visibility = Visibility.Hidden;
                        img_left.IsEnabled = false;
                        img_right.IsEnabled = false;

                        img_left.Opacity = 0.3;
                        img_right.Opacity = 0.3;
                        img_left1_bg.Opacity = 0.3;
                        img_right1_bg.Opacity = 0.3;
                        img_scroll_bg.Opacity = 0.3;
                    }
                    else
                    {
                        img_left1.Visibility = Visibility.Visible;
                        img_scroll.Visibility = Visibility.Visible;
                        img_right1.Visibility = Visibility.Visible;
                        img_left.IsEnabled = true;
                        img_right.IsEnabled = true;
                        img_left.Opacity = 1;
                        img_right.Opacity = 1;
                        img_left1_bg.Opacity = 1;
                        img_right1_bg.Opacity = 1;
                        img_scroll_bg.Opacity = 1;
                        canvas_step = (wrapPanel1.Width - this.Width) / 5;
                    }
                    if (wrapPanel1.Width <= this.Width)
                    {
                        img_left1.Visibility = Visibility.Hidden;
                        img_scroll.Visibility = Visibility.Hidden;
                        img_right1.Visibility = Visibility.Hidden;
                        img_left.IsEnabled = false;
                        img_right.IsEnabled = false;

                        img_left.Opacity = 0.3;
                        img_right.Opacity = 0.3;
                        img_left1_bg.Opacity = 0.3;
                        img_right1_bg.Opacity = 0.3;
                        img_scroll_bg.Opacity = 0.3;
                    }
                    else
                    {
                        img_left1.Visibility = Visibility.Visible;
                        img_scroll.Visibility = Visibility.Visible;
                        img_right1.Visibility = Visibility.Visible;
                        img_left.IsEnabled = true;
                        img_right.IsEnabled = true;
                        img_left.Opacity = 1;
                        img_right.Opacity = 1;
                        img_left1_bg.Opacity = 1;
                        img_right1_bg.Opacity = 1;
                        img_scroll_bg.Opacity = 1;
                        canvas_step = (wrapPanel1.Width - this.Width) / 5;
                    }
                }                

                myTimer_ContentContainer_OK.Start();
            }
        }

        /// <summary>
        /// Replaces the strip's data in the current showMode. It clears the columns, the
        /// placed-premium state and the width, and hides the strip. It moves main_con to left =
        /// this.Width so the entry slide starts off view, and resets the scroll offset to 0 and the
        /// thumb to 16. It then rebuilds according to the mode.
        /// </summary>
        public void DataChange(CommonMainCategoryList maincategorylist, ContentType tempCT)
        {
            AllItemOk = false;
            wrapPanel1.Visibility = Visibility.Hidden;
            m_MainCategoryList = maincategorylist;
            m_CategoryItemDataList = m_MainCategoryList.MainCategoryList;
            freeContentList.Clear();
            countList.Clear();
            count = 0;
            wrapPanel1.Children.Clear();
            System.GC.Collect();
            wrapPanel1.Width = 0;
            // main_con sits one view width to the right until a reveal path either slides it in or
            // places it back at 0.
            Canvas.SetLeft(this.main_win.main_con, this.Width);
            Canvas.SetLeft(wrapPanel1, 0);
            Canvas.SetLeft(img_scroll_c, 16);
            if (showMode == 1)
            {
                lb_showstatus.Content = CommonString.strNoContent;
                lb_showstatus.Visibility = Visibility.Hidden;                

                tb_refresh.Visibility = Visibility.Hidden;
                DataChange_First_Page();
            }
            else if (showMode == 2)
            {
                lb_showstatus.Content = CommonString.strAddMoreCon;

                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
                    fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((FavlistItem_Dradefen)m_CategoryItemDataList[i], main_win);
                    column.title_stackpanel.Children.Remove(column.lb1_canvas);
                    column.clickEvent += new fenvania.MainPage.MoreclickDelegate(Fav_More_clickEvent);
                    wrapPanel1.Width = column.Width * (i + 1);
                    Canvas.SetLeft(column, i * column.Width);
                    freeContentList.Add(column);
                    wrapPanel1.Children.Add(column);
                }
                if (m_CategoryItemDataList.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                else
                {
                    lb_showstatus.Visibility = Visibility.Hidden;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                // Favorites and playlists choose the timer reveal from bOpenAni alone, without the
                // store-tab check of mode 1.
                if (main_win.bOpenAni)
                {
                    myTimer_ItemMove.Start();
                }
                else
                {
                    Canvas.SetLeft(this.main_win.main_con, 0);
                    wrapPanel1.Visibility = Visibility.Visible;

                    if (wrapPanel1.Width <= this.Width)
                    {
                        img_left1.Visibility = Visibility.Hidden;
                        img_scroll.Visibility = Visibility.Hidden;
                        img_right1.Visibility = Visibility.Hidden;
                        img_left.IsEnabled = false;
                        img_right.IsEnabled = false;

                        img_left.Opacity = 0.3;
                        img_right.Opacity = 0.3;
                        img_left1_bg.Opacity = 0.3;
                        img_right1_bg.Opacity = 0.3;
                        img_scroll_bg.Opacity = 0.3;
                    }
                    else
                    {
                        img_left1.Visibility = Visibility.Visible;
                        img_scroll.Visibility = Visibility.Visible;
                        img_right1.Visibility = Visibility.Visible;
                        img_left.IsEnabled = true;
                        img_right.IsEnabled = true;
                        img_left.Opacity = 1;
                        img_right.Opacity = 1;
                        img_left1_bg.Opacity = 1;
                        img_right1_bg.Opacity = 1;
                        img_scroll_bg.Opacity = 1;
                        canvas_step = (wrapPanel1.Width - this.Width) / 5;
                    }
                }

            }
            else if (showMode == 3)
            {
                lb_showstatus.Content = CommonString.strCreatePlyL;
                newplaylist newply = new newplaylist(main_win);
                freeContentList.Add(newply);
                newply.clickEvent += new NewPlyDelegate(NewPly_Click);
                wrapPanel1.Children.Add(newply);
                double playlistwidth = newply.Width;
                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {

                    fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((PlaylistItem_Dradefen)m_CategoryItemDataList[i], main_win);
                    column.title_stackpanel.Children.Remove(column.lb1_canvas);
                    column.tb_1.Text = ((PlaylistItem_Dradefen)m_CategoryItemDataList[i]).Name;
                    column.clickEvent += new fenvania.MainPage.MoreclickDelegate(Playlist_More_clickEvent);
                    column.clickEvent2 += new fenvania.MainPage.Refresh2Delegate(refresh_playlist);
                    wrapPanel1.Children.Add(column);
                    wrapPanel1.Width = column.Width * (i + 2);
                    Canvas.SetLeft(column, (i + 1) * column.Width);
                    freeContentList.Add(column);
                    playlistwidth = column.Width;

                }
                if (m_CategoryItemDataList.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                else
                {
                    lb_showstatus.Visibility = Visibility.Hidden;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                newply.Width = playlistwidth;
                if (m_CategoryItemDataList != null && m_CategoryItemDataList.Count != 0)
                    wrapPanel1.Width = (newply.Width + m_CategoryItemDataList.Count * playlistwidth);
                else
                    wrapPanel1.Width = newply.Width;

                if (main_win.bOpenAni)
                {
                    myTimer_ItemMove.Start();
                }
                else
                {
                    Canvas.SetLeft(this.main_win.main_con, 0);
                    wrapPanel1.Visibility = Visibility.Visible;

                    if (wrapPanel1.Width <= this.Width)
                    {
                        img_left1.Visibility = Visibility.Hidden;
                        img_scroll.Visibility = Visibility.Hidden;
                        img_right1.Visibility = Visibility.Hidden;
                        img_left.IsEnabled = false;
                        img_right.IsEnabled = false;

                        img_left.Opacity = 0.3;
                        img_right.Opacity = 0.3;
                        img_left1_bg.Opacity = 0.3;
                        img_right1_bg.Opacity = 0.3;
                        img_scroll_bg.Opacity = 0.3;
                    }
                    else
                    {
                        img_left1.Visibility = Visibility.Visible;
                        img_scroll.Visibility = Visibility.Visible;
                        img_right1.Visibility = Visibility.Visible;
                        img_left.IsEnabled = true;
                        img_right.IsEnabled = true;
                        img_left.Opacity = 1;
                        img_right.Opacity = 1;
                        img_left1_bg.Opacity = 1;
                        img_right1_bg.Opacity = 1;
                        img_scroll_bg.Opacity = 1;
                        canvas_step = (wrapPanel1.Width - this.Width) / 5;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds favorites or playlists from a list that is already loaded, with the same reset
        /// steps as the other overload, except that countList and count are left as they are. In
        /// showMode 1 it only clears the strip.
        /// </summary>
        public void DataChange(ArrayList CategoryItemDataList, ContentType tempCT)
        {
            AllItemOk = false;
            wrapPanel1.Visibility = Visibility.Hidden;
            m_CategoryItemDataList = CategoryItemDataList;
            freeContentList.Clear();
            wrapPanel1.Children.Clear();
            System.GC.Collect();
            wrapPanel1.Width = 0;
            Canvas.SetLeft(this.main_win.main_con, this.Width);
            Canvas.SetLeft(wrapPanel1, 0);
            Canvas.SetLeft(img_scroll_c, 16);
            if (showMode == 2)
            {
                lb_showstatus.Content = CommonString.strAddMoreCon;

                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {
                    fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((FavlistItem_Dradefen)m_CategoryItemDataList[i], main_win);
                    column.title_stackpanel.Children.Remove(column.lb1_canvas);
                    column.clickEvent += new fenvania.MainPage.MoreclickDelegate(Fav_More_clickEvent);
                    wrapPanel1.Width = column.Width * (i + 1);
                    Canvas.SetLeft(column, i * column.Width);
                    freeContentList.Add(column);
                    wrapPanel1.Children.Add(column);
                }
                if (m_CategoryItemDataList.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                else
                {
                    lb_showstatus.Visibility = Visibility.Hidden;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                if (main_win.bOpenAni)
                {
                    myTimer_ItemMove.Start();
                }
                else
                {
                    Canvas.SetLeft(this.main_win.main_con, 0);
                    wrapPanel1.Visibility = Visibility.Visible;

                    if (wrapPanel1.Width <= this.Width)
                    {
                        img_left1.Visibility = Visibility.Hidden;
                        img_scroll.Visibility = Visibility.Hidden;
                        img_right1.Visibility = Visibility.Hidden;
                        img_left.IsEnabled = false;
                        img_right.IsEnabled = false;

                        img_left.Opacity = 0.3;
                        img_right.Opacity = 0.3;
                        img_left1_bg.Opacity = 0.3;
                        img_right1_bg.Opacity = 0.3;
                        img_scroll_bg.Opacity = 0.3;
                    }
                    else
                    {
                        img_left1.Visibility = Visibility.Visible;
                        img_scroll.Visibility = Visibility.Visible;
                        img_right1.Visibility = Visibility.Visible;
                        img_left.IsEnabled = true;
                        img_right.IsEnabled = true;
                        img_left.Opacity = 1;
                        img_right.Opacity = 1;
                        img_left1_bg.Opacity = 1;
                        img_right1_bg.Opacity = 1;
                        img_scroll_bg.Opacity = 1;
                        canvas_step = (wrapPanel1.Width - this.Width) / 5;
                    }
                }
            }
            else if (showMode == 3)
            {

                lb_showstatus.Content = CommonString.strCreatePlyL;
                newplaylist newply = new newplaylist(main_win);
                freeContentList.Add(newply);
                newply.clickEvent += new NewPlyDelegate(NewPly_Click);
                wrapPanel1.Children.Add(newply);
                double playlistwidth = newply.Width;
                for (int i = 0; i < m_CategoryItemDataList.Count; i++)
                {

                    fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((PlaylistItem_Dradefen)m_CategoryItemDataList[i], main_win);
                    column.title_stackpanel.Children.Remove(column.lb1_canvas);
                    column.tb_1.Text = ((PlaylistItem_Dradefen)m_CategoryItemDataList[i]).Name;
                    column.clickEvent += new fenvania.MainPage.MoreclickDelegate(Playlist_More_clickEvent);
                    column.clickEvent2 += new fenvania.MainPage.Refresh2Delegate(refresh_playlist);
                    wrapPanel1.Children.Add(column);
                    wrapPanel1.Width = column.Width * (i + 2);
                    Canvas.SetLeft(column, (i + 1) * column.Width);
                    freeContentList.Add(column);
                    playlistwidth = column.Width;

                }
                if (m_CategoryItemDataList.Count == 0)
                {
                    lb_showstatus.Visibility = Visibility.Visible;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                else
                {
                    lb_showstatus.Visibility = Visibility.Hidden;                    
                    tb_refresh.Visibility = Visibility.Hidden;
                }
                newply.Width = playlistwidth;
                if (m_CategoryItemDataList != null && m_CategoryItemDataList.Count != 0)
                    wrapPanel1.Width = (newply.Width + m_CategoryItemDataList.Count * playlistwidth);
                else
                    wrapPanel1.Width = newply.Width;

                if (main_win.bOpenAni)
                {
                    myTimer_ItemMove.Start();
                }
                else
                {
                    Canvas.SetLeft(this.main_win.main_con, 0);
                    wrapPanel1.Visibility = Visibility.Visible;

                    if (wrapPanel1.Width <= this.Width)
                    {
                        img_left1.Visibility = Visibility.Hidden;
                        img_scroll.Visibility = Visibility.Hidden;
                        img_right1.Visibility = Visibility.Hidden;
                        img_left.IsEnabled = false;
                        img_right.IsEnabled = false;

                        img_left.Opacity = 0.3;
                        img_right.Opacity = 0.3;
                        img_left1_bg.Opacity = 0.3;
                        img_right1_bg.Opacity = 0.3;
                        img_scroll_bg.Opacity = 0.3;
                    }
                    else
                    {
                        img_left1.Visibility = Visibility.Visible;
                        img_scroll.Visibility = Visibility.Visible;
                        img_right1.Visibility = Visibility.Visible;
                        img_left.IsEnabled = true;
                        img_right.IsEnabled = true;
                        img_left.Opacity = 1;
                        img_right.Opacity = 1;
                        img_left1_bg.Opacity = 1;
                        img_right1_bg.Opacity = 1;
                        img_scroll_bg.Opacity = 1;
                        canvas_step = (wrapPanel1.Width - this.Width) / 5;
                    }
                }
            }
        }

        /// <summary>
        /// Marks thumbnails whose SPContentID appears in main_win.downloadhis_id_list with status
        /// tag 4, across every loaded column. It returns at once when that list is null or empty,
        /// and skips columns whose AllThumbnail is still null.
        /// </summary>
        public void refresh_downloadicon_free_and_paid()
        {
            if (main_win.downloadhis_id_list == null || main_win.downloadhis_id_list.Count == 0)
                return;
            if (freeContentList != null)
            {
                for (int i = 0; i < freeContentList.Count; i++)
                {
                    if (((((ContentContainer)freeContentList[i]).AllThumbnail) != null))
                    {
                        fenvania.MainPage.ContentContainer tempfreecontainer = ((ContentContainer)freeContentList[i]);
                        // Without Isback, every thumbnail is a Thumbnail. With Isback, the last
                        // row holds ThumbnailWithBack objects instead, so the index decides which
                        // cast is used.
                        if (tempfreecontainer.Isback == false)
                        {
                            for (int j = 0; j < tempfreecontainer.AllThumbnail.Count; j++)
                            {
                                for (int h = 0; h < main_win.downloadhis_id_list.Count; h++)
                                {
                                    if ((string)main_win.downloadhis_id_list[h] == ((((Thumbnail)tempfreecontainer.AllThumbnail[j]).m_Data.SPContentID)))
                                        ((Thumbnail)tempfreecontainer.AllThumbnail[j]).UpdateStatusTag(4);
                                }
                            }

                        }
                        else
                        {
                            for (int j = 0; j < tempfreecontainer.AllThumbnail.Count; j++)
                            {
                                // Indices below columns × rows − columns are the rows above the
                                // last one. Example: with 4 columns × 3 rows, indices 0 to 7 are
                                // Thumbnail and 8 to 11 are ThumbnailWithBack.
                                if (j < main_win.iColumnCount * main_win.iRowCount - main_win.iColumnCount)
                                {
                                    for (int h = 0; h < main_win.downloadhis_id_list.Count; h++)
                                    {
                                        if ((string)main_win.downloadhis_id_list[h] == ((((Thumbnail)tempfreecontainer.AllThumbnail[j]).m_Data.SPContentID)))
                                            ((Thumbnail)tempfreecontainer.AllThumbnail[j]).UpdateStatusTag(4);
                                    }
                                }
                                else
                                {
                                    for (int h = 0; h < main_win.downloadhis_id_list.Count; h++)
                                    {
                                        if ((string)main_win.downloadhis_id_list[h] == ((((ThumbnailWithBack)tempfreecontainer.AllThumbnail[j]).m_Data.SPContentID)))
                                            ((ThumbnailWithBack)tempfreecontainer.AllThumbnail[j]).UpdateStatusTag(4);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Syncs the favorite mark on every loaded thumbnail with main_win.fav_id_list, using the
        /// same Thumbnail / ThumbnailWithBack split as refresh_downloadicon_free_and_paid.
        /// </summary>
        public void refresh_fav_free_and_paid()
        {
            if (freeContentList != null)
            {
                for (int i = 0; i < freeContentList.Count; i++)
                {
                    if (((((ContentContainer)freeContentList[i]).AllThumbnail) != null))
                    {
                        ContentContainer tempfreecontainer = ((ContentContainer)freeContentList[i]);
                        if (tempfreecontainer.Isback == false)
                        {
                            for (int j = 0; j < tempfreecontainer.AllThumbnail.Count; j++)
                            {
                                ((Thumbnail)tempfreecontainer.AllThumbnail[j]).imageFav.Visibility = Visibility.Hidden;
                                // The mark was hidden just before, and it is shown again only on a
                                // match, so items removed from the list lose it.
                                for (int h = 0; h < main_win.fav_id_list.Count; h++)
                                {
                                    if ((string)main_win.fav_id_list[h] == ((((Thumbnail)tempfreecontainer.AllThumbnail[j]).m_Data.SPContentID)))
                                        ((Thumbnail)tempfreecontainer.AllThumbnail[j]).imageFav.Visibility = Visibility.Visible;
                                }
                            }

                        }
                        else
                        {
                            for (int j = 0; j < tempfreecontainer.AllThumbnail.Count; j++)
                            {
                                if (j < main_win.iColumnCount * main_win.iRowCount - main_win.iColumnCount)
                                {
                                    ((Thumbnail)tempfreecontainer.AllThumbnail[j]).imageFav.Visibility = Visibility.Hidden;
                                    for (int h = 0; h < main_win.fav_id_list.Count; h++)
                                    {
                                        if ((string)main_win.fav_id_list[h] == ((((Thumbnail)tempfreecontainer.AllThumbnail[j]).m_Data.SPContentID)))
                                            ((Thumbnail)tempfreecontainer.AllThumbnail[j]).imageFav.Visibility = Visibility.Visible;
                                    }
                                }
                                else
                                {
                                    ((ThumbnailWithBack)tempfreecontainer.AllThumbnail[j]).imageFav.Visibility = Visibility.Hidden;
                                    for (int h = 0; h < main_win.fav_id_list.Count; h++)
                                    {
                                        if ((string)main_win.fav_id_list[h] == ((((ThumbnailWithBack)tempfreecontainer.AllThumbnail[j]).m_Data.SPContentID)))
                                            ((ThumbnailWithBack)tempfreecontainer.AllThumbnail[j]).imageFav.Visibility = Visibility.Visible;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retries every thumbnail image that a column recorded as failed, for both thumbnail
        /// kinds.
        /// </summary>
        public void reload_image_free_and_paid()
        {
            if (freeContentList != null)
            {
                for (int i = 0; i < freeContentList.Count; i++)
                {
                    ContentContainer tempfreecontainer = ((ContentContainer)freeContentList[i]);
                    if (tempfreecontainer.loadfailed_thumbnail_list != null)
                    {
                        // The failed list is cloned and then replaced with an empty one before the
                        // retries. The loop therefore walks a fixed snapshot, and the column
                        // starts this round with a fresh list.
                        ArrayList templist = (ArrayList)tempfreecontainer.loadfailed_thumbnail_list.Clone();
                        tempfreecontainer.loadfailed_thumbnail_list = new ArrayList();
                        for (int j = 0; j < templist.Count; j++)
                        {
                            ((Thumbnail)templist[j]).loadimage();
                        }
                    }
                    if (tempfreecontainer.loadfailed_thumbnailwithback_list != null)
                    {
                        ArrayList templist = (ArrayList)tempfreecontainer.loadfailed_thumbnailwithback_list.Clone();
                        tempfreecontainer.loadfailed_thumbnailwithback_list = new ArrayList();
                        for (int j = 0; j < templist.Count; j++)
                        {
                            ((ThumbnailWithBack)templist[j]).loadimage();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sizes the control to main_win.cur_resolution, 150 px less in height, and centres the
        /// status grid and the 334 px scrollbar. Example: at 1920 × 1080 the height is 930, the
        /// status grid top is (1080 − 300) / 2 = 390 and the scrollbar left is (1920 − 334) / 2 =
        /// 793.
        /// </summary>
        private void FirstPageContainer_Loaded(object sender, RoutedEventArgs e)
        {
            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height - 150;
            status_grid.Width = main_win.cur_resolution.Width;

            Canvas.SetTop(this.status_grid, (main_win.cur_resolution.Height - 300) / 2);

            Canvas.SetLeft(this.scrollbar, (main_win.cur_resolution.Width - 334) / 2);

            // The arrow state reflects the strip width at load time. Builders that finish later
            // set it again.
            if (wrapPanel1.Width <= this.Width)
            {
                img_left1.Visibility = Visibility.Hidden;
                img_scroll.Visibility = Visibility.Hidden;
                img_right1.Visibility = Visibility.Hidden;
                img_left.IsEnabled = false;
                img_right.IsEnabled = false;

                img_left.Opacity = 0.3;
                img_right.Opacity = 0.3;
                img_left1_bg.Opacity = 0.3;
                img_right1_bg.Opacity = 0.3;
                img_scroll_bg.Opacity = 0.3;
            }
            else
            {
                img_left1.Visibility = Visibility.Visible;
                img_scroll.Visibility = Visibility.Visible;
                img_right1.Visibility = Visibility.Visible;
                img_left.IsEnabled = true;
                img_right.IsEnabled = true;
                img_left.Opacity = 1;
                img_right.Opacity = 1;
                img_left1_bg.Opacity = 1;
                img_right1_bg.Opacity = 1;
                img_scroll_bg.Opacity = 1;
                canvas_step = (wrapPanel1.Width - this.Width) / 5;
            }
        }


        /// <summary>
        /// Rebuilds the favorites strip from the XML that main_win.localfavorite reads; it is
        /// subscribed to the content_popup refresh event. It scrolls back to the left end and
        /// updates the arrow state but leaves canvas_step alone, because the arrow click handlers
        /// recompute it on every click.
        /// </summary>
        public void refresh_favorite()
        {
            wrapPanel1.Children.Clear();
            freeContentList.Clear();
            wrapPanel1.Width = 0;
            m_CategoryItemDataList = main_win.localfavorite.ReadFavoriteListXml();
            if (m_CategoryItemDataList.Count == 0)
            {
                lb_showstatus.Visibility = Visibility.Visible;                
            }
            else
            {
                lb_showstatus.Visibility = Visibility.Hidden;                
            }
            for (int i = 0; i < m_CategoryItemDataList.Count; i++)
            {
                fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((FavlistItem_Dradefen)m_CategoryItemDataList[i], main_win);
                column.title_stackpanel.Children.Remove(column.lb1_canvas);
                column.clickEvent += new fenvania.MainPage.MoreclickDelegate(Fav_More_clickEvent);
                wrapPanel1.Width = column.Width * (i + 1);
                Canvas.SetLeft(column, i * column.Width);
                // freeContentList is cleared above, so it holds only the columns of this
                // refresh.
                freeContentList.Add(column);
                wrapPanel1.Children.Add(column);
            }
            Canvas.SetLeft(wrapPanel1, 0);
            Canvas.SetLeft(img_scroll_c, 16);
            if (wrapPanel1.Width <= this.Width)
            {
                img_left1.Visibility = Visibility.Hidden;
                img_scroll.Visibility = Visibility.Hidden;
                img_right1.Visibility = Visibility.Hidden;
                img_left.IsEnabled = false;
                img_right.IsEnabled = false;

                img_left.Opacity = 0.3;
                img_right.Opacity = 0.3;
                img_left1_bg.Opacity = 0.3;
                img_right1_bg.Opacity = 0.3;
                img_scroll_bg.Opacity = 0.3;
            }
            else
            {
                img_left1.Visibility = Visibility.Visible;
                img_scroll.Visibility = Visibility.Visible;
                img_right1.Visibility = Visibility.Visible;
                img_left.IsEnabled = true;
                img_right.IsEnabled = true;
                img_left.Opacity = 1;
                img_right.Opacity = 1;
                img_left1_bg.Opacity = 1;
                img_right1_bg.Opacity = 1;
                img_scroll_bg.Opacity = 1;
            }
        }

        /// <summary>
        /// Rebuilds the playlists strip from main_win.localplaylist.curList, with the newplaylist
        /// tile in slot 0 as in Create_First_Page. It runs after a playlist is added, from the
        /// popup event and from each column's clickEvent2.
        /// </summary>
        public void refresh_playlist()
        {
            wrapPanel1.Children.Clear();
            newplaylist newply = new newplaylist(main_win);
            newply.clickEvent += new NewPlyDelegate(NewPly_Click);
            wrapPanel1.Children.Add(newply);
            m_CategoryItemDataList = main_win.localplaylist.curList;
            if (m_CategoryItemDataList.Count == 0)
            {
                lb_showstatus.Visibility = Visibility.Visible;                
            }
            else
            {
                lb_showstatus.Visibility = Visibility.Hidden;                
            }
            double playlistwidth = newply.Width;
            for (int i = 0; i < m_CategoryItemDataList.Count; i++)
            {

                fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer((PlaylistItem_Dradefen)m_CategoryItemDataList[i], main_win);
                column.title_stackpanel.Children.Remove(column.lb1_canvas);
                column.tb_1.Text = ((PlaylistItem_Dradefen)m_CategoryItemDataList[i]).Name;
                column.clickEvent += new fenvania.MainPage.MoreclickDelegate(Playlist_More_clickEvent);
                column.clickEvent2 += new fenvania.MainPage.Refresh2Delegate(refresh_playlist);
                wrapPanel1.Children.Add(column);
                wrapPanel1.Width = column.Width * (i + 2);
                Canvas.SetLeft(column, (i + 1) * column.Width);
                playlistwidth = column.Width;

            }
            Canvas.SetLeft(img_scroll_c, 16);
            Canvas.SetLeft(wrapPanel1, 0);
            newply.Width = playlistwidth;
            if (m_CategoryItemDataList != null && m_CategoryItemDataList.Count != 0)
                wrapPanel1.Width = (newply.Width + m_CategoryItemDataList.Count * playlistwidth);
            else
                wrapPanel1.Width = newply.Width;
            if (wrapPanel1.Width <= this.Width)
            {
                img_left1.Visibility = Visibility.Hidden;
                img_scroll.Visibility = Visibility.Hidden;
                img_right1.Visibility = Visibility.Hidden;
                img_left.IsEnabled = false;
                img_right.IsEnabled = false;

                img_left.Opacity = 0.3;
                img_right.Opacity = 0.3;
                img_left1_bg.Opacity = 0.3;
                img_right1_bg.Opacity = 0.3;
                img_scroll_bg.Opacity = 0.3;
                Canvas.SetLeft(wrapPanel1, 0);
            }
            else
            {
                img_left1.Visibility = Visibility.Visible;
                img_scroll.Visibility = Visibility.Visible;
                img_right1.Visibility = Visibility.Visible;
                img_left.IsEnabled = true;
                img_right.IsEnabled = true;
                img_left.Opacity = 1;
                img_right.Opacity = 1;
                img_left1_bg.Opacity = 1;
                img_right1_bg.Opacity = 1;
                img_scroll_bg.Opacity = 1;
            }
        }

        /// <summary>
        /// Shows the strip without animation: it hides the loading animation, makes wrapPanel1
        /// visible and scrolls it back to the left end.
        /// </summary>
        public void ALLItemShow()
        {
            HiddenAni();

            wrapPanel1.Visibility = Visibility.Visible;
            if (freeContentList == null)
                return;
            try
            {
                Canvas.SetLeft(wrapPanel1, 0);
            }
            catch { }
        }

        //页面进入动画
        public void FreeItemMove()
        {
            // With bOpenAni, the slide starts with main_con at this.Width, off to the right, and
            // the tabs and switcher stay disabled until AllItemMoveAniBack finishes. Without it,
            // main_con is placed at 0 at once and the arrow state is set.
            if (wrapPanel1.Visibility == Visibility.Hidden)
            {
                wrapPanel1.Visibility = Visibility.Visible;
            }
            if (main_win.bOpenAni)
            {
                Canvas.SetLeft(this.main_win.main_con, this.Width);
                myTimer_ItemMoveAni.Start();

                main_win.uifunc.DisableAllTag(true);
                main_win.uifunc.DisableSwitcher(true);
            }
            else
            {
                Canvas.SetLeft(this.main_win.main_con, 0);

                if (wrapPanel1.Width <= this.Width)
                {
                    img_left1.Visibility = Visibility.Hidden;
                    img_scroll.Visibility = Visibility.Hidden;
                    img_right1.Visibility = Visibility.Hidden;
                    img_left.IsEnabled = false;
                    img_right.IsEnabled = false;

                    img_left.Opacity = 0.3;
                    img_right.Opacity = 0.3;
                    img_left1_bg.Opacity = 0.3;
                    img_right1_bg.Opacity = 0.3;
                    img_scroll_bg.Opacity = 0.3;
                }
                else
                {
                    img_left1.Visibility = Visibility.Visible;
                    img_scroll.Visibility = Visibility.Visible;
                    img_right1.Visibility = Visibility.Visible;
                    img_left.IsEnabled = true;
                    img_right.IsEnabled = true;
                    img_left.Opacity = 1;
                    img_right.Opacity = 1;
                    img_left1_bg.Opacity = 1;
                    img_right1_bg.Opacity = 1;
                    img_scroll_bg.Opacity = 1;
                    canvas_step = (wrapPanel1.Width - this.Width) / 5;
                }
            }
        }

        /// <summary>
        /// Reports whether every column has its data. It counts ContentContainers whose BGetDataOk
        /// is set, and in playlist mode it counts slot 0 as ready because that slot holds the
        /// newplaylist tile. An empty freeContentList returns true (0 == 0).
        /// </summary>
        public bool IsAllItemOk()
        {
            int count = 0;
            for (int i = 0; i < freeContentList.Count; i++)
            {
                if (showMode == 3 && i == 0)
                {
                    count++;
                    continue;
                }
                if (((fenvania.MainPage.ContentContainer)freeContentList[i]).BGetDataOk == true)
                    count++;
            }
            if (count == freeContentList.Count)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// First half of the entry slide, one step per tick. The uifunc helper is called with 40
        /// until main_con's left reaches −100 or beyond; then this timer stops and
        /// myTimer_ItemMoveAni_Back starts the return.
        /// </summary>
        public void AllItemMoveAni(object source, EventArgs e)
        {
            //移动成功
            if (Canvas.GetLeft(this.main_win.main_con) <= -100)
            {
                myTimer_ItemMoveAni.IsEnabled = false;
                myTimer_ItemMoveAni.Stop();
                myTimer_ItemMoveAni_Back.Start();
            }
            //移动容器
            else
                main_win.uifunc.ChangeWrapPanelPositionNoLimit(40);
        }

        /// <summary>
        /// Second half of the slide: it steps with −40 until main_con's left is back at 0 or more,
        /// then snaps it to exactly 0. The result is an overshoot past −100 followed by a return to
        /// 0. On arrival it enables the tabs and switcher again, sets b_FavCanShow and sets the
        /// arrow state.
        /// </summary>
        public void AllItemMoveAniBack(object source, EventArgs e)
        {
            if (Canvas.GetLeft(this.main_win.main_con) >= 0)
            {
                main_win.returnon = false;
                myTimer_ItemMoveAni_Back.Stop();
                main_win.uifunc.DisableAllTag(false);
                main_win.uifunc.DisableSwitcher(false);
                // While a login is running, tb_login stays unclickable even though the tabs are
                // enabled again.
                if (main_win.b_logining)
                    main_win.tb_login.IsHitTestVisible = false;
                main_win.b_FavCanShow = true;
                Canvas.SetLeft(this.main_win.main_con, 0);

                if (wrapPanel1.Width <= this.Width)
                {
                    img_left1.Visibility = Visibility.Hidden;
                    img_scroll.Visibility = Visibility.Hidden;
                    img_right1.Visibility = Visibility.Hidden;
                    img_left.IsEnabled = false;
                    img_right.IsEnabled = false;

                    img_left.Opacity = 0.3;
                    img_right.Opacity = 0.3;
                    img_left1_bg.Opacity = 0.3;
                    img_right1_bg.Opacity = 0.3;
                    img_scroll_bg.Opacity = 0.3;
                }
                else
                {
                    img_left1.Visibility = Visibility.Visible;
                    img_scroll.Visibility = Visibility.Visible;
                    img_right1.Visibility = Visibility.Visible;
                    img_left.IsEnabled = true;
                    img_right.IsEnabled = true;
                    img_left.Opacity = 1;
                    img_right.Opacity = 1;
                    img_left1_bg.Opacity = 1;
                    img_right1_bg.Opacity = 1;
                    img_scroll_bg.Opacity = 1;
                    canvas_step = (wrapPanel1.Width - this.Width) / 5;
                }
                return;
            }
            else
                main_win.uifunc.ChangeWrapPanelPositionNoLimit(-40);
        }

        /// <summary>
        /// Reveal step for a freshly built strip. The first tick after AllItemOk was cleared only
        /// sets it, so the strip appears one tick later. The next tick stops the timer and either
        /// starts the slide (bOpenAni, with no slide already running) or places main_con at 0,
        /// enables the tabs and sets the arrow state.
        /// </summary>
        public void ItemMove(object source, EventArgs e)
        {
            if (!AllItemOk)
            {
                AllItemOk = true;                
                return;
            }
            myTimer_ItemMove.Stop();            
            wrapPanel1.Visibility = Visibility.Visible;
            // Checking IsEnabled keeps a second slide from starting while one is still running.
            if (main_win.bOpenAni && !myTimer_ItemMoveAni.IsEnabled)
            {
                myTimer_ItemMoveAni.Start();

                main_win.uifunc.DisableAllTag(true);
                main_win.uifunc.DisableSwitcher(true);
                myTimer_ItemMoveAni.IsEnabled = true;
            }
            else
            {
                main_win.b_FavCanShow = true;
                Canvas.SetLeft(this.main_win.main_con, 0);

                main_win.uifunc.DisableAllTag(false);
                main_win.uifunc.DisableSwitcher(false);
                if (main_win.b_logining)
                main_win.tb_login.IsHitTestVisible = false;
                if (wrapPanel1.Width <= this.Width)
                {
                    img_left1.Visibility = Visibility.Hidden;
                    img_scroll.Visibility = Visibility.Hidden;
                    img_right1.Visibility = Visibility.Hidden;
                    img_left.IsEnabled = false;
                    img_right.IsEnabled = false;

                    img_left.Opacity = 0.3;
                    img_right.Opacity = 0.3;
                    img_left1_bg.Opacity = 0.3;
                    img_right1_bg.Opacity = 0.3;
                    img_scroll_bg.Opacity = 0.3;
                }
                else
                {
                    img_left1.Visibility = Visibility.Visible;
                    img_scroll.Visibility = Visibility.Visible;
                    img_right1.Visibility = Visibility.Visible;
                    img_left.IsEnabled = true;
                    img_right.IsEnabled = true;
                    img_left.Opacity = 1;
                    img_right.Opacity = 1;
                    img_left1_bg.Opacity = 1;
                    img_right1_bg.Opacity = 1;
                    img_scroll_bg.Opacity = 1;
                    canvas_step = (wrapPanel1.Width - this.Width) / 5;
                }
            }
        }

        /// <summary>
        /// Edge scrolling: each tick moves the strip 6 px in the direction MouseMove chose, through
        /// the clamped ChangeWrapPanelPosition.
        /// </summary>
        public void AllItemMove(object source, EventArgs e)
        {
            if (rightmove)
                ChangeWrapPanelPosition(6);
            if (leftmove)
                ChangeWrapPanelPosition(-6);
        }

        /// <summary>
        /// Opens the new-playlist dialog in main_win.addnewply_canvas, raised to Z index 10.
        /// AddNewPly_Click receives its result.
        /// </summary>
        public void NewPly_Click()
        {
            AddNewPlaylist newply = new AddNewPlaylist(main_win);
            main_win.addnewply_canvas.Children.Add(newply);
            main_win.addnewply_canvas.Visibility = Visibility.Visible;
            Panel.SetZIndex(main_win.addnewply_canvas, 10);
            newply.clickEvent += new AddNewPlyDelegate(AddNewPly_Click);

        }

        /// <summary>
        /// Handles the dialog's result code. Code 2 closes the dialog and drops the canvas back to
        /// Z index 1. Code 1 stores the playlist, closes the dialog and rebuilds the strip through
        /// refresh_playlist. Any other code does nothing.
        /// </summary>
        public void AddNewPly_Click(AddNewPlaylist addnewply, int i)
        {
            //新建playlist点击取消
            if (i == 2)
            {
                main_win.addnewply_canvas.Children.Clear();
                main_win.addnewply_canvas.Visibility = Visibility.Hidden;
                Panel.SetZIndex(main_win.addnewply_canvas, 1);
            }
            //新建playlist点击完成 
            if (i == 1)
            {
				string tempName = addnewply.tb_newname.Text;
				tempName = tempName.Replace (" ","");//防止名字输入全部空格
				// Only the copy with spaces removed is tested; the stored name keeps the text as
				// typed. Example: "   " becomes "New Playlist", while " My list " is stored with
				// its spaces.
				if (tempName == "")
				{
					addnewply.tb_newname.Text= "New Playlist";
				}
                // A fresh GUID string goes along with the name, so two playlists with the same
                // name still get different values.
                main_win.localplaylist.AddOnePlayList(addnewply.tb_newname.Text, System.Guid.NewGuid().ToString());
                fenvania.MainPage.ContentContainer column = new fenvania.MainPage.ContentContainer(main_win);
                column.title_stackpanel.Children.Remove(column.lb1_canvas);
                column.tb_1.Text = addnewply.tb_newname.Text;
                main_win.addnewply_canvas.Children.Clear();
                main_win.addnewply_canvas.Visibility = Visibility.Hidden;
                Panel.SetZIndex(main_win.addnewply_canvas, 1);
                refresh_playlist();
            }
        }

        /// <summary>
        /// Opens the detail list for the clicked playlist. The list is reloaded from
        /// localplaylist.curList and the playlist is found by Id. The shared content_list on
        /// main_win is created on first use, with its back handlers, and retargeted later through
        /// Datachange_Ply. The loop does not stop at the first match, so with duplicate Ids each
        /// match is handled and the last one wins.
        /// </summary>
        public void Playlist_More_clickEvent(fenvania.MainPage.ContentContainer Container)
        {
            m_CategoryItemDataList = main_win.localplaylist.curList;
            for (int i = 0; i < m_CategoryItemDataList.Count; i++)
            {
                if (((PlaylistItem_Dradefen)m_CategoryItemDataList[i]).Id == Container.m_PlaylistItemData.Id)
                {
                    if (main_win.contentlist_ply == null)
                    {
                        main_win.contentlist_ply = new fenvania.MainPage.content_list(m_CategoryItemDataList, main_win, i, 2, 1);
                        main_win.contentlist_ply.back_to_fenvania_clickEvent += new fenvania.MainPage.back_fenvania(main_win.uifunc.ShowStore);
                        main_win.contentlist_ply.back_to_ply_clickEvent += new fenvania.MainPage.back_ply(main_win.uifunc.ShowPly);
                        main_win.playlist_more_canvas.Children.Add(main_win.contentlist_ply);
                    }
                    else
                    {
                        main_win.contentlist_ply.Datachange_Ply(m_CategoryItemDataList, i, 1);
                        if (main_win.ply_more_list_canvas.Children.Count != 0)
                        {
                            main_win.ply_more_list_canvas.Children.Clear();
                            System.GC.Collect();
                            main_win.playlist_more_canvas.Children.Add(main_win.contentlist_ply);
                        }
                    }
                    // b_del on the clicked column makes the list run its delete action straight
                    // away, with the delete-content string.
                    if (Container.b_del)
                        main_win.contentlist_ply.Ply_Click(CommonString.strDelContent);
                }
            }
            // With bOpenAni, the switch goes through uifunc.Hidden_Last_Canvas with current_canvas
            // set; otherwise the two canvases simply swap visibility.
            if (main_win.bOpenAni)
            {
                main_win.current_canvas = this.main_win.playlist_more_canvas;
                main_win.uifunc.Hidden_Last_Canvas(true);
            }
            else
            {
                main_win.playlist_content_canvas.Visibility = Visibility.Hidden;
                main_win.playlist_more_canvas.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same flow for favorites, except that the entry is matched by Name against
        /// m_CategoryItemDataList as it stands, without reloading it. It passes 1 where the
        /// playlist path passes 2 and uses the favorites canvases. With duplicate names, the last
        /// match wins.
        /// </summary>
        public void Fav_More_clickEvent(fenvania.MainPage.ContentContainer Container)
        {
            for (int i = 0; i < m_CategoryItemDataList.Count; i++)
            {
                if (((FavlistItem_Dradefen)m_CategoryItemDataList[i]).Name == Container.m_FavlistItemData.Name)
                {
                    if (main_win.contentlist_fav == null)
                    {
                        main_win.contentlist_fav = new fenvania.MainPage.content_list(m_CategoryItemDataList, main_win, i, 1, 1);
                        main_win.contentlist_fav.back_to_fenvania_clickEvent += new fenvania.MainPage.back_fenvania(main_win.uifunc.ShowStore);
                        main_win.contentlist_fav.back_to_fav_clickEvent += new fenvania.MainPage.back_fav(main_win.uifunc.ShowFav);
                        main_win.fav_more_canvas.Children.Add(main_win.contentlist_fav);
                    }
                    else
                    {
                        main_win.contentlist_fav.Datachange_Fav(m_CategoryItemDataList, i, 1);
                        if (main_win.fav_more_list_canvas.Children.Count != 0)
                        {
                            main_win.fav_more_list_canvas.Children.Clear();
                            System.GC.Collect();
                            main_win.fav_more_canvas.Children.Add(main_win.contentlist_fav);
                        }
                    }
                }
            }
            if (main_win.bOpenAni)
            {
                main_win.current_canvas = this.main_win.fav_more_canvas;
                main_win.uifunc.Hidden_Last_Canvas(true);
            }
            else
            {
                main_win.fav_content_canvas.Visibility = Visibility.Hidden;
                main_win.fav_more_canvas.Visibility = Visibility.Visible;
            }
        }

        private void FirstPageContainer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_down = false;            
        }

        /// <summary>
        /// Ends a drag and pulls an overshot strip back into range, because ChangeWrapPanelPosition
        /// clamps only once the offset is already past an end. Past the right end (left ≤
        /// this.Width − strip width, with the strip at least as wide as the view) it snaps there
        /// with the thumb at 51. At or past 0 it snaps to 0 with the thumb at 16.
        /// </summary>
        private void FirstPageContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            m_down = false;
            if (Canvas.GetLeft(this.wrapPanel1) <= -wrapPanel1.Width + this.Width && wrapPanel1.Width >= this.Width)
            {
                Canvas.SetLeft(this.wrapPanel1, -wrapPanel1.Width + this.Width);

                Canvas.SetLeft(this.img_scroll_c, 51);
            }
            else if (Canvas.GetLeft(this.wrapPanel1) >= 0)
            {
                Canvas.SetLeft(this.wrapPanel1, 0);
                Canvas.SetLeft(this.img_scroll_c, 16);
            }
        }

        private void FirstPageContainer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // m_ptOri keeps the press point; only m_ptLast moves during the drag.
            m_down = true;
            m_ptLast = MouseUtilities.GetMousePosition(this);
            m_ptOri = m_ptLast;
        }

        /// <summary>
        /// While dragging, the strip moves by the X distance since the last event, and the value is
        /// positive when the pointer moves left. Example: from x 500 to x 480 the move is 20, so
        /// the strip's left goes 20 px further negative and the content follows the pointer. A
        /// strip that fits the view ignores drags.
        /// </summary>
        private void FirstPageContainer_MouseMove(object sender, MouseEventArgs e)
        {
            Point curPos = MouseUtilities.GetMousePosition(this);
            if (m_down)
            {
                if (wrapPanel1.Width <= this.Width)
                {
                    return;
                }
                ChangeWrapPanelPosition(-curPos.X + m_ptLast.X);
                m_ptLast = curPos;
            }
            else
            {
                // Without a button down, resting within 50 px of either edge starts the
                // edge-scroll timer, and anywhere else stops it. This happens even when the strip
                // fits, in which case the clamps keep the strip at 0.
                if (curPos.X >= this.Width-50)
                {
                    rightmove = true;
                    leftmove = false;                    
                    myTimer_AllItemMove.Start();
                }
                else if (curPos.X <= 50)
                {
                    leftmove = true;
                    rightmove = false;                    
                    myTimer_AllItemMove.Start();
                }
                else
                {
                    rightmove = false;
                    leftmove = false;
                    myTimer_AllItemMove.Stop();
                }
                
            }
        }

        /// <summary>
        /// Shifts the strip by move_value with no clamping and no thumb update. Positive values
        /// move it left.
        /// </summary>
        private void ChangeWrapPanelPositionNoLimit(double move_value)
        {
            double pos_left = Canvas.GetLeft(this.wrapPanel1);
            Canvas.SetLeft(this.wrapPanel1, Canvas.GetLeft(this.wrapPanel1) - move_value);
        }

        /// <summary>
        /// Scrolls the strip by move_value, positive toward its right end, and moves the thumb in
        /// proportion. The end checks look only at the current offset, so a step that crosses an
        /// end is applied in full and the next step in that direction snaps back to the end.
        /// </summary>
        private void ChangeWrapPanelPosition(double move_value)
        {
            try
            {
                if (Canvas.GetLeft(this.wrapPanel1) <= -wrapPanel1.Width + this.Width && move_value > 0)
                {
                    Canvas.SetLeft(this.wrapPanel1, -wrapPanel1.Width + this.Width);


                    Canvas.SetLeft(this.img_scroll_c, 51);
                    return;
                }

                if (Canvas.GetLeft(this.wrapPanel1) >= 0 && move_value < 0)
                {
                    Canvas.SetLeft(this.wrapPanel1, 0);
                    Canvas.SetLeft(this.img_scroll_c, 16);
                    return;
                }
                double pos_left = Canvas.GetLeft(this.wrapPanel1);
                // The thumb's 35 px track maps onto the strip's overflow. Example: strip 2920,
                // view 1920, overflow 1000: a move of 100 shifts the thumb 3.5 px and the strip's
                // left by −100.
                Canvas.SetLeft(this.img_scroll_c, Canvas.GetLeft(this.img_scroll_c) + 35 * move_value / (wrapPanel1.Width - this.Width));


                Canvas.SetLeft(this.wrapPanel1, Canvas.GetLeft(this.wrapPanel1) - move_value);
            }
            catch { }
        }

        /// <summary>
        /// Dragging the thumb scrolls the strip 20 times as far as the pointer moved, in the
        /// pointer's direction; a 5 px drag to the right gives a move of 100. The thumb's position
        /// then comes from ChangeWrapPanelPosition's proportion, not from the pointer.
        /// </summary>
        private void img_scroll_MouseMove(object sender, MouseEventArgs e)
        {
            if (wrapPanel1.Width <= this.Width)
            {
                return;
            }
            if (m_down_scroll)
            {
                Point curPos = MouseUtilities.GetMousePosition(this);
                ChangeWrapPanelPosition((-curPos.X + m_ptLast_scroll.X) * -20);

                m_ptLast_scroll = curPos;
            }
        }

        private void img_scroll_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing over the thumb ends both kinds of drag.
            m_down = false;
            m_down_scroll = false;
        }

        private void img_scroll_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A second press during an active thumb drag keeps the original reference point.
            if (!m_down_scroll)
            {
                m_down_scroll = true;
                m_ptLast_scroll = MouseUtilities.GetMousePosition(this);
            }
        }

        private void img_scroll_MouseLeave(object sender, MouseEventArgs e)
        {
            // Same end snapping as FirstPageContainer_MouseLeave, applied when the pointer leaves
            // the thumb.
            m_down_scroll = false;
            if (Canvas.GetLeft(this.wrapPanel1) <= -wrapPanel1.Width + this.Width && wrapPanel1.Width >= this.Width)
            {
                Canvas.SetLeft(this.wrapPanel1, -wrapPanel1.Width + this.Width);

                Canvas.SetLeft(this.img_scroll_c, 51);
            }
            else if (Canvas.GetLeft(this.wrapPanel1) >= 0)
            {
                Canvas.SetLeft(this.wrapPanel1, 0);
                Canvas.SetLeft(this.img_scroll_c, 16);
            }
        }

        /// <summary>
        /// Scrolls one canvas_step toward the left end and moves the thumb 7 px left. When a full
        /// step would reach or pass 0, it snaps to 0 with the thumb at 16.
        /// </summary>
        private void img_left_Click(object sender, RoutedEventArgs e)
        {
            canvas_step = (wrapPanel1.Width - this.Width) / 5;
            if (Canvas.GetLeft(this.wrapPanel1) >= 0)
            {
                Canvas.SetLeft(this.wrapPanel1, 0);
                Canvas.SetLeft(this.img_scroll_c, 16);
            }
            else
            {
                double curCanvasPos = Canvas.GetLeft(this.wrapPanel1);
                if (curCanvasPos + canvas_step >= 0)
                {
                    Canvas.SetLeft(this.wrapPanel1, 0);
                    Canvas.SetLeft(this.img_scroll_c, 16);
                }
                else
                {
                    Canvas.SetLeft(this.img_scroll_c, Canvas.GetLeft(this.img_scroll_c) - scroll_step);
                    Canvas.SetLeft(this.wrapPanel1, Canvas.GetLeft(this.wrapPanel1) + canvas_step);
                }
            }
        }

        /// <summary>
        /// Scrolls one canvas_step toward the right end and moves the thumb 7 px right, snapping to
        /// the end when a full step would reach it. Example: overflow 1000 gives canvas_step 200.
        /// From 0, the clicks go to −200, −400, −600 and −800, with the thumb at 23, 30, 37 and 44.
        /// The fifth click would reach −1000, which meets the end, so it snaps there with the thumb
        /// at 51.
        /// </summary>
        private void img_right_Click(object sender, RoutedEventArgs e)
        {
            canvas_step = (wrapPanel1.Width - this.Width) / 5;
            if (Canvas.GetLeft(this.wrapPanel1) <= -wrapPanel1.Width + this.Width)
            {
                Canvas.SetLeft(this.wrapPanel1, -wrapPanel1.Width + this.Width);

                Canvas.SetLeft(this.img_scroll_c, 51);
            }
            else
            {
                double curCanvasPos = Canvas.GetLeft(this.wrapPanel1);
                if (curCanvasPos - canvas_step <= -wrapPanel1.Width + this.Width)
                {
                    Canvas.SetLeft(this.wrapPanel1, -wrapPanel1.Width + this.Width);

                    Canvas.SetLeft(this.img_scroll_c, 51);
                }
                else
                {
                    Canvas.SetLeft(this.img_scroll_c, Canvas.GetLeft(this.img_scroll_c) + scroll_step);
                    Canvas.SetLeft(this.wrapPanel1, Canvas.GetLeft(this.wrapPanel1) - canvas_step);
                }
            }
        }

        /// <summary>
        /// Reload button: refreshes the list that matches the visible tab image (img_store →
        /// featured, img_premium → ContentType.all, img_paid → ContentType.premium). It then
        /// rebuilds this strip through DataChange and replaces the matching ListviewContainer on
        /// main_win.
        /// </summary>
        private void tb_refresh_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (main_win.img_store.Visibility == Visibility.Visible)
            {
                lb_showstatus.Visibility=Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                // With b_AllMaincategoryOk false, DataChange waits through its 500 ms poll instead
                // of building from the old list, unless the flag has been set again by then.
                main_win.UserManager.GetFeatureContentList.m_common_MainCategoryList.b_AllMaincategoryOk = false;
                main_win.UserManager.GetFeatureContentList.Refresh_ContentList();

                this.DataChange(main_win.UserManager.GetFeatureContentList.m_common_MainCategoryList, ContentType.featured);
                main_win.free_listview_canvas.Children.Clear();
                main_win.LC_Free = new ListviewContainer(main_win.UserManager.GetFeatureContentList.m_common_MainCategoryList, main_win, ContentType.featured);
            }
            else if (main_win.img_premium.Visibility == Visibility.Visible)
            {
                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                main_win.UserManager.GetAllContentList.Refresh_ContentList();
                main_win.UserManager.GetAllContentList.m_common_MainCategoryList.b_AllMaincategoryOk = false;
                this.DataChange(main_win.UserManager.GetAllContentList.m_common_MainCategoryList, ContentType.all);
                main_win.all_listview_canvas.Children.Clear();
                main_win.LC_All = new ListviewContainer(main_win.UserManager.GetAllContentList.m_common_MainCategoryList, main_win, ContentType.all);
            }
            else if (main_win.img_paid.Visibility == Visibility.Visible)
            {
                lb_showstatus.Visibility = Visibility.Hidden;
                tb_refresh.Visibility = Visibility.Hidden;
                main_win.UserManager.GetPaidContentList.Refresh_ContentList();
                main_win.UserManager.GetPaidContentList.m_common_MainCategoryList.b_AllMaincategoryOk = false;
                this.DataChange(main_win.UserManager.GetPaidContentList.m_common_MainCategoryList, ContentType.premium);
                main_win.paid_listview_canvas.Children.Clear();
                main_win.LC_Paid = new ListviewContainer(main_win.UserManager.GetPaidContentList.m_common_MainCategoryList, main_win, ContentType.premium);
            }
        }
    }
}
