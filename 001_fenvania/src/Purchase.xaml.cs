/*
 * Shows a purchase dialog for one content item. It builds a list of package options the user can
 * pick from and keeps the buy button disabled until the agreement image is ticked. On purchase, it
 * either asks for the password again (when the main window's expiry time has passed) or requests a
 * payment URL from the headquarter host and opens it in a browser control on the main window's
 * canvas. The constructor and changedata both rebuild the package list and preselect the first
 * entry, and packageitem_SelectedEvent keeps m_package_item current for showPayPage and GetPayUrl
 * to read. Order and close events from the browser update the main window's ordered status and
 * refresh the content popup when it shows the same content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.IO;
using System.Threading;
using System.Windows.Media.Animation;
using System.Net;
using System.Xml;
using System.Data;


namespace fenvania
{
    /// <summary>
    /// purchase.xaml 的互動邏輯
    /// </summary>
    public partial class Purchase : Window
    {
        /// <summary>
        /// Owner window; it supplies the skin folder, screen resolution, animation flag, user
        /// session data and the canvas that hosts the password and browser overlays.
        /// </summary>
        private MainWindow main_win;
        private ContentData m_Data;

        /// <summary>
        /// Package descriptions passed in by the caller; each entry is cast to CommonPackageItem
        /// when it is wrapped in a PackageItem control.
        /// </summary>
        private ArrayList m_package_list;
        /// <summary>
        /// PackageItem controls in the same order as m_package_list; the selection handler walks
        /// this list to hide every marker except the chosen one.
        /// </summary>
        private ArrayList m_packageitem_list = new ArrayList();
        /// <summary>
        /// Currently chosen package, read by the agreement handler, showPayPage and GetPayUrl. It
        /// stays null when the package list is empty, so the buy button can then never be enabled.
        /// </summary>
        private PackageItem m_package_item;

        /// <summary>
        /// The same PackageItem controls as UIElements, in the form myScroll takes.
        /// </summary>
        private List<UIElement> textlist;
        private myScroll myscroll;

        /// <summary>
        /// Provider name inserted twice into the agreement text; it keeps its previous value (empty
        /// at first) when the feature content list is null.
        /// </summary>
        private string SPname = "";

        public Purchase(MainWindow mainwindow, ContentData data, ArrayList packagelist)
        {
            InitializeComponent();
            main_win = mainwindow;
            // The current skin is applied before subscribing, so the window is styled from the
            // start; later skin changes arrive through the ChangeSkin event.
            main_win_ChangeSkin(main_win.skinfolder);
            main_win.uifunc.ChangeSkin += new ChangeSkinDelegate(main_win_ChangeSkin);
            lb_title.Content = CommonString.strPurchase;
            lb_agree.Content = CommonString.strIAgree;
            btn_buynow.Content = CommonString.strBuynow;
            btn_close.Content = CommonString.strClose;
            if (main_win.UserManager.GetFeatureContentList != null)
            {
                // Looks up the provider name for this content so the agreement text can name it.
                SPname = main_win.UserManager.GetFeatureContentList.GetSpInfo(data, "spname");
            }
            text_agree.Text = CommonString.strAGREEMENT1 + SPname + CommonString.strAGREEMENT2 + SPname + CommonString.strAGREEMENT3;

            m_Data = data;
            m_package_list = packagelist;

            textlist = new List<UIElement>();

            // Wraps each package and preselects the first by showing only its marker and storing
            // it in m_package_item. With three packages, item 0 is visible and items 1 and 2 are
            // hidden.
            for (int i = 0; i < m_package_list.Count; i++ )
            {
                PackageItem packageitem = new PackageItem((CommonPackageItem)m_package_list[i]);
                packageitem.SelectedEvent += new SelectedDelegate(packageitem_SelectedEvent);

                if (i == 0)
                {
                    packageitem.rb_sel.Visibility = Visibility.Visible;
                    m_package_item = packageitem;
                }
                else
                {
                    packageitem.rb_sel.Visibility = Visibility.Hidden;
                }
                m_packageitem_list.Add(packageitem);
                textlist.Add(packageitem);
            }
            // The scroll control becomes the panel's only child because the panel is cleared
            // first.
            myscroll = new myScroll(textlist, 50, 100, 400, false);
            package_stackpanel.Children.Clear();
            package_stackpanel.Children.Add(myscroll);
            // The window covers the main window's full resolution from the top-left corner and is
            // owned by it, so it stays above the main window.
            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            this.Top = 0;
            this.Left = 0;
            this.Owner = main_win;
            
            // The dialog area is 436 by 350 units, divided by the DPI factors. Without animation
            // it is centred directly: with dpi_x of 1 and a window 1280 wide, left is (1280 - 436)
            // / 2 = 422.
            DPI dpi = common.GetCurrentDPI();
            if (main_win.bOpenAni == true)
            {
                viewbox.Stretch = System.Windows.Media.Stretch.Fill;
                // Popup_Animation runs between the dialog size and the window size on the viewbox;
                // the true flag is passed when opening and false in the buy and close paths.
                Popup_Animation pa = new Popup_Animation(viewbox, 436 / dpi.dpi_x, 350 / dpi.dpi_y, this.Width / dpi.dpi_x, this.Height / dpi.dpi_y, true);
                pa.sb.Begin(viewbox, true);
            }
            else
            {
                viewbox.Stretch = System.Windows.Media.Stretch.Fill;
                viewbox.Width = 436 / dpi.dpi_x;
                viewbox.Height = 350 / dpi.dpi_y;

                Canvas.SetLeft(viewbox, (this.Width - 436)/ 2 / dpi.dpi_x);
                Canvas.SetTop(viewbox, (this.Height - 350) / 2 / dpi.dpi_y);
            }

            // Buying starts disabled and is only enabled by ticking the agreement while a package
            // is selected.
            btn_buynow.IsEnabled = false;
            btn_buynow.Opacity = 0.3;
            
        }

        /// <summary>
        /// Matches by reference against m_packageitem_list. Only a control found in the list
        /// becomes m_package_item; for any other control every marker is hidden and the stored
        /// selection is left as it was.
        /// </summary>
        public void packageitem_SelectedEvent(PackageItem packageitem)
        {
            for (int i = 0; i < m_packageitem_list.Count; i++)
            {
                if (((PackageItem)m_packageitem_list[i]) != packageitem)
                {
                    ((PackageItem)m_packageitem_list[i]).rb_sel.Visibility = Visibility.Hidden;
                }
                else
                {
                    ((PackageItem)m_packageitem_list[i]).rb_sel.Visibility = Visibility.Visible;
                    m_package_item = packageitem;
                }
            }
        }

        /// <summary>
        /// Reuses the same window for another content item. It rebuilds the package list as the
        /// constructor does, then resets the agreement to unticked and disables buying, so the user
        /// must agree again for the new item.
        /// </summary>
        public void changedata(ContentData data, ArrayList packagelist)
        {
            m_Data = data;
            m_package_list = packagelist;
            // Cleared first so an empty new list leaves no selection from the previous content.
            m_package_item = null;
            package_stackpanel.Children.Clear();

            m_packageitem_list = new ArrayList();
            textlist = new List<UIElement>();

            for (int i = 0; i < m_package_list.Count; i++)
            {
                PackageItem packageitem = new PackageItem((CommonPackageItem)m_package_list[i]);
                packageitem.SelectedEvent += new SelectedDelegate(packageitem_SelectedEvent);

                if (i == 0)
                {
                    packageitem.rb_sel.Visibility = Visibility.Visible;
                    m_package_item = packageitem;
                }
                else
                {
                    packageitem.rb_sel.Visibility = Visibility.Hidden;
                }
                m_packageitem_list.Add(packageitem);
                textlist.Add(packageitem);
            }
            myscroll = new myScroll(textlist, 50, 100, 400, false);
            package_stackpanel.Children.Add(myscroll);

            // Restores the unticked agreement image that img_unchecked_MouseLeftButtonUp may have
            // covered.
            img_checked.Visibility = Visibility.Hidden;
            img_unchecked.Visibility = Visibility.Visible;

            btn_buynow.IsEnabled = false;
            btn_buynow.Opacity = 0.3;

            if (main_win.UserManager.GetFeatureContentList != null)
            {
                SPname = main_win.UserManager.GetFeatureContentList.GetSpInfo(data, "spname");
            }
            text_agree.Text = CommonString.strAGREEMENT1 + SPname + CommonString.strAGREEMENT2 + SPname + CommonString.strAGREEMENT3;
        }

        /// <summary>
        /// Loads skin data and the skin's resource dictionary. The default folder uses the built-in
        /// table; any other folder is loaded by name. The table becomes the DataContext that the
        /// hover image bindings below refer to.
        /// </summary>
        private void main_win_ChangeSkin(string foldername)
        {
            DataTable dt = new DataTable();
            if (foldername == "skin\\default\\")
            {
                dt = GetSkin.GetDefaultSkin();
            }
            else
            {
                dt = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }
            this.DataContext = dt;

            // The dictionary path is the common path, then the folder, then Dictionary.xaml, taken
            // as an absolute URI. The same dictionary is also stored on the main window.
            string ResourFile = CommonStringPath.commonpath + foldername + "\\Dictionary.xaml";
            Uri skinUri = new Uri(ResourFile, UriKind.Absolute);
            ResourceDictionary insideResource = new ResourceDictionary();
            insideResource.Source = skinUri;
            this.Resources = insideResource;
            main_win.resource = insideResource;

        }

        /// <summary>
        /// With animation on, hiding and the payment flow wait for sb_buynow_Completed_Ok;
        /// otherwise the same steps run at once.
        /// </summary>
        private void btn_buynow_Click(object sender, RoutedEventArgs e)
        {
            if (main_win.bOpenAni == true)
            {
                DPI dpi = common.GetCurrentDPI();
                Popup_Animation pa = new Popup_Animation(viewbox, 436 / dpi.dpi_x, 350 / dpi.dpi_y, this.Width / dpi.dpi_x, this.Height / dpi.dpi_y, false);
                pa.sb.Completed += new EventHandler(sb_buynow_Completed_Ok);
                pa.sb.Begin(viewbox, true);
                return;
            }
            else
            {
                this.Hide();

                // DateTime.MinValue means no expiry time is recorded, so the check is skipped. A
                // past expiry leads to the password prompt in purchase mode instead of the payment
                // page.
                if (main_win.m_expireddate != DateTime.MinValue)
                {
                    if (DateTime.Now > main_win.m_expireddate)
                    {
                        this.ShowConfirmPasswordWindow(false,true);
                        return;
                    }
                }

                showPayPage();
            }
        }

        /// <summary>
        /// Remembers whether the shared password prompt was opened for a purchase, so the OK
        /// handler sets the matching login flag.
        /// </summary>
        private bool bPurchase;

        /// <summary>
        /// The password prompt is created once and kept on the main window.
        /// b_ConfirmPasswordWindow_AddEvent records that this handler is attached so it is not
        /// added twice. The b_error warning and password reset apply only when an existing prompt
        /// is reused.
        /// </summary>
        public void ShowConfirmPasswordWindow(bool b_error,bool b_purchase)
        {
            bPurchase = b_purchase;
            if (main_win.ConfirmPasswordWindow == null)
            {
                // Placed on the main canvas at Z index 30, below the browser control added at 100
                // in showPayPage.
                main_win.ConfirmPasswordWindow = new ConfirmPage(main_win, false);

                main_win.ConfirmPasswordWindow.OkClickEvent += new OkClickDelegate(ConfirmUserIDWindow_OkClickEvent);
                main_win.b_ConfirmPasswordWindow_AddEvent = true;

                main_win.main_canvas.Children.Add(main_win.ConfirmPasswordWindow);
                Panel.SetZIndex(main_win.ConfirmPasswordWindow, 30);
            }
            else
            {
                main_win.ConfirmPasswordWindow.Visibility = Visibility.Visible;
                main_win.ConfirmPasswordWindow.Visibility = Visibility.Hidden;
                main_win.ConfirmPasswordWindow.Visibility = Visibility.Visible;

                if (main_win.b_ConfirmPasswordWindow_AddEvent == false)
                {
                    main_win.ConfirmPasswordWindow.OkClickEvent += new OkClickDelegate(ConfirmUserIDWindow_OkClickEvent);
                    main_win.b_ConfirmPasswordWindow_AddEvent = true;
                }

                main_win.ConfirmPasswordWindow.tb_password.Text = "";
                main_win.ConfirmPasswordWindow.tb_password.Focus();
                // Lays out the window after the prompt's visibility and focus change.
                UpdateLayout();
                if (b_error)
                {
                    main_win.ConfirmPasswordWindow.lb_warning.Visibility = Visibility.Visible;
                }
                else
                {
                    main_win.ConfirmPasswordWindow.lb_warning.Visibility = Visibility.Hidden;
                }
            }

            if (main_win.bOpenAni == true)
            {
                // The prompt animation uses fixed 416 by 235 sizes and the main window size minus
                // 80, without DPI division.
                Popup_Animation pa = new Popup_Animation(main_win.ConfirmPasswordWindow.viewbox, 416, 235, main_win.Width, main_win.Height - 80, true);
                pa.sb.Begin(main_win.ConfirmPasswordWindow.viewbox, true);
            }
        }

        /// <summary>
        /// Input made only of space characters reopens the prompt with the warning shown. Other
        /// whitespace, such as tabs, is not stripped. Otherwise it stores the password, sets the
        /// login flag for the flow that opened the prompt, and starts a login on the main window.
        /// </summary>
        private void ConfirmUserIDWindow_OkClickEvent(string password)
        {
            if (password.Replace(" ", "") == "")
            {
                ShowConfirmPasswordWindow(true,bPurchase);
            }
            else
            {
                main_win.UserManager.m_Pwd = password;
                if (!bPurchase)
                {
                    main_win.b_playpage_login_timeout = true;
                }
                else
                {
                    main_win.b_purchase_login_timeout = true;
                }

                main_win.StartLogin();
            }
        }

        /// <summary>
        /// Does nothing without a selected package or when GetPayUrl returns an empty string. The
        /// registry host builds the redirect URL and the configured headquarter host receives the
        /// request.
        /// </summary>
        public void showPayPage()
        {
            if (m_package_item != null)
            {
                string testUrl;
                     testUrl = RegistryOperations.GetHost();
                string headquaterUrl = Config.getValue("headquarterhost");

                string strPayUrl = GetPayUrl(headquaterUrl, testUrl);

 
                if (strPayUrl != "")
                {
                    // The browser overlay sits on the main canvas at Z index 100 and 11 units from
                    // the left; its order and close events report back to this window.
                    MyBrower mbw = new MyBrower(strPayUrl);
                    mbw.OrderedEvent += new OrderedDelegate(mbw_OrderedEvent);
                    mbw.closeEvent += new CloseDelegate(mbw_closeEvent);
                    main_win.main_canvas.Children.Add(mbw);
                    Panel.SetZIndex(mbw, 100);
                    Canvas.SetLeft(mbw, 11);
                    mbw.Visibility = Visibility.Visible;

                    // After the page is shown, an action log is sent with type "4", the payment
                    // URL and the selected package price.
                    ActionLog actionlog = new ActionLog();
                    actionlog.action_type = "4";
                    actionlog.action_uri = strPayUrl;
                    actionlog.price = m_package_item.m_item.strPrice;
                    main_win.UserManager.sendActionLog(m_Data, actionlog);
                }
            }
        }

        /// <summary>
        /// Posts a buy-now request and returns the payment URL from the response, or an empty
        /// string on any failure. At most two attempts are made: each failure increments times and
        /// returns once it exceeds 1. For example, a first timeout gives times 1 and a retry, and a
        /// second failure gives 2 and returns "". A successful response breaks out of the loop with
        /// the reader ready.
        /// </summary>
        private string GetPayUrl(string strHeadquaterHost, string strTestHost)
        {
            string strRetUrl = "";

            Stream strm = null;
            XmlTextReader reader = null;
            HttpWebResponse hwr = null;
            HttpWebRequest httpWQ = null;
            DateTime starttime = DateTime.Now;

            // Re-read from the registry on every attempt and sent both as a header and in the
            // success log entry.
            string strIdxO = "";
            int times = 0;
            try
            {
                while (true)
                {
                    try
                    {
                        httpWQ = (HttpWebRequest)WebRequest.Create(strHeadquaterHost + "/client/buynowinfo/");// Web service的連結位址

                        // URL and description fields are wrapped in CDATA; the other values are
                        // concatenated into the XML as they are.
                        string request = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                         "<buynowinforequest version=\"2.0\">" +
                                         "<paymenturl><![CDATA[" + m_package_item.m_item.strPaymentUri + "]]></paymenturl>" +
                                         "<region>" + main_win.UserManager.region_info + "</region>" +
                                         "<packageid>" + m_package_item.m_item.strPackageId + "</packageid>" +
                                         "<spcontentid>" + m_Data.SPContentID + "</spcontentid>" +
                                         "<locale>" + main_win.UserManager.locale_info + "</locale>" +
                                         "<redirecturl><![CDATA[" + strTestHost + "/client/webmethod/PromotionEnd.php]]></redirecturl>" +
                                         "<orderurl><![CDATA[" + strHeadquaterHost + "/FenvaNia/design/order.php]]></orderurl>" +
                                        "<username>"+main_win.UserManager.m_UserId  +"</username>" +
                                        "<model></model>" +
                                         "<packagedesc><![CDATA[" + m_package_item.m_item.strPackageDesc + "]]></packagedesc>" +
                                         "<spid>" + m_Data.SPID + "</spid>" +
                                         "</buynowinforequest>";

                        // Session headers for the request; the last two are fixed values.
                        NameValueCollection col = new NameValueCollection();
                        col.Add("devID", main_win.UserManager.DeviceID);
                        col.Add("sID", main_win.UserManager.SessionID);
                        col.Add("maniVer", common.GetEdition());
                        strIdxO = RegistryOperations.GetidxO();
                        col.Add("idxO", strIdxO);
                        col.Add("mID", "10");
                        col.Add("logF", "1");

                        set_HttpWebRequestWithHeaders(httpWQ, request, col);

                        // The timer is reset right before GetResponse, so the logged duration
                        // covers only waiting for the response.
                        starttime = DateTime.Now;
                        hwr = (HttpWebResponse)httpWQ.GetResponse();
                        Log.SessionInfo(Log.GetLineNum(),strIdxO, Convert.ToInt32(hwr.StatusCode).ToString(), hwr.StatusCode.ToString(), httpWQ.RequestUri.ToString(), hwr.ContentLength.ToString(), (DateTime.Now - starttime).TotalSeconds.ToString("0.00") + "s");
                        strm = hwr.GetResponseStream();

                        StreamReader sr = new StreamReader(strm, System.Text.Encoding.UTF8);
                        string temp = sr.ReadToEnd();
                        // Turns a double-escaped apostrophe into a plain one before parsing; for
                        // example, "It&amp;apos;s" becomes "It's".
                        temp = temp.Replace("&amp;apos;", "'");
                        StringReader strTemp = new StringReader(temp);
                        reader = new XmlTextReader(strTemp);
                        // With no resolver, the reader does not fetch external resources
                        // referenced by the document.
                        reader.XmlResolver = null;
                        break;
                    }
                    catch (WebException ex)
                    {
                        // The HTTP status is logged when the server answered; otherwise the
                        // WebException status, such as a timeout, is logged with an empty code.
                        string statuscode = "";
                        string description = "";
                        if (ex.Response != null)
                        {
                            statuscode = Convert.ToInt32(((HttpWebResponse)ex.Response).StatusCode).ToString();
                            description = ((HttpWebResponse)ex.Response).StatusCode.ToString();
                        }
                        else
                        {
                            statuscode = "";
                            description = ex.Status.ToString();
                        }
                        Log.SessionInfo(Log.GetLineNum(),"1", statuscode, description, httpWQ.RequestUri.ToString(), "-1", (DateTime.Now - starttime).TotalSeconds.ToString("0.00") + "s");
                        times++;
                        if (times > 1)
                        {
                            return strRetUrl;
                        }
                    }
                    catch
                    {
                        times++;
                        if (times > 1)
                        {
                            return strRetUrl;
                        }
                    }
                }
            }
            catch
            {
                return strRetUrl;
            }

            // Scans for the buynowinforesponse element, then reads its children until its end tag.
            // Only paymenturl sets the result. Reaching the end of the stream or any parsing
            // exception returns whatever was collected so far.
            try
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && String.Compare(reader.Name.ToString(), "buynowinforesponse") == 0)
                    {
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    if (reader.IsEmptyElement == false)
                                    {
                                        if (String.Compare(reader.Name, "status") == 0)
                                        {
                                            // The status value is read here but not stored.
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.CDATA)
                                                {
                                                    reader.Value.ToString();
                                                    break;
                                                }
                                                else if (reader.NodeType != XmlNodeType.Whitespace)
                                                {
                                                    reader.Value.ToString();
                                                    break;
                                                }
                                                else if (reader.NodeType == XmlNodeType.Whitespace)
                                                {
                                                    if (reader.Value != "\n\t\t")
                                                    {
                                                        reader.Value.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else if (String.Compare(reader.Name, "paymenturl") == 0)
                                        {
                                            // Takes the value of the first node after the start
                                            // tag that is CDATA, non-whitespace, or whitespace
                                            // other than "\n\t\t". An empty paymenturl element is
                                            // skipped by the IsEmptyElement check, leaving the
                                            // result empty.
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.CDATA)
                                                {
                                                    strRetUrl = reader.Value;
                                                    break;
                                                }
                                                else if (reader.NodeType != XmlNodeType.Whitespace)
                                                {
                                                    strRetUrl = reader.Value;
                                                    break;
                                                }
                                                else if (reader.NodeType == XmlNodeType.Whitespace)
                                                {
                                                    if (reader.Value != "\n\t\t")
                                                    {
                                                        strRetUrl = reader.Value;
                                                        break;
                                                    }
                                                }
                                            }
                                        }                                  
                                    }
                                    break;
                                case XmlNodeType.EndElement:
                                    if (String.Compare(reader.Name, "buynowinforesponse") == 0)
                                    {
                                        return strRetUrl;
                                    }
                                    break;
                            }
                        }
                    }
                }
                return strRetUrl;
            }
            catch
            {
                return strRetUrl;
            }
        }

        /// <summary>
        /// Prepares a POST with the given headers, a 20000 ms (20 second) timeout and a UTF-8 XML
        /// body.
        /// </summary>
        private void set_HttpWebRequestWithHeaders(HttpWebRequest httpwebrequest, string request, NameValueCollection HeadersCol)
        {
            httpwebrequest.Method = "POST";
            httpwebrequest.Headers.Add("x-token", "");


            for (int i = 0; i < HeadersCol.Count; i++)
            {
                httpwebrequest.Headers.Add(HeadersCol.GetKey(i), HeadersCol.Get(i));
            }
            httpwebrequest.Timeout = 20000;
            byte[] data = System.Text.Encoding.UTF8.GetBytes(request);

            httpwebrequest.ContentType = "text/xml";
            // ContentLength is the byte count of the UTF-8 body, not its character count, because
            // non-ASCII characters take several bytes.
            httpwebrequest.ContentLength = data.Length;
            // Writing the body is tried twice; if both attempts throw, the method returns quietly
            // and the caller's GetResponse decides the outcome.
            try
            {
                Stream postdata = httpwebrequest.GetRequestStream();
                postdata.Write(data, 0, data.Length);
                postdata.Close();
            }
            catch
            {
                try
                {
                    Stream postdata = httpwebrequest.GetRequestStream();
                    postdata.Write(data, 0, data.Length);
                    postdata.Close();
                }
                catch
                {
                    return;
                }

            }
        }
        /// <summary>
        /// Runs after the closing animation of the buy button and repeats the non-animated branch
        /// of btn_buynow_Click: hide, check expiry, then show the password prompt or the payment
        /// page.
        /// </summary>
        private void sb_buynow_Completed_Ok(object sender, EventArgs e)
        {
            Hide();
            if (main_win.m_expireddate != DateTime.MinValue)
            {
                if (DateTime.Now > main_win.m_expireddate)
                {
                    this.ShowConfirmPasswordWindow(false,true);
                    return;
                }
            }
            showPayPage();
        }

        /// <summary>
        /// Set when the browser reports an order. It is only ever assigned true, so it stays set
        /// for this window instance.
        /// </summary>
        private bool b_order;

        /// <summary>
        /// Marks the main window as ordered and reloads the content popup's detail only when the
        /// popup shows the same SPContentID as this purchase.
        /// </summary>
        void mbw_OrderedEvent()
        {
            b_order = true;
            main_win.Int_OrderedStatus = 1;
            if (m_Data.SPContentID == main_win.contentpopup.m_ContentData.SPContentID)
            {
                main_win.contentpopup.GetContentDetail(false);
            }
        }

        /// <summary>
        /// Returns focus to the main window. If no order was reported, the ordered status goes back
        /// to 0 and the popup detail is reloaded for the same content.
        /// </summary>
        void mbw_closeEvent()
        {
            if (main_win != null)
            {
                main_win.Focus();
            }
            if (!b_order)
            {
                main_win.Int_OrderedStatus = 0;

                if (m_Data.SPContentID == main_win.contentpopup.m_ContentData.SPContentID )
                {
                      main_win.contentpopup.GetContentDetail(false);
                }
            }
        }

        /// <summary>
        /// With animation on, the window is hidden only after the closing animation completes.
        /// </summary>
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            if (main_win.bOpenAni == true)
            {
                DPI dpi = common.GetCurrentDPI();
                Popup_Animation pa = new Popup_Animation(viewbox, 436 / dpi.dpi_x, 350 / dpi.dpi_y, this.Width / dpi.dpi_x, this.Height / dpi.dpi_y, false);
                pa.sb.Completed += new EventHandler(sb_close_Completed_Ok);
                pa.sb.Begin(viewbox, true);
                return;
            }
            this.Hide();
        }
        private void sb_close_Completed_Ok(object sender, EventArgs e)
        {
            Hide();

        }

        /// <summary>
        /// Ticking the agreement shows the checked image and enables buying only if a package is
        /// selected.
        /// </summary>
        private void img_unchecked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            img_checked.Visibility = Visibility.Visible;
            if (m_package_item != null)
            {
                btn_buynow.IsEnabled = true;
                btn_buynow.Opacity = 1;
            }
            else
            {
                btn_buynow.IsEnabled = false;
                btn_buynow.Opacity = 0.3;
            }
        }

        /// <summary>
        /// Unticking hides the checked image and always disables buying.
        /// </summary>
        private void img_checked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            img_checked.Visibility = Visibility.Hidden;
            btn_buynow.IsEnabled = false;
            btn_buynow.Opacity = 0.3;
        }

        /// <summary>
        /// Hover images are rebound to rows of the skin DataTable set in main_win_ChangeSkin. Each
        /// enter and leave pair swaps between two rows for the same image.
        /// </summary>
        private void img_unchecked_MouseEnter(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[16][1]", img_unchecked);
        }

        private void img_unchecked_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[14][1]", img_unchecked);
        }

        /// <summary>
        /// Same hover swap for the checked image, using its own pair of rows.
        /// </summary>
        private void img_checked_MouseEnter(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[17][1]", img_checked);
        }

        private void img_checked_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[15][1]", img_checked);
        }
    }
}
