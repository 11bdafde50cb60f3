/*
 * A WPF user control that lists PlayItem entries as stacked rows on MainCanvas, with a hand-drawn
 * scroll bar once there are more than 11 rows, and plays the entry at CurrentIndex through a
 * Windows Media Player ActiveX control inside a zero-sized WindowsFormsHost. Choosing a row,
 * reaching the end of a track, or confirming the missing-file message all lead to ChangeMedia.
 * ChangeMedia disposes the player, creates a new one and starts Timer_InitPlayer, whose tick
 * (InitPlayer) sets the URL, volume and mute and hooks the player events. Rows exist only after
 * UpdataList has built a bgPlayItem for each PlayItem, so selection and scrolling depend on that
 * call. CurrentIndex and TopIndex are shared by all these paths, and the code writes directly to
 * controls and flags of the BgPlayWindow and MainWindow it was given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Management;
using System.Windows.Forms.Integration;
using AxWMPLib;
using WMPLib;
using System.Data;


namespace fenvania
{
    /// <summary>
    /// ItemDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class ItemDisplay : UserControl
    {
        /// <summary>
        /// Vertical pitch of one row in pixels; UpdataList uses it to place rows, and the scroll
        /// methods use it to shift every row by exactly one row.
        /// </summary>
        private const int itemHeight = 27;

        /// <summary>
        /// Hosting play window; this control sets its play and sound buttons, progress images, play
        /// mode and the bInitEnd flag directly.
        /// </summary>
        private BgPlayWindow MainWin;
        /// <summary>
        /// Compared with PlayItem.index in GetCurrentMedia, but compared with PlayList.Count and
        /// used as a position into PlayList_ContentData elsewhere, so both uses agree only while
        /// each item's index equals its position in the list.
        /// </summary>
        public int CurrentIndex;
        /// <summary>
        /// Replaced by a fresh instance on every ChangeMedia, so a reference kept from before a
        /// media change points at a disposed control.
        /// </summary>
        public AxWindowsMediaPlayer m_MediaPlayer;
        /// <summary>
        /// Has a zero interval, so it ticks on the next dispatcher pass after Start; InitPlayer
        /// stops it, which makes each Start run the setup once.
        /// </summary>
        private DispatcherTimer Timer_InitPlayer;
        public DispatcherTimer Timer_SetProcess;
        /// <summary>
        /// Stays null until PlayNext finds a missing file; each such call creates a new timer in
        /// this field.
        /// </summary>
        public DispatcherTimer Timer_PlayNext;
        /// <summary>
        /// The list reference passed to the constructor; each PlayItem supplies index,
        /// data.PremiumURI and, after UpdataList, its bgItem row.
        /// </summary>
        private ArrayList PlayList = new ArrayList();
        /// <summary>
        /// Stays empty when the five-argument constructor is used.
        /// </summary>
        private ArrayList PlayList_ContentData = new ArrayList();

        /// <summary>
        /// Position in ItemList of the first visible row; the scroll methods keep it between 0 and
        /// ItemList.Count - 11.
        /// </summary>
        private int TopIndex;
        private System.Windows.Forms.Integration.WindowsFormsHost PlayerHost = new WindowsFormsHost();

        /// <summary>
        /// bgPlayItem rows added in PlayList order, so ItemList[i] is the row for the i-th PlayList
        /// entry.
        /// </summary>
        private ArrayList ItemList = new ArrayList();
        /// <summary>
        /// The scroll-bar images are created once and reused; ClearList takes them off the canvas
        /// and unhooks them, and CreateScrollBar adds them again.
        /// </summary>
        private Image Scroll_UpArrow = new Image();
        private Image Scroll_DownArrow = new Image();
        private Image Scroll_bgTop = new Image();
        private Image Scroll_bgBottom = new Image();
        private Image Scroll_Back = new Image();
        private Image Scroll_Top = new Image();
        private Image Scroll_Bottom = new Image();
        private Image Scroll_Bar = new Image();

        private MainWindow VibeWin;
        private MyMessageBox msgbox;  

        /// <summary>
        /// Loads the skin table as this control's DataContext. It then replaces the control's whole
        /// Resources with the Dictionary.xaml found under CommonStringPath.commonpath plus the
        /// folder. For any folder other than the default one, DataContext is cleared before the new
        /// table is assigned.
        /// </summary>
        private void main_win_ChangeSkin(string foldername)
        {
            DataTable SkinData = new DataTable();
            if (foldername == @"skin\default\") //恢复原版
                SkinData = GetSkin.GetDefaultSkin();
            else //其他皮肤
            {
                SkinData = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }

            this.DataContext = SkinData;

            //换主题包
            string skinpath = CommonStringPath.commonpath + foldername + @"\Dictionary.xaml";
            // With UriKind.Absolute the Uri constructor throws a UriFormatException if the
            // combined path is not absolute.
            Uri dicUri = new Uri(skinpath, UriKind.Absolute);
            ResourceDictionary dic = new ResourceDictionary();
            dic.Source = dicUri;
            this.Resources = dic;
        }

        /// <summary>
        /// Applies the default skin, records the windows and list, creates the first player and the
        /// canvas children, and sets up the timers. Timer_InitPlayer is not started here; UC_Loaded
        /// starts it, so the first player setup runs only after the control has loaded.
        /// </summary>
        public ItemDisplay(BgPlayWindow win, double width, double height, ArrayList list,MainWindow vibewin)
        {
            InitializeComponent();

            //世界默认皮肤
            main_win_ChangeSkin(@"skin\default\");

            this.Width = width;
            this.Height = height;
            this.PlayList = list;
            MainWin = win;
            VibeWin = vibewin;

            m_MediaPlayer = new AxWindowsMediaPlayer();
            InitControl();

            this.Loaded += new RoutedEventHandler(UC_Loaded);

            Timer_InitPlayer = new DispatcherTimer();                       //初始化播放器计时器
            // Zero interval: the tick is queued as soon as the timer starts.
            Timer_InitPlayer.Interval = new TimeSpan(0, 0, 0, 0, 0);
            Timer_InitPlayer.Tick += new EventHandler(InitPlayer);

            Timer_SetProcess = new DispatcherTimer();                       //进度条计时器
            Timer_SetProcess.Interval = new TimeSpan(0, 0, 0, 0, 100);        //100毫秒触发一次
            // The progress timer drives MainWin.SetProcessBar; MediaPlayer_PlayStateChange starts
            // it when playback begins and stops it when the media ends.
            Timer_SetProcess.Tick += new EventHandler(MainWin.SetProcessBar);
        }

        /// <summary>
        /// For lists built from ContentData: contentlist runs parallel to list, so a chosen item
        /// can be added to the history.
        /// </summary>
        public ItemDisplay(BgPlayWindow win, double width, double height, ArrayList list, ArrayList contentlist, MainWindow vibewin)
            : this(win, width, height, list, vibewin)
        {
            this.PlayList_ContentData = contentlist;
        }

        /// <summary>
        /// The background image is added before the host, and later Canvas children are drawn on
        /// top, so the host sits above the background. The host is sized 0×0, so the player itself
        /// takes up no visible area.
        /// </summary>
        private void InitControl()
        {
            //wmp区域背景
            Image img_wmpback = new Image();
            SetImage(img_wmpback, this.Width, this.Height, "Rows[8][20]");    //初始播放模式下
            MainCanvas.Children.Add(img_wmpback);

            PlayerHost.Child = m_MediaPlayer;
            MainCanvas.Children.Add(PlayerHost);
            PlayerHost.Width = 0;
            PlayerHost.Height = 0;
        }

        /// <summary>
        /// Linear search for the first PlayItem whose index equals CurrentIndex; it returns null
        /// for an empty list or when no index matches, and InitPlayer and PlayNext use the result
        /// without checking for null.
        /// </summary>
        public PlayItem GetCurrentMedia()
        {
            foreach (PlayItem item in PlayList)
            {
                if (item.index == CurrentIndex)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Only records the index; the selection, rows and player change when a caller then runs
        /// ChangeMedia or UpdataList.
        /// </summary>
        public void SetCurrentIndex(int index)
        {
            CurrentIndex = index;
        }

        /// <summary>
        /// Tick handler of Timer_InitPlayer. It runs after each ChangeMedia (and once after load),
        /// so it re-attaches the newest player instance to the host before configuring it. Items
        /// marked "FileNotExist" get no URL but still get the play button, volume and mute set. The
        /// event handlers are hooked on the new instance each time.
        /// </summary>
        void InitPlayer(object source, EventArgs e)
        {
            PlayerHost.Child = m_MediaPlayer;
            m_MediaPlayer.uiMode = "None";
            PlayItem item = GetCurrentMedia();
            if (item.data.PremiumURI != "FileNotExist")
            {
                m_MediaPlayer.URL = item.data.PremiumURI;
   
            }

            //根据URI判断media播放状态，设置播放暂停按钮
            MainWin.SetPlayButton(item.data.PremiumURI);
            ((WMPLib.IWMPSettings)m_MediaPlayer.settings).volume = (int)VibeWin.player_sound;
            MainWin.SetSound((int)VibeWin.player_sound);
            if (VibeWin.b_mute)
            {
                ((WMPLib.IWMPSettings)m_MediaPlayer.settings).mute = true;
                SetImage(MainWin.SoundButton, 24, 24, "Rows[16][20]");
            }
            else
            {
                ((WMPLib.IWMPSettings)m_MediaPlayer.settings).mute = false;
                SetImage(MainWin.SoundButton, 24, 24, "Rows[13][20]");
            }
            
            // All three progress-bar images are hidden while a new item loads.
            MainWin.Img_ProcessBar.Visibility = Visibility.Hidden;
            MainWin.Img_ProcessBarFront.Visibility = Visibility.Hidden;
            MainWin.Img_ProcessBarSlide.Visibility = Visibility.Hidden;
            
            m_MediaPlayer.StatusChange += new EventHandler(MediaPlayer_StatusChange);
            m_MediaPlayer.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(MediaPlayer_PlayStateChange);

            // Stopping here keeps the zero-interval timer from configuring the same player again
            // on the next pass.
            Timer_InitPlayer.Stop();
            MainWin.bInitEnd = true;
        }

        /// <summary>
        /// The buffering mark that BgPlayWindow.SetMedia shows goes once the media is open.
        /// </summary>
        private void MediaPlayer_StatusChange(object sender, EventArgs e)
        {
            // Other open states are ignored, so the buffering mark stays until the media reaches
            // wmposMediaOpen.
            if (m_MediaPlayer.openState == WMPOpenState.wmposMediaOpen)
            {
                MainWin.DisplayBuffering(false);
            }
        }

        /// <summary>
        /// Playing starts the progress timer and shows the pause look on the play button (not for
        /// radio); at the end of an item the next one plays, once this event has returned, since
        /// PlayNext disposes the player that raised it.
        /// </summary>
        private void MediaPlayer_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            if (m_MediaPlayer.playState == WMPPlayState.wmppsPlaying)
            {
                MainWin.CurrentPlayMode = BgPlayWindow.PlayMode.Play;
                if (MainWin.bRadio == false)
                {
                    MainWin.SetPlayButtonPic("Rows[25][20]");
                }
                Timer_SetProcess.Start();
            }
            else if (m_MediaPlayer.playState == WMPPlayState.wmppsMediaEnded)
            {
                Timer_SetProcess.Stop();
                this.Dispatcher.BeginInvoke(new Action(PlayNext));
            }
        }

        /// <summary>
        /// Handler for every row's ItemSelectChange. It takes no argument and relies on
        /// CurrentIndex already naming the chosen item. It first stops every pending advance or
        /// progress timer here and in the extended player window, so an old item cannot jump ahead.
        /// It then unselects all rows, selects the matching one and runs ChangeMedia for it.
        /// </summary>
        private void bgItem_ItemSelectChange()
        {
            MainWin.SetPlayButtonPic("Rows[5][20]");    //设置播放状态按钮 为 播放

            // Timer_PlayNext is null until PlayNext has met a missing file, hence the check.
            if (Timer_PlayNext != null)      //每往下点击一次，停止播放下一曲计时器
                Timer_PlayNext.Stop();
            if (VibeWin != null)
            {
                if (VibeWin.BriveriaPlayerWindow != null)
                {
                    if(VibeWin.BriveriaPlayerWindow.Timer_PlayNext_ExtendBgPlayer != null)
                        VibeWin.BriveriaPlayerWindow.Timer_PlayNext_ExtendBgPlayer.Stop();
                }
            }
            Timer_SetProcess.Stop();                    //进度条定时器-停止
            if(VibeWin != null && VibeWin.BriveriaPlayerWindow != null)
                VibeWin.BriveriaPlayerWindow.Timer_GetCurrentPos.Stop();   //停止歌词的控制器

            foreach (PlayItem item in PlayList)
            {
                item.bgItem.UnSelect();
            }

            foreach (PlayItem item in PlayList)
            {
                if (item.index == CurrentIndex)
                {
                    item.bgItem.Select(); //点击列表中的Media执行：停止原来的播放
                    ChangeMedia();      //重新绑定Media 
                    PlayItem playitem = GetCurrentMedia();

                    // For a missing file a message box is shown instead of recording history;
                    // MyMessageBox_clickEvent advances to the next item when it reports 1.
                    if (item.data.PremiumURI == "FileNotExist")
                    {
                        msgbox = new MyMessageBox(CommonString.strFileNotExist, CommonString.strOk, VibeWin);
                        msgbox.Show();
                        msgbox.clickEvent += new WarningclickDelegate(MyMessageBox_clickEvent);
                    }
                    else
                    {
                        // When musickind is 7, or for a guest (no history before a login), played
                        // items are not added to the history.
                        if (MainWin.musickind != MimeType.WMPAUDIOBOOK && VibeWin.localhistory != null)
                        {
                            // PlayList_ContentData is indexed by position with CurrentIndex. It
                            // must stay parallel to PlayList, or this cast picks the wrong entry
                            // or throws. The 6-argument constructor hands it in.
                            VibeWin.localhistory.AddItem((ContentData)PlayList_ContentData[CurrentIndex]);
                            // The history view is rebuilt only while the history image is visible
                            // and both search canvases are hidden.
                            if (VibeWin.img_history.Visibility == Visibility.Visible &&
                                VibeWin.search_canvas.Visibility == Visibility.Hidden && VibeWin.search_list_canvas.Visibility == Visibility.Hidden)
                            {
                                refresh_history();
                            }
                            
                        }
                    }
                    
                }
                else
                {
                    item.bgItem.UnSelect();
                }
            }         
        }

        /// <summary>
        /// A value of 1 plays the next item; any other value only detaches the handler. Removing
        /// with a new delegate works because delegates compare equal by target and method. Any
        /// exception is written to the console and not rethrown.
        /// </summary>
        private void MyMessageBox_clickEvent(int i)
        {
            try
            {
                switch (i)
                {
                    case 1:
                        PlayNext();
                        break;
                    default:
                        break;
                }

                msgbox.clickEvent -= new WarningclickDelegate(MyMessageBox_clickEvent);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// Reloads history_list from the history XML and shows the single contentlist_his in one of
        /// two canvases. It goes into history_content_canvas when img_imgview is visible (flag
        /// false), otherwise into history_list_canvas (flag true). The control is created on first
        /// use, and its back event is wired to ShowStore only then. Afterwards the chosen canvas is
        /// shown and the other hidden.
        /// </summary>
        private void refresh_history()
        {
            VibeWin.history_list = VibeWin.localhistory.ReadHistoryListXml();
            if (VibeWin.img_imgview.Visibility == Visibility.Visible)
            {
                if (VibeWin.contentlist_his == null)
                {
                    VibeWin.contentlist_his = new MainPage.content_list(VibeWin.history_list, VibeWin, false, "");
                    VibeWin.contentlist_his.back_to_fenvania_clickEvent += new MainPage.back_fenvania(VibeWin.uifunc.ShowStore);
                    VibeWin.history_content_canvas.Children.Add(VibeWin.contentlist_his);
                }
                else
                {
                    VibeWin.contentlist_his.Datachange_His(VibeWin.history_list, false, "");
                    // The other canvas is emptied before the Add because a WPF element can have
                    // only one parent; adding contentlist_his while it is still a child of the
                    // other canvas throws InvalidOperationException.
                    if (VibeWin.history_list_canvas.Children.Count != 0)
                    {
                        VibeWin.history_list_canvas.Children.Clear();
                        GC.Collect();
                        VibeWin.history_content_canvas.Children.Add(VibeWin.contentlist_his);
                    }
                }
                VibeWin.history_content_canvas.Visibility = Visibility.Visible;
                VibeWin.history_list_canvas.Visibility = Visibility.Hidden;

            }
            else
            {
                if (VibeWin.contentlist_his == null)
                {
                    VibeWin.contentlist_his = new MainPage.content_list(VibeWin.history_list, VibeWin, true, "");
                    VibeWin.contentlist_his.back_to_fenvania_clickEvent += new MainPage.back_fenvania(VibeWin.uifunc.ShowStore);
                    VibeWin.history_list_canvas.Children.Add(VibeWin.contentlist_his);
                }
                else
                {
                    VibeWin.contentlist_his.Datachange_His(VibeWin.history_list, true, "");
                    if (VibeWin.history_content_canvas.Children.Count != 0)
                    {
                        VibeWin.history_content_canvas.Children.Clear();
                        GC.Collect();
                        VibeWin.history_list_canvas.Children.Add(VibeWin.contentlist_his);
                    }
                }
                VibeWin.history_list_canvas.Visibility = Visibility.Visible;
                VibeWin.history_content_canvas.Visibility = Visibility.Hidden;
               
            }
        }

        /// <summary>
        /// Advances with wrap-around, e.g. Count 5 and CurrentIndex 4 gives 5, then 0; it does not
        /// change the media.
        /// </summary>
        public void SetNextIndex()
        {
            CurrentIndex++;
            if (CurrentIndex >= PlayList.Count) //判断是否播放到最后一个
                CurrentIndex = 0;
        }

        /// <summary>
        /// Stops the init and progress timers, disposes the current player and creates a new one.
        /// It then updates MainWin's media info and restarts Timer_InitPlayer, so InitPlayer binds
        /// and loads the new instance on the next dispatcher pass. The item is read before the
        /// swap, and UpdateMediaInfo receives null if no index matches.
        /// </summary>
        public void ChangeMedia()
        {
            if (Timer_InitPlayer.IsEnabled)
                Timer_InitPlayer.Stop();                  //停止加载media的计时器
            Timer_SetProcess.Stop();                    //进度条定时器-停止
            PlayItem item = GetCurrentMedia();
            if (m_MediaPlayer != null && (m_MediaPlayer.IsDisposed == false))
            {
                m_MediaPlayer.Dispose();
            }
            // The method returns early, without updating info or starting the init timer, only
            // when the player still reports not disposed at this point.
            if (m_MediaPlayer.IsDisposed == true)
            {
                m_MediaPlayer = new AxWindowsMediaPlayer();
            }
            else
                return;
            
            MainWin.UpdateMediaInfo(item);    //更新页面信息

            this.Timer_InitPlayer.Start();
        }

        /// <summary>
        /// Removes every row and scroll-bar image from the canvas and unhooks the arrow handlers,
        /// so the next CreateScrollBar does not subscribe them a second time.
        /// </summary>
        private void ClearList()
        {
            foreach (bgPlayItem item in ItemList)
            {
                MainCanvas.Children.Remove(item);
            }

            ItemList.Clear();

            MainCanvas.Children.Remove(Scroll_UpArrow);
            MainCanvas.Children.Remove(Scroll_Top);
            MainCanvas.Children.Remove(Scroll_DownArrow);
            MainCanvas.Children.Remove(Scroll_Bottom);
            MainCanvas.Children.Remove(Scroll_bgTop);
            MainCanvas.Children.Remove(Scroll_bgBottom);
            MainCanvas.Children.Remove(Scroll_Bar);
            MainCanvas.Children.Remove(Scroll_Back);

            Scroll_UpArrow.MouseEnter -= new MouseEventHandler(Scroll_UpArrow_MouseEnter);
            Scroll_UpArrow.MouseLeave -= new MouseEventHandler(Scroll_UpArrow_MouseLeave);
            Scroll_UpArrow.MouseLeftButtonDown -= new MouseButtonEventHandler(Scroll_UpArrow_MouseLeftButtonDown);
            Scroll_UpArrow.MouseLeftButtonUp -= new MouseButtonEventHandler(Scroll_UpArrow_MouseLeftButtonUp);
            Scroll_DownArrow.MouseEnter -= new MouseEventHandler(Scroll_DownArrow_MouseEnter);
            Scroll_DownArrow.MouseLeave -= new MouseEventHandler(Scroll_DownArrow_MouseLeave);
            Scroll_DownArrow.MouseLeftButtonDown -= new MouseButtonEventHandler(Scroll_DownArrow_MouseLeftButtonDown);
            Scroll_DownArrow.MouseLeftButtonUp -= new MouseButtonEventHandler(Scroll_DownArrow_MouseLeftButtonUp);
        }

        /// <summary>
        /// Rebuilds every row from PlayList and resets the view to the top. A row's top is 8 + 27 ×
        /// item.index, e.g. index 3 gives 89. Visibility uses the loop count, so rows from the
        /// twelfth on start hidden. The current item is then selected and shown in MainWin.
        /// </summary>
        public void UpdataList()
        {
            TopIndex = 0;
            ClearList();

            bool bHaveScroll = false;
            // Eleven rows fit in the view, so a scroll bar is needed only for twelve or more
            // items.
            if (PlayList.Count > 11)
            {
                bHaveScroll = true;
            }

            int i = 0;
            foreach (PlayItem item in PlayList)
            {
                item.bgItem = new bgPlayItem(MainWin, item, bHaveScroll);
                MainCanvas.Children.Add(item.bgItem);
                Canvas.SetTop(item.bgItem, 2 + 3 + 3 + itemHeight * item.index);
                ItemList.Add(item.bgItem);

                item.bgItem.ItemSelectChange += new bgPlayItem.SelectChange(bgItem_ItemSelectChange);

                if (i >= TopIndex + 11)
                    item.bgItem.Visibility = Visibility.Hidden;
                i++;
            }

            PlayItem CurrItem = GetCurrentMedia();
            if (CurrItem != null)
            {
                CurrItem.bgItem.Select();
                MainWin.UpdateMediaInfo(CurrItem);    //更新页面信息
            }             
            // ItemList was just rebuilt from PlayList, so both tests here amount to more than 11
            // items.
            if (bHaveScroll && (ItemList.Count > 11))
            {
                CreateScrollBar();
            }
        }

        /// <summary>
        /// Lays the scroll bar out to the right of the first row, using that row's width, so
        /// ItemList must be non-empty. Arrows sit at top 8 and 289, the track caps at 26 and 279,
        /// and the track body at 31 with height 279 − 26 − 5 = 248. The usable height is 5 + 248 +
        /// 5 − 5 = 253, and the thumb spans 11/Count of it: with 22 items that is 126.5. With 22
        /// items the thumb runs from top 28, the bottom cap sits at 28 + 126.5 − 4 = 150.5, and the
        /// middle bar is 150.5 − 28 − 3 = 119.5 high.
        /// </summary>
        private void CreateScrollBar()
        {
            bgPlayItem item = (bgPlayItem)(ItemList[0]);
            double itemWidth = item.Width;

            SetImage(Scroll_UpArrow, 16, 13, "Rows[2][15]");
            MainCanvas.Children.Add(Scroll_UpArrow);
            Canvas.SetLeft(Scroll_UpArrow, itemWidth + 3);
            Canvas.SetTop(Scroll_UpArrow, 2 + 3 + 3);
            Scroll_UpArrow.MouseEnter += new MouseEventHandler(Scroll_UpArrow_MouseEnter);
            Scroll_UpArrow.MouseLeave += new MouseEventHandler(Scroll_UpArrow_MouseLeave);
            Scroll_UpArrow.MouseLeftButtonDown += new MouseButtonEventHandler(Scroll_UpArrow_MouseLeftButtonDown);
            Scroll_UpArrow.MouseLeftButtonUp += new MouseButtonEventHandler(Scroll_UpArrow_MouseLeftButtonUp);

            SetImage(Scroll_DownArrow, 16, 13, "Rows[3][15]");
            MainCanvas.Children.Add(Scroll_DownArrow);
            Canvas.SetLeft(Scroll_DownArrow, itemWidth + 3);
            Canvas.SetTop(Scroll_DownArrow, 291 - 2);
            Scroll_DownArrow.MouseEnter += new MouseEventHandler(Scroll_DownArrow_MouseEnter);
            Scroll_DownArrow.MouseLeave += new MouseEventHandler(Scroll_DownArrow_MouseLeave);
            Scroll_DownArrow.MouseLeftButtonDown += new MouseButtonEventHandler(Scroll_DownArrow_MouseLeftButtonDown);
            Scroll_DownArrow.MouseLeftButtonUp += new MouseButtonEventHandler(Scroll_DownArrow_MouseLeftButtonUp);

            SetImage(Scroll_bgTop, 13, 5, "Rows[12][15]");
            MainCanvas.Children.Add(Scroll_bgTop);
            Canvas.SetLeft(Scroll_bgTop, itemWidth + 5);
            Canvas.SetTop(Scroll_bgTop, Canvas.GetTop(Scroll_UpArrow) + Scroll_UpArrow.Height + 5);

            SetImage(Scroll_bgBottom, 13, 5, "Rows[16][15]");
            MainCanvas.Children.Add(Scroll_bgBottom);
            Canvas.SetLeft(Scroll_bgBottom, itemWidth + 5);
            Canvas.SetTop(Scroll_bgBottom, Canvas.GetTop(Scroll_DownArrow) - 5 - Scroll_bgBottom.Height);

            SetImage(Scroll_Back, 13, Canvas.GetTop(Scroll_bgBottom) - Canvas.GetTop(Scroll_bgTop) - Scroll_bgTop.Height, "Rows[14][15]");
            MainCanvas.Children.Add(Scroll_Back);
            Canvas.SetLeft(Scroll_Back, itemWidth + 5);
            Canvas.SetTop(Scroll_Back, Canvas.GetTop(Scroll_bgTop) + Scroll_bgTop.Height);

            double ScrollBackHeight = Scroll_bgTop.Height + Scroll_Back.Height + Scroll_bgBottom.Height - 5;              //滑动条区域高度
            // The cast to double keeps 11 / Count from being integer division, which would be 0
            // for every Count above 11.
            double ItemCountRate = (double)(11) / ItemList.Count;
            double TopHeight = (ItemCountRate) * (ScrollBackHeight);                      //滑动块高度

            SetImage(Scroll_Top, 8, 3, "Rows[6][15]");
            MainCanvas.Children.Add(Scroll_Top);
            Canvas.SetLeft(Scroll_Top, Canvas.GetLeft(Scroll_bgTop) + 2);
            Canvas.SetTop(Scroll_Top, Canvas.GetTop(Scroll_bgTop) + 2);

            SetImage(Scroll_Bottom, 8, 4, "Rows[10][15]");
            MainCanvas.Children.Add(Scroll_Bottom);
            Canvas.SetLeft(Scroll_Bottom, Canvas.GetLeft(Scroll_Back) + 2);
            Canvas.SetTop(Scroll_Bottom, Canvas.GetTop(Scroll_Top) + TopHeight - Scroll_Bottom.Height);

            SetImage(Scroll_Bar, 8, Canvas.GetTop(Scroll_Bottom) - Canvas.GetTop(Scroll_Top) - Scroll_Top.Height, "Rows[8][15]");
            MainCanvas.Children.Add(Scroll_Bar);
            Canvas.SetLeft(Scroll_Bar, Canvas.GetLeft(Scroll_Back) + 2);
            Canvas.SetTop(Scroll_Bar, Canvas.GetTop(Scroll_Top) + Scroll_Top.Height);
        }

        /// <summary>
        /// Sizes the image and binds its source through SetImgBinding with the given path string,
        /// then forces it visible with Fill stretch. The hover and press handlers call it again on
        /// the same image to swap its look.
        /// </summary>
        private void SetImage(Image image, double width, double height, string path)
        {
            image.Width = width;
            image.Height = height;
            new SetImgBinding(path, image);
            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;
        }

        private void Scroll_UpArrow_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImage((Image)sender, 16, 13, "Rows[5][15]");
        }
        private void Scroll_UpArrow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImage((Image)sender, 16, 13, "Rows[2][15]");
        }
        private void Scroll_UpArrow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImage((Image)sender, 16, 13, "Rows[0][15]");
        }
        /// <summary>
        /// Releasing the up arrow calls MoveListDown, which moves the rows down one step and
        /// reveals earlier items.
        /// </summary>
        private void Scroll_UpArrow_MouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImage((Image)sender, 16, 13, "Rows[5][15]");
            MoveListDown();
        }

        private void Scroll_DownArrow_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImage((Image)sender, 16, 13, "Rows[4][15]");
        }
        private void Scroll_DownArrow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImage((Image)sender, 16, 13, "Rows[3][15]");
        }
        private void Scroll_DownArrow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImage((Image)sender, 16, 13, "Rows[1][15]");
        }
        /// <summary>
        /// Releasing the down arrow calls MoveListUp, which moves the rows up one step and reveals
        /// later items.
        /// </summary>
        private void Scroll_DownArrow_MouseLeftButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImage((Image)sender, 16, 13, "Rows[4][15]");
            MoveListUp();
        }

        /// <summary>
        /// Scrolls one row toward the end only while TopIndex + 1 ≤ Count − 11; with 15 items
        /// TopIndex stops at 4. Every row moves up 27 pixels, and only rows TopIndex to TopIndex +
        /// 10 stay visible.
        /// </summary>
        private void MoveListUp()
        {
            if (TopIndex + 1 <= ItemList.Count - 11)
            {
                TopIndex++;

                int i = 0;
                foreach (bgPlayItem item in ItemList)
                {
                    Canvas.SetTop(item, Canvas.GetTop(item) - itemHeight);
                    if (i >= TopIndex && i < TopIndex + 11)
                    {
                        item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                    i++;
                }

                SetScrollPos();
            }
        }

        /// <summary>
        /// Mirror of MoveListUp: stops at TopIndex 0, moves each row down 27 pixels and shows rows
        /// TopIndex to TopIndex + 10.
        /// </summary>
        private void MoveListDown()
        {
            if (TopIndex - 1 >= 0)
            {
                TopIndex--;

                int i = 0;
                foreach (bgPlayItem item in ItemList)
                {
                    Canvas.SetTop(item, Canvas.GetTop(item) + itemHeight);
                    if (i >= TopIndex && i < TopIndex + 11)
                    {
                        item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                    i++;
                }

                SetScrollPos();
            }
        }

        /// <summary>
        /// Moves the thumb pieces to bgTop + 2 + TopIndex / Count × 253 without resizing them. With
        /// 22 items and TopIndex 11 the thumb starts at 26 + 2 + 126.5 = 154.5. The middle bar and
        /// bottom cap follow at their fixed heights.
        /// </summary>
        private void SetScrollPos()
        {
            if (ItemList.Count > 0)
            {
                double ScrollBarTop = Canvas.GetTop(Scroll_bgTop);

                double ScrollBackHeight = Scroll_bgTop.Height + Scroll_Back.Height + Scroll_bgBottom.Height - 5;              //滑动条区域高度

                Canvas.SetTop(Scroll_Top, (ScrollBarTop + 2) + (double)TopIndex / ItemList.Count * ScrollBackHeight);
                Canvas.SetTop(Scroll_Bar, Canvas.GetTop(Scroll_Top) + Scroll_Top.Height);
                Canvas.SetTop(Scroll_Bottom, Canvas.GetTop(Scroll_Bar) + Scroll_Bar.Height);
            }
        }

        /// <summary>
        /// Starting the init timer here means the first player setup happens after the control has
        /// loaded, not in the constructor.
        /// </summary>
        void UC_Loaded(object sender, EventArgs e)
        {
            this.Timer_InitPlayer.Start();           
        }

        /// <summary>
        /// Advances CurrentIndex. Past the last item it wraps to 0 and always rebuilds with
        /// UpdataList. Otherwise audiobook lists go through UpdataABList, which keeps the rows and
        /// only moves the selection. If the new current item is marked missing, a two-second timer
        /// calls PlayNext again, so a run of missing files is passed over one every two seconds.
        /// </summary>
        private void PlayNext()
        {
            CurrentIndex++;
            if (CurrentIndex < PlayList.Count) // 播放下一曲
            {
                ChangeMedia();
                if (MainWin.musickind == MimeType.WMPAUDIOBOOK)
                {
                    UpdataABList();
                }
                else
                {
                    UpdataList();
                }

            }
            else //回到第一曲
            {
                CurrentIndex = 0;
                ChangeMedia();
                UpdataList();
            }
            //判断如果文件不存在。两秒后自动切换到下一曲播放
            PlayItem currentItem = GetCurrentMedia();
            if (currentItem.data.PremiumURI == "FileNotExist")
            {
                Timer_PlayNext = new DispatcherTimer();                       //定时器
                Timer_PlayNext.Interval = new TimeSpan(0, 0, 0, 2);        //两秒
                Timer_PlayNext.Tick += new EventHandler(PlayNext_Thread);
                Timer_PlayNext.Start();
            }   
        }

        /// <summary>
        /// Stops the timer first so each two-second timer leads to a single PlayNext call.
        /// </summary>
        private void PlayNext_Thread(object source, EventArgs e)
        {
            Timer_PlayNext.Stop();
            PlayNext();            
        }

        /// <summary>
        /// Unselects every row, and scrolls one row only when CurrentIndex has reached the first
        /// row below the view: with TopIndex 0 and CurrentIndex 11, TopIndex becomes 1. Reselecting
        /// the current row and updating MainWin happen only while TopIndex + 1 ≤ Count − 11. With
        /// 11 or fewer items that condition is false, and the method only unselects.
        /// </summary>
        private void UpdataABList()
        {
            foreach (PlayItem item in PlayList)
            {
                item.bgItem.UnSelect();
            }
            if (TopIndex + 1 <= ItemList.Count - 11)
            {
                if (CurrentIndex == TopIndex + 11)
                {
                    TopIndex++;
                    int i = 0;
                    foreach (bgPlayItem item in ItemList)
                    {
                        Canvas.SetTop(item, Canvas.GetTop(item) - itemHeight);
                        if (i >= TopIndex && i < TopIndex + 11)
                        {
                            item.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            item.Visibility = Visibility.Hidden;
                        }
                        i++;
                    }
                    SetScrollPos();
                }
                PlayItem CurrItem = GetCurrentMedia();
                if (CurrItem != null)
                {
                    CurrItem.bgItem.Select();
                    MainWin.UpdateMediaInfo(CurrItem);    //更新页面信息
                }
                
            }
            
        }      
    }
}
