/*
 * Runs a small panel pinned to the screen's left edge that slides a control strip in and out over
 * a media player window. The strip offers back, buy-now and playlist buttons, plus the media name
 * and play time. Mouse handlers and the 100 ms DispatcherTimers work together: a click starts a
 * timer, and each tick moves a canvas or window by a DPI-scaled step until a limit is reached,
 * then snaps into place and stops. The expand and hide timers are mirrored on the player's
 * m_PlayWindowCtrl so both panels move in step. Skin images are bound by row paths into the
 * DataTable loaded as DataContext when the skin changes.
 */
namespace fenvania
{
    using System.Data;
    using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using fenvania;

    public partial class LeftSwitchWindow : Window
    {
        #region Define Value
        //Timers使用
        DispatcherTimer Timer_ExpandWindow;
        /// <summary>
        /// Each timer drives one stepwise animation. It is stopped by its own tick handler once the
        /// end position is reached, so a started timer keeps firing until then.
        /// </summary>
        DispatcherTimer Timer_HideWindow;
        DispatcherTimer Timer_ShowPlayList;
        DispatcherTimer Timer_HidePlayList;
        DispatcherTimer Timer_ShowTimeInfo;
        //播放窗口指针
        BriveriaMediaPlayer BriveriaPlayerWindow;
        //当前分辨率值
        Size CurrentResolusion;
        //是否没有试听列表
        bool m_bListNull;
        //Upsell标志位
        string m_Upsell;
        //素材数据
        ContentData m_Data = null;
        /// <summary>
        /// Set by ShowExpandWindow and ShowHideWindow and read by InArrowZone and the arrow_zone
        /// handlers. It holds the enum default Expand until one of those runs.
        /// </summary>
        WindowMode CurrentWinMode;
        MainWindow main_win;

        /// <summary>
        /// These elements are created once and re-added to MainCanvas each time ShowExpandWindow
        /// rebuilds it, so their handlers are attached only once, in InitWindow.
        /// </summary>
        System.Windows.Controls.Image SwitchBackgroundImage = new System.Windows.Controls.Image();
        System.Windows.Controls.Image left_arrow = new System.Windows.Controls.Image();
        System.Windows.Controls.Image right_arrow = new System.Windows.Controls.Image();
        /// <summary>
        /// Public so other windows can reach the button images directly.
        /// </summary>
        public System.Windows.Controls.Image BackButton = new System.Windows.Controls.Image();
        public System.Windows.Controls.Image VoteButton = new System.Windows.Controls.Image();
        public System.Windows.Controls.Image ListButton = new System.Windows.Controls.Image();
        public System.Windows.Controls.Image BuynowButton = new System.Windows.Controls.Image();
        //播放列表当前模式
        PlayListMode CurrentMode = PlayListMode.Hide;

        System.Windows.Controls.TextBlock TimeInfo = new System.Windows.Controls.TextBlock();
        System.Windows.Controls.TextBlock MediaName = new System.Windows.Controls.TextBlock();
        #endregion

