using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using AxWMPLib;
using AxShockwaveFlashObjects;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Timers;
using System.Windows.Threading;

using System.Management;


namespace fenvania
{
    /// <summary>
    /// Interaction logic for myPlayerControl.xaml
    /// </summary>
    public partial class myPlayerControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 播放显示区域
        /// </summary>
        WindowsFormsHost host = new WindowsFormsHost();
        /// <summary>
        /// 媒体播放控件
        /// </summary>
        AxWindowsMediaPlayer m_MediaPlayer = new AxWindowsMediaPlayer();
        /// <summary>
        /// flash播放控件
        /// </summary>
        AxShockwaveFlash m_FlashPlayer = new AxShockwaveFlash();
        /// <summary>
        /// 浏览控件
        /// </summary>
        System.Windows.Forms.WebBrowser m_WebBrowser;
        /// <summary>
        /// 播放内容类型
        /// </summary>
        int[] m_typeList = new int[1000];

        /// <summary>
        /// 播放内容路径
        /// 播放内容编号
        /// </summary>
        string[] m_urlList = new string[1000];

        /// <summary>
        /// 播放列表总数
        /// </summary>
        int m_numList;
        /// <summary>
        /// 播放列表当前序号
        /// </summary>
        int m_iCurrent;
        /// <summary>
        /// Holds the type of the item that was current before the last advance; -1 means nothing
        /// has been shown yet. Play decides the host child from host.Child, not from this.
        /// </summary>
        int m_lasttype = -1;

        /// <summary>
        /// 定时器
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer(); 


        DispatcherTimer tt = new DispatcherTimer();
        public MainWindow main_win;

        /// <summary>
        /// The control is sized to the main window's current resolution so the single hosted player
        /// fills the whole screen.
        /// </summary>
        public myPlayerControl(MainWindow mainwin)
        {
            main_win = mainwin;
            InitializeComponent();


            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win. cur_resolution.Height;

            player_canvas.Width = this.Width;
            player_canvas.Height = this.Height;
            player_canvas.Children.Add(host);

            Canvas.SetLeft(host, 0);
            Canvas.SetTop(host, 0);
            host.Width = this.Width;
            host.Height = this.Height;

            main_win.MouseEnterEvent += new MouseEnterDelegate(mainwin_MouseEnterEvent);
            main_win.MouseLeaveEvent += new MouseLeaveDelegate(mainwin_MouseLeaveEvent);
        }

        void mainwin_MouseLeaveEvent(MainWindow test)
        {
            return;
        }

        void mainwin_MouseEnterEvent(MainWindow test)
        {
            return;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces the media player created at field initialisation, so the earlier instance,
            // which has no PlayStateChange handler, is never hosted; Play attaches the handler
            // again when it recreates the player after disposal.
            m_MediaPlayer = new AxWindowsMediaPlayer();
            m_MediaPlayer.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(MediaPlayer_PlayStateChange);
        }

        /// <summary>
        /// 添加播放内容接口
        /// </summary>
        /// <param name="type">
        /// 0：网页
        /// 1：flash
        /// 2：媒体播放器
        /// </param>
        /// <param name="url"></param>
        public void AddMedia(int type, string url)
        {
            // The lists hold 1000 entries; a 1001st call throws IndexOutOfRangeException, and
            // entries are only reclaimed by ClearMedia.
            m_typeList[m_numList] = type;
            m_urlList[m_numList] = url;
            m_numList++;
        }



