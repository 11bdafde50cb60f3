/*
 * Runs the login popup: it collects an account and password, drives an embedded WebBrowser through
 * the member site's ticket-request or logout page, and reads the outcome from the address the
 * browser finally lands on. Login and Logout share one browser, so wbs_access_DocumentCompleted
 * handles both. A validateticket page with a non-empty t value means a login, one without it a
 * finished logout, and any other page a failed login. A login submitted while a logout is still
 * pending waits on a one-second timer until b_logout turns true. Successful logins with a new
 * account also post device details on a background thread.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Markup;
using System.Windows.Forms;
using System.Web;
using System.Collections.Specialized;
using System.IO;
using Microsoft.Win32;
using System.Drawing;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;

namespace fenvania
{
    public partial class login_window : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// WinINet option for ending the browser session, passed to InternetSetOption once a logout
        /// completes.
        /// </summary>
        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);
        /// <summary>
        /// Password input is a WinForms TextBox hosted in TextBoxFormsHost and built in the
        /// constructor; on submit its Text is copied to UserManager.m_Pwd.
        /// </summary>
        public System.Windows.Forms.TextBox tb_password;
        MainWindow main_win;
        public Boolean bIschecked; 
        /// <summary>
        /// Base address of the member site, used for the register, forgotten-password and
        /// change-password pages.
        /// </summary>
        private string registerUrl = Config.getValue("memberhost");
        /// <summary>
        /// Created on the first Login or Logout and then reused, so one DocumentCompleted handler
        /// sorts login, logout and failure by the final URL.
        /// </summary>
        System.Windows.Forms.WebBrowser wbs_access;
        public string PreAccountID = ""; //目前登陸的ID
        public string PreAccountPwd = "";//目前登陸的密碼
        /// <summary>
        /// True while no logout is in flight. Logout sets it false and the logout branch of
        /// wbs_access_DocumentCompleted sets it back, so a login submitted in between waits on
        /// Check_Logout_Timer.
        /// </summary>
        bool b_logout = true;
        /// <summary>
        /// Ticks every second while a submitted login waits for a pending logout; Check_Logout_OK
        /// stops it once b_logout is true.
        /// </summary>
        System.Windows.Threading.DispatcherTimer Check_Logout_Timer = new System.Windows.Threading.DispatcherTimer();

        int m_type = 1;//1 表示logout, 2 表示退出程序時發送的logout

        /// <summary>
        /// Send time of the last browser request, used to log its duration in seconds.
        /// </summary>
        System.DateTime requesttime = System.DateTime.Now;
        public login_window(MainWindow mainwindow)
        {
            InitializeComponent();
            main_win = mainwindow;

                      
            // The control covers the current resolution; the dialog itself sits inside viewbox.
            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height;
            this.main_canvas.Width = this.Width;
            this.main_canvas.Height = this.Height;

            // With animations on, the viewbox is stretched over the control. Otherwise it keeps
            // its 416 x 308 size and is centred 40 pixels above the middle. For example, on 1280 x
            // 800 it goes to left (1280-416)/2 = 432 and top (800-308)/2-40 = 206.
            if (main_win.bOpenAni)
            {
                viewbox.Stretch = System.Windows.Media.Stretch.Fill;
            }
            else
            {
                viewbox.Stretch = System.Windows.Media.Stretch.None;
                Canvas.SetLeft(viewbox, (this.Width - 416) / 2);
                Canvas.SetTop(viewbox, (this.Height - 308) / 2 - 40);
            }

            // A non-empty remembered account ticks the remember box; img_checked being visible is
            // what the submit handlers read to decide whether to remember.
            textBox_Account_in.Text = RegistryOperations.GetKeyVauleFromReg("software\\BRIVERIA\\Vibe", "RemAccount"); // BRIVERIA VIBE 使用者姓名取得
            if (textBox_Account_in.Text.ToString()!="")
            {
                img_checked.Visibility = Visibility.Visible;
            }
           

            // Masked with '*'; its KeyPress handler submits the form on Enter.
            tb_password = new System.Windows.Forms.TextBox();
            tb_password.BackColor = System.Drawing.Color.FromArgb(87, 109, 115);
            tb_password.ForeColor = System.Drawing.Color.White;
            tb_password.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tb_password.PasswordChar = char.Parse("*");
            tb_password.KeyPress += new System.Windows.Forms.KeyPressEventHandler(tb_password_KeyPress);
            TextBoxFormsHost.Child = tb_password;
            tb_password.Text = "";

            lb_login.Content = CommonString.strLogin;
            lb_Account.Content = CommonString.strAccount+":";
            lb_psw.Content = CommonString.strPsw+":";
            lb_resetpsw.Text = CommonString.strResetPsw;
            lb_forgetpsw.Text = CommonString.strForgetPsw;
            lb_newaccount.Text = CommonString.strNewAccount;
            button1.Content = CommonString.strOk;
            button2.Content = CommonString.strCancel;
            Warning_Text.Content = CommonString.strLogInFirst;
            lb_remeAcc.Content = CommonString.strRembAccount;
            lb_warning.Content = CommonString.strWrongAccount;

            Check_Logout_Timer.Interval = new TimeSpan(0, 0, 0, 1);
            Check_Logout_Timer.Tick += new EventHandler(Check_Logout_OK);
        }
              
        /// <summary>
        /// Posts UserManager.m_UserId and m_Pwd to the member site's requestticket page through the
        /// shared browser. Both must be set before the call. The outcome arrives in
        /// wbs_access_DocumentCompleted, not as a return value.
        /// </summary>
        public void Login()
        {
            if (wbs_access == null)
            {
                wbs_access = new System.Windows.Forms.WebBrowser();
                wbs_access.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wbs_access_DocumentCompleted);
            }
            
            string queryurl = Config.getValue("headquarterhost") + "/client/webmethod/userinfo/validateticket.php/";
            // Fields are URL-encoded as UTF-8, so an id "a b" is sent as a+b. l carries the
            // validateticket address, the page DocumentCompleted takes as the login result.
            String sURI = "userid=" + HttpUtility.UrlEncode(main_win.UserManager.m_UserId, System.Text.Encoding.UTF8) + "&password=" + HttpUtility.UrlEncode(main_win.UserManager.m_Pwd, System.Text.Encoding.UTF8) + "&srqs=&l=" + HttpUtility.UrlEncode(queryurl, System.Text.Encoding.UTF8) + "&si=&lc=";
            
                wbs_access.AllowNavigation = true;
                wbs_access.AllowWebBrowserDrop = true;
                String sHttpHeaders = "Content-Type:  application/x-www-form-urlencoded\r\n";

                System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
                byte[] arrURi = utf8.GetBytes(sURI);
                byte[] arrHeader = utf8.GetBytes(sHttpHeaders);
                string urlStr = null;
                // Reset so the completion log reports this request's own duration.
                requesttime = System.DateTime.Now;
                // Navigate with no target frame, the encoded body as POST data and the form
                // content-type header.
                wbs_access.Navigate(Config.getValue("memberhost") + "/access/requestticket/", urlStr, arrURi, sHttpHeaders);
        }

        public void Logout(int type) //type 1:logout 2:logout && exit
        {
            // The user's favourites go up to the server first; on exit the logout waits for them
            // (MainWindow.FavUpData_Finish calls Logout(2) again).
            if (main_win.m_favupdata != null && !main_win.m_favupdata.b_UpFavWithClose)
            {
                main_win.m_favupdata.StartUpDataThread(type == 2);
                if (type == 2)
                {
                    return;
                }
            }
            // Read when the logout completes: a value of 2 ends the process there.
            m_type = type;
            // Passed URL-encoded as l on the logout page, so the browser's landing on
            // validateticket carries the device id and type, e.g. ending in &type=2.
            string queryurl = Config.getValue("headquarterhost") + "/client/webmethod/userinfo/validateticket.php/?deviceid=" + main_win.UserManager.DeviceID + "&type=" + type.ToString();
            if (wbs_access == null)
            {
                wbs_access = new System.Windows.Forms.WebBrowser();
                wbs_access.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wbs_access_DocumentCompleted);
            }
            // Marks the logout as in flight until its completion clears it.
            b_logout = false;
            requesttime = System.DateTime.Now;
            wbs_access.Navigate(Config.getValue("memberhost") + "/access/logout/?si=access1&l=" + HttpUtility.UrlEncode(queryurl, System.Text.Encoding.UTF8));
        }
                
        /// <summary>
        /// Handles every document the shared browser finishes. Only the Complete ready state is
        /// processed; the tags and switcher are re-enabled afterwards in either case.
        /// </summary>
        private void wbs_access_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (wbs_access.ReadyState == WebBrowserReadyState.Complete)
            {
                Log.SessionInfo(Log.GetLineNum(), "", "", wbs_access.ReadyState.ToString(), wbs_access.Url.GetLeftPart(UriPartial.Path), "-1", (System.DateTime.Now - requesttime).TotalSeconds.ToString("0.00") + "s");

                // Cleared for every completed page, success or failure.
                main_win.b_logining = false;

                // On the validateticket page, a non-empty t query value is taken as a ticket, so
                // the login succeeded. A missing or empty t is taken as the end of a logout.
                if (wbs_access.Url.ToString().Contains(Config.getValue("headquarterhost") + "/client/webmethod/userinfo/validateticket.php"))
                {
                    NameValueCollection query1 = common.GetQueryString(wbs_access.Url);
                    string ticket = query1["t"];
                    if (ticket != null && ticket != "")
                    {
                        main_win.UserManager.m_loginStatus = 1;
                        main_win.UserManager.bIsGuest = false;
                        // Only a first login or a change of account raises MS_LoginOk and resends
                        // user info; logging in again as the same account just restores the UI.
                        if (PreAccountID == "" || PreAccountID != main_win.UserManager.m_UserId)
                        {
                            PreAccountID = main_win.UserManager.m_UserId;
                            PreAccountPwd = main_win.UserManager.m_Pwd;
                            main_win.SendMessageToMainWin(WM_MESSAGE.MS_LoginOk);
                            SendUserInfo();
                        }
                        else //account的相同，不需再更新，再傳送
                        {
                            main_win.uifunc.DisableAllTag(false);
                            main_win.uifunc.DisableSwitcher(false);
                            main_win.HiddenAni();
                        }
                        //playpage 登入timeout
                        if (main_win.b_playpage_login_timeout)
                        {
                            // The three timeout flags are checked one by one, not as alternatives,
                            // so several can fire. Each one found set is cleared, moves
                            // m_expireddate one hour ahead and resumes the interrupted action.
                            main_win.b_playpage_login_timeout = false;
                            main_win.m_expireddate = DateTime.Now.AddHours(1);

                            if(main_win.BriveriaPlayerWindow!=null)
                            { main_win.BriveriaPlayerWindow.UpdateMedia(main_win.BriveriaPlayerWindow.data, main_win.BriveriaPlayerWindow.bSwitch); }
                        }
                        //購買 登入timeout
                        if (main_win.b_purchase_login_timeout)
                        {
                            main_win.b_purchase_login_timeout = false;
                            main_win.m_expireddate = DateTime.Now.AddHours(1);
                            main_win.purchasepage.showPayPage();
                        }
                        //播udn 登入timeout
                        if (main_win.b_udn_login_timeout)
                        {
                            main_win.b_udn_login_timeout = false;
                            main_win.m_expireddate = DateTime.Now.AddHours(1);
                            main_win.contentpopup.PlayUDN();
                        }
                    }
                    else //logout
                    {
                        // Logout finished: clearing the pending flag lets Check_Logout_OK start a
                        // queued login.
                        b_logout = true;
                        // Ends the process's WinINet browser session, dropping its session cookies
                        // before any next login.
                        InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
                        // Type 2 is the logout on exit, so the process ends here.
                        if (m_type == 2)
                            common.KillSelf();
                        main_win.HiddenAni();
                    }
                }
                else
                {
                    //playpage 登入失敗
                    if (main_win.b_playpage_login_timeout)
                    {
                        // Any other final page is a failed login. Only the first set timeout flag
                        // is handled, in the order play page, purchase, UDN. For the play page,
                        // the player's panels are hidden and its window shrunk to 0 x 0 before the
                        // password prompt.
                        main_win.b_playpage_login_timeout = false;
                        if (main_win.BriveriaPlayerWindow != null)
                        {
                            main_win.BriveriaPlayerWindow.m_LeftCtrlWindow.Visibility = Visibility.Hidden;
                            main_win.BriveriaPlayerWindow.m_PlayListWindow.Visibility = Visibility.Hidden;
                            main_win.BriveriaPlayerWindow.m_CtrlBar.Visibility = Visibility.Hidden;
                            main_win.BriveriaPlayerWindow.m_PlayWindowCtrl.Visibility = Visibility.Hidden;
                            main_win.BriveriaPlayerWindow.m_AddressWin.Visibility = Visibility.Hidden;
                            main_win.BriveriaPlayerWindow.Width = 0;
                            main_win.BriveriaPlayerWindow.Height = 0;
                        }

                        main_win.purchasepage.ShowConfirmPasswordWindow(true, false);
                    }//購買 登入失敗
                    else if (main_win.b_purchase_login_timeout)
                    {
                        main_win.b_purchase_login_timeout = false;
                        main_win.purchasepage.ShowConfirmPasswordWindow(true, true);
                    }
                    //udn 登入失敗
                    else if (main_win.b_udn_login_timeout)
                    {
                        main_win.b_udn_login_timeout = false;
                        main_win.contentpopup.ShowConfirmPasswordWindow(true);
                    }
                    else
                    {
                        //login失敗
                        main_win.SendMessageToMainWin(WM_MESSAGE.MS_LoginFailed);
                    }
                    // Hidden for every failure case, including the timeout ones.
                    main_win.HiddenAni();
                }
                main_win.uifunc.DisableAllTag(false);
                main_win.uifunc.DisableSwitcher(false);
            }

            // Also runs for documents that are not yet Complete, so an intermediate page
            // re-enables the tags and switcher too.
            main_win.uifunc.DisableAllTag(false);
            main_win.uifunc.DisableSwitcher(false);
        }//end of function

        /// <summary>
        /// Each call starts a new thread so the upload does not block the UI.
        /// </summary>
        private void SendUserInfo()
        {
            System.Threading.ThreadStart threadstartobj = new System.Threading.ThreadStart(Start_Thread_SendUserInfo);
            System.Threading.Thread ascensionthread = new System.Threading.Thread(threadstartobj);
            ascensionthread.Start();
        }
        /// <summary>
        /// Posts the account, the MD5 of the password, and the device, OS, edition and network
        /// details as one XML document to the headquarter userinfo endpoint. At most two attempts
        /// are made: the first failure sets retrytimes to 1 and loops, the second sets it to 2 and
        /// returns. Exceptions escaping the loop are swallowed.
        /// </summary>
        private void Start_Thread_SendUserInfo()
        {
            HttpWebRequest req = null;
            HttpWebResponse resp = null;
            DateTime begintime = DateTime.Now;
            string idxO = "";
            int retrytimes = 0;
            try
            {
                while (true)
                {
                    try
                    {
			//account info

                        req = (HttpWebRequest)WebRequest.Create(Config.getValue("headquarterhost") + "/client/webmethod/userinfo/");
                        // Values are inserted into the XML as they are; workingdirectory is the
                        // common path followed by the user id.
                        string request = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><userinfo><userid>" + main_win.UserManager.m_UserId + "</userid><password>" + common.GetMD5(main_win.UserManager.m_Pwd) + "</password><deviceid>" + main_win.UserManager.DeviceID + "</deviceid><modelname>" + main_win.UserManager.ModelName + "</modelname><platformversion>" + main_win.UserManager.OSVersion + "</platformversion><platformid>windows</platformid><manifestversion>" + common.GetEdition() + "</manifestversion><workingdirectory>" + CommonStringPath.commonpath + main_win.UserManager.m_UserId + "</workingdirectory><isonline>1</isonline><isconnected>0</isconnected><detectedip>" + main_win.UserManager.IP_info + "</detectedip><detectedregion>" + main_win.UserManager.region_info + "</detectedregion><detectedlocale>" + main_win.UserManager.locale_info + "</detectedlocale></userinfo>";
                        // Read from the registry for the log entry.
                        idxO = RegistryOperations.GetidxO();
                        set_HttpWebRequestWithHeaders(req, request, new NameValueCollection());
                        begintime = System.DateTime.Now;
                        resp = (System.Net.HttpWebResponse)req.GetResponse();
                        Log.SessionInfo(Log.GetLineNum(), idxO, Convert.ToInt32(resp.StatusCode).ToString(), resp.StatusCode.ToString(), req.RequestUri.ToString(), resp.ContentLength.ToString(), (System.DateTime.Now - begintime).TotalSeconds.ToString("0.00") + "s");

                        Stream stream = resp.GetResponseStream();
                        // GetResponse throws WebException for error statuses, so reaching here
                        // means a response came back, which ends the loop.
                        break;
                    }
                    catch (WebException ex)
                    {

                        string errorcode = "";
                        string status = "";
                        // With a response, the log gets the numeric HTTP status and its name, e.g.
                        // 404 and NotFound. Without one, such as on a timeout, the
                        // WebExceptionStatus name fills the code column.
                        if (ex.Response != null)
                        {
                            errorcode = Convert.ToInt32(((System.Net.HttpWebResponse)(ex.Response)).StatusCode).ToString();
                            status = ((System.Net.HttpWebResponse)(ex.Response)).StatusCode.ToString();
                        }
                        else
                        {
                            errorcode = ex.Status.ToString();
                            status = "";
                        }

                        Log.SessionInfo(Log.GetLineNum(), "1", errorcode, status, req.RequestUri.ToString(), "-1", (System.DateTime.Now - begintime).TotalSeconds.ToString("0.00") + "s");
                        retrytimes++;
                        if (retrytimes > 1)
                        {
                            return;
                        }

                    }
                    catch
                    {
                        // Other errors count toward the same two-attempt limit but are not logged.
                        retrytimes++;
                        if (retrytimes > 1)
                        {
                            return;
                        }
                    }
                }//end while
            }
            catch { }
        }
        /// <summary>
        /// Makes the request a POST, copies the given headers, sets a 20-second timeout (2000 * 10
        /// ms) and writes the UTF-8 body. ContentLength is the byte count, not the character count:
        /// a three-character Chinese name adds 9 bytes. The body write is tried twice; a second
        /// failure returns silently.
        /// </summary>
        private void set_HttpWebRequestWithHeaders(HttpWebRequest httpwebrequest, string request, NameValueCollection HeadersCol)
        {
            httpwebrequest.Method = "POST";
            for (int i = 0; i < HeadersCol.Count; i++)
            {
                httpwebrequest.Headers.Add(HeadersCol.GetKey(i), HeadersCol.Get(i));
            }
            httpwebrequest.Timeout = 2000 * 10;
            byte[] btemp = System.Text.Encoding.UTF8.GetBytes(request);

            httpwebrequest.ContentType = "text/xml";
            httpwebrequest.ContentLength = btemp.Length;

            try
            {
                System.IO.Stream mystream = httpwebrequest.GetRequestStream();
                mystream.Write(btemp, 0, btemp.Length);
                mystream.Close();
            }
            catch
            {
                try
                {
                    System.IO.Stream mystream = httpwebrequest.GetRequestStream();
                    mystream.Write(btemp, 0, btemp.Length);
                    mystream.Close();
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Waits until the pending logout has completed, then hides the busy animation, starts the
        /// queued login and stops polling.
        /// </summary>
        void Check_Logout_OK(object sender, EventArgs e)
        {
            if (b_logout)
            {
                main_win.HiddenAni();
                main_win.StartLogin();
                Check_Logout_Timer.Stop();
            }
        }
        /// <summary>
        /// Enter submits with the same steps as ok_Click, so a change to one belongs in the other.
        /// </summary>
        private void tb_password_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                // Spaces are stripped before the check, so an account of only spaces counts as
                // empty.
                if (textBox_Account_in.Text.Replace(" ", "") == ""||tb_password.Text=="")
                {
                    lb_warning.Visibility = Visibility.Visible;
                    return;
                }
                else
                    lb_warning.Visibility = Visibility.Hidden;
                common cm = new common();
                // A visible img_checked stores the account in the registry; otherwise the stored
                // value is cleared.
                if (img_checked.Visibility==Visibility.Visible)
                {
                    RegistryOperations.SetKeyVauleToReg("software\\BRIVERIA\\Vibe", "RemAccount", textBox_Account_in.Text.ToString());
                }
                else
                    RegistryOperations.SetKeyVauleToReg("software\\BRIVERIA\\Vibe", "RemAccount", "");

                // When the main window's login label reads strLogout, Logout(1) runs first. That
                // sets b_logout false, so the login below waits for the logout to finish.
                if(main_win.tb_login.Text == CommonString.strLogout)
                {
                    Logout(1);  
                }
               
                main_win.UserManager.m_UserId = textBox_Account_in.Text;
                main_win.UserManager.m_Pwd = tb_password.Text;

                // With animation, the close runs first and sb_Completed_Ok continues. Without it,
                // the same choice is made here: start the login now, or show the busy animation
                // and poll until the logout finishes.
                if (main_win.bOpenAni)
                {
                    Popup_Animation pa = new Popup_Animation(viewbox, 416, 308, this.Width, this.Height - 80, false);
                    pa.sb.Completed += new EventHandler(sb_Completed_Ok);
                    pa.sb.Begin(viewbox, true);
                }
                else
                {
                    this.Visibility = System.Windows.Visibility.Hidden;
                    if (b_logout)
                    {
                        main_win.StartLogin();
                    }
                    else
                    {
                        main_win.VisibleAni();
                        Check_Logout_Timer.Start();
                    }
                }
            }
        }
        /// <summary>
        /// Same validation, remembering, logout-first and submit steps as the Enter key handler.
        /// </summary>
        private void ok_Click(object sender, RoutedEventArgs e)
        {

            if (textBox_Account_in.Text.Replace(" ", "") == "" || tb_password.Text == "")
            {
                lb_warning.Visibility = Visibility.Visible;
                return;
            }
            else
                lb_warning.Visibility = Visibility.Hidden;
            common cm = new common();
            if (img_checked.Visibility == Visibility.Visible)
            {
                RegistryOperations.SetKeyVauleToReg("software\\BRIVERIA\\Vibe", "RemAccount", textBox_Account_in.Text.ToString());
            }
            else
                RegistryOperations.SetKeyVauleToReg("software\\BRIVERIA\\Vibe", "RemAccount", "");

            if (main_win.tb_login.Text == CommonString.strLogout)
            {
                Logout(1);
            }

            main_win.UserManager.m_UserId = textBox_Account_in.Text;
            main_win.UserManager.m_Pwd = tb_password.Text;
            if (main_win.bOpenAni)
            {
                Popup_Animation pa = new Popup_Animation(viewbox, 416, 308, this.Width, this.Height - 80, false);
                pa.sb.Completed += new EventHandler(sb_Completed_Ok);
                pa.sb.Begin(viewbox, true);
            }
            else
            {
                this.Visibility = System.Windows.Visibility.Hidden;
                if (b_logout)
                {
                    main_win.StartLogin();
                }
                else
                {
                    main_win.VisibleAni();
                    Check_Logout_Timer.Start();
                }
            }
           
        }

        /// <summary>
        /// Continues a submit after the closing animation, using b_logout as it stands at that
        /// moment.
        /// </summary>
        void sb_Completed_Ok(object sender, EventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
            if (b_logout)
            {
                main_win.StartLogin();
            }
            else
            {
                main_win.VisibleAni();
                Check_Logout_Timer.Start();
            }
        }
        /// <summary>
        /// While the label reads strLogout, it restores the last successful credentials and closes.
        /// Otherwise the user becomes a guest named after the Windows account, with an empty
        /// password.
        /// </summary>
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            if (main_win.tb_login.Text == CommonString.strLogout)//cancel logout
            {                
                main_win.UserManager.m_UserId = PreAccountID;
                main_win.UserManager.m_Pwd = PreAccountPwd;
                this.Visibility = System.Windows.Visibility.Hidden;
                lb_warning.Visibility = Visibility.Hidden;

                if (main_win.bOpenAni)
                {
                    // Runs without a completion handler; the control was already hidden above.
                    Popup_Animation pa = new Popup_Animation(viewbox, 416, 308, this.Width, this.Height - 80, false);
                    pa.sb.Begin(viewbox, true);
                }

            }
            else
            {
                if (main_win.bOpenAni)
                {
                    // With animation, the guest reset is deferred to sb_Completed_Cancel.
                    Popup_Animation pa = new Popup_Animation(viewbox, 416, 308, this.Width, this.Height - 80, false);
                    pa.sb.Completed += new EventHandler(sb_Completed_Cancel);
                    pa.sb.Begin(viewbox, true);
                }
                else
                {
                    lb_warning.Visibility = Visibility.Hidden;
                    main_win.UserManager.m_UserId = System.Environment.UserName;
                    main_win.UserManager.m_Pwd = "";
                    main_win.UserManager.bIsGuest = true;
                    main_win.lb_user.Text = CommonString.strPlease;

                    this.Visibility = System.Windows.Visibility.Hidden;
                    // Clears all nine pending login-click flags; sb_Completed_Cancel clears only
                    // the first five of them.
                    main_win.b_paid_login_click = false;
                    main_win.b_favorite_login_click = false;
                    main_win.b_playlist_login_click = false;
                    main_win.b_history_login_click = false;
                    main_win.b_purchase_login_click = false;
                    main_win.b_playpage_login_click = false;
                    main_win.b_add_fav_login_click = false;
                    main_win.b_cancel_fav_login_click = false;
                    main_win.b_add_playlist_login_click = false;
                }

                // Runs at once on both the animated and the plain guest path.
                main_win.uifunc.DisableAllTag(false);
                main_win.uifunc.DisableSwitcher(false);
            }
            }
        

        /// <summary>
        /// Guest reset after the cancel animation, matching the plain path in cancel_Click apart
        /// from the flags it clears.
        /// </summary>
        void sb_Completed_Cancel(object sender, EventArgs e)
        {
            lb_warning.Visibility = Visibility.Hidden;
            main_win.UserManager.m_UserId = System.Environment.UserName;
            main_win.UserManager.m_Pwd = "";
            main_win.UserManager.bIsGuest = true;
            main_win.lb_user.Text = CommonString.strPlease;
                              
            this.Visibility = System.Windows.Visibility.Hidden;
            main_win.b_paid_login_click = false;
            main_win.b_favorite_login_click = false;
            main_win.b_playlist_login_click = false;
            main_win.b_history_login_click = false;
            main_win.b_purchase_login_click = false;
        }

        /// <summary>
        /// Returns focus to the main window when an opened web page closes.
        /// </summary>
        private void mbw_closeEvent()
        {
            if (main_win != null)
            {
                main_win.Focus();
            }
        }

        /// <summary>
        /// Opens the registration page in a MyBrower over the main canvas (z-index 100, 11 px from
        /// the left) and hides this dialog. A registered id comes back through Check_Register. Any
        /// exception is swallowed.
        /// </summary>
        private void lb_newaccount_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MyBrower mbw = new MyBrower(registerUrl + "/portal/register.php?redirecturl="+ registerUrl + "/client/webmethod/PromotionEnd.php");
                mbw.closeEvent += new CloseDelegate(mbw_closeEvent);
                mbw.RegisterEvent += new RegisterDelegate(Check_Register);

                main_win.main_canvas.Children.Add(mbw);
                System.Windows.Controls.Panel.SetZIndex(mbw, 100);
                Canvas.SetLeft(mbw, 11);
                mbw.Visibility = Visibility.Visible;
                this.Visibility = System.Windows.Visibility.Hidden;
            }
            catch { }
            
        }
        /// <summary>
        /// Receives the new user id: fills the account box, clears the password, unticks remember
        /// and shows the dialog again.
        /// </summary>
        private void Check_Register(string userid)
        {
            textBox_Account_in.Text = userid;
            tb_password.Text = "";
            img_checked.Visibility = Visibility.Hidden;
            img_unchecked.Visibility = Visibility.Visible;
            this.Visibility = Visibility.Visible ;
        }

        /// <summary>
        /// Like the registration link but for the forgotten-password page, with no RegisterEvent
        /// handler attached, so closing only refocuses the main window.
        /// </summary>
        private void lb_forgetpsw_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MyBrower mbw = new MyBrower(registerUrl + "/portal/RemindPassword.php");
                mbw.closeEvent += new CloseDelegate(mbw_closeEvent);

                main_win.main_canvas.Children.Add(mbw);
                System.Windows.Controls.Panel.SetZIndex(mbw, 100);
                Canvas.SetLeft(mbw, 11);
                mbw.Visibility = Visibility.Visible;
                this.Visibility = System.Windows.Visibility.Hidden;

            }
            catch { }
        }

        /// <summary>
        /// Change-password page; as with registration, a returned user id refills the dialog
        /// through Check_Register.
        /// </summary>
        private void lb_resetpsw_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MyBrower mbw = new MyBrower(registerUrl + "/portal/changepassword.php?redirecturl=" + registerUrl + "/client/webmethod/PromotionEnd.php");
                mbw.closeEvent += new CloseDelegate(mbw_closeEvent);
                mbw.RegisterEvent += new RegisterDelegate(Check_Register);

                main_win.main_canvas.Children.Add(mbw);
                System.Windows.Controls.Panel.SetZIndex(mbw, 100);
                Canvas.SetLeft(mbw, 11);
                mbw.Visibility = Visibility.Visible;
                this.Visibility = System.Windows.Visibility.Hidden;

            }
            catch { }
        }

        /// <summary>
        /// The hover handlers rebind the checkbox images to other image-table rows; they change
        /// only the picture, not the remember state.
        /// </summary>
        private void img_unchecked_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImgBinding ib = new SetImgBinding("Rows[16][1]", img_unchecked);
        }

        private void img_unchecked_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImgBinding ib = new SetImgBinding("Rows[14][1]", img_unchecked);
        }
        /// <summary>
        /// Ticking shows img_checked on top and unticking hides it; that visibility is the remember
        /// flag.
        /// </summary>
        private void img_unchecked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            img_checked.Visibility = Visibility.Visible;            
        }
        private void img_checked_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImgBinding ib = new SetImgBinding("Rows[17][1]", img_checked);
        }
        private void img_checked_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SetImgBinding ib = new SetImgBinding("Rows[15][1]", img_checked);
        }
        private void img_checked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            img_checked.Visibility = Visibility.Hidden;
        }
    }//end of class
}//end of namespace
