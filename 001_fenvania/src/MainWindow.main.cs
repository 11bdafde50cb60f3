using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace fenvania
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The first command-line argument, set by App at start-up.
        /// </summary>
        public static string command_line = "";

        /// <summary>
        /// Polls the featured loader until its category tree (or a web error) is there.
        /// </summary>
        private DispatcherTimer Check_FeaturedData_Timer;

        /// <summary>
        /// UIFunction runs the startup checks, loads the skin and calls InitializeComponent itself,
        /// so the constructor must not call it. The store is shown once the featured category tree
        /// has arrived: the poll posts MS_GetDataOk (or MS_WebFailed) and the message hook goes on.
        /// </summary>
        public MainWindow()
        {
            uifunc = new UIFunction(this);
            uifunc.PrepareForUIShow();
            new SetThreePicBtnBinding(btn_setting, "Rows[15][17]", "Rows[16][17]", "Rows[14][17]");
            new SetThreePicBtnBinding(btn_mini, "Rows[9][17]", "Rows[10][17]", "Rows[8][17]");
            new SetThreePicBtnBinding(btn_close, "Rows[19][1]", "Rows[20][1]", "Rows[18][1]");
            // Each first-page column shows two tiles a row, one row per 150 units of list height.
            iColumnCount = 2;
            iRowCount = Math.Max(1, ((int)cur_resolution.Height - 115 - 55) / 150);
            SourceInitialized += new EventHandler(MainWindow_SourceInitialized);
            // A launch at system start only prefetches the data (PreDataOk ends it), out of sight.
            if (command_line == "/start")
            {
                ShowInTaskbar = false;
                WindowState = WindowState.Minimized;
            }

            UserManager = new UserManager();
            UserManager.LoadContentList();
            VisibleAni();
            Check_FeaturedData_Timer = new DispatcherTimer();
            Check_FeaturedData_Timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Check_FeaturedData_Timer.Tick += new EventHandler(Check_FeaturedData);
            Check_FeaturedData_Timer.Start();
        }

        private void Check_FeaturedData(object sender, EventArgs e)
        {
            // The tree is marked whole after a web error too; one provider's failed request may
            // set m_webexception while the tree is still loading, so only the whole tree counts.
            if (UserManager.GetFeatureContentList.m_common_MainCategoryList.b_AllMaincategoryOk)
            {
                Check_FeaturedData_Timer.Stop();
                SendMessageToMainWin(UserManager.GetFeatureContentList.m_webexception == "" ? WM_MESSAGE.MS_GetDataOk : WM_MESSAGE.MS_WebFailed);
            }
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        /// Posts one of the WM_MESSAGE ids to this window; WndProc handles it on the UI thread.
        /// </summary>
        public void SendMessageToMainWin(int msg)
        {
            OneInstance.OneInstance.PostMessage((int)new WindowInteropHelper(this).Handle, msg, 0, 0);
        }

        /// <summary>
        /// MS_AutoLaunch comes from a second instance, which left its launch URL in the registry.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_MESSAGE.MS_GetDataOk || msg == WM_MESSAGE.MS_WebFailed)
            {
                uifunc.CloseWaitWindow();
                uifunc.PreDataOk();
                uifunc.ShowStore();
                ShowLicensePage();
                // The update checker runs beside the program; NotifyLivaUpData tells it when the
                // program closes.
                uifunc.CallLiveUpData();
            }
            else if (msg == WM_MESSAGE.MS_LoginOk)
            {
                LoginOk();
            }
            else if (msg == WM_MESSAGE.MS_LoginFailed)
            {
                // A failed login after a logout leaves the user logged out.
                if (tb_login.Text == CommonString.strLogout)
                {
                    UserManager.m_loginStatus = 0;
                    tb_login.Text = CommonString.strLogin;
                    lb_user.Text = CommonString.strPlease;
                    uifunc.ClearLocalXml();
                    // Else a new login as that account takes the login window's "same account" branch and skips MS_LoginOk.
                    windowlogin.PreAccountID = "";
                }
                uifunc.ShowLoginWindowAgain();
            }
            else if (msg == WM_MESSAGE.MS_NotifyReturnOk)
            {
                uifunc.Visvible_Current_Canvas();
            }
            else if (msg == WM_MESSAGE.MS_ShowAndGetData)
            {
                uifunc.HideToShowMainWindow();
                uifunc.ShowStore();
            }
            else if (msg == WM_MESSAGE.MS_AutoLaunch)
            {
                strAutoLaunchUrl = RegistryOperations.GetKeyVauleFromReg("software\\BRIVERIA\\Vibe", "autolaunchurl");
                init_custom_protocol();
            }
            else
            {
                return IntPtr.Zero;
            }
            handled = true;
            return IntPtr.Zero;
        }
    }
}
