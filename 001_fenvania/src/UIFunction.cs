/*
 * Runs the startup checks for a WPF window and then drives which of its many paired canvases is
 * visible. It holds the MainWindow passed to the constructor and reads and writes that window's
 * public fields and named elements directly. PrepareForUIShow must run first: it checks the
 * environment and whether another copy is running, loads the skin, calls InitializeComponent and
 * sizes the window. The tab methods and the Change_to_Imgview/Change_to_Listview switches build
 * page content on first use and then reuse one content_list per section. With bOpenAni set, a
 * switch records last_canvas and current_canvas and starts a fade or slide in Hidden_Last_Canvas,
 * which posts MS_NotifyReturnOk when it ends; Visvible_Current_Canvas then shows current_canvas
 * and makes it the new last_canvas. Native window and display calls go through the OneInstance
 * wrapper, which finds windows by their title.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Diagnostics;
using Microsoft.Win32;
using fenvania.MainPage;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using OneInstance;

namespace fenvania
{
    public class UIFunction
    {
        /// <summary>
        /// The window that every method here reads and writes, including its fields, named elements
        /// and dispatcher. Only the constructor assigns it.
        /// </summary>
        private MainWindow m_main_window;
        /// <summary>
        /// Canvas.Left of main_con as recorded on the previous tick of the return slide.
        /// AllItemMoveAniReturn compares the current position against it to detect a stalled slide,
        /// and resets it to 0 whenever the slide stops.
        /// </summary>
        private double lastpos;
        /// <summary>
        /// True once the return slide has moved main_con at least once. Until then
        /// AllItemMoveAniReturn skips its stall check, because there is no earlier position to
        /// compare with.
        /// </summary>
        private bool b_AniStart;
        public bool b_back;
        /// <summary>
        /// Backing delegate for ChangeSkin. Because it is private, only this class can raise the
        /// event, and the only place that does so is MWindowInitSkin.
        /// </summary>
        private event ChangeSkinDelegate _ChangeSkin;
        /// <summary>
        /// The explicit add and remove accessors forward to the private field. Outside code can
        /// therefore subscribe and unsubscribe, but it cannot raise the event or clear its
        /// handlers.
        /// </summary>
        public event ChangeSkinDelegate ChangeSkin
        {
            add
            {
                _ChangeSkin += value;
            }
            remove
            {
                _ChangeSkin -= value;
            }
        }
        /// <summary>
        /// Makes the first ShowStore call build the featured page directly even when bOpenAni is
        /// set, instead of going through Hidden_Last_Canvas. That path needs a last_canvas left by
        /// an earlier transition. ShowStore clears this flag on that first call.
        /// </summary>
        private bool b_first = true;
        /// <summary>
        /// Keeps the window reference and calls CommonStringPath.InitPath. This ensures InitPath
        /// has run before MWindowInitSkin and CallReaderBat build paths from
        /// CommonStringPath.commonpath.
        /// </summary>
        public UIFunction(MainWindow mainwin)
        {
            m_main_window = mainwin;
            CommonStringPath.InitPath();
        }
        /// <summary>
        ///  判断屏幕朝向
        ///  0：Briveria@Vibe监听到系统横屏
        ///  1：Briveria@Vibe监听到系统竖屏
        ///  2：Briveria@Vibe没有监听到系统横屏
        ///  3：Briveria@Vibe没有监听到系统竖屏
        /// </summary>
        /// <returns></returns>
        public int ScreenOriention()
        {
            // Reads the current display mode into a DEVMODE. The two name fields are filled with
            // 32 NUL characters, and dmSize is set to the marshalled size of the structure, which
            // EnumDisplaySettings requires before it fills the structure in.
            OneInstance.OneInstance.DEVMODE Dm = new OneInstance.OneInstance.DEVMODE();
            Dm.dmDeviceName = new String(new char[32]);
            Dm.dmFormName = new String(new char[32]);
            Dm.dmSize = (short)Marshal.SizeOf(Dm);
            // A zero return means the query failed. Execution then falls through to return 0, the
            // same code as the first state in the summary, so callers cannot tell a failed read
            // from that state.
            if (0 != OneInstance.OneInstance.EnumDisplaySettings(null, -1, ref Dm))
            {
                #region Make Default Screen Resolution (width<height)
                int tmp = Dm.dmPelsHeight;
                Dm.dmPelsHeight = Dm.dmPelsWidth;
                Dm.dmPelsWidth = tmp;
                #endregion
                // Maps the reported orientation onto the codes in the summary. A reported 3 gives
                // 1 and a reported 1 gives 3; these are the two portrait codes that
                // PrepareForUIShow, MWindowInitOneInstance and the tray click act on. Values 0 and
                // 2 pass through unchanged, and any other value becomes 0.
                switch (Dm.dmDisplayOrientation)
                {
                    case 3:
                        return 1;
                    case 1:
                        return 3;
                    case 0:
                        return 0;
                    case 2:
                        return 2;
                    default:
                        return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// 判断是否真的是竖屏
        /// </summary>
        /// <returns></returns>
        public bool IsScreenOrientionPortrait()
        {
            // Runs the same display query as ScreenOriention but reduces the result to a bool. It
            // is true exactly when ScreenOriention would return 1 or 3. A failed query or an
            // unrecognised orientation value gives false.
            OneInstance.OneInstance.DEVMODE Dm = new OneInstance.OneInstance.DEVMODE();
            Dm.dmDeviceName = new String(new char[32]);
            Dm.dmFormName = new String(new char[32]);
            Dm.dmSize = (short)Marshal.SizeOf(Dm);
            if (0 != OneInstance.OneInstance.EnumDisplaySettings(null, -1, ref Dm))
            {
                #region Make Default Screen Resolution (width<height)
                int tmp = Dm.dmPelsHeight;
                Dm.dmPelsHeight = Dm.dmPelsWidth;
                Dm.dmPelsWidth = tmp;
                #endregion
                switch (Dm.dmDisplayOrientation)
                {
                    case 3: return true;
                    case 1: return true;
                    case 0: return false;
                    case 2: return false;
                    default: return false;
                }
            }
            return false;
        }

        /// <summary>
        ///11.4.26 为了适配屏幕旋转的值为DEFAULT或者180的
        /// </summary>
        public void RecoverScreenOrientionDeskTop()
        {
            // Acts only when the current orientation value is 1 or 3; for 0, 2, any other value or
            // a failed query it does nothing. In those two cases it reads the orientation a second
            // time through ScreenOriention. Depending on that second read, it either brings the
            // existing window forward or rewrites the display mode with orientation 0.
            OneInstance.OneInstance.DEVMODE Dm = new OneInstance.OneInstance.DEVMODE();
            Dm.dmDeviceName = new String(new char[32]);
            Dm.dmFormName = new String(new char[32]);
            Dm.dmSize = (short)Marshal.SizeOf(Dm);
            // If the query fails, nothing is changed and the method simply returns.
            if (0 != OneInstance.OneInstance.EnumDisplaySettings(null, -1, ref Dm))
            {
                #region Make Default Screen Resolution (width<height)
                int tmp = Dm.dmPelsHeight;
                Dm.dmPelsHeight = Dm.dmPelsWidth;
                Dm.dmPelsWidth = tmp;
                #endregion
                // Cases 3 and 1 perform the same steps under different local names. Any other
                // orientation value leaves the display untouched.
                switch (Dm.dmDisplayOrientation)
                {
                    case 3:
                        #region 11.4.26增加雖然屏幕橫**來了，但實際安飛的狀態還是傾斜，當時你安飛在顯示的時候，但你顯示的幅度不是我希望的狀態
                        //你已經任意轉到已安飛為主的方向，例如 270
                        int iRecover270 = ScreenOriention();
                        // Reached only if the orientation changed between the two reads. In that
                        // case the existing window titled "DaldaTec.0" is maximised and brought to
                        // the front.
                        if (iRecover270 ==  0 || iRecover270 == 2)
                        {
                            int hWnd270 = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                            OneInstance.OneInstance.ShowWindow(hWnd270, 3);
                            OneInstance.OneInstance.SetForegroundWindow(hWnd270);
                        }
                        else
                        {
                            #region 恢复屏幕方向为横屏
                            // Reached when the second read still gives a portrait code. The
                            // DEVMODE read above is reused: its orientation is set to 0, dmFields
                            // is replaced by the combined flag value, and the result is passed to
                            // ChangeDisplaySettings with flag 29. The structure still holds the
                            // width and height swapped at the top of the method, so those swapped
                            // dimensions are sent along with the new orientation.
                            Dm.dmDisplayOrientation = 0;
                            Dm.dmFields = 0x180000;
                            Dm.dmFields |= 0x80;
                            Dm.dmDisplayOrientation = 0;
                            OneInstance.OneInstance.ChangeDisplaySettings(ref Dm, 29);
                            #endregion
                        }
                        #endregion
                        break;
                    case 1:
                        #region 11.4.26增加雖然屏幕橫**來了，但實際安飛的狀態還是傾斜，當時你安飛在顯示的時候，但你顯示的幅度不是我希望的狀態
                        //你已經任意轉到已安飛為主的方向，例如 270
                        int iRecover270Desk = ScreenOriention();
                        // Second read for case 1. Given the mapping in ScreenOriention, an
                        // unchanged value of 1 reads back as 3, so this normally takes the else
                        // branch and resets the orientation. The window is restored only if the
                        // orientation changed between the two reads.
                        if (iRecover270Desk == 0 || iRecover270Desk == 2)
                        {
                            // The same restore as in case 3. The handle found by title is passed
                            // to ShowWindow with 3 and then to SetForegroundWindow; FindWindow
                            // gives 0 when no window has that title.
                            int hWnd270Desk = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                            OneInstance.OneInstance.ShowWindow(hWnd270Desk, 3);
                            OneInstance.OneInstance.SetForegroundWindow(hWnd270Desk);
                        }
                        else
                        {
                            #region 恢复屏幕方向为横屏
                            Dm.dmDisplayOrientation = 0;
                            Dm.dmFields = 0x180000;
                            Dm.dmFields |= 0x80;
                            Dm.dmDisplayOrientation = 0;
                            OneInstance.OneInstance.ChangeDisplaySettings(ref Dm, 29);
                            #endregion
                        }
                        #endregion
                        break;
                }
            }
        }

        public void PrepareForUIShow()
        {
            // Runs the startup checks in a fixed order before any XAML is loaded: user account,
            // .NET 4, platform check, then single instance. Each of these may end the process. The
            // empty catch swallows any exception from any step, so a failure skips every later
            // step, including InitializeComponent, and shows nothing.
            try
            {
                MWindowIsGuest();
                MWindowIsDotNet();
                MWindowIsBriveria();
                MWindowInitOneInstance();
                #region 增加判斷，當不是開機啟動的時候，判斷如果適配豎屏時，我們就強行關軟件
                // Under the "/start" argument this orientation check is skipped entirely. An
                // automatic start therefore continues even in portrait, while an interactive start
                // is stopped here.
                if (MainWindow.command_line != "/start")//如果不是開機啟動時
                {
                    // Codes 1 and 3 are the two portrait results from ScreenOriention. Codes 0 and
                    // 2, and a failed query (which reads as 0), let startup continue.
                    int iTmpSO = ScreenOriention();
                    if (iTmpSO == 1 || iTmpSO == 3)
                    {
                        // This warning uses the same caption string that MWindowInitOneInstance
                        // searches for with FindWindow. A second launch can therefore see that
                        // this box is already open and avoid showing another.
                        System.Windows.MessageBox.Show(CommonString.strPMNSopport, "Briveria@Vibe");
                        common.KillSelf();
                        // Returning here skips skin loading and InitializeComponent if KillSelf
                        // hands control back to this caller.
                        return;
                    }
                }
                #endregion
                // Skin loading comes before InitializeComponent, so the window's Resources and
                // DataContext are already set when the XAML is loaded. The resolution and string
                // steps come after it because they use named elements such as main_canvas and
                // lb_user, which InitializeComponent assigns.
                MWindowInitSkin();
                m_main_window.InitializeComponent();
                MWindowInitresoulution();
                MWindowInitString();
            }
            catch
            { }
        }

        /// <summary>
        /// Compares the Windows user name with "Guest" using ordinary string equality, so a
        /// different casing does not match. On a match, the waiting window is closed, a message is
        /// shown unless the argument is "/start", and the process is ended.
        /// </summary>
        private void MWindowIsGuest()
        {
            if (System.Environment.UserName == "Guest")
            {
                // In every startup check, the waiting window is closed first, before any message
                // box and before KillSelf.
                CloseWaitWindow();//关闭当前的等待窗口
                if (MainWindow.command_line != "/start")
                {
                    System.Windows.MessageBox.Show(CommonString.strGuestAccountLim);
                }
                common.KillSelf();
            }
        }
        /// <summary>
        /// Ends the program when common.IsDotNet4 reports false. On an interactive start it also
        /// shows the tip and calls common.CallFrameWork first; under "/start" it ends without
        /// either.
        /// </summary>
        private void MWindowIsDotNet()
        {
            if (!common.IsDotNet4())
            {
                CloseWaitWindow();//关闭当前的等待窗口

                if (MainWindow.command_line != "/start")
                {
                    System.Windows.MessageBox.Show(CommonString.strDotNetTip);
                    // CallFrameWork runs only after the tip box has been dismissed, because
                    // MessageBox.Show blocks until the user closes it.
                    common.CallFrameWork();
                }
                common.KillSelf();
            }
        }
        /// <summary>
        /// Ends the program when the platform check in the helper class returns false. The message
        /// is shown only on an interactive start; under "/start" the process ends silently.
        /// </summary>
        private void MWindowIsBriveria()
        {
            if (!GetBriveriaInfo.IsBriveria())
            {
                CloseWaitWindow();//关闭当前的等待窗口

                if (MainWindow.command_line != "/start")
                {
                    System.Windows.MessageBox.Show(CommonString.strBriveriaOnly);
                }
                common.KillSelf();
            }
        }
        /// <summary>
        /// Ends the program when LimitTimer.CheckTimeOut reports that the time limit has passed. It
        /// also ends the program when the limit has not passed but LimitTimer.WriteCurTimer fails
        /// to record the current time. Both paths show the same expiry message on an interactive
        /// start and stay silent under "/start".
        /// </summary>
        private void MWindowTrialEnd()
        {
            if (LimitTimer.CheckTimeOut())
            {
                CloseWaitWindow();//关闭当前的等待窗口

                if (MainWindow.command_line != "/start")
                {
                    System.Windows.MessageBox.Show("Fenvania has passed its expiration date");
                }
                common.KillSelf();
            }
            else
            {
                // Reached only when the time limit has not passed. A false result from the write
                // ends the program exactly as expiry does.
                if (!LimitTimer.WriteCurTimer())
                {
                    CloseWaitWindow();//关闭当前的等待窗口

                    if (MainWindow.command_line != "/start")
                    {
                        System.Windows.MessageBox.Show("Fenvania has passed its expiration date");
                    }
                    common.KillSelf();
                }
            }
        }
        #region Make One Instance Code
        /// <summary>
        /// Does nothing unless common.PrevInstance reports another running copy. In that case this
        /// copy hands over to the running one and then always ends with Environment.Exit(0),
        /// whatever happens inside the try.
        /// </summary>
        private void MWindowInitOneInstance()
        {
            if (common.PrevInstance())
            {
                CloseWaitWindow();//关闭当前的等待窗口

                OneInstance.OneInstance oneInstance = new OneInstance.OneInstance();
                try
                {
                    #region 为了双实例而做的修改
                    // Codes 0 and 2 let the hand-over go ahead. The portrait codes 1 and 3 lead to
                    // the warning branch instead.
                    int iScreenOriention = ScreenOriention();//不是横屏就提醒
                    if ((iScreenOriention == 0) || (iScreenOriention == 2))//必须是横屏
                    {
                        // The handle found here receives both the auto-launch message and the
                        // restore calls below.
                        int prevWindowHandle = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                        // A command line containing the URL-scheme prefix is passed to the running
                        // copy through the registry. The value is stored as autolaunchurl under
                        // the HKCU settings key, and MS_AutoLaunch is then posted so the other
                        // process can read it. The write happens before the post, so the value is
                        // already in place when the message is handled.
                        if (MainWindow.command_line.Contains("fenvania://"))
                        {
                            //通过使用管理员运行的软件，去写以普通权限运行的软件才能读到的内容
                            //使用写当前用户的注册表
                            RegistryKey HKCU = Registry.CurrentUser;
                            // OpenSubKey with write access returns null when the key does not
                            // exist. SetValue then throws, the catch below swallows it, and both
                            // the message and the restore calls are skipped before the process
                            // exits.
                            RegistryKey childKey = HKCU.OpenSubKey("software\\BRIVERIA\\Vibe", true);//打开软件主配置
                            childKey.SetValue("autolaunchurl", MainWindow.command_line);
                            //然后通过发送消息，让主窗口手动去读
                            OneInstance.OneInstance.PostMessage(prevWindowHandle, WM_MESSAGE.MS_AutoLaunch, 0, 0);
                        }
                        // This is the same restore sequence used by the tray-icon left click:
                        // ShowWindow with 3, then SetForegroundWindow.
                        OneInstance.OneInstance.ShowWindow(prevWindowHandle, 3);
                        OneInstance.OneInstance.SetForegroundWindow(prevWindowHandle);
                    }
                    else
                    {
                        //如果当横当时启动的时候，有实例名称存在的情况下，还竖屏，就弹出窗口提示“应用程序暂不支持PMS横向模式运行，请先关闭应用程序。”
                        int messageBoxHandle = OneInstance.OneInstance.FindWindow(null, "Briveria@Vibe");
                        // A window that already carries the warning caption means a warning box
                        // from this program is open, so a second one is not stacked on top.
                        // FindWindow returns 0 only when no such window exists.
                        if (messageBoxHandle == 0)//不存在等于不存在，其他的恶情况存在
                        {
                            System.Windows.MessageBox.Show(CommonString.strPMNSopport, "Briveria@Vibe");
                        }
                    }
                    #endregion
                }
                catch
                { }
                // Reached after every path through the try, including a swallowed exception. A
                // second copy therefore never continues into skin loading or InitializeComponent.
                System.Environment.Exit(0);
            }
        }

        #endregion
        #region Init skin
        /// <summary>
        /// Stores the result of GetSkin.GetDefaultSkin in DefaultSkinData; the tray icon later
        /// reads icon file paths from it by row index. Only non-null data with at least one column
        /// is bound as DataContext, announced through ChangeSkin and used to set skinfolder to the
        /// default folder. Otherwise skinfolder keeps whatever value it already had.
        /// </summary>
        private void MWindowInitSkin()
        {
            //使用get皮肤
            m_main_window.DefaultSkinData = GetSkin.GetDefaultSkin();
            if ((m_main_window.DefaultSkinData != null) && (m_main_window.DefaultSkinData.Columns.Count != 0))
            {
                m_main_window.DataContext = m_main_window.DefaultSkinData;
                if (_ChangeSkin != null)
                {
                    // Subscribers receive the relative folder string "skin\\default\\", the same
                    // value that is stored in skinfolder on the next line.
                    _ChangeSkin("skin\\default\\");
                }
                m_main_window.skinfolder = "skin\\default\\";
            }
            // The resource dictionary is loaded in every case, from commonpath + skinfolder +
            // "Dictionary.xaml". For example, a commonpath of "C:\App\" gives
            // "C:\App\skin\default\Dictionary.xaml". Because the Uri is absolute, commonpath must
            // be a rooted path, or the Uri constructor throws and PrepareForUIShow stops early.
            // Assigning Resources replaces the window's whole dictionary rather than merging into
            // it.
            string path1 = CommonStringPath.commonpath + m_main_window.skinfolder + "Dictionary.xaml";
            Uri uri1 = new Uri(path1, UriKind.Absolute);
            m_main_window.resource = new ResourceDictionary();
            m_main_window.resource.Source = uri1;
            m_main_window.Resources = m_main_window.resource;
        }
        #endregion
        #region Init Resolution
        private void MWindowInitresoulution()
        {
            // Multiplies the reported screen resolution by the DPI factors, sizes the window and
            // main_canvas to the scaled values, and then shrinks main_canvas back with an inverse
            // ScaleTransform. For example, 1920 by 1080 with factors of 1.25 becomes 2400 by 1350,
            // the transform scale is 0.8, and 2400 times 0.8 is 1920 again. The fixed offsets
            // below are subtracted from the scaled sizes, so in that example bg_02_mid gets 2400
            // minus 991, which is 1409.
            m_main_window.cur_resolution = common.GetCurrentResolution();
            DPI dpi = common.GetCurrentDPI();
            m_main_window.cur_resolution.Width *= dpi.dpi_x;
            m_main_window.cur_resolution.Height *= dpi.dpi_y;
            m_main_window.Width = m_main_window.cur_resolution.Width;
            m_main_window.Height = m_main_window.cur_resolution.Height;
            m_main_window.main_canvas.Width = m_main_window.cur_resolution.Width;
            m_main_window.main_canvas.Height = m_main_window.cur_resolution.Height;
            m_main_window.bg_02_mid.Width = m_main_window.main_canvas.Width - 991;
            //popup background height width
            m_main_window.bg_V_M.Width = m_main_window.cur_resolution.Width;
            // bg_V_M gets the scaled height minus 504, which is 846 in the example above. The
            // scaled height must be at least 504, because WPF rejects a negative Height with an
            // exception.
            m_main_window.bg_V_M.Height = m_main_window.cur_resolution.Height - 504;
            // This uses an offset of 992, one more than bg_02_mid, and is computed from
            // cur_resolution rather than main_canvas; the two hold the same width at this point.
            m_main_window.bg_M_B.Width = m_main_window.cur_resolution.Width - 992;
            // The inverse scale is applied only to main_canvas. The window itself keeps the scaled
            // size set above.
            ScaleTransform tran = new ScaleTransform(1.0 / dpi.dpi_x, 1.0 / dpi.dpi_y);
            m_main_window.main_canvas.RenderTransform = tran;
        }
        #endregion
        #region Init String
        private void MWindowInitString()
        {
            m_main_window.lb_user.Text = CommonString.strPlease;
            m_main_window.lb_store.Content = CommonString.strFeatured;
            m_main_window.lb_fav.Content = CommonString.strFav;
            m_main_window.lb_premium.Content = CommonString.strAll;
            m_main_window.lb_paid.Content = CommonString.strMyCollection;
            m_main_window.lb_history.Content = CommonString.strHiy;
            m_main_window.lb_ply.Content = CommonString.strPly;

            m_main_window.lb_searchtext_l.Content = CommonString.strSearch;
            m_main_window.tb_free_refresh.Text = CommonString.strReload;
            m_main_window.tb_paid_refresh.Text = CommonString.strReload;
            m_main_window.tb_all_refresh.Text = CommonString.strReload;
            m_main_window.tb_welcomepage.Text = CommonString.strHotNews;
            m_main_window.tb_login.Text = CommonString.strLogin;
            // Deferred at Background priority because ActualWidth stays 0 until layout has
            // measured the new login text. When this runs the width is known, and the login canvas
            // and its highlight image are made 11 and 10 units wider than the text.
            m_main_window.tb_login.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(
                delegate
                {
                    m_main_window.log_inout_canvas.Width = m_main_window.tb_login.ActualWidth + 11;
                    m_main_window.img_logout_hight.Width = m_main_window.tb_login.ActualWidth + 10;
                    return null;
                }
            ), null);
        }
        #endregion
        #region Call reader.bat
        public void CallReaderBat(string strFileName)
        {
            // Starts reader.bat from the reader subfolder of commonpath, with the file name as its
            // argument string. The argument is passed unchanged, so a name containing spaces
            // reaches the batch file as several arguments unless the caller has quoted it. With
            // the .NET Framework default of UseShellExecute true, WorkingDirectory is also where
            // the file name is looked up. Any failure to start, such as a missing batch file, is
            // swallowed.
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = "reader.bat",
                    Arguments = strFileName,
                    WorkingDirectory = CommonStringPath.commonpath + "briveria-reader\\"
                });
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Starts the update helper executable from the application's startup folder with
        /// "uninstall" and the current session id as arguments. The session id is read inside the
        /// try, so a null UserManager is swallowed in the same way as a failed start, and nothing
        /// runs.
        /// </summary>
        public void CallLiveUpData()
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = "FenvaNiaCheckUpdate.exe",
                    Arguments = "uninstall " + m_main_window.UserManager.SessionID,
                    WorkingDirectory = System.Windows.Forms.Application.StartupPath + "\\"
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts MS_NotifyLiveUpData to the update helper's window, found by its title, and skips
        /// the post when no such window exists. PostMessage queues the message and returns at once,
        /// so this method does not wait for the helper.
        /// </summary>
        public void NotifyLivaUpData()
        {
            int hWnd = OneInstance.OneInstance.FindWindow(null, "VibeLiveUpData");
            if (hWnd != 0)
            {
                OneInstance.OneInstance.PostMessage(hWnd, WM_MESSAGE.MS_NotifyLiveUpData, 0, 0);
            }
        }
        #region CloseWaitWindow
        /// <summary>
        /// Sends message 2 to the waiting window, found by title, and returns immediately if there
        /// is none. Unlike the PostMessage calls elsewhere, SendMessage waits until the target
        /// window has processed the message. Any exception from the lookup or the send is
        /// swallowed.
        /// </summary>
        public void CloseWaitWindow()
        {
            try
            {
                int hWnd = OneInstance.OneInstance.FindWindow(null, "FenvaNiaWaitingWindow");
                if (hWnd == 0)
                {
                    return;
                }
                OneInstance.OneInstance.SendMessage(hWnd, 2, 0, 0);
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Under "/start" the process is ended once data has arrived, so everything after the first
        /// check applies only to interactive runs. Otherwise it creates the return-slide timer and
        /// the empty lists, and attaches the window's mouse handlers.
        /// </summary>
        public void PreDataOk()
        {
            if (MainWindow.command_line == "/start")//开机启动时，数据接受完成后强行退出隐藏窗口
            {
                common.KillSelf();
            }
            // The interval is 1 ms. Each tick moves main_con by 40 in AllItemMoveAniReturn, so the
            // speed of the slide depends on how often the dispatcher actually delivers ticks, not
            // on this value.
            m_main_window.myTimer_ItemMoveAni_Return = new DispatcherTimer();
            m_main_window.myTimer_ItemMoveAni_Return.Interval = new TimeSpan(0, 0, 0, 0, 1);
            m_main_window.myTimer_ItemMoveAni_Return.Tick += new EventHandler(AllItemMoveAniReturn);
            // All lists start empty here. ReadLocalXml later replaces them with data read from the
            // per-user files, and ClearLocalXml empties them again.
            m_main_window.history_list = new ArrayList();
            m_main_window.favorite_list = new ArrayList();
            m_main_window.fav_id_list = new ArrayList();
            m_main_window.playlist_list = new ArrayList();
            m_main_window.ply_id_list = new ArrayList();
            m_main_window.downloadhis_id_list = new ArrayList();
            m_main_window.user_list = new ArrayList();
            m_main_window.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(m_main_window.Window1_MouseLeftButtonDown);
            m_main_window.MouseEnter += new System.Windows.Input.MouseEventHandler(m_main_window.Window1_MouseEnter);
            m_main_window.MouseLeave += new System.Windows.Input.MouseEventHandler(m_main_window.Window1_MouseLeave);
        }

        public void AllItemReturn()
        {
            // returnon stops a slide from being restarted while it is set. This class sets
            // returnon but never clears it, so once it is set every later call returns here until
            // other code resets it.
            if (m_main_window.returnon)
            {
                return;
            }
            else
            {
                m_main_window.returnon = true;
                // The tabs and view switches are disabled before the slide starts. In this class
                // they are enabled again only by OtherOpacityAnimation_Completed, after a fade-in
                // started in Visvible_Current_Canvas.
                DisableAllTag(true);
                DisableSwitcher(true);
                (m_main_window.main_con as System.Windows.Controls.Canvas).SetValue(System.Windows.Controls.Canvas.LeftProperty, 0.0);
                try
                {
                    // The timer is created only in PreDataOk. If that has not run, the null
                    // reference is swallowed here, nothing moves, and returnon stays set.
                    m_main_window.myTimer_ItemMoveAni_Return.Start();
                }
                catch
                {
                }
                return;
            }
        }

        /// <summary>
        /// Timer tick that moves main_con right by 40 per tick until its Left reaches
        /// cur_resolution.Width, then stops the timer and posts MS_NotifyReturnOk. For a width of
        /// 1920: AllItemReturn sets Left to 0. The first tick records lastpos 0 and moves to 40.
        /// Each later tick sees a gain of exactly 40, records the position and moves again. After
        /// 48 moves Left is 1920, and the next tick stops and notifies.
        /// </summary>
        public void AllItemMoveAniReturn(object source, EventArgs e)
        {
            if (b_AniStart)
            {
                double pos = (double)(m_main_window.main_con as System.Windows.Controls.Canvas).GetValue(System.Windows.Controls.Canvas.LeftProperty);
                // Stall check. If Left grew by less than 40 since the previous tick, something
                // other than this handler changed main_con's position. The timer then stops and
                // the state is reset, but MS_NotifyReturnOk is not posted in this case.
                if (pos - lastpos < 40)
                {
                    m_main_window.myTimer_ItemMoveAni_Return.Stop();
                    lastpos = 0;
                    b_AniStart = false;
                    return;
                }
            }
            // The limit is the scaled window width from MWindowInitresoulution, so the slide ends
            // once main_con has moved one full scaled width.
            if ((double)(m_main_window.main_con as System.Windows.Controls.Canvas).GetValue(System.Windows.Controls.Canvas.LeftProperty) >= m_main_window.cur_resolution.Width)
            {
                // This is the normal end of the slide. The state is cleared so that the next
                // AllItemReturn starts with the stall check switched off.
                m_main_window.myTimer_ItemMoveAni_Return.Stop();
                m_main_window.SendMessageToMainWin(WM_MESSAGE.MS_NotifyReturnOk);
                lastpos = 0;
                b_AniStart = false;
            }
            else
            {
                // The position is recorded before the move, so the next tick measures exactly this
                // move.
                lastpos = (double)(m_main_window.main_con as System.Windows.Controls.Canvas).GetValue(System.Windows.Controls.Canvas.LeftProperty);
                // Passing -40 to a method that subtracts its argument moves main_con 40 units to
                // the right.
                ChangeWrapPanelPositionNoLimit(-40);
                b_AniStart = true;
            }
        }

        /// <summary>
        /// Subtracts move_value from main_con's Canvas.Left without any bounds, so positive values
        /// move it left and negative values move it right. For example, Left 80 with -40 becomes
        /// 120.
        /// </summary>
        public void ChangeWrapPanelPositionNoLimit(double move_value)
        {
            (m_main_window.main_con as System.Windows.Controls.Canvas).SetValue(System.Windows.Controls.Canvas.LeftProperty, (double)(m_main_window.main_con as System.Windows.Controls.Canvas).GetValue(System.Windows.Controls.Canvas.LeftProperty) - move_value);
        }

        /// <summary>
        /// Sets IsHitTestVisible on the seven header elements together. While disabled they ignore
        /// the mouse but do not change their look, unlike most controls in DisableSwitcher, which
        /// use IsEnabled.
        /// </summary>
        public void DisableAllTag(bool bIsDisable)
        {
            if (bIsDisable)
            {
                m_main_window.lb_store.IsHitTestVisible = false;
                m_main_window.lb_fav.IsHitTestVisible = false;
                m_main_window.lb_paid.IsHitTestVisible = false;
                m_main_window.lb_ply.IsHitTestVisible = false;
                m_main_window.lb_history.IsHitTestVisible = false;
                m_main_window.lb_premium.IsHitTestVisible = false;
                m_main_window.tb_welcomepage.IsHitTestVisible = false;
            }
            else
            {
                m_main_window.lb_store.IsHitTestVisible = true;
                m_main_window.lb_fav.IsHitTestVisible = true;
                m_main_window.lb_paid.IsHitTestVisible = true;
                m_main_window.lb_ply.IsHitTestVisible = true;
                m_main_window.lb_history.IsHitTestVisible = true;
                m_main_window.lb_premium.IsHitTestVisible = true;
                m_main_window.tb_welcomepage.IsHitTestVisible = true;
            }
        }

        /// <summary>
        /// Uses IsEnabled for the view-switch images and the settings, close and minimise buttons,
        /// and IsHitTestVisible for the login text. It is called with true at the start of an
        /// animated switch and with false from OtherOpacityAnimation_Completed, so the close button
        /// stays disabled for the whole transition.
        /// </summary>
        public void DisableSwitcher(bool bIsDisable)
        {
            if (bIsDisable)
            {
                m_main_window.img_imgview.IsEnabled = false;
                m_main_window.img_listview.IsEnabled = false;
                m_main_window.img_view_bg.IsEnabled = false;
                m_main_window.tb_login.IsHitTestVisible = false;
                m_main_window.btn_setting.IsEnabled = false;
                m_main_window.btn_close.IsEnabled = false;
                m_main_window.btn_mini.IsEnabled = false;
            }
            else
            {
                m_main_window.img_imgview.IsEnabled = true;
                m_main_window.img_listview.IsEnabled = true;
                m_main_window.img_view_bg.IsEnabled = true;
                m_main_window.tb_login.IsHitTestVisible = true;
                m_main_window.btn_setting.IsEnabled = true;
                m_main_window.btn_close.IsEnabled = true;
                m_main_window.btn_mini.IsEnabled = true;
            }
        }

        /// <summary>
        /// Shows the window with the shared title using ShowWindow code 5. If no window has that
        /// title, the handle is 0; any exception is swallowed.
        /// </summary>
        public void HideToShowMainWindow()
        {
            try
            {
                #region 句柄使用ShowWindow
                int hWnd = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                OneInstance.OneInstance.ShowWindow(hWnd, 5);
                #endregion
            }
            catch
            {
            }
        }
        /// <summary>
        /// Hides the window with the shared title using code 0. CloseMainWin and the tray exit item
        /// call this first in their shutdown path.
        /// </summary>
        public void ShowToHideMainWindow()
        {
            try
            {
                #region 句柄使用ShowWindow
                int hWnd = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                OneInstance.OneInstance.ShowWindow(hWnd, 0);
                #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hides the search box and its result area, empties the text, sets m_searchkey from the
        /// cleared box, and replaces searchlist with a new empty list. A later ShowSearch therefore
        /// starts from an empty key unless the user types again.
        /// </summary>
        public void Hidden_Search()
        {
            m_main_window.searchitem_canvas.Visibility = Visibility.Hidden;
            m_main_window.tp_search.Visibility = Visibility.Hidden;
            m_main_window.img_search.Visibility = Visibility.Hidden;
            m_main_window.tb_search.Text = "";
            m_main_window.m_searchkey = m_main_window.tb_search.Text;
            m_main_window.searchlist = new ArrayList();
        }

        /// <summary>
        /// Shows only the box and its icon; searchitem_canvas stays hidden. The favourites,
        /// playlist and history tabs call Hidden_Search and then this method, which clears any old
        /// query but leaves the box visible. The store, all and paid tabs leave the box hidden.
        /// </summary>
        public void Visible_Search()
        {
            m_main_window.tp_search.Visibility = Visibility.Visible;
            m_main_window.img_search.Visibility = Visibility.Visible;

        }
        /// <summary>
        /// Closes any visible background play windows, then acts on the runbackground value read
        /// from the HKCU settings key, using "0" when the value is missing. With "0", a call made
        /// while b_IsFirstClose is true starts the shutdown path, and a call made once it is false
        /// only hides the window. Any other value minimises and hides the window and puts up the
        /// tray icon.
        /// </summary>
        public void CloseMainWin()
        {
            //关闭对应的后台窗口
            if ((m_main_window.BackgroundPlayWindow != null) && (m_main_window.BackgroundPlayWindow.Visibility == Visibility.Visible))
            {
                // CloseWin is called only for background play windows that exist and are currently
                // visible; hidden or null ones are left alone.
                m_main_window.BackgroundPlayWindow.CloseWin();
            }
            if ((m_main_window.BackgroundPlayWindowWithExternPlayer != null) && (m_main_window.BackgroundPlayWindowWithExternPlayer.Visibility == Visibility.Visible))
            {
                m_main_window.BackgroundPlayWindowWithExternPlayer.CloseWin();
            }

            string strCloseToBackground = RegistryOperations.GetKeyValueFromReg_WithDefaultValue("software\\BRIVERIA\\Vibe", "runbackground", "0");
            //如果为0时，软件后台休眠
            if (strCloseToBackground == "0")
            {
                //第2次及以后关闭，退出软件
                if (m_main_window.b_IsFirstClose)
                {
                    // The flag is cleared before any shutdown step, so a second close that arrives
                    // while shutdown is under way takes the hide-only branch.
                    m_main_window.b_IsFirstClose = false;
                    #region 隐藏窗口，记录软件的第一次关闭 在触发iqiyi做的修改
                    ShowToHideMainWindow();//隐藏主窗口
                    NotifyLivaUpData();
                    // The else after the region belongs to this if. A logged-in user with a login
                    // window is logged out through Logout(2). In every other case the window
                    // disconnects and the process is killed directly.
                    if ((m_main_window.UserManager.m_loginStatus == 1) && (m_main_window.windowlogin != null))
                    {
                        // Logout receives 2 both here and from the tray exit item; no other
                        // argument is passed to it in this class.
                        m_main_window.windowlogin.Logout(2);//退出运行
                    }
                    #endregion
                    else
                    {
                        m_main_window.Disconnect();
                        common.KillSelf();
                    }
                }
                else//Return to system tray
                {
                    #region 隐藏窗口
                    OneInstance.OneInstance oneInstance = new OneInstance.OneInstance();
                    // Hide-only branch: ShowWindow code 0, with no change to the tray icon or the
                    // login state.
                    int hWnd = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                    OneInstance.OneInstance.ShowWindow(hWnd, 0);
                    #endregion
                }
            }
            else//背景启动
            {
                OneInstance.OneInstance oneInstance = new OneInstance.OneInstance();
                int hWnd = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                OneInstance.OneInstance.ShowWindow(hWnd, 6);
                OneInstance.OneInstance.ShowWindow(hWnd, 0);                 //这里是补救最小化，然后隐藏窗口的情况
                // icon is called after the window has been hidden. It creates the tray icon only
                // on its first successful call, so repeated closes reuse the same icon.
                icon();
            }
        }

        /// <summary>
        /// Rebuilds the favourite, playlist, history and download-history state from the current
        /// user's local files. New file wrappers are created on every call from UserManager's user
        /// id and region. Each list is cleared before it is replaced, so the id lists stay matched
        /// to the content lists.
        /// </summary>
        public void ReadLocalXml()
        {
            m_main_window.localfavorite = new LocalFavoriteListXml(m_main_window.UserManager.m_UserId, m_main_window.UserManager.region_info);
            m_main_window.localplaylist = new LocalPlayListXml(m_main_window.UserManager.m_UserId, m_main_window.UserManager.region_info);
            m_main_window.localhistory = new LocalHistoryListXml(m_main_window.UserManager.m_UserId, m_main_window.UserManager.region_info);
            //read local favorite.xml
            if (m_main_window.favorite_list != null)
            {
                // ArrayList.Clear empties the existing object in place, so any other reference to
                // that same list also sees it empty before the new list is assigned below.
                m_main_window.favorite_list.Clear();
            }
            if (m_main_window.fav_id_list != null)
            {
                m_main_window.fav_id_list.Clear();
            }
            // Clear has just set the count to zero, so the list is always reloaded here.
            // Favourites are read as folders, and fav_id_list is flattened from every folder's
            // ContentList. For example, folders holding 3 and 2 items give five SPContentID
            // entries, in folder order.
            if (m_main_window.favorite_list.Count == 0)
            {
                m_main_window.favorite_list = m_main_window.localfavorite.ReadFavoriteListXml();
                for (int i = 0; i < m_main_window.favorite_list.Count; i++)
                {
                    // Each favourite entry must be the favourite folder type and each content
                    // entry a ContentData. With any other entry type, the "as" cast yields null
                    // and the ContentList access throws, or the direct cast throws
                    // InvalidCastException.
                    for (int j = 0; j < (m_main_window.favorite_list[i] as FavlistItem_Dradefen).ContentList.Count; j++)
                    {
                        ContentData _item = (ContentData)((m_main_window.favorite_list[i] as FavlistItem_Dradefen).ContentList[j]);
                        m_main_window.fav_id_list.Add(_item.SPContentID);
                    }
                }
            }
            //read local playlist.xml
            if (m_main_window.playlist_list != null)
            {
                m_main_window.playlist_list.Clear();
            }
            if (m_main_window.ply_id_list != null)
            {
                m_main_window.ply_id_list.Clear();
            }
            m_main_window.playlist_list = m_main_window.localplaylist.curList;
            for (int i = 0; i < m_main_window.playlist_list.Count; i++)
            {
                // ply_id_list gets one PlyId per playlist, holding the playlist's Id and the
                // SPContentIDs of its items in order. Playlists with 2 and 0 items give two
                // entries, the second with an empty list.
                PlyId _playid = new PlyId();
                _playid.id = (m_main_window.playlist_list[i] as PlaylistItem_Dradefen).Id;
                _playid.list = new ArrayList();
                for (int j = 0; j < (m_main_window.playlist_list[i] as PlaylistItem_Dradefen).ContentList.Count; j++)
                {
                    ContentData _item = (ContentData)((m_main_window.playlist_list[i] as PlaylistItem_Dradefen).ContentList[j]);
                    _playid.list.Add(_item.SPContentID);

                }
                m_main_window.ply_id_list.Add(_playid);
            }
            // last_sel_ply is replaced by a new PlaylistInfo every time the lists are reloaded.
            m_main_window.last_sel_ply = new PlaylistInfo();
            //read local history.xml
            if (m_main_window.history_list != null)
            {
                m_main_window.history_list.Clear();
            }
            m_main_window.history_list = m_main_window.localhistory.ReadHistoryListXml();
            Log.Debug(Log.GetLineNum(), "Read local history.xml");
            //read local DownloadHislist.xml
            if (m_main_window.downloadhis_id_list != null)
            {
                m_main_window.downloadhis_id_list.Clear();
            }
            // Download history comes from common.GetDownloadHisList, not from a file wrapper
            // created in this method.
            m_main_window.downloadhis_id_list = common.GetDownloadHisList(m_main_window);
            Log.Debug(Log.GetLineNum(), "Read local DownloadHislist.xml");
        }

        /// <summary>
        /// Replaces the favourite, playlist and history lists and their id lists with new empty
        /// lists without touching the files. The download history is reloaded rather than emptied,
        /// so that list survives the clear.
        /// </summary>
        public void ClearLocalXml()
        {
            m_main_window.favorite_list = new ArrayList();
            m_main_window.fav_id_list = new ArrayList();
            m_main_window.playlist_list = new ArrayList();
            m_main_window.ply_id_list = new ArrayList();
            m_main_window.history_list = new ArrayList();
            m_main_window.downloadhis_id_list = common.GetDownloadHisList(m_main_window);
        }

        /// <summary>
        /// Refreshes favourite markers on whichever page is showing under the store tab or the tab
        /// marked by img_premium. Pages are checked in the order first page, list view, then more
        /// pages; other tabs are not handled. Dispatcher.Invoke at Send priority runs the refresh
        /// on the UI thread and blocks until it is done, so this method can be called from a worker
        /// thread.
        /// </summary>
        public void RefreshFavoriteIcon()
        {
            if (m_main_window.img_store.Visibility == Visibility.Visible)
            {
                if (m_main_window.free_content_canvas.Visibility == Visibility.Visible)
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(refresh_fav_free_img));
                }
                else if (m_main_window.free_list_canvas.Visibility == Visibility.Visible)
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(refresh_fav_free_list));
                }
                else if (((m_main_window.free_more_canvas.Visibility == Visibility.Visible) ||
                                    (m_main_window.free_more_list_canvas.Visibility == Visibility.Visible))
                                     && (m_main_window.contentlist_free != null))
                {
                    // The more-page refresh calls into the section's content_list, so it is
                    // skipped while that control has not yet been created.
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(m_main_window.contentlist_free.refresh_fav_icon));
                }
            }
            else if (m_main_window.img_premium.Visibility == Visibility.Visible)
            {
                if (m_main_window.all_content_canvas.Visibility == Visibility.Visible)
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(refresh_fav_all_img));
                }
                else if (m_main_window.all_list_canvas.Visibility == Visibility.Visible)
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(refresh_fav_all_list));
                }
                else if (((m_main_window.all_more_canvas.Visibility == Visibility.Visible)
                    || (m_main_window.all_more_list_canvas.Visibility == Visibility.Visible))
                    && (m_main_window.contentlist_all != null))
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(m_main_window.contentlist_all.refresh_fav_icon));
                }
            }
        }

        /// <summary>
        /// Works like RefreshFavoriteIcon but for download markers. There is no list-view case and
        /// only the image-style more page is covered, so nothing is refreshed while a list view or
        /// a list-style more page is showing.
        /// </summary>
        public void RefreshDownloadIcon()
        {
            if (m_main_window.img_store.Visibility == Visibility.Visible)
            {
                if (m_main_window.free_content_canvas.Visibility == Visibility.Visible)
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(refresh_down_free_img));
                }
                else if (((m_main_window.free_more_canvas.Visibility == Visibility.Visible))
                    && (m_main_window.contentlist_free != null))
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(m_main_window.contentlist_free.refresh_down_icon));
                }
            }
            else if (m_main_window.img_premium.Visibility == Visibility.Visible)
            {
                if (m_main_window.all_content_canvas.Visibility == Visibility.Visible)
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(refresh_down_all_img));
                }
                else if ((m_main_window.all_more_canvas.Visibility == Visibility.Visible) && (m_main_window.contentlist_all != null))
                {
                    m_main_window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(m_main_window.contentlist_all.refresh_down_icon));
                }
            }
        }

        /// <summary>
        /// Dispatch target for the featured first page. Like the other helpers below, it checks its
        /// page or container for null, so a refresh that arrives before the page exists does
        /// nothing.
        /// </summary>
        public void refresh_fav_free_img()
        {
            if (m_main_window.firstpage_free != null)
            {
                m_main_window.firstpage_free.refresh_fav_free_and_paid();
                m_main_window.firstpage_free.reload_image_free_and_paid();
            }
        }
        public void refresh_fav_free_list()
        {
            if (m_main_window.LC_Free != null)
            {
                m_main_window.LC_Free.refresh_fav_icon();
            }
        }
        public void refresh_fav_all_img()
        {
            if (m_main_window.firstpage_all != null)
            {
                m_main_window.firstpage_all.refresh_fav_free_and_paid();
                m_main_window.firstpage_all.reload_image_free_and_paid();
            }
        }
        public void refresh_fav_all_list()
        {
            if (m_main_window.LC_All != null)
            {
                m_main_window.LC_All.refresh_fav_icon();
            }
        }
        /// <summary>
        /// For download markers only refresh_downloadicon_free_and_paid is called, without
        /// reloading the page images as the favourite refresh does.
        /// </summary>
        public void refresh_down_free_img()
        {
            if (m_main_window.firstpage_free != null)
            {
                m_main_window.firstpage_free.refresh_downloadicon_free_and_paid();
            }
        }
        public void refresh_down_all_img()
        {
            if (m_main_window.firstpage_all != null)
            {
                m_main_window.firstpage_all.refresh_downloadicon_free_and_paid();
            }
        }

        /// <summary>
        /// Switches the visible section from its list-style canvas to the image-style counterpart.
        /// The first list-style canvas found visible decides the branch, checked in this order:
        /// search, featured, featured more, paid, paid more, favourites, favourites more, playlist,
        /// playlist more, history, all, all more. If none is visible, the only effect is the
        /// switcher being disabled under animation.
        /// </summary>
        public void Change_to_Imgview()
        {
            // Under animation the switches stay disabled until a fade-in completes and
            // OtherOpacityAnimation_Completed enables them again.
            if (m_main_window.bOpenAni)
            { DisableSwitcher(true); }

            //如果是前一个是搜索的情况下
            if (m_main_window.search_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                //如果是前一个是搜索的情况下
                if (m_main_window.contentlist_search == null)
                {
                    // One content_list per section is created on first use and kept afterwards.
                    // The bool passed is false in every image-side call and true in every
                    // list-side call.
                    m_main_window.contentlist_search = new content_list(m_main_window.searchlist, m_main_window, false, m_main_window.m_searchkey);
                    m_main_window.contentlist_search.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.search_canvas.Children.Add(m_main_window.contentlist_search);
                }
                else
                {
                    // Reuse path. The control is first given the current data, then detached by
                    // clearing the list canvas, and only then added to the image canvas. A WPF
                    // element can have only one parent, so adding it while it is still attached
                    // would throw. GC.Collect then runs a full collection on the UI thread.
                    m_main_window.contentlist_search.Datachange_His(m_main_window.searchlist, false, m_main_window.m_searchkey);
                    m_main_window.search_list_canvas.Children.Clear();
                    System.GC.Collect();
                    m_main_window.search_canvas.Children.Add(m_main_window.contentlist_search);
                }

                // Under animation only last_canvas and current_canvas are recorded, and the method
                // returns; the visibility changes are left to Hidden_Last_Canvas and
                // Visvible_Current_Canvas. Passing true always selects the fade, never the slide.
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.search_list_canvas;
                    m_main_window.current_canvas = m_main_window.search_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.search_list_canvas.Visibility = Visibility.Hidden;
                // Reached only without animation. The else above hides the old canvas, and this
                // line shows the new one directly.
                m_main_window.search_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.free_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                //如果是当前是前一页面是ListView
                if (m_main_window.bOpenAni)
                {
                    // For first-page sections, the animated path returns before the page is built.
                    // Visvible_Current_Canvas creates or refreshes firstpage_free when
                    // free_content_canvas becomes current.
                    m_main_window.last_canvas = m_main_window.free_list_canvas;
                    m_main_window.current_canvas = m_main_window.free_content_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.free_list_canvas.Visibility = Visibility.Hidden;
                #region 首頁在該函數設置忽略更多圖片頁

                // Without animation, the featured first page is built once through
                // GenerationFirstPage and added to its canvas. Later visits refresh the favourite
                // markers, reload the images and call FreeItemMove on the existing page.
                if (m_main_window.firstpage_free == null)
                {
                    m_main_window.firstpage_free = GenerationFirstPage("featured");
                    m_main_window.free_content_canvas.Children.Add(m_main_window.firstpage_free);
                }
                else
                {
                    m_main_window.firstpage_free.refresh_fav_free_and_paid();
                    m_main_window.firstpage_free.reload_image_free_and_paid();
                    m_main_window.firstpage_free.FreeItemMove();
                }
                #endregion
                m_main_window.free_content_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.free_more_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                //如果是当前前一个页面更多页面listview 
                if (m_main_window.contentlist_free == null)
                {
                    // More pages use the category constructor with the current sp, subcategory and
                    // price indexes. Both back events are wired to ShowStore, so going back from
                    // the featured more page always lands on the store tab.
                    m_main_window.contentlist_free = new content_list(m_main_window.maincategoryitem_free, m_main_window, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, false);
                    m_main_window.contentlist_free.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_free.back_to_free_clickEvent += new back_free(ShowStore);
                    m_main_window.free_more_canvas.Children.Add(m_main_window.contentlist_free);
                }

                else
                {
                    // DataChange receives the same indexes as the constructor, so a reused control
                    // shows the most recently chosen category rather than the one it was built
                    // with.
                    m_main_window.contentlist_free.DataChange(m_main_window.maincategoryitem_free, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, false);
                    m_main_window.free_more_list_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.free_more_canvas.Children.Add(m_main_window.contentlist_free);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.free_more_list_canvas;
                    m_main_window.current_canvas = m_main_window.free_more_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.free_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.free_more_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.paid_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                //如果是前一个页面是付费列表
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.paid_list_canvas;
                    m_main_window.current_canvas = m_main_window.paid_content_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.paid_list_canvas.Visibility = Visibility.Hidden;
                #region 首頁在該函數設置忽略更多圖片頁
                // The paid first page is built and refreshed in the same way as the featured one,
                // with the type string "paid".
                if (m_main_window.firstpage_paid == null)
                {
                    m_main_window.firstpage_paid = GenerationFirstPage("paid");
                    m_main_window.paid_content_canvas.Children.Add(m_main_window.firstpage_paid);
                }
                else
                {
                    m_main_window.firstpage_paid.refresh_fav_free_and_paid();
                    m_main_window.firstpage_paid.reload_image_free_and_paid();
                    m_main_window.firstpage_paid.FreeItemMove();
                }
                #endregion
                m_main_window.paid_content_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.paid_more_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                //如果当时页面是付费并且前一个页面是Listview
                if (m_main_window.contentlist_paid == null)
                {
                    // Paid more page: going back to the start tab calls ShowStore, and going back
                    // to paid calls ShowPaid, which checks the login state again.
                    m_main_window.contentlist_paid = new content_list(m_main_window.maincategoryitem_paid, m_main_window, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, false);
                    m_main_window.contentlist_paid.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_paid.back_to_paid_clickEvent += new back_paid(ShowPaid);
                    m_main_window.paid_more_canvas.Children.Add(m_main_window.contentlist_paid);
                }
                else
                {
                    m_main_window.contentlist_paid.DataChange(m_main_window.maincategoryitem_paid, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, false);
                    m_main_window.paid_more_list_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.paid_more_canvas.Children.Add(m_main_window.contentlist_paid);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.paid_more_list_canvas;
                    m_main_window.current_canvas = m_main_window.paid_more_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.paid_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_more_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.fav_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                // Favourites are re-read from the local file before the switch, so the page shows
                // the file's contents at the moment of switching.
                m_main_window.favorite_list = m_main_window.localfavorite.ReadFavoriteListXml();
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.fav_list_canvas;
                    m_main_window.current_canvas = m_main_window.fav_content_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                #region 我的Myfavorites 首頁在該函數設置忽略更多圖片頁
                // When no favourites first page exists yet, the canvas is cleared before the new
                // page is added, dropping any children already there. An existing page is updated
                // with DataChange using ContentType.featured.
                if (m_main_window.firstpage_fav == null)
                {
                    m_main_window.fav_content_canvas.Children.Clear();
                    m_main_window.firstpage_fav = GenerationFirstPage("favorite");
                    m_main_window.fav_content_canvas.Children.Add(m_main_window.firstpage_fav);
                }
                else
                {
                    m_main_window.firstpage_fav.DataChange(m_main_window.favorite_list, ContentType.featured);
                }
                #endregion
                m_main_window.fav_content_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.fav_more_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                // The file is re-read before deciding whether to build or reuse the control, so
                // both paths receive the same fresh contents.
                m_main_window.favorite_list = m_main_window.localfavorite.ReadFavoriteListXml();
                //如果当时页面是收藏页面。并且前一个页面是Imgview的主页面
                if (m_main_window.contentlist_fav == null)
                {
                    // The numeric arguments are the subcategory index, 1 and 1. Change_to_Listview
                    // passes 2 as the last value, and the playlist pages pass 2 in the middle
                    // position.
                    m_main_window.contentlist_fav = new content_list(m_main_window.favorite_list, m_main_window, m_main_window.m_subcategory_index, 1, 1);
                    m_main_window.contentlist_fav.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_fav.back_to_fav_clickEvent += new back_fav(ShowFav);
                    m_main_window.fav_more_canvas.Children.Add(m_main_window.contentlist_fav);
                }
                else
                {
                    m_main_window.contentlist_fav.Datachange_Fav(m_main_window.favorite_list, m_main_window.m_subcategory_index, 1);
                    m_main_window.fav_more_list_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.fav_more_canvas.Children.Add(m_main_window.contentlist_fav);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.fav_more_list_canvas;
                    m_main_window.current_canvas = m_main_window.fav_more_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.fav_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_more_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.ply_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                // Playlists are taken from localplaylist.curList rather than re-read from a file.
                m_main_window.playlist_list = m_main_window.localplaylist.curList;
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.ply_list_canvas;
                    m_main_window.current_canvas = m_main_window.playlist_content_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                #region 我的playlist 首頁在該函數設置忽略更多圖片頁
                // The playlist first page follows the favourites pattern: it is built once, or
                // updated through DataChange with the current playlist_list.
                if (m_main_window.firstpage_ply == null)
                {
                    m_main_window.playlist_content_canvas.Children.Clear();
                    m_main_window.firstpage_ply = GenerationFirstPage("playlist");
                    m_main_window.playlist_content_canvas.Children.Add(m_main_window.firstpage_ply);
                }
                else
                {
                    m_main_window.firstpage_ply.DataChange(m_main_window.playlist_list, ContentType.featured);
                }
                #endregion
                m_main_window.playlist_content_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.ply_more_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                m_main_window.playlist_list = m_main_window.localplaylist.curList;
                if (m_main_window.contentlist_ply == null)
                {
                    // The playlist more page passes 2 in the middle position where favourites pass
                    // 1, and 1 as the last value on this image side.
                    m_main_window.contentlist_ply = new content_list(m_main_window.playlist_list, m_main_window, m_main_window.m_subcategory_index, 2, 1);
                    m_main_window.contentlist_ply.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_ply.back_to_ply_clickEvent += new back_ply(ShowPly);
                    m_main_window.playlist_more_canvas.Children.Add(m_main_window.contentlist_ply);
                }
                else
                {
                    m_main_window.contentlist_ply.Datachange_Ply(m_main_window.playlist_list, m_main_window.m_subcategory_index, 1);
                    m_main_window.ply_more_list_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.playlist_more_canvas.Children.Add(m_main_window.contentlist_ply);
                }

                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.ply_more_list_canvas;
                    m_main_window.current_canvas = m_main_window.playlist_more_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.ply_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.playlist_more_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.history_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                // History is re-read from its file. History has no separate first page; both of
                // its views use contentlist_his directly.
                m_main_window.history_list = m_main_window.localhistory.ReadHistoryListXml();
                //如果当时页面是历史页面。并且前一个页面是ListView的主页面
                if (m_main_window.contentlist_his == null)
                {
                    // Only the back-to-start event is wired for history, and it goes to ShowStore.
                    m_main_window.contentlist_his = new content_list(m_main_window.history_list, m_main_window, false, "");
                    m_main_window.contentlist_his.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.history_content_canvas.Children.Add(m_main_window.contentlist_his);
                }
                else
                {
                    m_main_window.contentlist_his.Datachange_His(m_main_window.history_list, false, "");
                    m_main_window.history_list_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.history_content_canvas.Children.Add(m_main_window.contentlist_his);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.history_list_canvas;
                    m_main_window.current_canvas = m_main_window.history_content_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.history_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.history_content_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.all_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.all_list_canvas;
                    m_main_window.current_canvas = m_main_window.all_content_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.all_list_canvas.Visibility = Visibility.Hidden;
                #region 首頁在該函數設置忽略更多圖片頁
                if (m_main_window.firstpage_all == null)
                {
                    m_main_window.firstpage_all = GenerationFirstPage("all");
                    m_main_window.all_content_canvas.Children.Add(m_main_window.firstpage_all);
                }
                else
                {
                    m_main_window.firstpage_all.refresh_fav_free_and_paid();
                    m_main_window.firstpage_all.reload_image_free_and_paid();
                    m_main_window.firstpage_all.FreeItemMove();
                }
                #endregion
                m_main_window.all_content_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.all_more_list_canvas.Visibility == Visibility.Visible)
            {
                #region
                // The all more page mirrors the featured one, except that going back to all calls
                // ShowAll.
                if (m_main_window.contentlist_all == null)
                {
                    m_main_window.contentlist_all = new content_list(m_main_window.maincategoryitem_all, m_main_window, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, false);
                    m_main_window.contentlist_all.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_all.back_to_all_clickEvent += new back_all(ShowAll);
                    m_main_window.all_more_canvas.Children.Add(m_main_window.contentlist_all);
                }

                else
                {
                    m_main_window.contentlist_all.DataChange(m_main_window.maincategoryitem_all, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, false);
                    m_main_window.all_more_list_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.all_more_canvas.Children.Add(m_main_window.contentlist_all);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.all_more_list_canvas;
                    m_main_window.current_canvas = m_main_window.all_more_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.all_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.all_more_canvas.Visibility = Visibility.Visible;
                #endregion
            }
        }

        /// <summary>
        /// The inverse of Change_to_Imgview: the first image-style canvas found visible, checked in
        /// the same section order, is swapped for its list-style counterpart. The first pages and
        /// search pass false to Hidden_Last_Canvas. A first page then slides out through
        /// AllItemReturn, while search_canvas falls through to the fade in the default case. More
        /// pages and history pass true and fade.
        /// </summary>
        public void Change_to_Listview()
        {
            if (m_main_window.bOpenAni)
            { DisableSwitcher(true); }

            //如果是前一个是搜索的情况下
            if (m_main_window.search_canvas.Visibility == Visibility.Visible)
            {
                #region
                // The search control moves from search_canvas to search_list_canvas, the reverse
                // of the move in Change_to_Imgview.
                if (m_main_window.contentlist_search == null)
                {
                    m_main_window.contentlist_search = new content_list(m_main_window.searchlist, m_main_window, true, m_main_window.m_searchkey);
                    m_main_window.contentlist_search.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.search_list_canvas.Children.Add(m_main_window.contentlist_search);
                }
                else
                {
                    m_main_window.contentlist_search.Datachange_His(m_main_window.searchlist, true, m_main_window.m_searchkey);
                    m_main_window.search_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.search_list_canvas.Children.Add(m_main_window.contentlist_search);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.search_canvas;
                    m_main_window.current_canvas = m_main_window.search_list_canvas;
                    Hidden_Last_Canvas(false);
                    return;
                }
                else
                    m_main_window.search_canvas.Visibility = Visibility.Hidden;
                m_main_window.search_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.free_content_canvas.Visibility == Visibility.Visible)
            {
                #region
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.free_content_canvas;
                    m_main_window.current_canvas = m_main_window.free_list_canvas;
                    Hidden_Last_Canvas(false);
                    return;
                }
                else
                    m_main_window.free_content_canvas.Visibility = Visibility.Hidden;
                // The featured list view is built once from UserManager's featured main-category
                // list and kept in LC_Free, with free_listview_canvas cleared first. Later visits
                // only refresh its favourite markers.
                if (m_main_window.LC_Free == null)
                {
                    m_main_window.free_listview_canvas.Children.Clear();
                    m_main_window.LC_Free = new ListviewContainer(m_main_window.UserManager.GetFeatureContentList.m_common_MainCategoryList, m_main_window, ContentType.featured);
                }
                else
                {
                    m_main_window.LC_Free.refresh_fav_icon();
                }
                m_main_window.free_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.free_more_canvas.Visibility == Visibility.Visible)
            {
                #region
                if (m_main_window.contentlist_free == null)
                {
                    // The true flag builds the featured more page in its list form if it did not
                    // exist yet. If the control was first created on the image side, DataChange
                    // switches it over instead.
                    m_main_window.contentlist_free = new content_list(m_main_window.maincategoryitem_free, m_main_window, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, true);
                    m_main_window.contentlist_free.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_free.back_to_free_clickEvent += new back_free(ShowStore);
                    m_main_window.free_more_list_canvas.Children.Add(m_main_window.contentlist_free);
                }
                else
                {
                    m_main_window.contentlist_free.DataChange(m_main_window.maincategoryitem_free, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, true);
                    m_main_window.free_more_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.free_more_list_canvas.Children.Add(m_main_window.contentlist_free);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.free_more_canvas;
                    m_main_window.current_canvas = m_main_window.free_more_list_canvas;
                    // More pages fade out (true), unlike the first pages above, which slide out.
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.free_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.free_more_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.paid_content_canvas.Visibility == Visibility.Visible)
            {
                #region
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.paid_content_canvas;
                    m_main_window.current_canvas = m_main_window.paid_list_canvas;
                    Hidden_Last_Canvas(false);
                    return;
                }
                else
                    m_main_window.paid_content_canvas.Visibility = Visibility.Hidden;
                if (m_main_window.LC_Paid == null)
                {
                    m_main_window.paid_listview_canvas.Children.Clear();
                    // The paid list view uses ContentType.premium and UserManager's paid list, and
                    // is built once into LC_Paid.
                    m_main_window.LC_Paid = new ListviewContainer(m_main_window.UserManager.GetPaidContentList.m_common_MainCategoryList, m_main_window, ContentType.premium);
                }
                else
                {
                    m_main_window.LC_Paid.refresh_fav_icon();
                }
                m_main_window.paid_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.paid_more_canvas.Visibility == Visibility.Visible)
            {
                #region
                if (m_main_window.contentlist_paid == null)
                {
                    m_main_window.contentlist_paid = new content_list(m_main_window.maincategoryitem_paid, m_main_window, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, true);
                    m_main_window.contentlist_paid.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_paid.back_to_paid_clickEvent += new back_paid(ShowPaid);
                    m_main_window.paid_more_list_canvas.Children.Add(m_main_window.contentlist_paid);
                }
                else
                {
                    m_main_window.contentlist_paid.DataChange(m_main_window.maincategoryitem_paid, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, true);
                    m_main_window.paid_more_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.paid_more_list_canvas.Children.Add(m_main_window.contentlist_paid);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.paid_more_canvas;
                    m_main_window.current_canvas = m_main_window.paid_more_list_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.paid_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_more_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.fav_content_canvas.Visibility == Visibility.Visible)
            {
                #region
                m_main_window.favorite_list = m_main_window.localfavorite.ReadFavoriteListXml();
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.fav_content_canvas;
                    m_main_window.current_canvas = m_main_window.fav_list_canvas;
                    Hidden_Last_Canvas(false);
                    return;
                }
                else
                    m_main_window.fav_content_canvas.Visibility = Visibility.Hidden;
                // The favourites list view is rebuilt on every visit, and the new object is not
                // kept in a field. The bool is true only when fav_listview_canvas was empty;
                // otherwise the canvas is cleared first and false is passed. Throughout this
                // class, 1 is used for favourites and 2 for playlists.
                if (m_main_window.fav_listview_canvas.Children.Count == 0)
                {
                    new ListviewContainer(m_main_window.favorite_list, m_main_window, 1, true);
                }
                else
                {
                    m_main_window.fav_listview_canvas.Children.Clear();
                    new ListviewContainer(m_main_window.favorite_list, m_main_window, 1, false);
                }
                m_main_window.fav_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.fav_more_canvas.Visibility == Visibility.Visible)
            {
                #region
                m_main_window.favorite_list = m_main_window.localfavorite.ReadFavoriteListXml();
                if (m_main_window.contentlist_fav == null)
                {
                    m_main_window.contentlist_fav = new content_list(m_main_window.favorite_list, m_main_window, m_main_window.m_subcategory_index, 1, 2);
                    m_main_window.contentlist_fav.back_to_fav_clickEvent += new back_fav(ShowFav);
                    m_main_window.contentlist_fav.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.fav_more_list_canvas.Children.Add(m_main_window.contentlist_fav);
                }
                else
                {
                    m_main_window.contentlist_fav.Datachange_Fav(m_main_window.favorite_list, m_main_window.m_subcategory_index, 2);
                    m_main_window.fav_more_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.fav_more_list_canvas.Children.Add(m_main_window.contentlist_fav);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.fav_more_canvas;
                    m_main_window.current_canvas = m_main_window.fav_more_list_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.fav_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_more_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.playlist_content_canvas.Visibility == Visibility.Visible)
            {
                #region
                m_main_window.playlist_list = m_main_window.localplaylist.curList;
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.playlist_content_canvas;
                    m_main_window.current_canvas = m_main_window.ply_list_canvas;
                    Hidden_Last_Canvas(false);
                    return;
                }
                else
                    m_main_window.playlist_content_canvas.Visibility = Visibility.Hidden;
                if (m_main_window.ply_listview_canvas.Children.Count == 0)
                {
                    // The same rebuild as for favourites, using 2 for playlists and
                    // ply_listview_canvas.
                    new ListviewContainer(m_main_window.playlist_list, m_main_window, 2, true);
                }
                else
                {
                    m_main_window.ply_listview_canvas.Children.Clear();
                    new ListviewContainer(m_main_window.playlist_list, m_main_window, 2, false);
                }
                m_main_window.ply_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.playlist_more_canvas.Visibility == Visibility.Visible)
            {
                #region
                m_main_window.playlist_list = m_main_window.localplaylist.curList;
                if (m_main_window.contentlist_ply == null)
                {
                    m_main_window.contentlist_ply = new content_list(m_main_window.playlist_list, m_main_window, m_main_window.m_subcategory_index, 2, 2);
                    m_main_window.contentlist_ply.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_ply.back_to_ply_clickEvent += new back_ply(ShowPly);
                    m_main_window.ply_more_list_canvas.Children.Add(m_main_window.contentlist_ply);
                }
                else
                {
                    m_main_window.contentlist_ply.Datachange_Ply(m_main_window.playlist_list, m_main_window.m_subcategory_index, 2);
                    m_main_window.playlist_more_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.ply_more_list_canvas.Children.Add(m_main_window.contentlist_ply);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.playlist_more_canvas;
                    m_main_window.current_canvas = m_main_window.ply_more_list_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.playlist_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.ply_more_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.history_content_canvas.Visibility == Visibility.Visible)
            {
                #region
                m_main_window.history_list = m_main_window.localhistory.ReadHistoryListXml();
                if (m_main_window.contentlist_his == null)
                {
                    m_main_window.contentlist_his = new content_list(m_main_window.history_list, m_main_window, true, "");
                    m_main_window.contentlist_his.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.history_list_canvas.Children.Add(m_main_window.contentlist_his);
                }
                else
                {
                    m_main_window.contentlist_his.Datachange_His(m_main_window.history_list, true, "");
                    m_main_window.history_content_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.history_list_canvas.Children.Add(m_main_window.contentlist_his);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.history_content_canvas;
                    m_main_window.current_canvas = m_main_window.history_list_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.history_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.history_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.all_content_canvas.Visibility == Visibility.Visible)
            {
                #region
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.all_content_canvas;
                    m_main_window.current_canvas = m_main_window.all_list_canvas;
                    Hidden_Last_Canvas(false);
                    return;
                }
                else
                    m_main_window.all_content_canvas.Visibility = Visibility.Hidden;
                if (m_main_window.LC_All == null)
                {
                    m_main_window.all_listview_canvas.Children.Clear();
                    // The all list view uses ContentType.all and UserManager's all-content list,
                    // and is built once into LC_All.
                    m_main_window.LC_All = new ListviewContainer(m_main_window.UserManager.GetAllContentList.m_common_MainCategoryList, m_main_window, ContentType.all);
                }
                else
                {
                    m_main_window.LC_All.refresh_fav_icon();
                }
                m_main_window.all_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }

            else if (m_main_window.all_more_canvas.Visibility == Visibility.Visible)
            {
                #region
                if (m_main_window.contentlist_all == null)
                {
                    m_main_window.contentlist_all = new content_list(m_main_window.maincategoryitem_all, m_main_window, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, true);
                    m_main_window.contentlist_all.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.contentlist_all.back_to_all_clickEvent += new back_all(ShowAll);
                    m_main_window.all_more_list_canvas.Children.Add(m_main_window.contentlist_all);
                }
                else
                {
                    m_main_window.contentlist_all.DataChange(m_main_window.maincategoryitem_all, m_main_window.m_sp_index, m_main_window.m_subcategory_index, m_main_window.m_contentprice_index, true);
                    m_main_window.all_more_canvas.Children.Clear();
                    GC.Collect();
                    m_main_window.all_more_list_canvas.Children.Add(m_main_window.contentlist_all);
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.last_canvas = m_main_window.all_more_canvas;
                    m_main_window.current_canvas = m_main_window.all_more_list_canvas;
                    Hidden_Last_Canvas(true);
                    return;
                }
                else
                    m_main_window.all_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.all_more_list_canvas.Visibility = Visibility.Visible;
                #endregion
            }
        }


        /// <summary>
        /// Makes the store tab current. It marks the tab and its image, resets the sp and
        /// subcategory indexes, hides search, and shows the featured first page or list view
        /// depending on which view-switch image is visible. StartGetFeaturedData is called first
        /// while firstpage_free is null. Everything after that call runs inside a try that swallows
        /// all exceptions.
        /// </summary>
        public void ShowStore()
        {
            #region
            if (m_main_window.firstpage_free == null)
            {
                m_main_window.StartGetFeaturedData();
            }
            try
            {
                m_main_window.img_store.Visibility = Visibility.Visible;
                m_main_window.img_paid.Visibility = Visibility.Hidden;
                m_main_window.img_fav.Visibility = Visibility.Hidden;
                m_main_window.img_ply.Visibility = Visibility.Hidden;
                m_main_window.img_history.Visibility = Visibility.Hidden;
                m_main_window.img_premium.Visibility = Visibility.Hidden;

                // Each tab label gets its style by resource key and its image through a
                // SetImgBinding row path. The selected tab uses the "_click" style and a different
                // row: the store image uses row 21 here but row 20 when another tab is selected.
                m_main_window.lb_store.SetResourceReference(Label.StyleProperty, "label_tabname_click");
                new SetImgBinding("Rows[21][17]", m_main_window.img_store2);
                m_main_window.lb_paid.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[12][17]", m_main_window.img_paid2);
                m_main_window.lb_fav.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[0][17]", m_main_window.img_fav2);
                m_main_window.lb_ply.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[6][17]", m_main_window.img_ply2);
                m_main_window.lb_history.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[4][17]", m_main_window.img_history2);
                m_main_window.lb_premium.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[30][17]", m_main_window.img_premium2);
                // Both indexes go back to 0 on every tab change, so any more page opened
                // afterwards starts from index 0.
                m_main_window.m_subcategory_index = 0;
                m_main_window.m_sp_index = 0;

                Hidden_Search();
                //说明简介页面
                if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                {
                    // b_first forces the direct path on the first call even with animation on.
                    // After that, animated calls set only current_canvas and rely on the
                    // last_canvas left by the previous transition.
                    if (m_main_window.bOpenAni && !b_first)
                    {
                        m_main_window.current_canvas = m_main_window.free_content_canvas;
                        Hidden_Last_Canvas(false);
                    }
                    else
                    {
                        b_first = false;
                        // The direct path hides the list view first, then builds or refreshes the
                        // first page and shows its canvas.
                        m_main_window.free_list_canvas.Visibility = Visibility.Hidden;
                        #region 我更多圖文 首頁在該函數設置忽略更多圖片頁
                        if (m_main_window.firstpage_free == null)
                        {
                            // Clearing before adding drops any children already on
                            // free_content_canvas, so the new page is its only child.
                            m_main_window.free_content_canvas.Children.Clear();
                            m_main_window.firstpage_free = GenerationFirstPage("featured");
                            m_main_window.free_content_canvas.Children.Add(m_main_window.firstpage_free);
                        }
                        else
                        {
                            m_main_window.firstpage_free.refresh_fav_free_and_paid();
                            m_main_window.firstpage_free.reload_image_free_and_paid();
                            m_main_window.firstpage_free.FreeItemMove();
                        }
                        #endregion
                        m_main_window.free_content_canvas.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // This else covers every state in which the image switch is hidden, not only
                    // the one where the list switch is visible. ShowAll, ShowPaid and ShowFav
                    // instead test img_listview explicitly.
                    if (m_main_window.bOpenAni)
                    {
                        m_main_window.current_canvas = m_main_window.free_list_canvas;
                        Hidden_Last_Canvas(false);
                    }
                    else
                    {
                        m_main_window.free_content_canvas.Visibility = Visibility.Hidden;
                        if (m_main_window.LC_Free == null)
                        {
                            m_main_window.free_listview_canvas.Children.Clear();
                            m_main_window.LC_Free = new ListviewContainer(m_main_window.UserManager.GetFeatureContentList.m_common_MainCategoryList, m_main_window, ContentType.featured);
                        }
                        else
                        {
                            m_main_window.LC_Free.refresh_fav_icon();
                        }
                        m_main_window.free_list_canvas.Visibility = Visibility.Visible;

                    }
                }

                // Without animation every other canvas is hidden explicitly; free_content_canvas
                // and free_list_canvas are left to the branches above. With animation nothing is
                // hidden here, because Visvible_Current_Canvas hides last_canvas.
                if (!m_main_window.bOpenAni)
                {
                    m_main_window.free_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.playlist_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.playlist_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.ply_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.history_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.history_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.search_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.search_canvas.Visibility = Visibility.Hidden;
                }
            }
            catch
            {
            }
            #endregion
        }

        public void ShowAll()
        {
            #region
            // Same structure as ShowStore for the all-content section, but without the b_first
            // override or an enclosing try, so exceptions reach the caller. StartGetAllData runs
            // only while firstpage_all has not been created.
            if (m_main_window.firstpage_all == null)
            {
                m_main_window.StartGetAllData();
            }
            m_main_window.img_store.Visibility = Visibility.Hidden;
            m_main_window.img_paid.Visibility = Visibility.Hidden;
            m_main_window.img_fav.Visibility = Visibility.Hidden;
            m_main_window.img_ply.Visibility = Visibility.Hidden;
            m_main_window.img_history.Visibility = Visibility.Hidden;
            m_main_window.img_premium.Visibility = Visibility.Visible;

            m_main_window.lb_store.SetResourceReference(Label.StyleProperty, "label_tabname");
            // The store image uses row 20 here, as in every tab method except ShowStore.
            new SetImgBinding("Rows[20][17]", m_main_window.img_store2);
            m_main_window.lb_paid.SetResourceReference(Label.StyleProperty, "label_tabname");
            new SetImgBinding("Rows[12][17]", m_main_window.img_paid2);
            m_main_window.lb_fav.SetResourceReference(Label.StyleProperty, "label_tabname");
            new SetImgBinding("Rows[0][17]", m_main_window.img_fav2);
            m_main_window.lb_ply.SetResourceReference(Label.StyleProperty, "label_tabname");
            new SetImgBinding("Rows[6][17]", m_main_window.img_ply2);
            m_main_window.lb_history.SetResourceReference(Label.StyleProperty, "label_tabname");
            new SetImgBinding("Rows[4][17]", m_main_window.img_history2);
            m_main_window.lb_premium.SetResourceReference(Label.StyleProperty, "label_tabname_click");
            new SetImgBinding("Rows[31][17]", m_main_window.img_premium2);
            m_main_window.m_subcategory_index = 0;
            m_main_window.m_sp_index = 0;

            Hidden_Search();

            // If neither view-switch image is visible, neither branch runs, and all_content_canvas
            // and all_list_canvas keep their previous visibility, since the hide block below
            // leaves them out.
            if (m_main_window.img_imgview.Visibility == Visibility.Visible)
            {
                if (m_main_window.bOpenAni)
                {
                    m_main_window.current_canvas = m_main_window.all_content_canvas;
                    Hidden_Last_Canvas(false);
                }
                else
                {
                    m_main_window.all_list_canvas.Visibility = Visibility.Hidden;
                    #region 我的premium 首頁在該函數設置忽略更多圖片頁
                    if (m_main_window.firstpage_all == null)
                    {
                        m_main_window.all_content_canvas.Children.Clear();
                        m_main_window.firstpage_all = GenerationFirstPage("all");
                        m_main_window.all_content_canvas.Children.Add(m_main_window.firstpage_all);
                    }
                    else
                    {
                        m_main_window.firstpage_all.refresh_fav_free_and_paid();
                        m_main_window.firstpage_all.reload_image_free_and_paid();
                        m_main_window.firstpage_all.FreeItemMove();
                    }
                    #endregion
                    m_main_window.all_content_canvas.Visibility = Visibility.Visible;
                }
            }
            else if (m_main_window.img_listview.Visibility == Visibility.Visible)
            {
                if (m_main_window.bOpenAni)
                {
                    m_main_window.current_canvas = m_main_window.all_list_canvas;
                    Hidden_Last_Canvas(false);
                }
                else
                {
                    m_main_window.all_content_canvas.Visibility = Visibility.Hidden;
                    if (m_main_window.LC_All == null)
                    {
                        m_main_window.all_listview_canvas.Children.Clear();
                        m_main_window.LC_All = new ListviewContainer(m_main_window.UserManager.GetAllContentList.m_common_MainCategoryList, m_main_window, ContentType.all);
                    }
                    else
                    {
                        m_main_window.LC_All.refresh_fav_icon();
                    }
                    m_main_window.all_list_canvas.Visibility = Visibility.Visible;
                }
            }
            if (!m_main_window.bOpenAni)
            {
                m_main_window.free_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.free_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.playlist_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.playlist_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.all_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.free_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.free_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.ply_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.all_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.history_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.history_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.search_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.search_canvas.Visibility = Visibility.Hidden;
            }
            #endregion
        }
        /// <summary>
        /// Requires a logged-in user. With no UserManager or a login status of 0, it sets
        /// b_paid_login_click and opens the login window instead of the tab. Otherwise it works
        /// like ShowAll for the paid section. The whole body sits in a try that swallows all
        /// exceptions.
        /// </summary>
        public void ShowPaid()
        {
            try
            {
                #region
                if ((m_main_window.UserManager == null) || (m_main_window.UserManager.m_loginStatus == 0))
                {
                    // The flag is left set for the login flow to act on; nothing in this class
                    // reads it.
                    m_main_window.b_paid_login_click = true;
                    ShowLoginWindow();
                }
                else
                {
                    m_main_window.img_store.Visibility = Visibility.Hidden;
                    m_main_window.img_paid.Visibility = Visibility.Visible;
                    m_main_window.img_fav.Visibility = Visibility.Hidden;
                    m_main_window.img_ply.Visibility = Visibility.Hidden;
                    m_main_window.img_history.Visibility = Visibility.Hidden;
                    m_main_window.img_premium.Visibility = Visibility.Hidden;

                    m_main_window.lb_store.SetResourceReference(Label.StyleProperty, "label_tabname");
                    new SetImgBinding("Rows[20][17]", m_main_window.img_store2);
                    m_main_window.lb_paid.SetResourceReference(Label.StyleProperty, "label_tabname_click");
                    new SetImgBinding("Rows[13][17]", m_main_window.img_paid2);
                    m_main_window.lb_fav.SetResourceReference(Label.StyleProperty, "label_tabname");
                    new SetImgBinding("Rows[0][17]", m_main_window.img_fav2);
                    m_main_window.lb_ply.SetResourceReference(Label.StyleProperty, "label_tabname");
                    new SetImgBinding("Rows[6][17]", m_main_window.img_ply2);
                    m_main_window.lb_history.SetResourceReference(Label.StyleProperty, "label_tabname");
                    new SetImgBinding("Rows[4][17]", m_main_window.img_history2);
                    m_main_window.lb_premium.SetResourceReference(Label.StyleProperty, "label_tabname");
                    new SetImgBinding("Rows[30][17]", m_main_window.img_premium2);
                    m_main_window.m_subcategory_index = 0;
                    m_main_window.m_sp_index = 0;
                    Hidden_Search();
                    // When Int_OrderedStatus is 1, paid data is requested again through
                    // StartGetPaidData and the method calls itself once. The status is set to -1
                    // before that call, so the nested call skips this block and does the display.
                    // The tab styling already applied is simply repeated by the nested call.
                    if (m_main_window.Int_OrderedStatus == 1)
                    {
                        m_main_window.Int_OrderedStatus = -1;
                        m_main_window.StartGetPaidData();
                        ShowPaid();
                        return;
                    }
                    if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                    {
                        if (m_main_window.bOpenAni)
                        {
                            m_main_window.current_canvas = m_main_window.paid_content_canvas;
                            Hidden_Last_Canvas(false);
                        }
                        else
                        {
                            m_main_window.paid_list_canvas.Visibility = Visibility.Hidden;
                            #region 首頁在該函數設置忽略更多圖片頁
                            if (m_main_window.firstpage_paid == null)
                            {
                                m_main_window.paid_content_canvas.Children.Clear();
                                m_main_window.firstpage_paid = GenerationFirstPage("paid");
                                m_main_window.paid_content_canvas.Children.Add(m_main_window.firstpage_paid);
                            }
                            else
                            {
                                m_main_window.firstpage_paid.refresh_fav_free_and_paid();
                                m_main_window.firstpage_paid.reload_image_free_and_paid();
                                m_main_window.firstpage_paid.FreeItemMove();
                            }
                            #endregion
                            m_main_window.paid_content_canvas.Visibility = Visibility.Visible;
                        }
                    }
                    else if (m_main_window.img_listview.Visibility == Visibility.Visible)
                    {
                        if (m_main_window.bOpenAni)
                        {
                            m_main_window.current_canvas = m_main_window.paid_list_canvas;
                            Hidden_Last_Canvas(false);
                        }
                        else
                        {
                            m_main_window.paid_content_canvas.Visibility = Visibility.Hidden;
                            if (m_main_window.LC_Paid == null)
                            {
                                m_main_window.paid_listview_canvas.Children.Clear();
                                m_main_window.LC_Paid = new ListviewContainer(m_main_window.UserManager.GetPaidContentList.m_common_MainCategoryList, m_main_window, ContentType.premium);
                            }
                            else
                            {
                                m_main_window.LC_Paid.refresh_fav_icon();
                            }
                            m_main_window.paid_list_canvas.Visibility = Visibility.Visible;
                        }
                    }
                    if (!m_main_window.bOpenAni)
                    {
                        m_main_window.free_content_canvas.Visibility = Visibility.Hidden;
                        m_main_window.free_more_canvas.Visibility = Visibility.Hidden;
                        m_main_window.paid_more_canvas.Visibility = Visibility.Hidden;
                        m_main_window.fav_content_canvas.Visibility = Visibility.Hidden;
                        m_main_window.fav_more_canvas.Visibility = Visibility.Hidden;
                        m_main_window.playlist_content_canvas.Visibility = Visibility.Hidden;
                        m_main_window.playlist_more_canvas.Visibility = Visibility.Hidden;
                        m_main_window.all_content_canvas.Visibility = Visibility.Hidden;
                        m_main_window.all_more_canvas.Visibility = Visibility.Hidden;
                        m_main_window.free_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.free_more_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.paid_more_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.fav_more_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.ply_more_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.all_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.all_more_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.history_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.history_content_canvas.Visibility = Visibility.Hidden;
                        m_main_window.search_list_canvas.Visibility = Visibility.Hidden;
                        m_main_window.search_canvas.Visibility = Visibility.Hidden;
                    }
                }
                #endregion
            }
            catch { }
        }
        /// <summary>
        /// Login-gated like ShowPaid, using b_favorite_login_click. Favourites are re-read from the
        /// file on every visit, and unlike the store tabs the search box is left visible.
        /// </summary>
        public void ShowFav()
        {
            #region
            if ((m_main_window.UserManager == null) || (m_main_window.UserManager.m_loginStatus == 0))
            {
                m_main_window.b_favorite_login_click = true;
                ShowLoginWindow();
            }
            else
            {
                m_main_window.img_store.Visibility = Visibility.Hidden;
                m_main_window.img_paid.Visibility = Visibility.Hidden;
                m_main_window.img_fav.Visibility = Visibility.Visible;
                m_main_window.img_ply.Visibility = Visibility.Hidden;
                m_main_window.img_history.Visibility = Visibility.Hidden;
                m_main_window.img_premium.Visibility = Visibility.Hidden;

                m_main_window.lb_store.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[20][17]", m_main_window.img_store2);
                m_main_window.lb_paid.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[12][17]", m_main_window.img_paid2);
                m_main_window.lb_fav.SetResourceReference(Label.StyleProperty, "label_tabname_click");
                new SetImgBinding("Rows[1][17]", m_main_window.img_fav2);
                m_main_window.lb_ply.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[6][17]", m_main_window.img_ply2);
                m_main_window.lb_history.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[4][17]", m_main_window.img_history2);
                m_main_window.lb_premium.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[30][17]", m_main_window.img_premium2);
                m_main_window.m_subcategory_index = 0;
                m_main_window.m_sp_index = 0;
                Hidden_Search();
                Visible_Search();
                m_main_window.favorite_list = m_main_window.localfavorite.ReadFavoriteListXml();

                if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                {
                    if (m_main_window.bOpenAni)
                    {
                        m_main_window.current_canvas = m_main_window.fav_content_canvas;
                        Hidden_Last_Canvas(false);
                    }
                    else
                    {
                        // Unlike the store tabs, the visibility of both favourites canvases is set
                        // inside each build branch itself.
                        if (m_main_window.firstpage_fav == null)
                        {
                            m_main_window.fav_content_canvas.Children.Clear();
                            m_main_window.firstpage_fav = GenerationFirstPage("favorite");
                            m_main_window.fav_content_canvas.Children.Add(m_main_window.firstpage_fav);
                            m_main_window.fav_content_canvas.Visibility = Visibility.Visible;
                            m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            m_main_window.firstpage_fav.DataChange(m_main_window.favorite_list, ContentType.featured);
                            m_main_window.fav_content_canvas.Visibility = Visibility.Visible;
                            m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                        }
                    }
                }
                else if (m_main_window.img_listview.Visibility == Visibility.Visible)
                {
                    if (m_main_window.bOpenAni)
                    {
                        m_main_window.current_canvas = m_main_window.fav_list_canvas;
                        Hidden_Last_Canvas(false);
                    }
                    else
                    {
                        if (m_main_window.fav_listview_canvas.Children.Count == 0)
                        {
                            new ListviewContainer(m_main_window.favorite_list, m_main_window, 1, true);
                        }
                        else
                        {
                            m_main_window.fav_listview_canvas.Children.Clear();
                            new ListviewContainer(m_main_window.favorite_list, m_main_window, 1, false);
                        }
                        m_main_window.fav_list_canvas.Visibility = Visibility.Visible;
                        m_main_window.fav_content_canvas.Visibility = Visibility.Hidden;
                    }
                }
                // This hide list leaves out the two favourites canvases handled above, but still
                // hides fav_more_canvas and fav_more_list_canvas.
                if (!m_main_window.bOpenAni)
                {
                    m_main_window.free_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.playlist_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.playlist_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.ply_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.history_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.history_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.search_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.search_canvas.Visibility = Visibility.Hidden;
                }
            }
            #endregion
        }
        /// <summary>
        /// Login-gated with b_playlist_login_click. Playlists come from localplaylist.curList, and
        /// the else branch covers any state in which the image switch is hidden, as in ShowStore.
        /// </summary>
        public void ShowPly()
        {
            #region
            if ((m_main_window.UserManager == null) || (m_main_window.UserManager.m_loginStatus == 0))
            {
                m_main_window.b_playlist_login_click = true;
                ShowLoginWindow();
            }
            else
            {
                m_main_window.img_store.Visibility = Visibility.Hidden;
                m_main_window.img_paid.Visibility = Visibility.Hidden;
                m_main_window.img_fav.Visibility = Visibility.Hidden;
                m_main_window.img_ply.Visibility = Visibility.Visible;
                m_main_window.img_history.Visibility = Visibility.Hidden;
                m_main_window.img_premium.Visibility = Visibility.Hidden;

                m_main_window.lb_store.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[20][17]", m_main_window.img_store2);
                m_main_window.lb_paid.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[12][17]", m_main_window.img_paid2);
                m_main_window.lb_fav.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[0][17]", m_main_window.img_fav2);
                m_main_window.lb_ply.SetResourceReference(Label.StyleProperty, "label_tabname_click");
                new SetImgBinding("Rows[7][17]", m_main_window.img_ply2);
                m_main_window.lb_history.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[4][17]", m_main_window.img_history2);
                m_main_window.lb_premium.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[30][17]", m_main_window.img_premium2);
                m_main_window.m_subcategory_index = 0;
                m_main_window.m_sp_index = 0;

                Hidden_Search();
                Visible_Search();
                // The playlist list is taken from curList again on every visit, before either view
                // is built.
                m_main_window.playlist_list = m_main_window.localplaylist.curList;
                if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                {
                    if (m_main_window.bOpenAni)
                    {
                        m_main_window.current_canvas = m_main_window.playlist_content_canvas;
                        Hidden_Last_Canvas(false);
                    }
                    else
                    {
                        #region 我的playlist 首頁在該函數設置忽略更多圖片頁
                        if (m_main_window.firstpage_ply == null)
                        {
                            m_main_window.playlist_content_canvas.Children.Clear();
                            m_main_window.firstpage_ply = GenerationFirstPage("playlist");
                            m_main_window.playlist_content_canvas.Children.Add(m_main_window.firstpage_ply);
                            m_main_window.playlist_content_canvas.Visibility = Visibility.Visible;
                            m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            m_main_window.firstpage_ply.DataChange(m_main_window.playlist_list, ContentType.featured);
                            m_main_window.playlist_content_canvas.Visibility = Visibility.Visible;
                            m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                        }
                        #endregion
                    }
                }
                else
                {
                    if (m_main_window.bOpenAni)
                    {
                        m_main_window.current_canvas = m_main_window.ply_list_canvas;
                        Hidden_Last_Canvas(false);
                    }
                    else
                    {
                        if (m_main_window.ply_listview_canvas.Children.Count == 0)
                        {
                            new ListviewContainer(m_main_window.playlist_list, m_main_window, 2, true);
                        }
                        else
                        {
                            m_main_window.ply_listview_canvas.Children.Clear();
                            new ListviewContainer(m_main_window.playlist_list, m_main_window, 2, false);
                        }
                        m_main_window.ply_list_canvas.Visibility = Visibility.Visible;
                        m_main_window.playlist_content_canvas.Visibility = Visibility.Hidden;
                    }
                }

                if (!m_main_window.bOpenAni)
                {
                    m_main_window.free_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.playlist_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.ply_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.history_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.history_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.search_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.search_canvas.Visibility = Visibility.Hidden;
                }
            }
            #endregion
        }
        /// <summary>
        /// Login-gated with b_history_login_click. History has no first page: both views use the
        /// single control in contentlist_his, which is moved between history_content_canvas and
        /// history_list_canvas.
        /// </summary>
        public void ShowHistory()
        {
            #region
            if ((m_main_window.UserManager == null) || (m_main_window.UserManager.m_loginStatus == 0))
            {
                m_main_window.b_history_login_click = true;
                ShowLoginWindow();
            }
            else
            {
                m_main_window.img_store.Visibility = Visibility.Hidden;
                m_main_window.img_paid.Visibility = Visibility.Hidden;
                m_main_window.img_fav.Visibility = Visibility.Hidden;
                m_main_window.img_ply.Visibility = Visibility.Hidden;
                m_main_window.img_history.Visibility = Visibility.Visible;
                m_main_window.img_premium.Visibility = Visibility.Hidden;

                m_main_window.lb_store.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[20][17]", m_main_window.img_store2);
                m_main_window.lb_paid.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[12][17]", m_main_window.img_paid2);
                m_main_window.lb_fav.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[0][17]", m_main_window.img_fav2);
                m_main_window.lb_ply.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[6][17]", m_main_window.img_ply2);
                m_main_window.lb_history.SetResourceReference(Label.StyleProperty, "label_tabname_click");
                new SetImgBinding("Rows[5][17]", m_main_window.img_history2);
                m_main_window.lb_premium.SetResourceReference(Label.StyleProperty, "label_tabname");
                new SetImgBinding("Rows[30][17]", m_main_window.img_premium2);
                m_main_window.m_subcategory_index = 0;
                m_main_window.m_sp_index = 0;
                Hidden_Search();
                Visible_Search();
                // History is re-read from its file on every visit.
                m_main_window.history_list = m_main_window.localhistory.ReadHistoryListXml();

                if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                {
                    if (m_main_window.bOpenAni)
                    {
                        m_main_window.current_canvas = m_main_window.history_content_canvas;
                        Hidden_Last_Canvas(false);
                    }
                    else
                    {
                        if (m_main_window.contentlist_his == null)
                        {
                            m_main_window.contentlist_his = new content_list(m_main_window.history_list, m_main_window, false, "");
                            m_main_window.contentlist_his.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                            m_main_window.history_content_canvas.Children.Add(m_main_window.contentlist_his);
                        }
                        else
                        {
                            m_main_window.contentlist_his.Datachange_His(m_main_window.history_list, false, "");
                            // The control is moved only when the list canvas still has children,
                            // which is where it sits after a list-view visit. Otherwise it is
                            // taken to be on history_content_canvas already, and adding it there
                            // again would throw.
                            if (m_main_window.history_list_canvas.Children.Count != 0)
                            {
                                m_main_window.history_list_canvas.Children.Clear();
                                GC.Collect();
                                m_main_window.history_content_canvas.Children.Add(m_main_window.contentlist_his);
                            }
                        }
                        m_main_window.history_content_canvas.Visibility = Visibility.Visible;
                        m_main_window.history_list_canvas.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    if (m_main_window.bOpenAni)
                    {
                        m_main_window.current_canvas = m_main_window.history_list_canvas;
                        Hidden_Last_Canvas(false);
                    }
                    else
                    {
                        if (m_main_window.contentlist_his == null)
                        {
                            m_main_window.contentlist_his = new content_list(m_main_window.history_list, m_main_window, true, "");
                            m_main_window.contentlist_his.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                            m_main_window.history_list_canvas.Children.Add(m_main_window.contentlist_his);
                        }
                        else
                        {
                            m_main_window.contentlist_his.Datachange_His(m_main_window.history_list, true, "");
                            if (m_main_window.history_content_canvas.Children.Count != 0)
                            {
                                m_main_window.history_content_canvas.Children.Clear();
                                GC.Collect();
                                m_main_window.history_list_canvas.Children.Add(m_main_window.contentlist_his);
                            }
                        }
                        m_main_window.history_list_canvas.Visibility = Visibility.Visible;
                        m_main_window.history_content_canvas.Visibility = Visibility.Hidden;
                    }
                }

                if (!m_main_window.bOpenAni)
                {
                    m_main_window.free_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.playlist_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.playlist_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_more_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_content_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.free_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.paid_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.fav_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.ply_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.all_more_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.search_list_canvas.Visibility = Visibility.Hidden;
                    m_main_window.search_canvas.Visibility = Visibility.Hidden;
                }
            }
            #endregion
        }
        /// <summary>
        /// Searches the current tab's local data for m_searchkey and shows the results in the image
        /// or list search canvas. find_last_canvas first records the page to return to. On tabs
        /// other than history, favourites and playlists, searchlist is not recomputed, so the
        /// previous results are shown. The result control is reused like the other content_list
        /// instances.
        /// </summary>
        public void ShowSearch()
        {
            find_last_canvas();
            // Both search canvases are hidden only after find_last_canvas has checked their
            // visibility, because that check depends on them.
            m_main_window.search_list_canvas.Visibility = Visibility.Hidden;
            m_main_window.search_canvas.Visibility = Visibility.Hidden;

            if (m_main_window.img_history.Visibility == Visibility.Visible)
            {
                // Each local store does its own matching through SearchByKey. The key is whatever
                // was last stored in m_searchkey, which Hidden_Search resets on every tab change.
                m_main_window.searchlist = m_main_window.localhistory.SearchByKey(m_main_window.m_searchkey);
            }
            else if (m_main_window.img_fav.Visibility == Visibility.Visible)
            {
                m_main_window.searchlist = m_main_window.localfavorite.SearchByKey(m_main_window.m_searchkey);
            }
            else if (m_main_window.img_ply.Visibility == Visibility.Visible)
            {
                m_main_window.searchlist = m_main_window.localplaylist.SearchByKey(m_main_window.m_searchkey);
            }
            //如果是图片格式
            if (m_main_window.img_imgview.Visibility == Visibility.Visible)
            {
                // The image side reuses contentlist_search in the same way ShowHistory reuses
                // contentlist_his, moving it only when the list-side canvas still holds children.
                if (m_main_window.contentlist_search == null)
                {
                    m_main_window.contentlist_search = new content_list(m_main_window.searchlist, m_main_window, false, m_main_window.m_searchkey);
                    m_main_window.contentlist_search.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.search_canvas.Children.Add(m_main_window.contentlist_search);
                }
                else
                {
                    m_main_window.contentlist_search.Datachange_His(m_main_window.searchlist, false, m_main_window.m_searchkey);
                    if (m_main_window.search_list_canvas.Children.Count != 0)
                    {
                        m_main_window.search_list_canvas.Children.Clear();
                        GC.Collect();
                        m_main_window.search_canvas.Children.Add(m_main_window.contentlist_search);
                    }
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.current_canvas = m_main_window.search_canvas;
                    // The call goes through the window's uifunc field rather than this instance
                    // directly. last_canvas was set either in find_last_canvas or by the previous
                    // transition.
                    m_main_window.uifunc.Hidden_Last_Canvas(true);
                }
                else
                    m_main_window.search_canvas.Visibility = Visibility.Visible;
            }
            else if (m_main_window.img_listview.Visibility == Visibility.Visible)
            {
                if (m_main_window.contentlist_search == null)
                {
                    m_main_window.contentlist_search = new content_list(m_main_window.searchlist, m_main_window, true, m_main_window.m_searchkey);
                    m_main_window.contentlist_search.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                    m_main_window.search_list_canvas.Children.Add(m_main_window.contentlist_search);
                }
                else
                {
                    m_main_window.contentlist_search.Datachange_His(m_main_window.searchlist, true, m_main_window.m_searchkey);
                    if (m_main_window.search_canvas.Children.Count != 0)
                    {
                        m_main_window.search_canvas.Children.Clear();
                        GC.Collect();
                        m_main_window.search_list_canvas.Children.Add(m_main_window.contentlist_search);
                    }
                }
                if (m_main_window.bOpenAni)
                {
                    m_main_window.current_canvas = m_main_window.search_list_canvas;
                    m_main_window.uifunc.Hidden_Last_Canvas(true);
                }
                else
                    m_main_window.search_list_canvas.Visibility = Visibility.Visible;
            }
            // Without animation, every canvas except the two search canvases is hidden; the
            // visible search canvas was set in the branch above.
            if (!m_main_window.bOpenAni)
            {
                m_main_window.free_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.free_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.history_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.playlist_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.playlist_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.all_more_canvas.Visibility = Visibility.Hidden;
                m_main_window.all_content_canvas.Visibility = Visibility.Hidden;
                m_main_window.free_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.free_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.paid_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.ply_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.ply_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.all_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.all_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.fav_more_list_canvas.Visibility = Visibility.Hidden;
                m_main_window.history_list_canvas.Visibility = Visibility.Hidden;
            }
        }

        //得到上个页面信息
        private void find_last_canvas()
        {
            // Records the page the search started from, in last_search_canvas and then
            // last_canvas, but only when no search control exists yet or neither search canvas is
            // visible. A new search made while results are showing therefore keeps the original
            // page. It also sets b_isimg on that page's control to match the current view, or
            // b_islist for the favourites and playlist list views.
            if ((m_main_window.contentlist_search == null) || ((m_main_window.search_list_canvas.Visibility == Visibility.Hidden) && (m_main_window.search_canvas.Visibility == Visibility.Hidden)))
            {
                if (m_main_window.img_store.Visibility == Visibility.Visible)
                {
                    if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                    {
                        m_main_window.last_search_canvas = m_main_window.free_more_canvas;
                        // The store, all, paid and history sections use their content_list without
                        // a null check, so that control must already exist when a search starts
                        // from those tabs.
                        m_main_window.contentlist_free.b_isimg = true;
                    }
                    else
                    {
                        m_main_window.last_search_canvas = m_main_window.free_more_list_canvas;
                        m_main_window.contentlist_free.b_isimg = false;
                    }
                }
                else if (m_main_window.img_premium.Visibility == Visibility.Visible)
                {
                    if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                    {
                        m_main_window.last_search_canvas = m_main_window.all_more_canvas;
                        m_main_window.contentlist_all.b_isimg = true;
                    }
                    else
                    {
                        m_main_window.last_search_canvas = m_main_window.all_more_list_canvas;
                        m_main_window.contentlist_all.b_isimg = false;
                    }
                }
                else if (m_main_window.img_paid.Visibility == Visibility.Visible)
                {
                    if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                    {
                        m_main_window.last_search_canvas = m_main_window.paid_more_canvas;
                        m_main_window.contentlist_paid.b_isimg = true;
                    }
                    else
                    {
                        m_main_window.last_search_canvas = m_main_window.paid_more_list_canvas;
                        m_main_window.contentlist_paid.b_isimg = false;
                    }
                }
                else if (m_main_window.img_fav.Visibility == Visibility.Visible)
                {
                    // For favourites and playlists, the first page and the more page are told
                    // apart by which canvas is visible, and b_Ismore records which one it was. If
                    // neither is visible, last_search_canvas keeps its earlier value.
                    if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                    {
                        if (m_main_window.fav_content_canvas.Visibility == Visibility.Visible)
                        {
                            m_main_window.last_search_canvas = m_main_window.fav_content_canvas;
                            m_main_window.firstpage_fav.b_isimg = true;
                            m_main_window.b_Ismore = false;
                        }
                        else if (m_main_window.fav_more_canvas.Visibility == Visibility.Visible)
                        {
                            m_main_window.last_search_canvas = m_main_window.fav_more_canvas;
                            m_main_window.contentlist_fav.b_isimg = true;
                            m_main_window.b_Ismore = true;
                        }
                    }
                    else
                    {
                        if (m_main_window.fav_list_canvas.Visibility == Visibility.Visible)
                        {
                            m_main_window.last_search_canvas = m_main_window.fav_list_canvas;
                            // The favourites and playlist list views have no stored container, so
                            // b_islist is set on the window instead of b_isimg on a control.
                            m_main_window.b_islist = true;
                            m_main_window.b_Ismore = false;
                        }
                        else if (m_main_window.fav_more_list_canvas.Visibility == Visibility.Visible)
                        {
                            m_main_window.last_search_canvas = m_main_window.fav_more_list_canvas;
                            m_main_window.contentlist_fav.b_isimg = false;
                            m_main_window.b_Ismore = true;
                        }
                    }
                }
                else if (m_main_window.img_ply.Visibility == Visibility.Visible)
                {
                    if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                    {
                        if (m_main_window.playlist_content_canvas.Visibility == Visibility.Visible)
                        {
                            m_main_window.last_search_canvas = m_main_window.playlist_content_canvas;
                            m_main_window.firstpage_ply.b_isimg = true;
                            m_main_window.b_Ismore = false;
                        }
                        else if (m_main_window.playlist_more_canvas.Visibility == Visibility.Visible)
                        {
                            m_main_window.last_search_canvas = m_main_window.playlist_more_canvas;
                            m_main_window.contentlist_ply.b_isimg = true;
                            m_main_window.b_Ismore = true;
                        }
                    }
                    else
                    {
                        if (m_main_window.ply_list_canvas.Visibility == Visibility.Visible)
                        {
                            m_main_window.last_search_canvas = m_main_window.ply_list_canvas;
                            m_main_window.b_islist = true;
                            m_main_window.b_Ismore = false;
                        }
                        else if (m_main_window.ply_more_list_canvas.Visibility == Visibility.Visible)
                        {
                            m_main_window.last_search_canvas = m_main_window.ply_more_list_canvas;
                            m_main_window.contentlist_ply.b_isimg = false;
                            m_main_window.b_Ismore = true;
                        }
                    }
                }

                else if (m_main_window.img_history.Visibility == Visibility.Visible)
                {
                    if (m_main_window.img_imgview.Visibility == Visibility.Visible)
                    {
                        m_main_window.last_search_canvas = m_main_window.history_content_canvas;
                        m_main_window.contentlist_his.b_isimg = true;
                    }
                    else
                    {
                        m_main_window.last_search_canvas = m_main_window.history_list_canvas;
                        m_main_window.contentlist_his.b_isimg = false;
                    }
                }
                // last_canvas is updated as well, so that an animated search fades this page out.
                m_main_window.last_canvas = m_main_window.last_search_canvas;
            }
        }

        //隐藏上一个页面
        public void Hidden_Last_Canvas(bool b_more_click)
        {
            // With b_more_click true, last_canvas always fades to opacity 0 over half a second.
            // With false, the five first-page canvases slide away through AllItemReturn, and every
            // other canvas fades in the same way. Both endings post MS_NotifyReturnOk: the fade
            // through OpacityAnimation_Completed, and the slide through AllItemMoveAniReturn when
            // it reaches the screen width.
            if (b_more_click)
            {
                DoubleAnimation opacity_ani = new DoubleAnimation();
                opacity_ani.From = 1;
                opacity_ani.To = 0;
                opacity_ani.Duration = TimeSpan.FromSeconds(0.5);
                opacity_ani.Completed += new EventHandler(OpacityAnimation_Completed);
                // The animation holds its end value after it finishes, so the canvas stays at
                // opacity 0 until another animation replaces it. Visvible_Current_Canvas does that
                // for last_canvas in its default case.
                m_main_window.last_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
            }
            else
            {
                // The choice depends on the element's Name, so a first-page canvas under a
                // different name would take the fade path.
                switch (m_main_window.last_canvas.Name)
                {
                    case "free_content_canvas":
                        AllItemReturn();
                        break;
                    case "paid_content_canvas":
                        AllItemReturn();
                        break;
                    case "fav_content_canvas":
                        AllItemReturn();
                        break;
                    case "playlist_content_canvas":
                        AllItemReturn();
                        break;
                    case "all_content_canvas":
                        AllItemReturn();
                        break;
                    default:
                        DoubleAnimation opacity_ani = new DoubleAnimation();
                        opacity_ani.From = 1;
                        opacity_ani.To = 0;
                        opacity_ani.Duration = TimeSpan.FromSeconds(0.5);
                        opacity_ani.Completed += new EventHandler(OpacityAnimation_Completed);
                        m_main_window.last_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs when a fade-out ends and hands control back to the main window through
        /// MS_NotifyReturnOk.
        /// </summary>
        private void OpacityAnimation_Completed(object sender, EventArgs e)
        {
            m_main_window.SendMessageToMainWin(WM_MESSAGE.MS_NotifyReturnOk);
        }
        /// <summary>
        /// Runs when a fade-in from Visvible_Current_Canvas ends. It is the only place in this
        /// class that enables the tabs and switches again after they were disabled for the
        /// animation.
        /// </summary>
        private void OtherOpacityAnimation_Completed(object sender, EventArgs e)
        {
            DisableAllTag(false);
            DisableSwitcher(false);
        }
        /// <summary>
        /// create different first page according to the type string
        /// </summary>
        /// <param name="type">featured/paid/favorite/playlist/all</param>
        /// <returns></returns>
        public FirstPageContainer GenerationFirstPage(string type)
        {
            // A new FirstPageManager is made on every call. The type string is passed to
            // initFirstPage unchanged, and callers add the returned page's FirstPageUI to their
            // canvas.
            FirstPageManager firstpage_manager = new FirstPageManager(m_main_window);
            FirstPage current_page = firstpage_manager.initFirstPage(type);
            return current_page.FirstPageUI;
        }

        public void Visvible_Current_Canvas()
        {
            // Second half of an animated switch. It hides last_canvas, builds or refreshes the
            // content of current_canvas according to its Name, shows it, and finally makes it the
            // new last_canvas. The fade-in prepared here is started only for the list views, the
            // history canvases and the default case; the five first-page canvases are shown
            // directly without it.
            m_main_window.last_canvas.Visibility = Visibility.Hidden;
            DoubleAnimation opacity_ani = new DoubleAnimation();
            opacity_ani.From = 0;
            opacity_ani.To = 1;
            opacity_ani.Duration = TimeSpan.FromSeconds(0.5);
            opacity_ani.Completed += new EventHandler(OtherOpacityAnimation_Completed);
            switch (m_main_window.current_canvas.Name)
            {
                case "free_content_canvas":
                    // The first-page cases repeat the non-animated build used in the tab methods:
                    // build once, otherwise refresh.
                    if (m_main_window.firstpage_free == null)
                    {
                        m_main_window.free_content_canvas.Children.Clear();
                        m_main_window.firstpage_free = GenerationFirstPage("featured");
                        m_main_window.free_content_canvas.Children.Add(m_main_window.firstpage_free);
                    }
                    else
                    {
                        m_main_window.firstpage_free.refresh_fav_free_and_paid();
                        m_main_window.firstpage_free.reload_image_free_and_paid();
                        m_main_window.firstpage_free.FreeItemMove();
                    }
                    m_main_window.free_content_canvas.Visibility = Visibility.Visible;
                    break;
                case "paid_content_canvas":
                    if (m_main_window.firstpage_paid == null)
                    {
                        m_main_window.paid_content_canvas.Children.Clear();
                        m_main_window.firstpage_paid = GenerationFirstPage("paid");
                        m_main_window.paid_content_canvas.Children.Add(m_main_window.firstpage_paid);
                    }
                    else
                    {
                        m_main_window.firstpage_paid.refresh_fav_free_and_paid();
                        m_main_window.firstpage_paid.reload_image_free_and_paid();
                        m_main_window.firstpage_paid.FreeItemMove();
                    }
                    m_main_window.paid_content_canvas.Visibility = Visibility.Visible;
                    break;
                case "fav_content_canvas":
                    if (m_main_window.firstpage_fav == null)
                    {
                        m_main_window.fav_content_canvas.Children.Clear();
                        m_main_window.firstpage_fav = GenerationFirstPage("favorite");
                        m_main_window.fav_content_canvas.Children.Add(m_main_window.firstpage_fav);
                        m_main_window.fav_content_canvas.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Uses the favourites list last read by the tab method or switch, not a
                        // fresh read from the file.
                        m_main_window.firstpage_fav.DataChange(m_main_window.favorite_list, ContentType.featured);
                        m_main_window.fav_content_canvas.Visibility = Visibility.Visible;
                    }
                    break;
                case "playlist_content_canvas":
                    if (m_main_window.firstpage_ply == null)
                    {
                        m_main_window.playlist_content_canvas.Children.Clear();
                        m_main_window.firstpage_ply = GenerationFirstPage("playlist");
                        m_main_window.playlist_content_canvas.Children.Add(m_main_window.firstpage_ply);
                        m_main_window.playlist_content_canvas.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        m_main_window.firstpage_ply.DataChange(m_main_window.playlist_list, ContentType.featured);
                        m_main_window.playlist_content_canvas.Visibility = Visibility.Visible;
                    }
                    break;
                case "all_content_canvas":
                    if (m_main_window.firstpage_all == null)
                    {
                        m_main_window.all_content_canvas.Children.Clear();
                        m_main_window.firstpage_all = GenerationFirstPage("all");
                        m_main_window.all_content_canvas.Children.Add(m_main_window.firstpage_all);
                    }
                    else
                    {
                        m_main_window.firstpage_all.refresh_fav_free_and_paid();
                        m_main_window.firstpage_all.reload_image_free_and_paid();
                        m_main_window.firstpage_all.FreeItemMove();
                    }
                    m_main_window.all_content_canvas.Visibility = Visibility.Visible;
                    break;
                //listview
                case "free_list_canvas":
                    // The list-view cases build or refresh as Change_to_Listview does, then show
                    // the canvas and start the fade-in whose completion enables the controls
                    // again.
                    if (m_main_window.LC_Free == null)
                    {
                        m_main_window.free_listview_canvas.Children.Clear();
                        m_main_window.LC_Free = new ListviewContainer(m_main_window.UserManager.GetFeatureContentList.m_common_MainCategoryList, m_main_window, ContentType.featured);
                    }
                    else
                    {
                        m_main_window.LC_Free.refresh_fav_icon();
                    }
                    m_main_window.free_list_canvas.Visibility = Visibility.Visible;
                    m_main_window.free_list_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                    break;
                case "paid_list_canvas":
                    if (m_main_window.LC_Paid == null)
                    {
                        m_main_window.paid_listview_canvas.Children.Clear();
                        m_main_window.LC_Paid = new ListviewContainer(m_main_window.UserManager.GetPaidContentList.m_common_MainCategoryList, m_main_window, ContentType.premium);
                    }
                    else
                    {
                        m_main_window.LC_Paid.refresh_fav_icon();
                    }
                    m_main_window.paid_list_canvas.Visibility = Visibility.Visible;
                    m_main_window.paid_list_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                    break;
                case "fav_list_canvas":
                    if (m_main_window.fav_listview_canvas.Children.Count == 0)
                    {
                        new ListviewContainer(m_main_window.favorite_list, m_main_window, 1, true);
                    }
                    else
                    {
                        m_main_window.fav_listview_canvas.Children.Clear();
                        new ListviewContainer(m_main_window.favorite_list, m_main_window, 1, false);
                    }
                    m_main_window.fav_list_canvas.Visibility = Visibility.Visible;
                    m_main_window.fav_list_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                    break;
                case "ply_list_canvas":
                    if (m_main_window.ply_listview_canvas.Children.Count == 0)
                    {
                        new ListviewContainer(m_main_window.playlist_list, m_main_window, 2, true);
                    }
                    else
                    {
                        m_main_window.ply_listview_canvas.Children.Clear();
                        new ListviewContainer(m_main_window.playlist_list, m_main_window, 2, false);
                    }
                    m_main_window.ply_list_canvas.Visibility = Visibility.Visible;
                    m_main_window.ply_list_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                    break;
                case "all_list_canvas":
                    if (m_main_window.LC_All == null)
                    {
                        m_main_window.all_listview_canvas.Children.Clear();
                        m_main_window.LC_All = new ListviewContainer(m_main_window.UserManager.GetAllContentList.m_common_MainCategoryList, m_main_window, ContentType.all);
                    }
                    else
                    {
                        m_main_window.LC_All.refresh_fav_icon();
                    }
                    m_main_window.all_list_canvas.Visibility = Visibility.Visible;
                    m_main_window.all_list_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                    break;
                //list
                case "history_content_canvas":
                    // The history cases block the UI thread for 300 ms before building, which also
                    // delays their fade-in by that amount.
                    System.Threading.Thread.Sleep(300);
                    if (m_main_window.contentlist_his == null)
                    {
                        m_main_window.contentlist_his = new content_list(m_main_window.history_list, m_main_window, false, "");
                        m_main_window.contentlist_his.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                        m_main_window.history_content_canvas.Children.Add(m_main_window.contentlist_his);
                    }
                    else
                    {
                        m_main_window.contentlist_his.Datachange_His(m_main_window.history_list, false, "");
                        if (m_main_window.history_list_canvas.Children.Count != 0)
                        {
                            m_main_window.history_list_canvas.Children.Clear();
                            GC.Collect();
                            m_main_window.history_content_canvas.Children.Add(m_main_window.contentlist_his);
                        }
                    }
                    m_main_window.history_content_canvas.Visibility = Visibility.Visible;
                    m_main_window.history_content_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                    break;

                case "history_list_canvas":
                    System.Threading.Thread.Sleep(300);
                    if (m_main_window.contentlist_his == null)
                    {
                        m_main_window.contentlist_his = new content_list(m_main_window.history_list, m_main_window, true, "");
                        m_main_window.contentlist_his.back_to_fenvania_clickEvent += new back_fenvania(ShowStore);
                        m_main_window.history_list_canvas.Children.Add(m_main_window.contentlist_his);
                    }
                    else
                    {
                        m_main_window.contentlist_his.Datachange_His(m_main_window.history_list, true, "");
                        if (m_main_window.history_content_canvas.Children.Count != 0)
                        {
                            m_main_window.history_content_canvas.Children.Clear();
                            GC.Collect();
                            m_main_window.history_list_canvas.Children.Add(m_main_window.contentlist_his);
                        }
                    }
                    m_main_window.history_list_canvas.Visibility = Visibility.Visible;
                    m_main_window.history_list_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                    break;
                default:
                    // A zero-length 0 to 1 animation on last_canvas replaces the opacity of 0 held
                    // from the fade-out, so that canvas is fully opaque the next time it is shown.
                    DoubleAnimation opacity_ani_other = new DoubleAnimation();
                    opacity_ani_other.From = 0;
                    opacity_ani_other.To = 1;
                    opacity_ani_other.Duration = TimeSpan.FromSeconds(0);
                    m_main_window.last_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani_other);
                    m_main_window.current_canvas.Visibility = Visibility.Visible;
                    // current_canvas gets the shared fade-in, whose completion enables the tabs
                    // and switches again.
                    m_main_window.current_canvas.BeginAnimation(Canvas.OpacityProperty, opacity_ani);
                    break;
            }
            // The tab methods depend on this assignment, since they set only current_canvas before
            // their next call to Hidden_Last_Canvas.
            m_main_window.last_canvas = m_main_window.current_canvas;
        }

        public void ShowLoginWindow()
        {
            // The login window is created once, added to main_canvas with z-index 30 and kept in
            // windowlogin. On later calls, its account box is refilled from the RemAccount
            // registry value, the check image is shown only when that value is non-empty, and the
            // password box is cleared.
            if (m_main_window.windowlogin == null)
            {
                m_main_window.windowlogin = new login_window(m_main_window);
                m_main_window.main_canvas.Children.Add(m_main_window.windowlogin);
                Canvas.SetZIndex(m_main_window.windowlogin, 30);
            }
            #region 11.4.25 修改問題 1.2.5 它自動讀登陸的狀態，再退出，再自動登錄回
            else
            {
                m_main_window.windowlogin.textBox_Account_in.Text = RegistryOperations.GetKeyVauleFromReg("software\\BRIVERIA\\Vibe", "RemAccount");
                if (m_main_window.windowlogin.textBox_Account_in.Text.ToString() != "")
                {
                    m_main_window.windowlogin.img_checked.Visibility = Visibility.Visible;
                }
                else
                {
                    m_main_window.windowlogin.img_checked.Visibility = Visibility.Hidden;
                }
                m_main_window.windowlogin.tb_password.Text = "";
            }
            #endregion
            // main_canvas itself is raised to z-index 100 on every call. The warning text is set
            // to the log-in-first string, but its label stays hidden.
            Canvas.SetZIndex(m_main_window.main_canvas, 100);
            m_main_window.windowlogin.Warning_Text.Content = CommonString.strLogInFirst;
            m_main_window.windowlogin.lb_warning.Visibility = Visibility.Hidden;
            // With animation on, a Popup_Animation sized 416 by 308 is built against the window
            // width and the window height less 80. Its storyboard is started on the login viewbox
            // before the window is made visible.
            if (m_main_window.bOpenAni)
            {
                Popup_Animation ani = new Popup_Animation(m_main_window.windowlogin.viewbox, 416, 308, m_main_window.Width, m_main_window.Height - 80, true);
                ani.sb.Begin(m_main_window.windowlogin.viewbox, true);
            }
            m_main_window.windowlogin.Visibility = Visibility.Visible;
        }
        public void ShowLoginWindowAgain()
        {
            // The same setup as ShowLoginWindow, except that the warning label is shown: the
            // server-busy text when common.IsConnected reports no connection, and the
            // wrong-account text otherwise. Only InvalidOperationException and
            // ExecutionEngineException are caught and written to the console; any other exception
            // reaches the caller.
            try
            {

                if (m_main_window.windowlogin == null)
                {
                    m_main_window.windowlogin = new login_window(m_main_window);
                    m_main_window.main_canvas.Children.Add((m_main_window.windowlogin));
                    Canvas.SetZIndex(m_main_window.windowlogin, 30);
                }
                #region 11.4.25 修改問題 1.2.5 它自動讀登陸的狀態，再退出，再自動登錄回
                else
                {
                    m_main_window.windowlogin.textBox_Account_in.Text = RegistryOperations.GetKeyVauleFromReg("software\\BRIVERIA\\Vibe", "RemAccount");
                    if (m_main_window.windowlogin.textBox_Account_in.Text.ToString() != "")
                    {
                        m_main_window.windowlogin.img_checked.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        m_main_window.windowlogin.img_checked.Visibility = Visibility.Hidden;
                    }
                    m_main_window.windowlogin.tb_password.Text = "";
                }
                #endregion
                m_main_window.windowlogin.lb_warning.Visibility = Visibility.Visible;
                if (!common.IsConnected())
                {
                    m_main_window.windowlogin.lb_warning.Content = CommonString.strServerBusy;
                }
                else
                {
                    m_main_window.windowlogin.lb_warning.Content = CommonString.strWrongAccount;
                }
                if (m_main_window.bOpenAni)
                {
                    Popup_Animation ani = new Popup_Animation(m_main_window.windowlogin.viewbox, 416, 308, m_main_window.Width, m_main_window.Height - 80, true);
                    ani.sb.Begin(m_main_window.windowlogin.viewbox, true);
                }
                m_main_window.windowlogin.Visibility = Visibility.Visible;
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine(ex.ToString());
            }
            catch (ExecutionEngineException ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        public void icon()
        {
            try
            {
                // Creates the tray icon only once. The icon file path comes from row 43, column 1
                // of DefaultSkinData, so that table must hold at least 44 rows. notifyIcon is
                // assigned before that lookup, so if the lookup or the icon load throws, the field
                // stays set, the icon is never made visible, and later calls do not try again.
                if (m_main_window.notifyIcon == null)
                {

                    m_main_window.notifyIcon = new System.Windows.Forms.NotifyIcon();
                    m_main_window.notifyIcon.BalloonTipText = "DaldaTec.0";
                    m_main_window.notifyIcon.Text = "DaldaTec.0";
                    string str = m_main_window.DefaultSkinData.Rows[43][1].ToString();
                    m_main_window.notifyIcon.Icon = new System.Drawing.Icon(str);
                    m_main_window.notifyIcon.Visible = true;
                    // Mouse clicks are handled by notifyIcon_MouseClick. The context menu holds a
                    // single exit item, handled by toolStripItem1_Click, and starts hidden.
                    m_main_window.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(notifyIcon_MouseClick);

                    System.Windows.Forms.ToolStripMenuItem menuItem4 = new System.Windows.Forms.ToolStripMenuItem();
                    menuItem4.Text = CommonString.strExit;
                    menuItem4.Click += new EventHandler(toolStripItem1_Click);

                    System.Windows.Forms.ContextMenuStrip closeStrip = new System.Windows.Forms.ContextMenuStrip();
                    closeStrip.Items.Add(menuItem4);
                    m_main_window.notifyIcon.ContextMenuStrip = closeStrip;
                    m_main_window.notifyIcon.ContextMenuStrip.Visible = false;
                }
            }
            catch
            { }
        }

        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                System.Windows.Forms.NotifyIcon notifyIcon = (System.Windows.Forms.NotifyIcon)sender;
                switch (e.Button)
                {
                    // A left click restores the window with the shared title and switches to the
                    // store tab. If ScreenOriention reports portrait code 1 or 3, the click is
                    // ignored.
                    case System.Windows.Forms.MouseButtons.Left:
                        int iTmpSOForIcon = ScreenOriention();
                        if (iTmpSOForIcon == 1 || iTmpSOForIcon == 3)
                        {
                            return;
                        }
                        int hWnd = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                        OneInstance.OneInstance.ShowWindow(hWnd, 3);
                        OneInstance.OneInstance.SetForegroundWindow(hWnd);
                        // ShowStore runs after the restore, so the window always comes back on the
                        // store tab.
                        ShowStore();
                        break;
                    case System.Windows.Forms.MouseButtons.Right:
                        // A right click only makes the context menu visible.
                        notifyIcon.ContextMenuStrip.Visible = true;
                        break;
                }
            }
            catch
            {
            }
        }
        private void toolStripItem1_Click(object sender, EventArgs e)
        {
            try
            {
                // Swaps the tray icon to the path in row 44 of DefaultSkinData, then follows
                // CloseMainWin's logic. While b_IsFirstClose is true, it hides the window,
                // notifies the update helper, disposes the tray icon, and then either logs out or
                // disconnects and kills the process. Otherwise it only hides the window.
                string str = m_main_window.DefaultSkinData.Rows[44][1].ToString();
                m_main_window.notifyIcon.Icon = new System.Drawing.Icon(str);
                if (m_main_window.b_IsFirstClose)
                {
                    m_main_window.b_IsFirstClose = false;
                    #region 隐藏窗口，记录软件的第一次关闭 在触发iqiyi做的修改
                    ShowToHideMainWindow();//隐藏主窗口
                    NotifyLivaUpData();
                    if (m_main_window.notifyIcon != null)
                    {
                        // The tray icon is disposed before the logout or kill step; the matching
                        // path in CloseMainWin does not dispose it.
                        m_main_window.notifyIcon.Dispose();
                    }
                    // As in CloseMainWin, the else after the region belongs to this if, so the
                    // disconnect-and-kill path runs whenever the user is not logged in or no login
                    // window exists.
                    if ((m_main_window.UserManager.m_loginStatus == 1) && (m_main_window.windowlogin != null))
                    {
                        m_main_window.windowlogin.Logout(2);
                    }
                    #endregion
                    else
                    {
                        m_main_window.Disconnect();
                        common.KillSelf();
                    }
                }
                else//Return to system tray
                {
                    #region 隐藏窗口
                    // Hide-only branch, the same as in CloseMainWin; the tray icon stays in place.
                    OneInstance.OneInstance oneInstance = new OneInstance.OneInstance();
                    int hWnd = OneInstance.OneInstance.FindWindow(null, "DaldaTec.0");
                    OneInstance.OneInstance.ShowWindow(hWnd, 0);
                    #endregion
                }
            }
            catch
            {
            }
        }
    }
}
