/*
 * Shows a web page inside a framed panel: a WinForms ExtendWebBrowser is hosted in a
 * WindowsFormsHost over a nine-piece background, with back, forward, refresh and close buttons,
 * and it navigates to the URL given to the constructor. Requests for a new window are redirected
 * into the same browser. When a completed page or navigation matches certain URL patterns, the
 * control hides itself, raises its register, ordered and close events in turn, and disposes the
 * browser one second later through a DispatcherTimer. The close button takes a shorter path
 * through CloseBrowser, which hides, notifies and disposes at once.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Drawing;
using System.Windows.Forms;

namespace fenvania
{
    /// <summary>
    /// CloseDelegate is raised whenever the control hides itself; RegisterDelegate carries the user
    /// id that IsRegister parsed from the finishing URL.
    /// </summary>
    public delegate void CloseDelegate();
    public delegate void RegisterDelegate(string reg_userid); 
    public delegate void OrderedDelegate();
    /// <summary>
    /// MyBrower.xaml 的交互逻辑
    /// </summary>
    public partial class MyBrower : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set by IsRegister to the text after the first '=' in the first URL part containing
        /// "userid", then passed to RegisterEvent.
        /// </summary>
        public string reg_userId = "";
        public ExtendWebBrowser wb = new ExtendWebBrowser();
        private string m_Url="";
        /// <summary>
        /// The public events below only forward subscriptions to these private fields, and the
        /// navigation handlers invoke the fields directly.
        /// </summary>
        private event CloseDelegate _closeEvent;
        private event OrderedDelegate _OrderedEvent;
        private event RegisterDelegate _RegisterEvent;
        public event CloseDelegate closeEvent
        {
            add { _closeEvent += value; }
            remove { _closeEvent -= value; }
        }
        public event OrderedDelegate OrderedEvent
        {
            add { _OrderedEvent += value; }
            remove { _OrderedEvent -= value; }
        }

        public event RegisterDelegate RegisterEvent
        {
            add { _RegisterEvent += value; }
            remove { _RegisterEvent -= value; }
        }

        /// <summary>
        /// m_Url must be stored before InitControl, because InitControl navigates to it.
        /// </summary>
        public MyBrower(string url)
        {
            InitializeComponent();
            m_Url = url;
            InitControl();
        }
        private void SetImagePath(System.Windows.Controls.Image image, string path)
        {
            new SetImgBinding(path, image);
        }
        /// <summary>背景图片初始化方法</summary>
        private void SetImage(System.Windows.Controls.Image image, double width, double height, string path)
        {
            image.Width = width;
            image.Height = height;
            SetImagePath(image, path);
            image.Visibility = Visibility.Visible;
            image.Stretch = System.Windows.Media.Stretch.Fill;
        }
        /// <summary>提示窗口初始化方法</summary>
        private void InitControl()
        {
            // Any exception during setup is caught and ignored, so the steps after the failing
            // one, including the event hookups at the end, do not run.
            try
            {
                System.Windows.Size cur_resolution = common.GetCurrentResolution();
                DPI dpi = common.GetCurrentDPI();

                Canvas.SetLeft(MainCanvas, 11);
                Canvas.SetTop(MainCanvas, 0);
                // The width is scaled by dpi.dpi_x and reduced by the left offset of 11. For
                // example, a width of 1920 with dpi_x of 1 gives 1909.
                MainCanvas.Width = (cur_resolution.Width*dpi.dpi_x) - Canvas.GetLeft(MainCanvas);
                MainCanvas.Height =(cur_resolution.Height*dpi.dpi_y);
                // 添加背景图片
                SetImage(BkImage_TopLeft, 31, 54, "Rows[5][0]");
                Canvas.SetTop(BkImage_TopLeft, 0);
                Canvas.SetLeft(BkImage_TopLeft, 0);

                SetImage(BkImage_TopMid, MainCanvas.Width - 62, 54, "Rows[8][0]");
                Canvas.SetTop(BkImage_TopMid, 0);
                Canvas.SetLeft(BkImage_TopMid, 31);

                SetImage(BkImage_TopRight, 31, 54, "Rows[11][0]");
                Canvas.SetTop(BkImage_TopRight, 0);
                Canvas.SetLeft(BkImage_TopRight, MainCanvas.Width - 31);

                SetImage(BkImage_MidLeft, 31, MainCanvas.Height - 108, "Rows[4][0]");
                Canvas.SetTop(BkImage_MidLeft, 54);
                Canvas.SetLeft(BkImage_MidLeft, 0);

                SetImage(BkImage_MidMid, MainCanvas.Width - 62, MainCanvas.Height - 108, "Rows[7][0]");
                Canvas.SetTop(BkImage_MidMid, 54);
                Canvas.SetLeft(BkImage_MidMid, 31);

                SetImage(BkImage_MidRight, 31, MainCanvas.Height - 108, "Rows[10][0]");
                Canvas.SetTop(BkImage_MidRight, 54);
                Canvas.SetLeft(BkImage_MidRight, MainCanvas.Width - 31);

                SetImage(BkImage_BomLeft, 31, 54, "Rows[3][0]");
                Canvas.SetTop(BkImage_BomLeft, MainCanvas.Height - 54);
                Canvas.SetLeft(BkImage_BomLeft, 0);

                SetImage(BkImage_BomMid, MainCanvas.Width - 62, 54, "Rows[6][0]");
                Canvas.SetTop(BkImage_BomMid, MainCanvas.Height - 54);
                Canvas.SetLeft(BkImage_BomMid, 31);

                SetImage(BkImage_BomRight, 31, 54, "Rows[9][0]");
                Canvas.SetTop(BkImage_BomRight, MainCanvas.Height - 54);
                Canvas.SetLeft(BkImage_BomRight, MainCanvas.Width - 31);
                // 添加返回,前进,刷新,关闭按钮
                BackButton.Width = 39;
                BackButton.Height = 31;
                BackButton.ButtonImagePath = "Rows[14][0]";
                Canvas.SetLeft(BackButton, 17);
                Canvas.SetTop(BackButton, 6);
                BackButton.Click += BackButton_Click;

                GoButton.Width = 39;
                GoButton.Height = 31;
                GoButton.ButtonImagePath = "Rows[15][0]";
                Canvas.SetLeft(GoButton, 70);
                Canvas.SetTop(GoButton, 6);
                GoButton.Click += GoButton_Click;

                RefreshButton.Width = 39;
                RefreshButton.Height = 31;
                RefreshButton.ButtonImagePath = "Rows[16][0]";
                Canvas.SetLeft(RefreshButton, 123);
                Canvas.SetTop(RefreshButton, 6);
                RefreshButton.Click += RefreshButton_Click;

                CloseButton.Width = 31;
                CloseButton.Height = 31;
                CloseButton.ButtonImagePath = "Rows[13][0]";
                Canvas.SetLeft(CloseButton, MainCanvas.Width - 51);
                Canvas.SetTop(CloseButton, 6);
                CloseButton.Click += CloseButton_Click;
                // 内容区域
                
                Canvas.SetTop(BkImage_Content, 59);
                Canvas.SetLeft(BkImage_Content, 5);
                SetImage(BkImage_Content, MainCanvas.Width - 23, MainCanvas.Height - 5 - Canvas.GetTop(BkImage_Content), "Rows[12][0]");


                // The host copies the content image's size and position so the browser covers it
                // exactly. It is added to the canvas before wb becomes its child.
                System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                host.Width = BkImage_Content.Width;
                host.Height = BkImage_Content.Height;

                Canvas.SetLeft(host, Canvas.GetLeft(BkImage_Content));
                Canvas.SetTop(host, Canvas.GetTop(BkImage_Content));

                MainCanvas.Children.Add(host);
                host.Child = wb;
                wb.ScriptErrorsSuppressed = true;
                wb.Navigate(m_Url);
                
            
                System.Drawing.Color backColor = System.Drawing.Color.FromArgb(0,0,0);
                wb.BackColor = backColor;

                // The initial button states are read right after Navigate. Later changes arrive
                // through the CanGoBackChanged and CanGoForwardChanged handlers attached below.
                BackButton.IsEnabled = wb.CanGoBack;
                GoButton.IsEnabled = wb.CanGoForward;

                // Disabled navigation buttons are drawn at 0.3 opacity, enabled ones at full
                // opacity.
                if (BackButton.IsEnabled == false)
                    BackButton.Opacity = 0.3;
                else
                    BackButton.Opacity = 1;

                if (GoButton.IsEnabled == false)
                    GoButton.Opacity = 0.3;
                else
                    GoButton.Opacity = 1;
                
            wb.CanGoBackChanged += new EventHandler(wb_CanGoBackChanged);//连接事件处理函数
                wb.CanGoForwardChanged += new EventHandler(wb_CanGoForwardChanged);
                wb.BeforeNewWindow += new EventHandler(wb_BeforeNewWindow); //处理新弹出网页

                wb.ScriptErrorsSuppressed = true;                           //屏蔽脚本错误提示
                wb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);  //网页读入完成后
                wb.Navigated += new WebBrowserNavigatedEventHandler(wb_Navigated);
            }
            catch
            {
            }
        }

        private void wb_BeforeNewWindow(object sender, EventArgs e)  //处理新窗口替换
        {
            // Opens the requested address in this browser and cancels the separate window, so
            // pop-ups replace the current page.
            var ex = e as WebBrowserExtendedNavigatingEventArgs;
             wb.Navigate(ex.Url);
             ex.Cancel = true;     //  显示新的地址                   
        }

        //浏览器网页读取完成事件
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Acts only once the browser reports the whole document as Complete.
            if (wb.ReadyState == WebBrowserReadyState.Complete)
            {
                // A finishing page contains "PromotionEnd.php" and none of "redirecturl", "asUrl"
                // or "facebook". For example, ".../PromotionEnd.php?userid=42" matches, while
                // ".../PromotionEnd.php?redirecturl=x" does not.
                if (wb.Url.ToString().Contains("PromotionEnd.php") && !wb.Url.ToString().Contains("redirecturl") && !wb.Url.ToString().Contains("asUrl") && !wb.Url.ToString().Contains("facebook"))
                {
                    // Order of effects: the register event with the parsed id, then hiding, then
                    // the ordered event, then the close event.
                    if (IsRegister(wb.Url.ToString()))//判断是否是register.php的跳转，是则记录用户的reg_userid
                        _RegisterEvent(reg_userId);
                    Visibility = Visibility.Hidden;
                    if (_OrderedEvent != null)//ordered.php的跳转
                        _OrderedEvent();
                    if (_closeEvent != null)//时功提示页面的关闭
                        _closeEvent();
                    // Disposal is deferred one second through a timer rather than done inside the
                    // browser's own event handler. Each match creates a new timer in this field.
                    Timer_DisposeBrowser = new DispatcherTimer();
                    Timer_DisposeBrowser.Interval = new TimeSpan(0, 0, 0, 1);
                    Timer_DisposeBrowser.Tick += new EventHandler(DisposeBrowser);
                    Timer_DisposeBrowser.Start();
                }
            }

        }
        private void wb_Navigated(object sender,EventArgs e)
        {
            // A page matches when its URL contains "sina" and also "success.php" or "fail.php". It
            // runs the same hide, notify and deferred-dispose sequence, without the register step.
            if (wb.Url.ToString().Contains("sina")) //微博分享完成页面的跳转
                if (wb.Url.ToString().Contains("success.php") || wb.Url.ToString().Contains("fail.php"))
                {
                    Visibility = Visibility.Hidden;
                    if (_OrderedEvent != null)
                        _OrderedEvent();
                    if (_closeEvent != null)
                        _closeEvent();
                    Timer_DisposeBrowser = new DispatcherTimer();
                    Timer_DisposeBrowser.Interval = new TimeSpan(0, 0, 0, 1);
                    Timer_DisposeBrowser.Tick += new EventHandler(DisposeBrowser);
                    Timer_DisposeBrowser.Start();
                }
        }
        DispatcherTimer Timer_DisposeBrowser; 
        private void DisposeBrowser(object source, EventArgs e)//关闭幻灯片页面
        {
            // The timer is stopped first, so disposal is attempted only once per timer. An already
            // disposed browser is skipped, and exceptions are ignored.
            Timer_DisposeBrowser.Stop();
            try { if (!wb.IsDisposed)
                wb.Dispose();
            }
            catch
            {
            }
        }
        private bool IsRegister(string url)//判断是否是register.php的跳转,是则记录用户的reg_userid
        {
            // Splits on '&' and '?'. For example, "a/PromotionEnd.php?x=1&userid=42" yields
            // "a/PromotionEnd.php", "x=1" and "userid=42", so reg_userId becomes "42". Any part
            // containing "userid", such as "reg_userid=7", also qualifies.
            string[] url_split = url.Split('&', '?');//访问的url截取
            foreach (string urlpart in url_split)
            {
                if (urlpart.Contains("userid") && urlpart.Contains("="))
                {
                    // Takes everything after the first '=', so "userid=a=b" gives "a=b". Without a
                    // match the method returns false and reg_userId keeps its earlier value.
                    reg_userId = urlpart.Substring(urlpart.IndexOf("=") + 1);
                    return true;
                }
            }
            return false;
        }
        //控件按钮控制事件
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            wb.GoBack();
        }
        private void GoButton_Click(object sender, RoutedEventArgs e)
        {
            wb.GoForward();
        }
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            wb.Refresh();
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseBrowser();
        }
        //关闭幻灯片窗口
        public void CloseBrowser()
        {
            Visibility = Visibility.Hidden;
            if (_closeEvent != null)
                _closeEvent();
            wb.Dispose();
        }
        //网页控制事件
        private void wb_CanGoBackChanged(object sender, EventArgs e)
        {
            // Keeps the back button's enabled state and opacity in step with the browser history.
            // The forward handler below does the same for the forward button.
            BackButton.IsEnabled = wb.CanGoBack;
            if (BackButton.IsEnabled == false)
                BackButton.Opacity = 0.3;
            else
                BackButton.Opacity = 1;
        }
        private void wb_CanGoForwardChanged(object sender, EventArgs e)
        {
            GoButton.IsEnabled = wb.CanGoForward;
            if (GoButton.IsEnabled == false)
                GoButton.Opacity = 0.3;
            else
                GoButton.Opacity = 1;
        }
    }
}