        /// <summary>
        /// 开始播放媒体
        /// </summary>
        public void Play()
        {
            // Plays the entry at m_iCurrent; with an empty list this reads the zeroed array and
            // takes the web page branch with a null URL.
            switch (m_typeList[m_iCurrent])
            {
                //webbrowser
                case 0:
                    System.Windows.Forms.WebBrowser oldBrowser = m_WebBrowser;
                    m_WebBrowser = new System.Windows.Forms.WebBrowser();
                    m_WebBrowser.DocumentCompleted += m_WebBrowser_DocumentCompleted;
                    // Each web page gets a fresh browser, which always becomes the hosted child;
                    // the previous browser is released once it has been replaced.
                    if (host.Child != m_WebBrowser)
                    {
                        host.Child = m_WebBrowser;
                    }
                    if (oldBrowser != null)
                    {
                        oldBrowser.Dispose();
                    }

                    m_WebBrowser.Url = new Uri(m_urlList[m_iCurrent]);

                    break;
                //flash
                case 1:
                    // Stop and player_exit dispose the flash control, so it is rebuilt here before
                    // reuse.
                    if (m_FlashPlayer.IsDisposed)
                    {
                        m_FlashPlayer = new AxShockwaveFlash();
                    }
                    if (host.Child != m_FlashPlayer)
                    {
                        host.Child = m_FlashPlayer;
                    }
                    m_FlashPlayer.Movie = m_urlList[m_iCurrent];
                    m_FlashPlayer.ScaleMode = 2;
                    break;
                //多媒体
                case 2:
                    // Stop and player_exit dispose the media player, so it is rebuilt here before
                    // reuse; a rebuilt instance gets the PlayStateChange handler attached.
                    if (m_MediaPlayer.IsDisposed)
                    {
                        m_MediaPlayer = new AxWindowsMediaPlayer();
                        m_MediaPlayer.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(MediaPlayer_PlayStateChange);
                    }
                    if (host.Child != m_MediaPlayer)
                    {
                        host.Child = m_MediaPlayer;
                    }

                    //解决多媒体切换问题
                    m_MediaPlayer.currentPlaylist = m_MediaPlayer.newPlaylist("new", "");

                    // Every media item in the whole list, not just the current one, goes into one
                    // playlist, so the player itself steps through them in order.
                    for (int i = 0; i < m_numList; i++)
                    {
                        if (m_typeList[i] == 2)
                        {
                            m_MediaPlayer.currentPlaylist.appendItem(m_MediaPlayer.newMedia(m_urlList[i]));
                        }
                    }
                    m_MediaPlayer.Ctlcontrols.play();

                    break;
            }
        }

        void m_WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }

        /// <summary>
        /// 停止当前播放
        /// </summary>
        public void Stop()
        {
            try
            {
                switch (m_typeList[m_iCurrent])
                {
                    case 0:
                        m_WebBrowser.Dispose();
                        break;
                    case 1:
                        m_FlashPlayer.Stop();
                        m_FlashPlayer.Dispose();
                        break;
                    case 2:
                        m_MediaPlayer.Ctlcontrols.stop();
                        m_MediaPlayer.Dispose();
                        break;
                    case 3:
                        break;
                }
            }
            catch
            {
                // Failures while stopping are swallowed so tearing down a control never throws to
                // the caller.
                int i = 0;
                i++;
            }
        }


        /// <summary>
        /// 媒体播放窗口播放状态改变的事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MediaPlayer_PlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            //播放结束
            if (m_MediaPlayer.playState == WMPLib.WMPPlayState.wmppsMediaEnded)
            {
                // The player's own list holds only the media items (type 2), so the item it
                // plays next is the next type 2 entry. After the last one the index stays put.
                int next = this.m_iCurrent + 1;
                while (next < this.m_numList && m_typeList[next] != 2)
                {
                    next++;
                }
                if (next == this.m_numList)
                {
                    return;
                }

                // Only starts the timer; no Tick handler is attached to it in this control.
                timer.Start();

                // The type of the finished item is recorded before advancing.
                m_lasttype = m_typeList[m_iCurrent];
                m_iCurrent = next;
            }
        }


        /// <summary>
        /// 窗口退出程序
        /// </summary>
        public void player_exit()
        {
            try
            {
                // Only the control for the current item's type is released; controls of other
                // types stay alive.
                switch (m_typeList[m_iCurrent])
                {
                    case 0:
                        if (m_WebBrowser != null)
                        {
                            m_WebBrowser.Dispose();
                        }
                        break;
                    case 1:
                        if (m_FlashPlayer != null)
                        {
                            m_FlashPlayer.Stop();
                            m_FlashPlayer.Dispose();
                        }
                        break;
                    case 2:
                        if (m_MediaPlayer != null)
                        {
                            m_MediaPlayer.Ctlcontrols.stop();
                            m_MediaPlayer.Dispose();
                        }
                        break;
                    case 3:
                        break;
                }
            }
            catch
            {
                int i = 0;
                i++;
            }
        }


        #region  机型列表

        public void ClearMedia()
        {
            // Only the counters are reset; old entries stay in the arrays and are overwritten by
            // later AddMedia calls.
            this.m_numList = 0;
            this.m_iCurrent = 0;
            this.m_lasttype = -1;
        }

        public void AddPlaylist(ArrayList test)
        {
        }

        #endregion
    }
}
