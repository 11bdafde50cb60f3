/*
 * Builds and drives a transport bar along the bottom of the primary screen. The bar holds play,
 * stop, previous, next and mute buttons, a seek track and a volume track, all drawn as images on
 * MainCanvas. The constructor applies the skin, builds the controls in InitWindow and subscribes
 * to the player window's StatusChange, PlayStatusChange and PlayingStatus events, which push the
 * file name, time text and seek position into the bar. Pressing either track starts the shared
 * mouseHook, with hookmode telling its move handler whether to change the player's volume or its
 * position until the button is released. Button images swap between skin entries on hover, press
 * and release, and the window refuses to close until CloseWindow is called.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Collections;

namespace fenvania
{
    /// <summary>
    /// ControlWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ControlWindow : Window
    {
        #region Member

        /// <summary>
        /// Local view of the transport state, used to pick Play-button images and to decide whether
        /// a click pauses or plays; the player events set Play and Stop, and only the Play button
        /// sets Pause.
        /// </summary>
        private PlayMode playmode = PlayMode.Stop;
        /// <summary>
        /// Pixel length of the full seek track: a 100 percent fill makes strag_mid this wide, the
        /// same width as the Strag background image built in InitWindow.
        /// </summary>
        private double totalLength_strag = 289;
        /// <summary>
        /// Pixel length of the full volume track, matching the 71-pixel SoundStrag; e.g. 50 percent
        /// gives a 35.5-pixel fill.
        /// </summary>
        private double totalLength_sound_strag = 71;
        /// <summary>
        /// The three pieces of the seek bar (start cap, fill, handle) are reused objects that
        /// SetStrag removes and re-adds on every redraw.
        /// </summary>
        Image strag_front = new Image();
        Image strag_mid = new Image();
        Image slide = new Image();
        /// <summary>
        /// The same three pieces for the volume track, redrawn by SetSountStrag.
        /// </summary>
        Image sound_strag_front = new Image();
        Image sound_strag_mid = new Image();
        Image sound_slide = new Image();
        /// <summary>
        /// Shared by both drags: started by a press on a track, stopped in mouseHook_MouseUp, with
        /// hookmode telling the move handler which value to change.
        /// </summary>
        MouseHook mouseHook = new MouseHook();
        ArrayList TestData = new ArrayList();
        /// <summary>
        /// Stays false so Win_Closing cancels ordinary close requests; only CloseWindow sets it.
        /// </summary>
        bool m_bCanClose = false;
        ContentData OneData = new ContentData();
        /// <summary>
        /// Guards the seek update in the hook's move handler, so that currentpercent, the drawn bar
        /// and the player position change together.
        /// </summary>
        object locker = new object();
        private Image PlayListBackgroundImage;
        private Image PlayButton;
        private Image SoundButton;
        private TextBlock FileName;
        private TextBlock TimeInfo;
        private Image Strag;
        private Image SoundStrag;
        #endregion

        /// <summary>
        /// Which value a mouse-hook drag is changing: None when idle, Sound for the volume track,
        /// Process for the seek track.
        /// </summary>
        private enum HookMode
        {
            None = 0,
            Sound = 1,
            Process = 2,
        }

        /// <summary>
        /// Values kept in playmode; Pause and Stop share the same button images throughout this
        /// class.
        /// </summary>
        private enum PlayMode
        {
            Play = 0,
            Pause = 1,
            Stop = 2,
        }

        /// <summary>
        /// Empties the file name and time text; the seek bar stays as it was last drawn.
        /// </summary>
        public void ClearInfo()
        {
            SetFileName("");
            TimeInfo.Text = "";
        }

        #region Constructor
        #region 变量声明

        /// <summary>
        /// 所有变量声明
        /// </summary>
        private BriveriaMediaPlayer BriveriaPlayerWindow;
        private MainWindow main_win;
        public bool m_bCanPause = true;
        /// <summary>
        /// Seek position as a percent of the total time. Playback ticks, seek drags and media end
        /// set it; a value of 0 makes SetTimeInfo clear the time text and block seeking.
        /// </summary>
        public double currentpercent;
        private HookMode hookmode;
        private bool bMouseMove;
        /// <summary>
        /// Set by PlayerWindow_PlayStatusChange after it has written the text for a non-playing
        /// state, so the next PlayerWindow_StatusChange skips its own text update once.
        /// </summary>
        private bool bPlayStatusChange;
        /// <summary>
        /// True while clicking the track is not allowed to start a seek. SetTimeInfo sets it when
        /// the percent is 0 or the total time reads 00:00. strag_MouseLeftButtonDown checks it; the
        /// handle's press handler does not.
        /// </summary>
        private bool bNoProcess;
        #endregion

        public ControlWindow(BriveriaMediaPlayer playerWin, MainWindow mainwindow)
        {
            InitializeComponent();
            BriveriaPlayerWindow = playerWin;
            main_win = mainwindow;
            // The skin goes first because it sets the DataContext that the image entries are read
            // from, and it sets main_win.resource, which InitWindow hands to the text blocks.
            main_win_ChangeSkin(main_win.skinfolder);
            // Later skin changes made in the main window rerun the same loading.
            main_win.uifunc.ChangeSkin += main_win_ChangeSkin;
            WindowStartupLocation = WindowStartupLocation.Manual;

            // Width is the screen width times dpi_x while MainCanvas is scaled by 1/dpi_x, so the
            // drawn bar spans the screen; e.g. a 1536-wide screen with dpi_x 1.25 gives Width 1920
            // and a 0.8 scale.
            Size tt = common.GetCurrentResolution();
            DPI dd = common.GetCurrentDPI();
            this.Width = tt.Width * dd.dpi_x;
            this.Height = 59;

            Left = 0;
            // Docks the bar to the bottom edge, dividing Height by dpi_y to match the scaled
            // layout; e.g. screen height 864 with dpi_y 1.25 gives Top 864 - 47.2 = 816.8.
            Top = tt.Height - this.Height / dd.dpi_y;

            MainCanvas.RenderTransform = new ScaleTransform(1 / dd.dpi_x, 1 / dd.dpi_y, 0, 0);
            m_bCanPause = true;

            // InitWindow must come before SetMute, because SetMute changes SoundButton, which
            // InitWindow creates; without it the failure would be swallowed by SetMute's catch.
            InitWindow();
            SetSound(main_win.player_sound);
            // Restores the saved volume and mute state using the non-hover images.
            if (main_win.b_mute == true)
            {
                SetMute(true, false);
            }
            else
                SetMute(false, false);


            // From here the player window drives the bar through three events, while the hook
            // handlers stay idle until a track press calls Start.
            BriveriaPlayerWindow.StatusChange += PlayerWindow_StatusChange;
            BriveriaPlayerWindow.PlayStatusChange += PlayerWindow_PlayStatusChange;
            BriveriaPlayerWindow.PlayingStatus += PlayerWindow_PlayingStatus;
            mouseHook.MouseUp += new System.Windows.Forms.MouseEventHandler(mouseHook_MouseUp);
            mouseHook.MouseMove += new System.Windows.Forms.MouseEventHandler(mouseHook_MouseMove);
            mouseHook.MouseDown += new System.Windows.Forms.MouseEventHandler(mouseHook_MouseDown);
        }

       
        /// <summary>
        /// Loads the skin table and the skin's Dictionary.xaml for a folder. The table becomes
        /// DataContext, and the dictionary becomes this window's Resources and is also stored in
        /// main_win.resource.
        /// </summary>
        private void main_win_ChangeSkin(string foldername)
        {
            System.Data.DataTable table1 = new System.Data.DataTable();
            // The default folder is matched as an exact string, trailing backslashes included; any
            // other string is loaded as a named skin.
            if (foldername == "skin\\default\\")
                table1 = GetSkin.GetDefaultSkin();
            else
            {
                table1 = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }
            this.DataContext = table1;
            //以下是切換不同的資源檔方法
            string strDictionaryName = CommonStringPath.commonpath + foldername + "\\Dictionary.xaml";
            // UriKind.Absolute means commonpath plus the folder must form a full path; otherwise
            // the Uri constructor throws.
            Uri uri = new Uri(strDictionaryName, UriKind.Absolute);
            ResourceDictionary dic = new ResourceDictionary();
            dic.Source = uri;
            this.Resources = dic;
            main_win.resource = dic;
        }

        #endregion

        #region BriveriaPlayWindow Delegator
        /// <summary>
        /// ///---------------------用於AsusPlayWindow狀態改變用--------------------------
        /// </summary>
        private void PlayerWindow_StatusChange()
        {
            // Skips the text update once right after PlayerWindow_PlayStatusChange has written a
            // status, so that text is not replaced; the flag is cleared at the end either way.
            if (bPlayStatusChange == false)
            {
                WMPLib.WMPOpenState state = BriveriaPlayerWindow.PlayerStatus;
                // With media open, the name and current volume are shown; in any other open state,
                // the player's status text replaces the name and the button shows the play image.
                if (state == WMPLib.WMPOpenState.wmposMediaOpen)
                {
                    SetFileName(BriveriaPlayerWindow.MediaName);
                    SetSound(main_win.player_sound);
                }
                else
                {
                    SetFileName(BriveriaPlayerWindow.player.status);
                    new SetImgBinding("Rows[21][3]", PlayButton);
                }
            }
            bPlayStatusChange = false;
        }


        /// <summary>
        ///狀態改變時重置時間以及進度條刷新
        /// </summary>
        private void PlayerWindow_PlayStatusChange()
        {
            // Every non-playing state lands here (paused, stopped, ended, buffering and so on);
            // the text changes only when bDisplayState is set on the player window.
            if (BriveriaPlayerWindow.PlayStatus != WMPLib.WMPPlayState.wmppsPlaying)
            {
                if (BriveriaPlayerWindow.bDisplayState == true)
                {
                    // Prefers the player's status text and falls back to the media name when the
                    // status is empty.
                    if (BriveriaPlayerWindow.player.status != "")
                        SetFileName(BriveriaPlayerWindow.player.status);
                    else
                        SetFileName(BriveriaPlayerWindow.MediaName);

                    // Tells the following StatusChange not to overwrite this text.
                    bPlayStatusChange = true;
                    if (BriveriaPlayerWindow.PlayStatus == WMPLib.WMPPlayState.wmppsStopped)
                    {
                        //Stop trigger
                        playmode = PlayMode.Stop;
                        new SetImgBinding("Rows[21][3]", PlayButton);
                        SetPlayButton(true);
                    }
                }
            }
            else
            {
                // Playing: show the name and record Play; in radio mode the button image is left
                // as it is.
                SetFileName(BriveriaPlayerWindow.MediaName);
                playmode = PlayMode.Play;
                if (BriveriaPlayerWindow.bRadio == false)
                    new SetImgBinding("Rows[18][3]", PlayButton);
            }

            // At media end, currentpercent is zeroed before SetTimeInfo runs, so SetTimeInfo
            // clears the time text, empties the seek bar and blocks track clicks.
            if (BriveriaPlayerWindow.PlayStatus == WMPLib.WMPPlayState.wmppsMediaEnded)
            {
                currentpercent = 0;
                SetTimeInfo(BriveriaPlayerWindow.currenttimeString, BriveriaPlayerWindow.totaltimeString);
            }

            // Final image choice: the Play row image while playing (unless radio), and the
            // Pause/Stop row image in every other state. SetPlayButton then reapplies the current
            // m_bCanPause.
            if (BriveriaPlayerWindow.PlayStatus == WMPLib.WMPPlayState.wmppsPlaying)
            {
                if (BriveriaPlayerWindow.bRadio == false)
                {
                    new SetImgBinding("Rows[18][3]", PlayButton);
                    SetPlayButton(m_bCanPause);
                }
            }
            else
                new SetImgBinding("Rows[21][3]", PlayButton);
        }

        /// <summary>
        /// Handles each playback tick. It returns without changes when the current time exceeds the
        /// total; otherwise it computes the percent, e.g. 30 of 120 seconds gives 0.25 * 100 = 25.
        /// </summary>
        private void PlayerWindow_PlayingStatus()
        {
            string currenttimestr = BriveriaPlayerWindow.currenttimeString;
            string totaltimestr = BriveriaPlayerWindow.totaltimeString;
            if (BriveriaPlayerWindow.currenttime > BriveriaPlayerWindow.totaltime)
                return;
            double t_percent = BriveriaPlayerWindow.currenttime / BriveriaPlayerWindow.totaltime;
            t_percent = t_percent * 100;
            // SetTimeInfo runs before currentpercent takes the new value, so the bar it draws uses
            // the percent from the previous tick or drag.
            SetTimeInfo(currenttimestr, totaltimestr);
            currentpercent = t_percent;
        }

        #endregion

        #region 公用函數

        private System.Windows.Size GetCurrentResolution()
        {
            System.Windows.Size s = new Size();
            s.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            s.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
            return s;
        }
        /// <summary>
        /// Sizes an image, applies the skin entry at path and stretches it to the given size; this
        /// is how a track's fill image grows with the percent.
        /// </summary>
        private void SetImage(Image image, double width, double height, string path)
        {
            image.Width = width;
            image.Height = height;
            new SetImgBinding(path, image);
            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;
        }
        #endregion

        #region 静音相关及音量相关函數集
        /// <summary>
        /// Picks the mute or sound image, using the hover variants when b_mouseover is set. It
        /// changes only the image; callers set the player's mute flag themselves. Any failure is
        /// swallowed by the empty catch.
        /// </summary>
        public void SetMute(bool bMute, bool b_mouseover)
        {
            try
            {
                if (b_mouseover)
                {
                    if (bMute)
                        new SetImgBinding("Rows[16][3]", SoundButton);
                    else
                        new SetImgBinding("Rows[30][3]", SoundButton);
                }
                else if (bMute)
                    new SetImgBinding("Rows[15][3]", SoundButton);
                else
                    new SetImgBinding("Rows[29][3]", SoundButton);
            }
            catch
            {

            }
        }
        /// <summary>
        /// 設置聲音大小
        /// </summary>
        /// <param name="percent"></param>
        public void SetSound(double percent)
        {
            // Only redraws the volume track; the player volume is written by the mouse-hook move
            // handler.
            SetSountStrag(percent);
        }
        ///---------------------------------------------------------------------------
        /// <summary>
        /// 設置聲音進度條
        /// </summary>
        /// <param name="percent"></param>
        private void SetSountStrag(double percent)
        {
            // Removing first lets the pieces be re-added on every call without duplicating them on
            // the canvas; the -= before each += keeps at most one handler per event.
            MainCanvas.Children.Remove(sound_strag_front);
            MainCanvas.Children.Remove(sound_strag_mid);
            MainCanvas.Children.Remove(sound_slide);
            //begin strag
            SetImage(sound_strag_front, 4, 8, "Rows[36][3]");
            // Positions scale with Width against a 1024-wide layout; at Width 1024 the 4-wide cap
            // sits at 742, which puts the fill at 746.
            Canvas.SetLeft(sound_strag_front, 742 * Width / 1024);
            Canvas.SetTop(sound_strag_front, 31);
            MainCanvas.Children.Add(sound_strag_front);
            sound_strag_front.MouseLeftButtonDown -= new MouseButtonEventHandler(sound_strag_MouseLeftButtonDown);
            sound_strag_front.MouseLeftButtonDown += new MouseButtonEventHandler(sound_strag_MouseLeftButtonDown);

            //mid strag
            SetImage(sound_strag_mid, totalLength_sound_strag * percent / 100, 8, "Rows[37][3]");
            // The fill starts right after the cap and is totalLength_sound_strag * percent / 100
            // wide. It is not clamped here, so callers pass 0 to 100.
            Canvas.SetLeft(sound_strag_mid,
                            Canvas.GetLeft(sound_strag_front) + sound_strag_front.Width);
            Canvas.SetTop(sound_strag_mid, 31);
            MainCanvas.Children.Add(sound_strag_mid);
            sound_strag_mid.MouseLeftButtonDown -= new MouseButtonEventHandler(sound_strag_MouseLeftButtonDown);
            sound_strag_mid.MouseLeftButtonDown += new MouseButtonEventHandler(sound_strag_MouseLeftButtonDown);

            //slide

            SetImage(sound_slide, 10, 20, "Rows[26][3]");
            // The 10-wide handle ends at the fill's right edge and sits 4 pixels higher; e.g. 746
            // + 35.5 - 10 = 771.5 at 50 percent.
            Canvas.SetLeft(sound_slide,
                            Canvas.GetLeft(sound_strag_mid) + sound_strag_mid.Width - 10);
            Canvas.SetTop(sound_slide, Canvas.GetTop(sound_strag_mid) - 4);
            MainCanvas.Children.Add(sound_slide);
            sound_slide.MouseLeftButtonDown -= new MouseButtonEventHandler(sound_slide_MouseLeftButtonDown);
            sound_slide.MouseLeftButtonDown += new MouseButtonEventHandler(sound_slide_MouseLeftButtonDown);
        }

        /// <summary>
        /// A press on the volume track's cap, fill or background starts a Sound drag. The volume
        /// changes only on later mouse moves, so a click without moving leaves it unchanged.
        /// </summary>
        private void sound_strag_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            hookmode = HookMode.Sound;
            mouseHook.Start();
        }

        /// <summary>
        /// The volume handle starts the same Sound drag.
        /// </summary>
        private void sound_slide_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            hookmode = HookMode.Sound;
            mouseHook.Start();
        }

        #endregion

        #region Drag事件函數集
        /// <summary>
        /// Ends any drag. After a seek drag, playback resumes and bDisplayState is set so
        /// play-state text shows again.
        /// </summary>
        void mouseHook_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (hookmode == HookMode.Process)
            {
                BriveriaPlayerWindow.player.Ctlcontrols.play();
                BriveriaPlayerWindow.bDisplayState = true;
            }
            hookmode = HookMode.None;
            mouseHook.Stop();
        }

        /// <summary>
        /// While the hook runs, turns the pointer X into a percent for the dragged track; the
        /// coordinate is used as the hook reports it, and any failure is swallowed.
        /// </summary>
        void mouseHook_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                bMouseMove = true;
                System.Windows.Point point = new System.Windows.Point(e.X, e.Y);
                if (bMouseMove)
                {
                    if (hookmode == HookMode.Sound)
                    {
                        // Volume drag: the clamped percent is saved on main_win and redrawn, and
                        // any value that is still at least 1 after truncation also unmutes the
                        // player and shows the sound image.
                        main_win.player_sound = GetSoundPercent(point.X);
                        SetSound(main_win.player_sound);
                        if ((int)main_win.player_sound > 0)
                        {
                            new SetImgBinding("Rows[29][3]", SoundButton);
                            BriveriaPlayerWindow.m_MediaPlayer.settings.mute = false;
                            main_win.b_mute = false;
                        }
                        // The player gets the truncated integer, e.g. 49.9 becomes 49.
                        BriveriaPlayerWindow.m_MediaPlayer.settings.volume
                                    = (int)main_win.player_sound;
                    }
                    else if (hookmode == HookMode.Process)
                    {
                        // Seek drag: SetStrag clamps only what it draws, while currentpercent and
                        // the value passed to SetCurrentPos are the raw ratio from GetPercent.
                        lock (locker)
                        {
                            currentpercent = GetPercent(point.X);
                            SetStrag(currentpercent);
                            BriveriaPlayerWindow.SetCurrentPos(currentpercent);
                        }
                    }
                }
            }
            catch
            {

            }
        }
        void mouseHook_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        { }

        /// <summary>
        /// Maps X onto the volume track, from the fill's left edge to 4 pixels before SoundStrag's
        /// right edge, clamped to 0..100. At Width 1024, Left is 746 and Right is 740 + 71 - 4 =
        /// 807, so x 776.5 gives 30.5 / 61 = 50.
        /// </summary>
        private double GetSoundPercent(double x)
        {
            double percent = main_win.player_sound;
            double Left = Canvas.GetLeft(sound_strag_mid);
            double Right = Canvas.GetLeft(SoundStrag) + SoundStrag.Width - 4;
            percent = (x - Left) / (Right - Left);
            percent = percent * 100;
            if (percent < 0)
                percent = 0;
            else if (percent > 100)
                percent = 100;
            return percent;
        }

        /// <summary>
        /// Same mapping for the seek track, without clamping. At Width 1024, Left is 406 and Right
        /// is 400 + 289 - 4 = 685, so x 545.5 gives 50; points outside the track give values below
        /// 0 or above 100.
        /// </summary>
        private double GetPercent(double x)
        {
            double percent = currentpercent;
            double Left = Canvas.GetLeft(strag_mid);
            double Right = Canvas.GetLeft(Strag) + Strag.Width - 4;
            percent = (x - Left) / (Right - Left);
            percent = percent * 100;
            return percent;
        }
        #endregion

        /// <summary>
        /// 设置Strag 以及Slide的实际位置
        /// </summary>
        /// <param name="percent">比例</param>
        public void SetStrag(double percent)
        {
            // Clamps before drawing, e.g. 130 draws as 100 and -5 as 0.
            if (percent < 0)
                percent = 0;
            else if (percent > 100)
                percent = 100;

            // Uses the same remove-and-re-add redraw as the volume track, with the cap at 402 *
            // Width / 1024, top 23, and a fill 289 * percent / 100 wide.
            MainCanvas.Children.Remove(strag_front);
            MainCanvas.Children.Remove(strag_mid);
            MainCanvas.Children.Remove(slide);

            //begin strag
            SetImage(strag_front, 4, 8, "Rows[36][3]");
            Canvas.SetLeft(strag_front, 402 * Width / 1024);
            Canvas.SetTop(strag_front, 23);
            MainCanvas.Children.Add(strag_front);
            strag_front.MouseLeftButtonDown -= new MouseButtonEventHandler(strag_MouseLeftButtonDown);
            strag_front.MouseLeftButtonDown += new MouseButtonEventHandler(strag_MouseLeftButtonDown);

            //mid strag
            SetImage(strag_mid, totalLength_strag * percent / 100, 8, "Rows[37][3]");
            Canvas.SetLeft(strag_mid,
                            Canvas.GetLeft(strag_front) + strag_front.Width);
            Canvas.SetTop(strag_mid, 23);
            MainCanvas.Children.Add(strag_mid);
            strag_mid.MouseLeftButtonDown -= new MouseButtonEventHandler(strag_MouseLeftButtonDown);
            strag_mid.MouseLeftButtonDown += new MouseButtonEventHandler(strag_MouseLeftButtonDown);

            //slide

            SetImage(slide, 10, 20, "Rows[26][3]");
            Canvas.SetLeft(slide,
                            Canvas.GetLeft(strag_mid) + strag_mid.Width - 10);
            Canvas.SetTop(slide, Canvas.GetTop(strag_mid) - 4);
            MainCanvas.Children.Add(slide);
            // The handle alone also gets a MouseEnter handler; like the other handlers, it is
            // detached before being attached, so redraws never stack handlers.
            slide.MouseEnter -= new MouseEventHandler(slide_MouseEnter);
            slide.MouseEnter += new MouseEventHandler(slide_MouseEnter);
            slide.MouseLeftButtonDown -= new MouseButtonEventHandler(slide_MouseLeftButtonDown);
            slide.MouseLeftButtonDown += new MouseButtonEventHandler(slide_MouseLeftButtonDown);

            // At 0 the cap and handle are hidden, so an empty bar shows only the Strag background.
            if (percent == 0)
            {
                strag_front.Visibility = Visibility.Hidden;
                slide.Visibility = Visibility.Hidden;
            }
            else
            {
                strag_front.Visibility = Visibility.Visible;
                slide.Visibility = Visibility.Visible;
            }

        }

        private void slide_MouseEnter(object sender, MouseEventArgs e)
        {
        }


        /// <summary>
        /// A press on the track starts a seek drag unless bNoProcess blocks it; calling Stop before
        /// Start restarts the hook if a drag was already running.
        /// </summary>
        private void strag_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            bMouseMove = false;
            if (!bNoProcess)
            {
                mouseHook.Stop();
                hookmode = HookMode.Process;
                mouseHook.Start();
            }
            if (!bMouseMove)
            {
                lock (locker)
                {
                }
            }
        }

        /// <summary>
        /// The handle always starts a seek drag and does not check bNoProcess.
        /// </summary>
        private void slide_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mouseHook.Stop();
            hookmode = HookMode.Process;
            mouseHook.Start();
        }

        /// <summary>
        /// Builds every control in order: background, buttons, tracks, then text, each placed at n
        /// * Width / 1024; e.g. at Width 1366 the play button sits at 219 * 1366 / 1024 ≈ 292.1.
        /// Children added later draw over the background.
        /// </summary>
        private void InitWindow()
        {
            //Add Background
            PlayListBackgroundImage = new Image();
            SetImage(PlayListBackgroundImage, Width, Height, "Rows[3][3]");
            MainCanvas.Children.Add(PlayListBackgroundImage);

            //Add PlayMode button     
            PlayButton = new Image();
            SetImage(PlayButton, 41, 41, "Rows[21][3]");
            // Radio mode disables the play button; the SetPlayButton(m_bCanPause) call further
            // down reapplies the flag this call has just set.
            if (BriveriaPlayerWindow.bRadio == true)
                SetPlayButton(false);
            else
                SetPlayButton(true);

            //	Play 	Pause 	Stop
            //回放控制区
            // 	Rows[18][3] 	Rows[21][3] 	Rows[21][3]
            switch (playmode)
            {
                case PlayMode.Play:
                    new SetImgBinding("Rows[18][3]", PlayButton);
                    break;
                case PlayMode.Pause:
                case PlayMode.Stop:
                    new SetImgBinding("Rows[21][3]", PlayButton);
                    break;
            }
            Canvas.SetLeft(PlayButton, 219 * Width / 1024);
            Canvas.SetTop(PlayButton, 14);
            MainCanvas.Children.Add(PlayButton);
            PlayButton.MouseEnter += new MouseEventHandler(PlayButton_MouseEnter);
            PlayButton.MouseLeave += new MouseEventHandler(PlayButton_MouseLeave);
            PlayButton.MouseLeftButtonDown += new MouseButtonEventHandler(PlayButton_MouseLeftButtonDown);
            PlayButton.MouseLeftButtonUp += new MouseButtonEventHandler(PlayButton_MouseLeftButtonUp);
            SetPlayButton(m_bCanPause);
            //回放控制区
            // 	Rows[31][3] 	Rows[32][3] 	Rows[33][3]
            Image StopButton = new Image();
            SetImage(StopButton, 30, 30, "Rows[32][3]");
            Canvas.SetLeft(StopButton, 272 * Width / 1024);
            Canvas.SetTop(StopButton, 20);
            MainCanvas.Children.Add(StopButton);
            StopButton.MouseEnter += new MouseEventHandler(StopButton_MouseEnter);
            StopButton.MouseLeave += new MouseEventHandler(StopButton_MouseLeave);
            StopButton.MouseLeftButtonDown += new MouseButtonEventHandler(StopButton_MouseLeftButtonDown);
            StopButton.MouseLeftButtonUp += new MouseButtonEventHandler(StopButton_MouseLeftButtonUp);

            //Rows[23][3] 	Rows[24][3] 	Rows[25][3]
            Image PreButton = new Image();
            SetImage(PreButton, 30, 30, "Rows[24][3]");
            Canvas.SetLeft(PreButton, 315 * Width / 1024);
            Canvas.SetTop(PreButton, 20);
            MainCanvas.Children.Add(PreButton);
            PreButton.MouseEnter += new MouseEventHandler(PreButton_MouseEnter);
            PreButton.MouseLeave += new MouseEventHandler(PreButton_MouseLeave);
            PreButton.MouseLeftButtonDown += new MouseButtonEventHandler(PreButton_MouseLeftButtonDown);
            PreButton.MouseLeftButtonUp += new MouseButtonEventHandler(PreButton_MouseLeftButtonUp);
            // Previous and next get hover and press images but start hidden.
            PreButton.Visibility = Visibility.Hidden;
            //Rows[10][3] 	Rows[11][3] 	Rows[12][3]
            Image NextButton = new Image();
            SetImage(NextButton, 30, 30, "Rows[12][3]");
            Canvas.SetLeft(NextButton, 356 * Width / 1024);
            Canvas.SetTop(NextButton, 20);
            MainCanvas.Children.Add(NextButton);
            NextButton.MouseEnter += new MouseEventHandler(NextButton_MouseEnter);
            NextButton.MouseLeave += new MouseEventHandler(NextButton_MouseLeave);
            NextButton.MouseLeftButtonDown += new MouseButtonEventHandler(NextButton_MouseLeftButtonDown);
            NextButton.MouseLeftButtonUp += new MouseButtonEventHandler(NextButton_MouseLeftButtonUp);
            NextButton.Visibility = Visibility.Hidden;

            // The seek background is 289 wide, matching totalLength_strag, and accepts presses
            // just like the fill.
            Strag = new Image();
            SetImage(Strag, 289, 12, "Rows[34][3]");
            Canvas.SetLeft(Strag, 400 * Width / 1024);
            Canvas.SetTop(Strag, 21);
            MainCanvas.Children.Add(Strag);
            Strag.MouseLeftButtonDown += new MouseButtonEventHandler(strag_MouseLeftButtonDown);

            //添加声音控制
            //Rows[28][3]   Rows[29][3]   Rows[30][3]               
            SoundButton = new Image();
            SetImage(SoundButton, 30, 30, "Rows[29][3]");
            if (main_win.b_mute == true)
            {
                new SetImgBinding("Rows[15][3]", SoundButton);//mute           
            }
            else
            {
                new SetImgBinding("Rows[29][3]", SoundButton);
            }
            Canvas.SetLeft(SoundButton, 707 * Width / 1024);
            Canvas.SetTop(SoundButton, 20);
            MainCanvas.Children.Add(SoundButton);
            SoundButton.MouseEnter += new MouseEventHandler(SoundButton_MouseEnter);
            SoundButton.MouseLeave += new MouseEventHandler(SoundButton_MouseLeave);
            SoundButton.MouseLeftButtonDown += new MouseButtonEventHandler(SoundButton_MouseLeftButtonDown);
            SoundButton.MouseLeftButtonUp += new MouseButtonEventHandler(SoundButton_MouseLeftButtonUp);

            //聲音進度條
            SoundStrag = new Image();
            // 71 wide to match totalLength_sound_strag; it starts 2 pixels left of the fill cap
            // and 2 pixels higher.
            SetImage(SoundStrag, 71, 12, "Rows[27][3]");
            Canvas.SetLeft(SoundStrag, 740 * Width / 1024);
            Canvas.SetTop(SoundStrag, 29);
            MainCanvas.Children.Add(SoundStrag);
            SoundStrag.MouseLeftButtonDown += new MouseButtonEventHandler(sound_strag_MouseLeftButtonDown);

            //------------用於顯示文字控件--------//
            FileName = new System.Windows.Controls.TextBlock();

            Canvas.SetLeft(FileName, 401 * Width / 1024);
            Canvas.SetTop(FileName, 40);

            FileName.Height = 20;
            // The style is found by the resource key textblock_playlist in the dictionary taken
            // from main_win.resource.
            FileName.SetResourceReference(TextBlock.StyleProperty, "textblock_playlist");
            FileName.Resources = main_win.resource;
            FileName.Visibility = Visibility.Visible;
            FileName.TextTrimming = TextTrimming.WordEllipsis;
            MainCanvas.Children.Add(FileName);

            TimeInfo = new System.Windows.Controls.TextBlock();
            Canvas.SetLeft(TimeInfo, 558 * Width / 1024);
            Canvas.SetTop(TimeInfo, 40);

            TimeInfo.Width = 130;
            TimeInfo.Height = 15;
            TimeInfo.SetResourceReference(TextBlock.StyleProperty, "textblock_playlist");
            TimeInfo.Resources = main_win.resource;
            TimeInfo.Visibility = Visibility.Visible;
            MainCanvas.Children.Add(TimeInfo);

            // The name box fills the gap up to 10 pixels before the time text, (558 - 401) * Width
            // / 1024 - 10, which is 147 at Width 1024; WordEllipsis trims longer names.
            FileName.Width = Canvas.GetLeft(TimeInfo) - Canvas.GetLeft(FileName) - 10;

        }
        /// <summary>
        /// 設置主控窗體的音訊檔案名称
        /// </summary>
        public void SetFileName(string filename)
        {
            FileName.Text = "";
            FileName.Text = filename;
        }
        /// <summary>
        /// 設置主控窗體的時間信息
        /// </summary>
        /// <param name="currenttime"></param>
        /// <param name="totaltime"></param>
        public void SetTimeInfo(string currenttime, string totaltime)
        {
            // A zero percent clears the time text, draws an empty bar and blocks track clicks
            // before anything else is checked.
            if (currentpercent == 0)
            {
                bNoProcess = true;
                TimeInfo.Text = "";
                SetStrag(currentpercent);
                return;
            }
            // A total of 00:00 shows only the current time and blocks seeking, without redrawing
            // the bar.
            if (totaltime.Equals("00:00"))
            {
                TimeInfo.Text = currenttime;
                bNoProcess = true;
                return;
            }
            else
                bNoProcess = false;
            TimeInfo.Text = currenttime + " / " + totaltime;
            SetStrag(currentpercent);
        }
        /// <summary>
        /// 播放按鈕，鼠標移動上去框完之後的圖標消失
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlayButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover image follows playmode: Play gets its own hover image, while Pause and
            // Stop share one.
            switch (playmode)
            {
                case PlayMode.Play:
                    new SetImgBinding("Rows[19][3]", (Image)sender);
                    break;
                case PlayMode.Pause:
                case PlayMode.Stop:
                    //Rows[20][3] 	Rows[21][3] 	Rows[22][3]
                    new SetImgBinding("Rows[22][3]", (Image)sender);
                    break;
            }
        }

        private void PlayButton_MouseLeave(object sender, MouseEventArgs e)
        {
            switch (playmode)
            {
                case PlayMode.Play:
                    //Rows[18][3]
                    if (BriveriaPlayerWindow.bRadio == false)
                        new SetImgBinding("Rows[18][3]", (Image)sender);
                    break;
                case PlayMode.Pause:
                case PlayMode.Stop:
                    //Rows[20][3] 	Rows[21][3] 	Rows[22][3]
                    new SetImgBinding("Rows[21][3]", (Image)sender);
                    break;
            }
        }

        private void PlayButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            switch (playmode)
            {
                case PlayMode.Play:
                    //Rows[17][3]
                    new SetImgBinding("Rows[17][3]", (Image)sender);
                    break;
                case PlayMode.Pause:
                case PlayMode.Stop:
                    //Rows[20][3] 	Rows[21][3] 	Rows[22][3]
                    new SetImgBinding("Rows[20][3]", (Image)sender);
                    break;
            }

        }

        /// <summary>
        /// Release toggles playback: in Play it pauses, otherwise it plays, and the image is
        /// swapped only when not in radio mode. The final SetPlayButton call enables the button
        /// again for non-radio media.
        /// </summary>
        private void PlayButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            switch (playmode)
            {
                case PlayMode.Play:
                    if (BriveriaPlayerWindow.bRadio == false)
                        new SetImgBinding("Rows[22][3]", (Image)sender);
                    playmode = PlayMode.Pause;
                    BriveriaPlayerWindow.player.Ctlcontrols.pause();
                    break;
                case PlayMode.Pause:
                case PlayMode.Stop:
                    //Rows[20][3] 	Rows[21][3] 	Rows[22][3]
                    if (BriveriaPlayerWindow.bRadio == false)
                        new SetImgBinding("Rows[19][3]", (Image)sender);
                    playmode = PlayMode.Play;
                    BriveriaPlayerWindow.player.Ctlcontrols.play();
                    SetPlayButton(!BriveriaPlayerWindow.bRadio);
                    break;
            }
            if (BriveriaPlayerWindow.bRadio == false)
                SetPlayButton(BriveriaPlayerWindow.m_PlayType.Uri);
        }


        private void StopButton_MouseEnter(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[33][3]", (Image)sender);
        }

        private void StopButton_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[32][3]", (Image)sender);
        }

        private void StopButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[31][3]", (Image)sender);
        }

        /// <summary>
        /// Stops the player, resets the play button to its play image and enables it; in radio
        /// mode, all player windows are hidden too. Failures are swallowed.
        /// </summary>
        private void StopButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            try
            {
                new SetImgBinding("Rows[33][3]", (Image)sender);
                new SetImgBinding("Rows[21][3]", PlayButton);
                playmode = PlayMode.Stop;
                BriveriaPlayerWindow.player.Ctlcontrols.stop();
                SetPlayButton(true);

                if (BriveriaPlayerWindow.bRadio)
                {
                    BriveriaPlayerWindow.HideAllWindows(true);
                }

            }
            catch
            {

            }
        }

        private void PreButton_MouseEnter(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[25][3]", (Image)sender);
        }

        private void PreButton_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[24][3]", (Image)sender);
        }

        private void PreButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[23][3]", (Image)sender);
        }

        private void PreButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[25][3]", (Image)sender);
        }

        private void NextButton_MouseEnter(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[13][3]", (Image)sender);
        }

        private void NextButton_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[12][3]", (Image)sender);
        }

        private void NextButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[11][3]", (Image)sender);
        }

        private void NextButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[13][3]", (Image)sender);
        }

        /// <summary>
        /// The sound button's hover, leave and press images all follow main_win.b_mute.
        /// </summary>
        private void SoundButton_MouseEnter(object sender, MouseEventArgs e)
        {
            if (main_win.b_mute == true)
            {
                new SetImgBinding("Rows[16][3]", (Image)sender);//mute;
            }
            else
                new SetImgBinding("Rows[30][3]", (Image)sender);
        }

        private void SoundButton_MouseLeave(object sender, MouseEventArgs e)
        {
            if (main_win.b_mute == true)
            {
                new SetImgBinding("Rows[15][3]", (Image)sender);//mute;

            }
            else
                new SetImgBinding("Rows[29][3]", (Image)sender);
        }

        private void SoundButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (main_win.b_mute == true)
            {
                new SetImgBinding("Rows[14][3]", (Image)sender);//mute;
            }
            else
                new SetImgBinding("Rows[28][3]", (Image)sender);
        }

        /// <summary>
        /// Release flips the saved mute flag, the hover image and the player's mute setting
        /// together.
        /// </summary>
        private void SoundButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (main_win.b_mute == true)
                {
                    main_win.b_mute = false;
                    SetMute(false, true);
                    BriveriaPlayerWindow.m_MediaPlayer.settings.mute = false;
                }
                else
                {
                    main_win.b_mute = true;
                    SetMute(true, true);
                    BriveriaPlayerWindow.m_MediaPlayer.settings.mute = true;
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Cancels every close request until CloseWindow has set m_bCanClose.
        /// </summary>
        private void Win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //close
            if (m_bCanClose == false)
                e.Cancel = true;
        }

        public void CloseWindow()
        {
            m_bCanClose = true;
            this.Close();
        }

        /// <summary>
        /// Enables the play button and allows pausing only when the player is not in radio mode; a
        /// disabled button is drawn at 0.3 opacity.
        /// </summary>
        public void SetPlayButton(string url)
        {
            bool IsEnabled = BriveriaPlayerWindow.bRadio == false;
            PlayButton.IsEnabled = IsEnabled;
            m_bCanPause = IsEnabled;
            if (IsEnabled)
                PlayButton.Opacity = 1.0;
            else PlayButton.Opacity = 0.3;
        }
        /// <summary>
        /// Sets the button's enabled state, m_bCanPause and opacity from one flag.
        /// </summary>
        public void SetPlayButton(bool bCanPause)
        {
            PlayButton.IsEnabled = bCanPause;
            m_bCanPause = bCanPause;
            if (bCanPause)
                PlayButton.Opacity = 1.0;
            else PlayButton.Opacity = 0.3;
        }

        public bool GetPlayButtonEnabled()
        {
            return PlayButton.IsEnabled;
        }
    }
}