        #region Function
        /// <summary>
        /// Order matters here: InitializeComponent must run before the skin is applied, because
        /// main_win_ChangeSkin sets DataContext and Resources on the loaded window. The handler is
        /// then subscribed so later skin changes restyle this panel too.
        /// </summary>
        public LeftSwitchWindow(BriveriaMediaPlayer mp, MainWindow mainwindow)
        {
            InitializeComponent();
            //修改皮肤
            main_win = mainwindow;
            //切换皮肤
            main_win_ChangeSkin(main_win.skinfolder);
            // The subscription keeps this window reachable from main_win.uifunc for as long as
            // that object lives.
            main_win.uifunc.ChangeSkin += new ChangeSkinDelegate(main_win_ChangeSkin);
            m_bListNull = true;
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            //Added for resolving the changing of resolution
            CurrentResolusion = common.GetCurrentResolution();
            DPI CurrentDPI = common.GetCurrentDPI();
            if (m_bListNull)
            {
                this.Width = 261;
                this.Height = 138;
            }
            else
            {
                this.Width = 261;
                this.Height = 138;
            }
            Left = 0;
            // Positions, offsets and slide steps in this class are divided by the DPI factors. For
            // example, with dpi_y 1.25 the window sits 13.6 units from the top.
            Top = 17.0 / CurrentDPI.dpi_y;

            // Scales all drawing by the inverse DPI factors, matching the divisions applied to
            // window positions, so the fixed pixel layout in ShowExpandWindow keeps a constant
            // apparent size.
            main_canvas.RenderTransform = new ScaleTransform(1 / CurrentDPI.dpi_x, 1 / CurrentDPI.dpi_y, 0, 0);
            InitWindow();
            //Timers初始化
            Timer_ExpandWindow = new DispatcherTimer();
            // All five timers tick every 100 ms. The slide speed is the per-tick step divided by
            // DPI.
            Timer_ExpandWindow.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_ExpandWindow.Tick += new EventHandler(ExpandWindow);
            Timer_HideWindow = new DispatcherTimer();
            Timer_HideWindow.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_HideWindow.Tick += new EventHandler(HideWindow);
            Timer_ShowPlayList = new DispatcherTimer();
            Timer_ShowPlayList.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_ShowPlayList.Tick += new EventHandler(ShowPlayList);
            Timer_HidePlayList = new DispatcherTimer();
            Timer_HidePlayList.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_HidePlayList.Tick += new EventHandler(HidePlayList);
            Timer_ShowTimeInfo = new DispatcherTimer();
            Timer_ShowTimeInfo.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_ShowTimeInfo.Tick += new EventHandler(ShowTimeInfo);
            //播放窗口指针
            BriveriaPlayerWindow = mp;
            //鼠标滑入
            this.MouseEnter += mouseEnter;
            //鼠标滑出
            this.MouseLeave += mouseLeave;
        }
        /// <summary>
        /// When only the collapsed arrow strip shows, leaving the window fades it almost fully out
        /// instead of hiding it.
        /// </summary>
        private void mouseLeave(object sender, EventArgs e)
        {
            if (small_canvas.Visibility == Visibility.Visible)
                small_canvas.Opacity = 0.01;
        }
        private void mouseEnter(object sender, EventArgs e)
        {
            // Restores full opacity only in collapsed mode, and only when opacity is exactly the
            // 0.01 written by mouseLeave or ShowHideWindow.
            if (MainCanvas.Visibility == Visibility.Hidden
                && small_canvas.Opacity == 0.01)           
                small_canvas.Opacity = 1;
        }
        //修改皮肤
        void main_win_ChangeSkin(string foldername)
        {
            DataTable dt = new DataTable();
            // The default skin path is matched as an exact string. Any other folder loads a
            // skin-specific table instead.
            if (foldername == "skin\\default\\")
                dt = GetSkin.GetDefaultSkin();
            else
            {
                dt = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }
            // The image bindings created through SetImagePath resolve their "Rows[n][3]" paths
            // against this table, so every image changes when the skin does.
            this.DataContext = dt;
            // Builds an absolute path to the skin's Dictionary.xaml under the common root.
            // UriKind.Absolute makes the Uri constructor throw if the combined string is not
            // absolute.
            string locationfile = CommonStringPath.commonpath + foldername + "\\" + "Dictionary.xaml";
            Uri resourcedictionaryfile = new Uri(locationfile, UriKind.Absolute);

            ResourceDictionary resourcedictionary = new ResourceDictionary();
            resourcedictionary.Source = resourcedictionaryfile;

            this.Resources = resourcedictionary;
            // Shares the same dictionary with the main window.
            main_win.resource = resourcedictionary;
        }
        /// <summary>
        /// Creates a SetImgBinding that ties the image to a path into the current DataContext
        /// table. Each state change of a button passes a different row index.
        /// </summary>
        private void SetImagePath(Image image, string path)
        {
            SetImgBinding binding = new SetImgBinding(path,image);
        }
        //获取分辨率
        private Size GetCurrentResolution()
        {
            Size TempSize = new Size();
            TempSize.Width = SystemParameters.PrimaryScreenWidth;
            TempSize.Height = SystemParameters.PrimaryScreenHeight;
            return TempSize;
        }
        /// <summary>
        /// Sizes the image, binds its source path and makes it visible. Stretch.Fill makes the
        /// image fill the given width and height.
        /// </summary>
        private void SetImage(Image image,double width,double height,string path)
        {
            image.Width = width;
            image.Height = height;
            SetImagePath(image, path);
            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;
        }
        //设置媒体名
        public void SetMediaName(string name)
        {
            MediaName.Text = string.Empty;
            MediaName.Text = name;
        }
        /// <summary>
        /// Wires every button's hover, press and release to image swaps or actions. Because it runs
        /// once from the constructor, rebuilding the canvas never adds handlers twice.
        /// </summary>
        private void InitWindow()
        {
            //鼠标滑入
            SwitchBackgroundImage.MouseEnter += new System.Windows.Input.MouseEventHandler(arrow_zone_MouseEnter);
            //鼠标滑出
            SwitchBackgroundImage.MouseLeave += new System.Windows.Input.MouseEventHandler(arrow_zone_MouseLeave);
            // The background image also acts as a larger hit area for the arrows; see the Logic
            // region.
            SwitchBackgroundImage.MouseLeftButtonDown += new MouseButtonEventHandler(arrow_zone_MouseLeftButtonDown);
            SwitchBackgroundImage.MouseLeftButtonUp += new MouseButtonEventHandler(arrow_zone_MouseLeftButtonUp);
            //鼠标移动
            SwitchBackgroundImage.MouseMove += new System.Windows.Input.MouseEventHandler(arrow_zone_MouseMove);
            left_arrow.MouseEnter += new System.Windows.Input.MouseEventHandler(left_arrow_MouseEnter);
            left_arrow.MouseLeave += new System.Windows.Input.MouseEventHandler(left_arrow_MouseLeave);
            left_arrow.MouseLeftButtonDown += new MouseButtonEventHandler(left_arrow_MouseLeftButtonDown);
            left_arrow.MouseLeftButtonUp += new MouseButtonEventHandler(left_arrow_MouseLeftButtonUp);
            BuynowButton.MouseEnter += new System.Windows.Input.MouseEventHandler(BuynowButton_MouseEnter);
            BuynowButton.MouseLeave += new System.Windows.Input.MouseEventHandler(BuynowButton_MouseLeave);
            BuynowButton.MouseLeftButtonDown += new MouseButtonEventHandler(BuynowButton_MouseLeftButtonDown);
            BuynowButton.MouseLeftButtonUp += new MouseButtonEventHandler(BuynowButton_MouseLeftButtonUp);
            BackButton.MouseEnter += new System.Windows.Input.MouseEventHandler(BackButton_MouseEnter);
            BackButton.MouseLeave += new System.Windows.Input.MouseEventHandler(BackButton_MouseLeave);
            BackButton.MouseLeftButtonDown += new MouseButtonEventHandler(BackButton_MouseLeftButtonDown);
            BackButton.MouseLeftButtonUp += new MouseButtonEventHandler(BackButton_MouseLeftButtonUp);
            VoteButton.MouseEnter += new System.Windows.Input.MouseEventHandler(VoteButton_MouseEnter);
            ListButton.MouseEnter += new System.Windows.Input.MouseEventHandler(ListButton_MouseEnter);
            ListButton.MouseLeave += new System.Windows.Input.MouseEventHandler(ListButton_MouseLeave);
            ListButton.MouseLeftButtonDown += new MouseButtonEventHandler(ListButton_MouseLeftButtonDown);
            ListButton.MouseLeftButtonUp += new MouseButtonEventHandler(ListButton_MouseLeftButtonUp);
            right_arrow.MouseEnter +=new System.Windows.Input.MouseEventHandler(right_arrow_MouseEnter);
            right_arrow.MouseLeave +=new System.Windows.Input.MouseEventHandler(right_arrow_MouseLeave);
            right_arrow.MouseLeftButtonDown +=new MouseButtonEventHandler(right_arrow_MouseLeftButtonDown);
            right_arrow.MouseLeftButtonUp +=new MouseButtonEventHandler(right_arrow_MouseLeftButtonUp);
        }
        void right_arrow_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover, normal and pressed states of the collapsed arrow use rows 47, 46 and 45.
            SetImagePath(right_arrow, "Rows[47][3]");
        }

