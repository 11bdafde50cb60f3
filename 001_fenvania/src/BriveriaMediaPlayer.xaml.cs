/*
 * Hosts one full-screen window that plays a playlist item through one of three embedded controls:
 * a WinForms web browser, a Shockwave Flash control or the Windows Media Player ActiveX control,
 * each placed in a WindowsFormsHost. UpdateMedia is the entry point: it disposes the control used
 * for the previous item, asks a PlayerManager for the new item's play type and URI, applies login
 * and expiry checks, then calls UpdatePlayer to lay out this window and its companion windows and
 * load the content. Media Player items start one dispatcher pass later in InitPlayer. From then
 * on, the control's events drive a 100 ms position timer, the StatusChange, PlayStatusChange and
 * PlayingStatus events, and moving on with PlayNext. Close requests are cancelled, and
 * HideAllWindows instead shrinks the window to zero size and either tears down the player or hands
 * the list's Media Player items to the main window's background player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Threading;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Management;
using System.Web;

using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;//Dll use

using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;

using fenvania;

using WMPLib;
using AxWMPLib;
using AxShockwaveFlashObjects;

namespace fenvania
{
    public partial class BriveriaMediaPlayer : Window
    {
        /// <summary>
        /// Owning main window; it supplies volume and mute, login state, expiry date, the
        /// background player windows and the action log.
        /// </summary>
        private MainWindow MainWin;
        /// <summary>
        /// Items are cast to ContentData wherever the list is read; it is set only through
        /// SetPlayList and may be null until then.
        /// </summary>
        private ArrayList CurrentList = null;

        public string MediaName;
        public string SpId;
        /// <summary>
        /// Position of the playing item in CurrentList; it is compared with each item's
        /// playlist_index and advanced with wrap-around by PlayNext.
        /// </summary>
        public int CurrentIndex;

        //For play media file
        public AxWindowsMediaPlayer m_MediaPlayer = null;
        /// <summary>
        /// Recreated for every browser item in UpdatePlayer, because UpdateMedia and HideAllWindows
        /// dispose the previous instance.
        /// </summary>
        private ExtendWebBrowser m_WebBrower;
        private AxShockwaveFlash m_FlashPlayer;
        public AxWindowsMediaPlayer player = null;

        //Other ctrl
        public LeftSwitchWindow m_LeftCtrlWindow = null;
        /// <summary>
        /// The four companion windows below are created once in the constructor and only shown,
        /// hidden and moved after that, never recreated.
        /// </summary>
        public ControlWindow m_CtrlBar = null;
        public PlayList m_PlayListWindow = null;
        public PlayWindowCtrl m_PlayWindowCtrl = null;
        public AddressDisplay m_AddressWin = null;
        /// <summary>
        /// Holds the play type of the current item; its Kind decides which control gets torn down
        /// before the next item loads, so it must be replaced only after that teardown.
        /// </summary>
        public PlayType m_PlayType = new PlayType();
        /// <summary>
        /// "0" when the item is neither paid for nor free, otherwise "1"; passed to the left switch
        /// window when it is shown.
        /// </summary>
        public string strIsUpsell = "1";

        /// <summary>
        /// Zero-interval timer that runs InitPlayer once on the next dispatcher pass; InitPlayer
        /// stops it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Timer_InitPlayer = null;
        /// <summary>
        /// Polls the media position every 100 ms; it runs only while the Media Player control
        /// reports playing with isOnline true.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer Timer_GetCurrentPos = null;
        /// <summary>
        /// One-shot retry timers: a new instance is created each time an item can't be played, and
        /// it stops itself when it fires.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer Timer_PlayNext = null;
        public System.Windows.Threading.DispatcherTimer Timer_PlayNext_ExtendBgPlayer = null;
        /// <summary>
        /// Holds only the name of the media most recently started by InitPlayer, since it is
        /// cleared before each add.
        /// </summary>
        List<string> m_MediaName = new List<string>();
        /// <summary>
        /// Primary screen size taken from common.GetCurrentResolution in the constructor; all
        /// window placement below is measured against it.
        /// </summary>
        System.Windows.Size CurrentResolution;
        /// <summary>
        /// Cleared by SetCurrentPos when a seek pauses playback; nothing in this class sets it
        /// back.
        /// </summary>
        public bool bDisplayState = true;

        public bool bRadio = false;
        /// <summary>
        /// True when the content list's "actiontype" for the item is "default"; the browser item is
        /// then opened outside this window.
        /// </summary>
        private bool b_iexplore = false;
        /// <summary>
        /// True when the item's "authtype" is "SSO"; the browser item is then routed through the
        /// member host's ticket pages.
        /// </summary>
        private bool b_sso = false;
        //For playmeida info
        public WMPPlayState PlayStatus;
        public WMPOpenState PlayerStatus;
        /// <summary>
        /// Duration in seconds, captured when playing first starts the position timer;
        /// SetCurrentPos scales seeks against it.
        /// </summary>
        public double totaltime = 0;
        public double currenttime = 0;
        public string totaltimeString;
        public string currenttimeString;

        //Backgroud playing
        public bool bDemand = false;
        /// <summary>
        /// Set to 1 when HideAllWindows hands playback to the background player.
        /// </summary>
        public int backplayer_state = 0;

        public ContentData data;
        public bool bSwitch;

        /// <summary>
        /// Parameterless notifications; subscribers read PlayStatus, PlayerStatus and the time
        /// fields of this object.
        /// </summary>
        public delegate void MediaPlayStatusChange();
        public delegate void MyPlayStatusChange();
        public delegate void PlayProcessing();

        public event MediaPlayStatusChange StatusChange;
        public event MyPlayStatusChange PlayStatusChange;
        /// <summary>
        /// Raised on every position timer tick while media is playing.
        /// </summary>
        public event MyPlayStatusChange PlayingStatus;

        /// <summary>
        /// Collapses this window and its companions to nothing; bClose chooses between ending Media
        /// Player playback and handing it over to background playback.
        /// </summary>
        public void HideAllWindows(bool bClose)
        {
            try
            {
                // A pending skip-to-next retry would otherwise fire after the window is gone and
                // start another item.
                if (Timer_PlayNext != null)
                {
                    Timer_PlayNext.Stop();
                }
                m_LeftCtrlWindow.Visibility = Visibility.Hidden;
                m_PlayListWindow.Visibility = Visibility.Hidden;
                m_CtrlBar.Visibility = Visibility.Hidden;
                m_PlayWindowCtrl.Visibility = Visibility.Hidden;
                m_AddressWin.Visibility = Visibility.Hidden;
                this.Width = 0;
                this.Height = 0;

                // The literal cases 0, 1 and 2 dispose the browser, the Flash control and the
                // Media Player control in that order; any other Kind disposes nothing.
                switch (m_PlayType.Kind)
                {
                    case 0:
                        if (m_WebBrower != null && m_WebBrower.IsDisposed == false)
                        {
                            m_WebBrower.Dispose();
                        }
                        break;
                    case 1:
                        if (m_FlashPlayer != null && m_FlashPlayer.IsDisposed == false)
                        {
                            m_FlashPlayer.Stop();
                            m_FlashPlayer.Dispose();
                        }
                        break;
                    case 2:
                        if (bClose)
                        {
                            // Stopping the poll first keeps it from reading position from a
                            // control that is about to be disposed.
                            Timer_GetCurrentPos.Stop();
                            if (m_MediaPlayer != null && m_MediaPlayer.IsDisposed == false)
                            {
                                m_MediaPlayer.Dispose();
                            }
                        }
                        else
                        {
                            // The current Media Player control is not disposed on this path; the
                            // whole list is passed to the main window's background player window,
                            // which is created on first use.
                            backplayer_state = 1;
                            if (MainWin.BackgroundPlayWindowWithExternPlayer == null) {
                                MainWin.BackgroundPlayWindowWithExternPlayer = new BgPlayWindow(MainWin);
                            }
                            MainWin.BackgroundPlayWindowWithExternPlayer.b_IsVisible = true;
                            if (MainWin.BackgroundPlayWindow != null)
                            {
                                // Only one background player may remain, so the other background
                                // window is closed.
                                MainWin.BackgroundPlayWindow.CloseWin();
                            }

                            ArrayList newlist = new ArrayList();
                            // Keeps only the items whose play type is Media Player, creating and
                            // checking a PlayerManager for any item that has none yet; a null
                            // CurrentList throws here and only the log entry happens.
                            foreach (ContentData tempdata in CurrentList)
                            {
                                if (tempdata.pm == null)
                                {
                                    tempdata.pm = new PlayerManager(tempdata, MainWin);
                                    tempdata.pm.Check();
                                }
                                if (tempdata.pm.getPlayType().Kind == MimeType.WMP)
                                {
                                    newlist.Add(tempdata);
                                }
                            }
                            // Finds where the current item sits in the filtered list, e.g.
                            // playlist indexes 0 to 4 with 1 and 3 not Media Player give [0, 2,
                            // 4], and CurrentIndex 2 gives new_index 1; if the current item isn't
                            // in it, new_index ends up equal to the filtered count.
                            int new_index = 0;
                            foreach (ContentData newdata in newlist)
                            {
                                if (newdata.playlist_index == CurrentIndex)
                                {
                                    break;
                                }
                                new_index++;
                            }
                            MainWin.BackgroundPlayWindowWithExternPlayer.SetExternalMedia(newlist, new_index);
                            MainWin.BackgroundPlayWindowWithExternPlayer.Owner = this.MainWin;
                        }
                        break;
                }
                // Hands focus back to the owner window, since this window is now zero-sized.
                this.Owner.Focus();

            }
            catch (Exception Ex)
            {
                Log.Debug(Log.GetLineNum(), Ex.Message);
            }
        }

        /// <summary>
        /// Builds every control and companion window once, sizes the host for the screen, then
        /// collapses the window until UpdatePlayer shows it.
        /// </summary>
        public BriveriaMediaPlayer(MainWindow main_win)
        {
            InitializeComponent();

            MainWin = main_win;
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            CurrentResolution = common.GetCurrentResolution();

            DPI dpi = common.GetCurrentDPI();

            this.Left = 0;
            this.Top = 0;
            // The window is enlarged by the DPI factors and the canvas is scaled back by their
            // inverse, e.g. a 1920-wide screen with dpi_x 1.25 gives Width 2400 scaled by 0.8 to
            // 1920.
            this.Width = CurrentResolution.Width * dpi.dpi_x;
            this.Height = CurrentResolution.Height * dpi.dpi_y;
            PlayerFormsHost.Width = this.Width;
            img_screenshot.Width = this.Width;
            MainCanvas.RenderTransform = new ScaleTransform(1.0 / dpi.dpi_x, 1.0 / dpi.dpi_y, 0, 0);

            m_MediaPlayer = new AxWindowsMediaPlayer();

            this.m_WebBrower = new ExtendWebBrowser();
            m_WebBrower.BeforeNewWindow += new EventHandler(wb_BeforeNewWindow);
            m_WebBrower.Navigating += new WebBrowserNavigatingEventHandler(m_WebBrower_Navigating);
            m_FlashPlayer = new AxShockwaveFlash();

            m_LeftCtrlWindow = new LeftSwitchWindow(this, main_win);
            m_CtrlBar = new ControlWindow(this, main_win);
            m_PlayListWindow = new PlayList(main_win);
            m_PlayWindowCtrl = new PlayWindowCtrl(main_win, this);
            m_AddressWin = new AddressDisplay(main_win);

            // Leaves room for the control bar under the player: full height minus the bar's
            // height, plus one.
            PlayerFormsHost.Height = (CurrentResolution.Height * dpi.dpi_y) - m_CtrlBar.Height + 1;
            m_LeftCtrlWindow.Visibility = Visibility.Hidden;
            m_CtrlBar.Visibility = Visibility.Hidden;
            m_PlayListWindow.Visibility = Visibility.Hidden;
            m_PlayWindowCtrl.Visibility = Visibility.Hidden;
            m_AddressWin.Visibility = Visibility.Hidden;
            // The sizes above were needed only to measure the host; the window starts at zero size
            // and hidden.
            this.Width = 0;
            this.Height = 0;

            Timer_InitPlayer = new System.Windows.Threading.DispatcherTimer();
            // An interval of zero makes InitPlayer run on the next dispatcher pass after Start, so
            // the host's Child is swapped after the current layout changes.
            Timer_InitPlayer.Interval = new TimeSpan(0, 0, 0, 0, 0);
            Timer_InitPlayer.Tick += new EventHandler(InitPlayer);

            Timer_GetCurrentPos = new System.Windows.Threading.DispatcherTimer();
            Timer_GetCurrentPos.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_GetCurrentPos.Tick += new EventHandler(GetCurrentPos);

            this.Closing += new System.ComponentModel.CancelEventHandler(Win_Closing);
        }

        /// <summary>
        /// Blocks navigation to URLs that contain the store host substring unless the user is
        /// logged in with an expiry that is unset or not yet passed.
        /// </summary>
        private void m_WebBrower_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (e.Url.ToString().Contains("store.example"))
            {
                if (MainWin.UserManager.m_loginStatus != (int)LoginStatus.Login)
                {
                    e.Cancel = true;
                    // Hides every window before the login window appears, the same way UpdateMedia
                    // does for a store item.
                    m_LeftCtrlWindow.Visibility = Visibility.Hidden;
                    m_PlayListWindow.Visibility = Visibility.Hidden;
                    m_CtrlBar.Visibility = Visibility.Hidden;
                    m_PlayWindowCtrl.Visibility = Visibility.Hidden;
                    m_AddressWin.Visibility = Visibility.Hidden;
                    this.Width = 0;
                    this.Height = 0;

                    MainWin.uifunc.ShowLoginWindow();
                    MainWin.b_playpage_login_click = true;
                    return;
                }
                else
                {
                    // DateTime.MinValue marks that no expiry is recorded, so the expiry check is
                    // skipped then.
                    if (MainWin.m_expireddate != DateTime.MinValue)
                    {
                        if (DateTime.Now > MainWin.m_expireddate)
                        {
                            e.Cancel = true;
                            // The page is cancelled and a fresh login is started; the flag records
                            // that the login came from the play page on timeout.
                            MainWin.StartLogin();
                            MainWin.b_playpage_login_timeout = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends new-window requests into this same browser and cancels the popup, so links stay
        /// inside the player window.
        /// </summary>
        void wb_BeforeNewWindow(object sender, EventArgs e)
        {
            WebBrowserExtendedNavigatingEventArgs args = e as WebBrowserExtendedNavigatingEventArgs;

            m_WebBrower.Navigate(args.Url);

            args.Cancel = true;
        }

        /// <summary>
        /// Every close request is cancelled, so this window object stays alive and is hidden
        /// through HideAllWindows.
        /// </summary>
        private void Win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        public void SetPlayList(ArrayList list) { CurrentList = list; }

        /// <summary>
        /// Makes this window the WPF owner of all five companion windows, so they stay above it and
        /// minimize with it.
        /// </summary>
        public void SetOwer()
        {
            m_CtrlBar.Owner = this;
            m_LeftCtrlWindow.Owner = this;
            m_PlayListWindow.Owner = this;
            m_PlayWindowCtrl.Owner = this;
            m_AddressWin.Owner = this;
        }

        /// <summary>
        /// Reads the primary screen size in device-independent units without any DPI factor.
        /// </summary>
        System.Windows.Size GetCurrentResolution()
        {
            System.Windows.Size size = new System.Windows.Size();
            size.Width = SystemParameters.PrimaryScreenWidth;
            size.Height = SystemParameters.PrimaryScreenHeight;
            return size;
        }

        public void SetHostHeight(double height)
        {
            PlayerFormsHost.Height = height;
        }

        /// <summary>
        /// Tick handler for Timer_InitPlayer: puts the Media Player control into the host, loads a
        /// one-item playlist from m_PlayType.Uri, applies the saved volume and mute, and starts
        /// playback.
        /// </summary>
        private void InitPlayer(object source, EventArgs e)
        {
            try
            {
                PlayerFormsHost.Child = m_MediaPlayer;

                //normal
                m_MediaPlayer.uiMode = "None";
                m_MediaPlayer.currentPlaylist.clear();
                if (m_MediaName != null)
                {
                    m_MediaName.Clear();
                }
                m_MediaName.Add(MediaName);//save playnext link.
                // A new named playlist replaces the old one, so exactly one item is queued;
                // advancing is done by PlayNext, not by the control.
                m_MediaPlayer.currentPlaylist = m_MediaPlayer.newPlaylist("Briveria@Vibe PlayList", "");

                m_MediaPlayer.currentPlaylist.appendItem(m_MediaPlayer.newMedia(m_PlayType.Uri));

                // The timer is stopped only after the playlist is built; a failure earlier goes to
                // the catch, which also stops it.
                Timer_InitPlayer.Stop();

                // Volume and mute come from the main window so that every new control instance
                // starts with the user's last settings.
                m_MediaPlayer.settings.volume = (int)MainWin.player_sound;//avoid player on/off.
                if (m_CtrlBar != null)
                {
                    m_CtrlBar.SetSound(MainWin.player_sound);
                }

                if (MainWin.b_mute)
                {
                    m_MediaPlayer.settings.mute = true;
                    if (m_CtrlBar != null)
                    {
                        m_CtrlBar.SetMute(true, false);
                    }
                }
                else
                {
                    m_MediaPlayer.settings.mute = false;
                    if (m_CtrlBar != null)
                    {
                        m_CtrlBar.SetMute(false, false);
                    }
                }

                m_MediaPlayer.Ctlcontrols.play();

                // UpdatePlayer set the host width to 0 before starting this timer; full width is
                // restored only now that the control is loaded.
                PlayerFormsHost.Width = this.Width;
                // These handlers are attached to the current control instance, which is recreated
                // after each disposal.
                m_MediaPlayer.StatusChange += new EventHandler(wpfMediaPlayer_StatusChange);
                m_MediaPlayer.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(wpfMediaPlayer_PlayStateChange);

                player = m_MediaPlayer;
            }
            catch
            {
                // A failure before the Stop above must not leave the zero-interval timer firing.
                Timer_InitPlayer.Stop();
            }
        }
        /// <summary>
        /// Resets both positions to 0 and both display strings to "00:00".
        /// </summary>
        private void ClearTimeInfo()
        {
            currenttime = 0.0;
            currenttimeString = "00:00";
            totaltime = 0.0;
            totaltimeString = "00:00";
        }

        /// <summary>
        /// True only for absolute http or https URLs; a relative path or an ftp URL returns false.
        /// </summary>
        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Returns false for a URL that is empty after removing CR and LF; for the browser kind it
        /// also requires the URL as passed to parse as a Uri, and every other kind is accepted.
        /// </summary>
        private bool UrlAvailable(string url, int kind)
        {
            bool bValid = true;
            string tempurl = string.Empty;

            tempurl = url.Replace("\r", "");
            tempurl = tempurl.Replace("\n", "");
            if (tempurl.Equals(string.Empty))
            {
                return false;
            }
            switch (kind)
            {
                case (int)PlayerType.BrowserPlayer:
                    try
                    {
                        Uri notcare = new System.Uri(url);
                        bValid = true;
                    }
                    catch
                    {
                        bValid = false;
                    }
                    break;
                case (int)PlayerType.FlashPlayer:
                    break;
                case (int)PlayerType.BriveriaPlayer:
                default:
                    break;
            }
            return bValid;
        }

        /// <summary>
        /// Switches the player to a new item: records its flags, resets the control bar, disposes
        /// the control of the previous play type, resolves the new play type and runs the login
        /// gates; returns true only after UpdatePlayer has been called.
        /// </summary>
        public bool UpdateMedia(ContentData tempdata, bool tempbSwitch)
        {
            this.data = tempdata;
            this.bSwitch = tempbSwitch;
            this.strIsUpsell = "1";  // Default enable
            
            // For example, Paid "0" with IsFree "0" gives "0", while Paid "1" or IsFree "1" gives
            // "1".
            if (data.Paid != "1" && data.IsFree == "0")
            {
                strIsUpsell = "0";
            }
            else
            {
                strIsUpsell = "1";
            }

            string type = "";
            string auth = "";
            // Without the feature content list, both values stay empty, so the item is treated as
            // neither external nor SSO.
            if (MainWin.UserManager.GetFeatureContentList != null)
            {
                type = MainWin.UserManager.GetFeatureContentList.GetSpInfo(data, "actiontype");
                auth = MainWin.UserManager.GetFeatureContentList.GetSpInfo(data, "authtype");
            }
            if (type.Equals("default"))
            {
                b_iexplore = true;
            }
            else
            {
                b_iexplore = false;
            }
            if (auth.Equals("SSO"))
            {
                b_sso = true;
            }
            else
            {
                b_sso = false;
            }
            if (data.MainCategoryID.ToLower().Equals("radio"))
            {
                bRadio = true;
            }
            else
            {
                bRadio = false;
            }

            MediaName = data.Name;
            SpId = data.SPID;
            // A negative playlist_index leaves CurrentIndex at the previous value.
            if (data.playlist_index >= 0)
            {
                CurrentIndex = data.playlist_index;
            }

            m_CtrlBar.SetFileName(MediaName);
            m_CtrlBar.SetStrag(0);
            m_CtrlBar.SetTimeInfo("00:00", "00:00");

            m_PlayListWindow.SetList(CurrentList, data.playlist_index);

            ClearTimeInfo();
            // Teardown follows the old m_PlayType, which is why it comes before getPlayType
            // replaces it below; a failure here returns false and PlayNext then schedules a skip.
            try
            {
                switch (m_PlayType.Kind)
                {
                    case (int)PlayerType.BrowserPlayer:
                        if (m_WebBrower != null && m_WebBrower.IsDisposed == false)
                        {
                            m_WebBrower.Dispose();
                        }
                        break;
                    case (int)PlayerType.FlashPlayer:
                        if (m_FlashPlayer != null && m_FlashPlayer.IsDisposed == false)
                        {
                            m_FlashPlayer.Stop();
                            m_FlashPlayer.Dispose();
                        }
                        break;
                    case (int)PlayerType.BriveriaPlayer:
                        Timer_GetCurrentPos.Stop();
                        if (m_MediaPlayer != null && m_MediaPlayer.IsDisposed == false)
                        {
                            m_MediaPlayer.Dispose();
                        }
                        break;
                }
            }
            catch
            {
                return false;
            }
            data.pm = new PlayerManager(data, MainWin);
            data.pm.Check();
            m_PlayType = data.pm.getPlayType();
            // An empty URI or "FileNotExist" means nothing can be played; the second case also
            // marks the name shown on the control bar.
            if (m_PlayType.Uri == "" || m_PlayType.Uri == "FileNotExist")
            {
                if (m_PlayType.Uri == "FileNotExist")
                {
                    MediaName = MediaName + " " + CommonString.strFileNotExist;
                    m_CtrlBar.SetFileName(MediaName);
                }
                return false;
            }

            // Same gate as the browser's Navigating handler, applied before any control loads a
            // store item.
            if (m_PlayType.Uri.Contains("store.example"))
            {
                if (MainWin.UserManager.m_loginStatus != (int)LoginStatus.Login)
                {
                    m_LeftCtrlWindow.Visibility = Visibility.Hidden;
                    m_PlayListWindow.Visibility = Visibility.Hidden;
                    m_CtrlBar.Visibility = Visibility.Hidden;
                    m_PlayWindowCtrl.Visibility = Visibility.Hidden;
                    m_AddressWin.Visibility = Visibility.Hidden;
                    this.Width = 0;
                    this.Height = 0;

                    MainWin.uifunc.ShowLoginWindow();
                    MainWin.b_playpage_login_click = true;
                    return false;
                }
                else
                {
                    if (MainWin.m_expireddate != DateTime.MinValue)
                    {
                        if (DateTime.Now > MainWin.m_expireddate)
                        {
                            MainWin.StartLogin();
                            MainWin.b_playpage_login_timeout = true;
                            return false;
                        }
                    }

                }
            }

            // An SSO item shown inside this window needs a valid login ticket, so an expired login
            // starts a new login instead of playing.
            if (!b_iexplore && b_sso &&
                (MainWin.UserManager.m_loginStatus == (int)LoginStatus.Login) &&
                (MainWin.m_expireddate != DateTime.MinValue) &&
                (DateTime.Now > MainWin.m_expireddate))
            {
                MainWin.StartLogin();
                MainWin.b_playpage_login_timeout = true;
                return false;
            }

            UpdatePlayer(bSwitch, data);
            return true;
        }
        /// <summary>
        /// Shows and arranges the windows unless minimized, logs the action, then loads the item
        /// into the control matching m_PlayType.Kind; every exception is swallowed, so UpdateMedia
        /// still returns true.
        /// </summary>
        private void UpdatePlayer(bool bSwitch, ContentData data)
        {
            DPI dpi = common.GetCurrentDPI();

            try {
                bool b_list = true;
                // b_list ends up true when there is no list to show and false when CurrentList has
                // items.
                if (CurrentList == null || CurrentList.Count == 0) {
                    b_list = true;
                }
                else {
                    b_list = false;
                }
                bool bminimized = true;
                if (this.WindowState != WindowState.Minimized) {
                    bminimized = false;
                    m_LeftCtrlWindow.SetWindowModeAndShow(b_list, strIsUpsell, data);

                    // Places the play window control just above the top edge of the screen.
                    m_PlayWindowCtrl.Top = -m_PlayWindowCtrl.Height;
                    this.Visibility = Visibility.Visible;
                    this.Width = CurrentResolution.Width * dpi.dpi_x;
                    this.Height = CurrentResolution.Height * dpi.dpi_y;

                    m_LeftCtrlWindow.Visibility = Visibility.Visible;
                    m_PlayWindowCtrl.Visibility = Visibility.Visible;
                    m_AddressWin.Visibility = Visibility.Hidden;
                    if (!b_list) {
                        m_PlayListWindow.Visibility = Visibility.Visible;
                        // On a plain item change the playlist is kept out of view by moving it to
                        // the bottom edge of the screen; on a switch its position is kept.
                        if (!bSwitch) {
                            m_LeftCtrlWindow.SetPlayListMode(PlayListMode.Hide);
                            m_PlayListWindow.Top = CurrentResolution.Height;
                        }
                    }
                }

                // Every item that reaches this point is reported to the action log, whatever its
                // play type.
                MainWin.UserManager.sendActionLog(data, MainWin.m_actionlog);
                switch (m_PlayType.Kind) {
                    case (int)PlayerType.BrowserPlayer:
                        // External items are opened by the shell only when the window isn't
                        // minimized.
                        if (b_iexplore && (!bminimized)) {
                            if ((MainWin.UserManager.m_loginStatus == (int)LoginStatus.Login) && b_sso) {
                                var ticket = MainWin.UserManager.getTicket();
                                // The content URI is URL-encoded into the requestticket address,
                                // and that whole address is encoded again as the l parameter of
                                // appvalidateticket, so the ticket is checked before the content
                                // opens.
                                var url =
                                    Config.getValue("memberhost") + "/access/appvalidateticket/?a=" + ticket +
                                    "&l=" + HttpUtility.UrlEncode(Config.getValue("memberhost") + "/access/requestticket/?l=" + HttpUtility.UrlEncode(m_PlayType.Uri, System.Text.Encoding.UTF8), System.Text.Encoding.UTF8);
                                System.Diagnostics.Process.Start(url);
                            }
                            else if (IsWebUrl(m_PlayType.Uri))
                            {
                                System.Diagnostics.Process.Start(m_PlayType.Uri);
                            }

                        }
                        else {
                            m_AddressWin.Visibility = Visibility.Hidden;
                        }
                        // A new browser is needed because the previous one was disposed; handlers
                        // are attached again and script error dialogs are turned off.
                        this.m_WebBrower = new ExtendWebBrowser();
                        m_WebBrower.BeforeNewWindow += new EventHandler(wb_BeforeNewWindow);
                        m_WebBrower.Navigating += new WebBrowserNavigatingEventHandler(m_WebBrower_Navigating);
                        m_WebBrower.ScriptErrorsSuppressed = true;
                        if (!b_iexplore) {
                            if (b_sso && (MainWin.UserManager.m_loginStatus == (int)LoginStatus.Login)) {
                                // SSO items are posted as a form with si and l fields to the
                                // requestticket page, which is expected to redirect on to the
                                // content.
                                string postData = "si=" + SpId + "&l=" + HttpUtility.UrlEncode(m_PlayType.Uri, System.Text.Encoding.UTF8);
                                m_WebBrower.AllowNavigation = true;
                                m_WebBrower.AllowWebBrowserDrop = true;
                                string additionalHeaders = "Content-Type:  " + "application/x-www-form-urlencoded" + "\r\n";
                                UTF8Encoding enc = new UTF8Encoding();
                                byte[] postDataBytes = enc.GetBytes(postData);
                                byte[] postHeaderBytes = enc.GetBytes(additionalHeaders);
                                String url = Config.getValue("memberhost") + "/access/requestticket/";
                                m_WebBrower.Navigate(url, null, postDataBytes, additionalHeaders);
                            }
                            else
                            {
                                m_WebBrower.Navigate(m_PlayType.Uri);
                            }
                        }
                        // The browser goes into the host even for external items, where nothing
                        // was navigated.
                        PlayerFormsHost.Child = m_WebBrower;

                        m_CtrlBar.Visibility = Visibility.Hidden;
                        // Browser and Flash items have no control bar, so the host takes the full
                        // height plus one.
                        PlayerFormsHost.Height = (CurrentResolution.Height * dpi.dpi_y) + 1;
                        if (b_list) {
                            this.Top = 0;
                            if (m_PlayListWindow != null) {
                                this.m_PlayListWindow.Top = CurrentResolution.Height;
                            }
                        }
                        else {
                            if (m_PlayListWindow != null) {
                                if (m_PlayListWindow.Top < CurrentResolution.Height) {
                                    // When the playlist is visible, the window moves up by the
                                    // playlist's height in screen units, e.g. a height of 200 with
                                    // dpi_y 1.25 gives Top -160.
                                    this.Top = -((m_PlayListWindow.Height / dpi.dpi_y));
                                }
                                else {
                                    this.Top = 0;
                                }
                            }
                        }

                        break;
                    case (int)PlayerType.FlashPlayer:
                        m_FlashPlayer = new AxShockwaveFlash();
                        m_FlashPlayer.Movie = m_PlayType.Uri;
                        // Sets the Flash control's ScaleMode to 2.
                        m_FlashPlayer.ScaleMode = 2;
                        PlayerFormsHost.Child = m_FlashPlayer;
                        m_CtrlBar.Visibility = Visibility.Hidden;
                        PlayerFormsHost.Height = (CurrentResolution.Height * dpi.dpi_y) + 1;
                        if (b_list) {
                            this.Top = 0;
                            if (m_PlayListWindow != null) {
                                this.m_PlayListWindow.Top = CurrentResolution.Height;
                            }
                        }
                        else {
                            if (m_PlayListWindow != null) {
                                if (m_PlayListWindow.Top < CurrentResolution.Height) {
                                    this.Top = -((m_PlayListWindow.Height / dpi.dpi_y));
                                }
                                else {
                                    this.Top = 0;
                                }
                            }
                        }
                        break;
                    case (int)PlayerType.BriveriaPlayer:
                        // The control was disposed either by UpdateMedia or by HideAllWindows; a
                        // new one starts hidden when this window is minimized.
                        if (m_MediaPlayer.IsDisposed) {
                            m_MediaPlayer = new AxWindowsMediaPlayer();
                            if (this.WindowState == WindowState.Minimized) {
                                m_MediaPlayer.Visible = false;
                            }
                        }

                        // Zero width keeps the host empty until InitPlayer runs on the next pass
                        // and restores the width.
                        PlayerFormsHost.Width = 0;
                        Timer_InitPlayer.Start();

                        m_CtrlBar.ClearInfo();
                        m_CtrlBar.SetPlayButton(m_PlayType.Uri);
                        if ((!bminimized)) {
                            m_CtrlBar.Visibility = Visibility.Visible;
                        }

                        PlayerFormsHost.Height = (CurrentResolution.Height * dpi.dpi_y) - m_CtrlBar.Height + 1;
                        if (!bSwitch) {
                            this.Top = 0;
                            // Docks the bar to the screen bottom, e.g. 1080 - 60 / 1.25 = 1032; on
                            // a switch it also sits above the playlist's height, and the window's
                            // Top is left as it was.
                            m_CtrlBar.Top = CurrentResolution.Height - m_CtrlBar.Height / dpi.dpi_y;
                        }
                        else {
                            m_CtrlBar.Top = CurrentResolution.Height - (m_PlayListWindow.Height / dpi.dpi_y) - m_CtrlBar.Height / dpi.dpi_y;
                        }

                        // totaltimeString was reset by ClearTimeInfo in UpdateMedia, so the bar
                        // shows "00:00" for both times until playing starts.
                        m_CtrlBar.currentpercent = 0;

                        this.currenttime = 0.0;
                        this.currenttimeString = "00:00";
                        m_CtrlBar.SetTimeInfo(currenttimeString, totaltimeString);
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tick handler for the 100 ms poll: copies position into the time fields and raises
        /// PlayingStatus; errors, including one from an unsubscribed event, are ignored.
        /// </summary>
        private void GetCurrentPos(object source, EventArgs e)
        {
            try
            {
                this.currenttime = m_MediaPlayer.Ctlcontrols.currentPosition;
                this.currenttimeString = m_MediaPlayer.Ctlcontrols.currentPositionString;
                this.PlayingStatus();
                if (WindowState == WindowState.Minimized)
                {
                    // While minimized, the window is found by its title and hidden with ShowWindow
                    // code 0 (SW_HIDE).
                    int hWnd = OneInstance.OneInstance.FindWindow(null, "BriveriaMediaPlayer");
                    OneInstance.OneInstance.ShowWindow(hWnd, 0);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Seeks to a percentage of totaltime, e.g. 25 on a 240-second item gives 60 seconds;
        /// playback is paused first and this method does not resume it.
        /// </summary>
        public void SetCurrentPos(double percent)
        {
            try
            {
                bDisplayState = false;
                m_MediaPlayer.Ctlcontrols.pause();
                double tempPos = (double)(totaltime * percent / 100);
                m_MediaPlayer.Ctlcontrols.currentPosition = tempPos;
            }
            catch
            {
            }
        }

        public void SetSound(int sound)
        {
            m_MediaPlayer.settings.volume = sound;
        }
        public void SetMute(bool bMute)
        {
            m_MediaPlayer.settings.mute = bMute;
            // Stored on the main window so that InitPlayer applies the same mute setting to the
            // next control.
            MainWin.b_mute = bMute;
        }

        /// <summary>
        /// Keeps the open state for the control bar (ControlWindow.PlayerWindow_StatusChange) and
        /// tells it.
        /// </summary>
        void wpfMediaPlayer_StatusChange(object sender, EventArgs e)
        {
            // The open state is read from the control at event time, not from event arguments.
            this.PlayerStatus = m_MediaPlayer.openState;
            this.StatusChange();
        }

        /// <summary>
        /// Records the new play state and reacts to it: playing starts or stops the position poll,
        /// media end moves to the next item, and other states stop the poll.
        /// </summary>
        void wpfMediaPlayer_PlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {

            this.PlayStatus = m_MediaPlayer.playState;

            // PlayStatusChange is raised only when the control reports isOnline false, on every
            // state change.
            if(m_MediaPlayer.isOnline == false)
            {
                this.PlayStatusChange();
            }
            if (this.PlayStatus == WMPPlayState.wmppsPlaying)
            {
                if(m_MediaPlayer.isOnline == true)
                {
                // Duration is captured only when the poll is first started, since the timer is
                // then already running on later playing events.
                if (!Timer_GetCurrentPos.IsEnabled)
                {
                    Timer_GetCurrentPos.Start();
                    totaltime = m_MediaPlayer.currentMedia.duration;
                    totaltimeString = m_MediaPlayer.currentMedia.durationString;
                }
                }
                else
                {
                    if(Timer_GetCurrentPos.IsEnabled)
                    {
                        Timer_GetCurrentPos.Stop();
                    }
                }
            }
            else if (this.PlayStatus == WMPPlayState.wmppsMediaEnded)
            {
                Timer_GetCurrentPos.Stop();
                this.currenttime = 0.0;
                this.currenttimeString = "00:00";

                // When the external background player is visible, it moves on instead of this
                // window, and PlayNext is not called.
                if (MainWin.BackgroundPlayWindowWithExternPlayer != null)
                {
                    if (MainWin.BackgroundPlayWindowWithExternPlayer.b_IsVisible == true)
                    {
                        MainWin.BackgroundPlayWindowWithExternPlayer.UC_Display.SetNextIndex();
                        MainWin.BackgroundPlayWindowWithExternPlayer.UC_Display.ChangeMedia();
                        MainWin.BackgroundPlayWindowWithExternPlayer.UC_Display.UpdataList();

                        PlayItem currentmedia = (PlayItem)MainWin.BackgroundPlayWindowWithExternPlayer.UC_Display.GetCurrentMedia();
                        // If the background player's new item has no file, another advance is
                        // scheduled two seconds later.
                        if (currentmedia.data.PremiumURI == "FileNotExist")
                        {
                        Timer_PlayNext_ExtendBgPlayer = new System.Windows.Threading.DispatcherTimer();
                        Timer_PlayNext_ExtendBgPlayer.Interval = new TimeSpan(0, 0, 0, 2);
                        Timer_PlayNext_ExtendBgPlayer.Tick += new EventHandler(PlayNext_ExtendBgPlayer_Thread);
                        Timer_PlayNext_ExtendBgPlayer.Start();
                    }
                    return;
                    }
                }

                PlayNext();
            }
            else if (this.PlayStatus == WMPPlayState.wmppsReady)
            {
                return;
            }
            else if (this.PlayStatus == WMPPlayState.wmppsBuffering)
            {
            }
            else
            {
                if (m_MediaPlayer.isOnline == true)
                {
                    Timer_GetCurrentPos.Stop();
                        // Close to the end, within one second, the position is reset so the next
                        // display starts at zero, e.g. total 180 and current 179.4.
                        if ((totaltime - currenttime) <= 1.0 && totaltime != 0.0)
                        {
                            currenttime = 0.0;
                            currenttimeString = "00:00";
                        }

                }

            }
        }
        /// <summary>
        /// One-shot tick that advances the background player once more; it stops its timer before
        /// advancing.
        /// </summary>
        void PlayNext_ExtendBgPlayer_Thread(object source, EventArgs e)
        {
            Timer_PlayNext_ExtendBgPlayer.Stop();
            MainWin.BackgroundPlayWindowWithExternPlayer.UC_Display.SetNextIndex();
            MainWin.BackgroundPlayWindowWithExternPlayer.UC_Display.ChangeMedia();
            MainWin.BackgroundPlayWindowWithExternPlayer.UC_Display.UpdataList();
        }
        /// <summary>
        /// Advances CurrentIndex with wrap-around, moves the playlist highlight and plays that
        /// item; an item that can't be played schedules another PlayNext two seconds later, so
        /// unplayable items are skipped in turn.
        /// </summary>
        public void PlayNext()
        {
            try
            {
                CurrentIndex++;

                // For example, with five items, index 4 moves to 4 + 1 = 5 and wraps to 0.
                if (CurrentIndex >= CurrentList.Count)
                {
                    CurrentIndex = 0;
                }

                // Clears the highlight and background binding on every thumbnail on the current
                // page.
                for (int i = 0; i < m_PlayListWindow.ItemCanvas.Children.Count; ++i)
                {
                    Thumbnail temp = (Thumbnail)m_PlayListWindow.ItemCanvas.Children[i];
                    temp.b_highlight = false;
                    new SetImgBinding("Rows[0][2]", temp.imagebg);
                }

                // Thumbnails are per page, so the child index is CurrentIndex modulo CountPerPage,
                // e.g. index 8 with 6 per page selects child 2.
                Thumbnail currentplaydiv = (Thumbnail)m_PlayListWindow.ItemCanvas.Children[CurrentIndex % m_PlayListWindow.CountPerPage];
                currentplaydiv.b_highlight = true;
                new SetImgBinding("Rows[17][2]", currentplaydiv.imagebg);
                currentplaydiv.lb_name.SetResourceReference(TextBlock.StyleProperty, "textblock_content_name");

                if (CurrentList != null && CurrentIndex < CurrentList.Count)
                {
                    ContentData tempdata = (ContentData)CurrentList[CurrentIndex];

                    bool tempbSwitch = false;
                    // The playlist counts as shown when its Top is above the screen bottom; that
                    // tells UpdateMedia to treat this as a switch and keep the layout.
                    if (m_PlayListWindow.Top >= CurrentResolution.Height)
                    {
                        tempbSwitch = false;
                    }
                    else
                    {
                        tempbSwitch = true;
                    }

                    if (UpdateMedia(tempdata, tempbSwitch) == false)
                    {
                        // A new timer is created for each failed item; PlayNext_Thread stops it
                        // before trying the next one.
                        Timer_PlayNext = new System.Windows.Threading.DispatcherTimer();
                        Timer_PlayNext.Interval = new TimeSpan(0, 0, 0, 2);
                        Timer_PlayNext.Tick += new EventHandler(PlayNext_Thread);
                        Timer_PlayNext.Start();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// One-shot tick for the skip delay: it stops its own timer so PlayNext runs once.
        /// </summary>
        void PlayNext_Thread(object source, EventArgs e)
        {
            Timer_PlayNext.Stop();
            PlayNext();
        }

        /// <summary>
        /// Captures this window through GDI with PrintWindow, encodes it as JPEG in memory and
        /// shows the result in img_screenshot.
        /// </summary>
        public void Copy_from_Screen()
        {
            IntPtr winHandle = (IntPtr)OneInstance.OneInstance.FindWindow(null, "BriveriaMediaPlayer");
            IntPtr srcDC = OneInstance.OneInstance.GetWindowDC(winHandle);
            // The bitmap takes the window's Width and Height cast to int.
            IntPtr bmpHandle = OneInstance.OneInstance.CreateCompatibleBitmap(srcDC, (int)Width, (int)Height);
            IntPtr destDC = OneInstance.OneInstance.CreateCompatibleDC(srcDC);
            OneInstance.OneInstance.SelectObject(destDC, bmpHandle);
            // A flag value of 0 asks PrintWindow to draw the whole window into the memory DC that
            // holds the bitmap.
            OneInstance.OneInstance.PrintWindow(winHandle, destDC, 0x00000000);

            // FromHbitmap copies the GDI bitmap into a GDI+ Bitmap, so the device contexts can be
            // deleted after it.
            Bitmap snap = Bitmap.FromHbitmap(bmpHandle);

            OneInstance.OneInstance.DeleteDC(srcDC);
            OneInstance.OneInstance.DeleteDC(destDC);

            MemoryStream stream = new MemoryStream();
            snap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
            byte[] imageBytes = stream.GetBuffer();
            snap.Dispose();
            stream.Close();

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // The JPEG bytes are read into a new stream, because the stream they were written to
            // is already closed.
            bitmapImage.StreamSource = new MemoryStream(imageBytes);
            bitmapImage.EndInit();
            img_screenshot.Source = bitmapImage;
        }
    }
}