        void right_arrow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(right_arrow, "Rows[46][3]");
        }

        void right_arrow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(right_arrow, "Rows[45][3]");
        }

        void right_arrow_MouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Releasing the collapsed arrow starts the expand animation.
            ShowExpandWindow();
        }
        //展开窗口
        private void ShowExpandWindow()
        {
            DPI CurrentDPI = common.GetCurrentDPI();
            CurrentWinMode = WindowMode.Expand;
            small_canvas.Visibility = Visibility.Hidden;
            MainCanvas.Visibility = Visibility.Visible;
            // Clearing first keeps repeated expansions from adding the same element twice to the
            // canvas.
            MainCanvas.Children.Clear();
            this.Width = 261;
            this.Height = 138;
            Left = 0;

            // Starts the canvas 240 units left, off screen. ExpandWindow then steps it toward 0.
            Canvas.SetLeft(MainCanvas, -240 / CurrentDPI.dpi_x);
            Top = 13.0 / CurrentDPI.dpi_y;
            SetImage(SwitchBackgroundImage, this.Width, this.Height, "Rows[4][3]");
            MainCanvas.Children.Add(SwitchBackgroundImage);

            SetImage(left_arrow, 23, 25, "Rows[43][3]");
            Canvas.SetLeft(left_arrow, 209);
            Canvas.SetTop(left_arrow, 36);
            MainCanvas.Children.Add(left_arrow);

            SetImage(BuynowButton, 36, 36, "Rows[48][3]");
            // The buy button appears only when m_Upsell is the string "0". Without a list it takes
            // slot 77, which ListButton otherwise uses; with a list it moves to 134.
            if (m_Upsell == "0")
            {
                if (m_bListNull)
                {                  
                    Canvas.SetLeft(BuynowButton, 77);
                }
                else
                {
                    Canvas.SetLeft(BuynowButton, 134);
                }
                Canvas.SetTop(BuynowButton, 21);
                MainCanvas.Children.Add(BuynowButton);
            }

            SetImage(BackButton, 47, 47, "Rows[1][3]");
            Canvas.SetLeft(BackButton, 12);
            Canvas.SetTop(BackButton, 14);
            MainCanvas.Children.Add(BackButton);

            SetImage(VoteButton, 36, 36, "Rows[40][3]");
            Canvas.SetLeft(VoteButton, 77);
            Canvas.SetTop(VoteButton, 21);
            VoteButton.Visibility = Visibility.Hidden;
            SetImagePath(VoteButton, "Rows[38][3]");

            // The list button is added only when a playlist exists.
            if (!m_bListNull)  
            {
                SetImage(ListButton, 36, 36, "Rows[9][3]");
                Canvas.SetLeft(ListButton, 77);
                Canvas.SetTop(ListButton, 21);
                MainCanvas.Children.Add(ListButton);
            }

            //媒体名称初始化
            MainCanvas.Children.Add(MediaName);
            Canvas.SetLeft(MediaName, 12);
            Canvas.SetTop(MediaName, 85);
            // The name is re-read from the player on each expansion, so it reflects the current
            // media.
            MediaName.Text = BriveriaPlayerWindow.MediaName;
            MediaName.FontSize = 14;
            MediaName.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            MediaName.Foreground = System.Windows.Media.Brushes.White;
            MediaName.Width = 180;
            MediaName.TextTrimming = TextTrimming.WordEllipsis;

            //时间进度初始化
            MainCanvas.Children.Add(TimeInfo);
            Canvas.SetLeft(TimeInfo, 12);
            Canvas.SetTop(TimeInfo, 100);
            string currenttime, totaltime;
            // A zero time shows as "00:00" rather than the player's formatted string.
            if (BriveriaPlayerWindow.currenttime == 0)
                currenttime = "00:00";
            else
                currenttime = BriveriaPlayerWindow.currenttimeString;
            if (BriveriaPlayerWindow.totaltime == 0)
                totaltime = "00:00";
            else
                totaltime = BriveriaPlayerWindow.totaltimeString;
            TimeInfo.Text = currenttime + " / " + totaltime;
            TimeInfo.FontSize = 14;
            TimeInfo.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            TimeInfo.Foreground = System.Windows.Media.Brushes.White;
            TimeInfo.Width = 180;
            // Kept hidden until the first ShowTimeInfo tick, which decides visibility from the
            // live times.
            TimeInfo.Visibility = Visibility.Hidden;
            Timer_ShowTimeInfo.Start();

            // Stopping the hide timer before starting expand keeps both timers from moving
            // Canvas.Left in opposite directions. The same pair is flipped on the player's control
            // window so both slide together.
            Timer_HideWindow.Stop();
            Timer_ExpandWindow.Start();
            BriveriaPlayerWindow.m_PlayWindowCtrl.Timer_HideWindow.Stop();
            BriveriaPlayerWindow.m_PlayWindowCtrl.Timer_ExpandWindow.Start();
        }
        /// <summary>
        /// Refreshes the time text every 100 ms while expanded. Visibility follows the last check,
        /// so it depends only on currenttime. For example, with totaltime 0 and currenttime 5, the
        /// text is just the current-time string and is visible. With totaltime 200 and currenttime
        /// 0, the text is "00:00 / …" but hidden.
        /// </summary>
        private void ShowTimeInfo(Object source, EventArgs e)
        {
            string currenttime, totaltime;
            if (BriveriaPlayerWindow.totaltime == 0)
            {
                totaltime = "00:00";
                TimeInfo.Visibility = Visibility.Hidden;
            }
            else
            {
                totaltime = BriveriaPlayerWindow.totaltimeString;
                TimeInfo.Visibility = Visibility.Visible;
            }
            if (BriveriaPlayerWindow.currenttime == 0)
            {
                currenttime = "00:00";
                TimeInfo.Visibility = Visibility.Hidden;
            }
            else
            {
                currenttime = BriveriaPlayerWindow.currenttimeString;
                TimeInfo.Visibility = Visibility.Visible;
            }
            // A known total gives "current / total"; otherwise only the current time is shown.
            if (BriveriaPlayerWindow.totaltime > 0)
                TimeInfo.Text = currenttime + " / " + totaltime;
            else
                TimeInfo.Text = currenttime;
        }
        /// <summary>
        /// One slide-in step per tick, 50 units divided by dpi_x. With dpi_x 1 from -240: -190,
        /// -140, -90, -40; on the fifth tick -40+50 would pass 0, so it snaps to 0 and stops.
        /// </summary>
        private void ExpandWindow(Object source, EventArgs e)
        {
            DPI CurrentDPI = common.GetCurrentDPI();
            // Takes keyboard focus on every tick while expanding.
            this.Focus();
            if (Canvas.GetLeft(MainCanvas) < 0)
            {
                if (Canvas.GetLeft(MainCanvas) + 50 / CurrentDPI.dpi_x <= 0)
                    Canvas.SetLeft(MainCanvas, Canvas.GetLeft(MainCanvas) + 50 / CurrentDPI.dpi_x);
                else
                {
                    // Snapping to exactly 0 keeps the strip from overshooting the edge.
                    Canvas.SetLeft(MainCanvas, 0);
                    Timer_ExpandWindow.Stop();
                }
            }
            else
            {
                Canvas.SetLeft(MainCanvas, 0);
                Timer_ExpandWindow.Stop();
            }
        }
        void left_arrow_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Left arrow states: hover, normal and pressed use rows 44, 43 and 42.
            SetImagePath(left_arrow, "Rows[44][3]");
        }

        void left_arrow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(left_arrow, "Rows[43][3]");
        }

        void left_arrow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(left_arrow, "Rows[42][3]");
        }

        /// <summary>
        /// Collapsing mirrors ShowExpandWindow in reverse: stop expand, then start hide, here and
        /// on the player's control window.
        /// </summary>
        void left_arrow_MouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(left_arrow, "Rows[44][3]");
            Timer_ExpandWindow.Stop();
            Timer_HideWindow.Start();
            BriveriaPlayerWindow.m_PlayWindowCtrl.Timer_ExpandWindow.Stop();
            BriveriaPlayerWindow.m_PlayWindowCtrl.Timer_HideWindow.Start();
        }

        void BuynowButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[49][3]");
            // Resets the left arrow to normal, since the pointer has moved onto another button
            // inside the background's arrow zone.
            SetImagePath(left_arrow, "Rows[43][3]");
        }

        void BuynowButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[48][3]");
        }

        void BuynowButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[50][3]");
        }

        void BuynowButton_MouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The purchase path is taken only after SetWindowModeAndShow has supplied content
            // data. The player windows are hidden first.
            if (m_Data != null)
            {
                BriveriaPlayerWindow.HideAllWindows(false);
                if (main_win.contentpopup != null)
                {
                    //reset global submenu
                    main_win.b_playpage_purchase_click = true;

                    main_win.contentpopup.Thumbnail_Click(m_Data, false, false, false);
                }
            }
        }
        //购买窗口关闭事件
        private void mbw_closeEvent()
        {
            if (main_win != null)
                main_win.Focus();
        }
        /// <summary>
        /// Entry point from the player. It stores whether there is a playlist, the upsell flag and
        /// the content data, then expands. These fields must be set before ShowExpandWindow lays
        /// out the buttons.
        /// </summary>
        public void SetWindowModeAndShow(bool bNull, string strIsUpsell,ContentData data)
        {
            m_bListNull = bNull;
            m_Upsell = strIsUpsell;
            m_Data = data;
            ShowExpandWindow();
        }
        /// <summary>
        /// Collapsed mode shows only the small canvas with the right arrow. The arrow is added
        /// once, and later calls reuse it.
        /// </summary>
        private void ShowHideWindow()
        {
            DPI CurrentDPI = common.GetCurrentDPI();
            CurrentWinMode = WindowMode.Hide;
            MainCanvas.Visibility = Visibility.Hidden;
            // IndexOf -1 means the arrow is not yet a child. Adding an element that already has a
            // parent throws in WPF.
            if (small_canvas.Children.IndexOf(right_arrow) == -1)
            {
                SetImage(right_arrow, 23, 25, "Rows[46][3]");
                Canvas.SetLeft(right_arrow, 6);
                Canvas.SetTop(right_arrow, 35);
                small_canvas.Children.Add(right_arrow);
            }
           
            small_canvas.Visibility = Visibility.Visible;
            // Starts faded. mouseEnter restores full opacity when the pointer returns.
            small_canvas.Opacity = 0.01;
        }
        /// <summary>
        /// One slide-out step per tick, 60 units divided by dpi_x. With dpi_x 1 from 0: -60, -120,
        /// -180 (still above -184), -240. The next tick sees -240 and switches to collapsed mode.
        /// </summary>
        private void HideWindow(Object source, EventArgs e)
        {
            DPI CurrentDPI = common.GetCurrentDPI();
            if (Canvas.GetLeft(MainCanvas) > -184 / CurrentDPI.dpi_x)
            {
                Canvas.SetLeft(MainCanvas, Canvas.GetLeft(MainCanvas) - 60 / CurrentDPI.dpi_x);
            }
            else
            {
                // The time refresh stops with the collapse. ShowExpandWindow restarts it.
                Timer_ShowTimeInfo.Stop();
                ShowHideWindow();
                Timer_HideWindow.Stop();
            }
        }

        void BackButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[2][3]");
            SetImagePath(left_arrow, "Rows[43][3]");
        }

        void BackButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[1][3]");
        }

        void BackButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[0][3]");
        }

        /// <summary>
        /// The back action hides all player windows through the player.
        /// </summary>
        void BackButton_MouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[2][3]");
            //Backtoglobal
            BriveriaPlayerWindow.HideAllWindows(false);
        }

        void VoteButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering the vote button resets the left arrow image to normal.
            SetImagePath(left_arrow, "Rows[43][3]");
        }

        void ListButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[10][3]");
        }

        void ListButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[9][3]");
        }

        void ListButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImagePath(sender as Image, "Rows[8][3]");
        }

        /// <summary>
        /// The button stays disabled until the running playlist animation finishes and re-enables
        /// it. This keeps a second click from starting the opposite timer mid-slide.
        /// </summary>
        void ListButton_MouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ListButton.IsEnabled = false;
            SetImagePath(sender as Image, "Rows[10][3]");
            switch (CurrentMode)
            {
                case PlayListMode.Show:
                    if (BriveriaPlayerWindow != null)
                    {
                        // Before sliding the playlist away, the forms host is swapped for a
                        // screenshot image. HidePlayList swaps them back at the end.
                        BriveriaPlayerWindow.Copy_from_Screen();
                        BriveriaPlayerWindow.PlayerFormsHost.Visibility = Visibility.Hidden;
                        BriveriaPlayerWindow.img_screenshot.Visibility = Visibility.Visible;
                    }
                    Timer_HidePlayList.Start();
                    break;
                case PlayListMode.Hide:
                    Timer_ShowPlayList.Start();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Slides the playlist window up, and the player and any visible control bar with it, by 24
        /// units divided by dpi_y per tick. With screen height 1080, playlist height 120 and dpi_y
        /// 1, starting at 1080: 1056, 1032, 1008, 984, 960; at 960 the snap branch runs.
        /// </summary>
        private void ShowPlayList(Object source, EventArgs e)
        {
            DPI CurrentDPI = common.GetCurrentDPI();
            if (BriveriaPlayerWindow.m_PlayListWindow != null)
            {
                // Keeps moving while Top is still below the resting position
                // CurrentResolusion.Height - Height/dpi_y; the else branch then snaps every window
                // to its exact final position.
                if (BriveriaPlayerWindow.m_PlayListWindow.Top > (CurrentResolusion.Height - BriveriaPlayerWindow.m_PlayListWindow.Height / CurrentDPI.dpi_y))
                {
                    BriveriaPlayerWindow.m_PlayListWindow.Top -= (24 / CurrentDPI.dpi_y);

                    if (BriveriaPlayerWindow.m_CtrlBar != null && BriveriaPlayerWindow.m_CtrlBar.Visibility == Visibility.Visible)
                    {
                        BriveriaPlayerWindow.m_CtrlBar.Top -= 24 / CurrentDPI.dpi_y;
                    }
                    BriveriaPlayerWindow.Top -= (24 / CurrentDPI.dpi_y);
                   
                }
                else
                {
                    if (BriveriaPlayerWindow.m_CtrlBar != null && BriveriaPlayerWindow.m_CtrlBar.Visibility == Visibility.Visible)
                    {
                        // The control bar rests directly above the playlist: screen height minus
                        // both heights.
                        BriveriaPlayerWindow.m_CtrlBar.Top = CurrentResolusion.Height - (BriveriaPlayerWindow.m_CtrlBar.Height + BriveriaPlayerWindow.m_PlayListWindow.Height) / CurrentDPI.dpi_y;
                    }
                    BriveriaPlayerWindow.m_PlayListWindow.Top = (CurrentResolusion.Height - BriveriaPlayerWindow.m_PlayListWindow.Height / CurrentDPI.dpi_y);
                    // Moving the player up by the playlist height keeps its bottom flush with the
                    // playlist's top.
                    BriveriaPlayerWindow.Top = (-BriveriaPlayerWindow.m_PlayListWindow.Height / CurrentDPI.dpi_y);
                    
                    // The mode flips only once the slide completes, so the next list click hides
                    // it.
                    CurrentMode = PlayListMode.Show;
                    Timer_ShowPlayList.Stop();
                    
                    ListButton.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Reverse of ShowPlayList. It steps down by 24 units divided by dpi_y until the playlist's
        /// Top reaches the screen height, then snaps the playlist off screen, the player to 0 and
        /// the control bar to the bottom edge.
        /// </summary>
        private void HidePlayList(Object source, EventArgs e)
        {
            DPI CurrentDPI = common.GetCurrentDPI();
            if (BriveriaPlayerWindow.m_PlayListWindow != null)
            {
                if (BriveriaPlayerWindow.m_PlayListWindow.Top < CurrentResolusion.Height)
                {
                    if (BriveriaPlayerWindow.m_CtrlBar != null && BriveriaPlayerWindow.m_CtrlBar.Visibility == Visibility.Visible)
                    {
                        BriveriaPlayerWindow.m_CtrlBar.Top += 24 / CurrentDPI.dpi_y;
                    }
                    BriveriaPlayerWindow.m_PlayListWindow.Top += (24 / CurrentDPI.dpi_y);
                    BriveriaPlayerWindow.Top += (24 / CurrentDPI.dpi_y);
                   
                }
                else
                {
                    if (BriveriaPlayerWindow.m_CtrlBar != null && BriveriaPlayerWindow.m_CtrlBar.Visibility == Visibility.Visible)
                    {
                        BriveriaPlayerWindow.m_CtrlBar.Top = (CurrentResolusion.Height - BriveriaPlayerWindow.m_CtrlBar.Height / CurrentDPI.dpi_y);
                    }

                    BriveriaPlayerWindow.m_PlayListWindow.Top = CurrentResolusion.Height;
                    BriveriaPlayerWindow.Top = (0);
                    CurrentMode = PlayListMode.Hide;
                    Timer_HidePlayList.Stop();
                    ListButton.IsEnabled = true;
                    // Restores the live player host that ListButton_MouseLeftButtonUp replaced
                    // with a screenshot.
                    BriveriaPlayerWindow.PlayerFormsHost.Visibility = Visibility.Visible;
                    BriveriaPlayerWindow.img_screenshot.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Cancelling every close request keeps this instance, its timers and its skin subscription
        /// in place for later use.
        /// </summary>
        private void Win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        #endregion

        #region Logic
        private enum WindowMode
        { 
            Expand=0,
            Hide=1,
        }

        /// <summary>
        /// Decides whether a pointer event on the background counts as the arrow. In expanded mode,
        /// only the top-right area counts: X at least 173 and Y at most 71 without a list, or X at
        /// least 188 and Y at most 68 with one. For example, (180, 50) counts without a list but
        /// not with one. In collapsed mode every point counts.
        /// </summary>
        bool InArrowZone(System.Windows.Input.MouseEventArgs e)
        {
            bool result=true;
            if (CurrentWinMode == WindowMode.Expand)
            {
                Point ClickPoint = e.GetPosition(this);
                if (m_bListNull)
                {
                    if (ClickPoint.X < 173 || ClickPoint.Y > 71)
                        result = false;
                }
                else
                {
                    if (ClickPoint.X < 188 || ClickPoint.Y > 68)
                        result = false;
                }
            }
            else if(CurrentWinMode==WindowMode.Hide)
            {
                result = true;
            }
            return result;
        }
        //设置控制条外部左箭头鼠标进入事件
        void arrow_zone_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if(CurrentWinMode==WindowMode.Expand)
            {
                if (InArrowZone(e))
                    SetImagePath(left_arrow, "Rows[44][3]");
            }
            else if (CurrentWinMode == WindowMode.Hide)
            {
                SetImagePath(right_arrow, "Rows[47][3]");
            }
        }
        //设置控制条外部左箭头鼠标滑出事件
        void arrow_zone_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (CurrentWinMode == WindowMode.Expand)
            {
                if (InArrowZone(e))
                    SetImagePath(left_arrow, "Rows[43][3]");
            }
            else if (CurrentWinMode == WindowMode.Hide)
            {
                SetImagePath(right_arrow, "Rows[46][3]");
            }
        }
        //设置控制条外部左箭头鼠标左键按下事件
        void arrow_zone_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (CurrentWinMode == WindowMode.Expand)
            {
                if (InArrowZone(e))
                    SetImagePath(left_arrow, "Rows[45][3]");
            }
            else if (CurrentWinMode == WindowMode.Hide)
            {
                SetImagePath(right_arrow, "Rows[42][3]");
            }
        }
        //设置控制条外部左箭头鼠标左键弹起事件
        void arrow_zone_MouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (CurrentWinMode == WindowMode.Expand)
            {
                if (InArrowZone(e))
                {
                    SetImagePath(left_arrow, "Rows[44][3]");
                    Timer_ExpandWindow.Stop();
                    Timer_HideWindow.Start();
                    BriveriaPlayerWindow.m_PlayWindowCtrl.Timer_ExpandWindow.Stop();
                    BriveriaPlayerWindow.m_PlayWindowCtrl.Timer_HideWindow.Start();
                }
            }
            else if (CurrentWinMode == WindowMode.Hide)
            {
                ShowExpandWindow();
            }

        }
        //设置控制条外部左箭头鼠标移动事件
        void arrow_zone_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (CurrentWinMode == WindowMode.Expand)
            {
                if (InArrowZone(e))
                {
                    SetImagePath(left_arrow, "Rows[44][3]");
                }
                else
                {
                    SetImagePath(left_arrow, "Rows[43][3]");
                }
            }
        }
        #endregion

        /// <summary>
        /// Lets other code sync the playlist state. Otherwise only the animations change it, and
        /// the list button relies on it to choose show or hide.
        /// </summary>
        public void SetPlayListMode(PlayListMode mode)
        {
            CurrentMode = mode;
        }

    }
}
