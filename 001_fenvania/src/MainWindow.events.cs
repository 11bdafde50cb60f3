using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace fenvania
{
    /// <summary>
    /// The main window's handlers and the methods the pages and popups call on it.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Raised on every click in the window; the content lists close their dropdowns.
        /// </summary>
        public event RenameclickDelegate RenameclickEvent;
        public new event MouseEnterDelegate MouseEnterEvent;
        public new event MouseLeaveDelegate MouseLeaveEvent;

        /// <summary>
        /// The window-level loading animation, centred above the pages.
        /// </summary>
        private LoadingAni loadingWinCtrl;

        // UIFunction.PreDataOk attaches these three to the window.
        public void Window1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (RenameclickEvent != null)
            {
                RenameclickEvent(this);
            }
        }
        public void Window1_MouseEnter(object sender, MouseEventArgs e)
        {
            if (MouseEnterEvent != null)
            {
                MouseEnterEvent(this);
            }
        }
        public void Window1_MouseLeave(object sender, MouseEventArgs e)
        {
            if (MouseLeaveEvent != null)
            {
                MouseLeaveEvent(this);
            }
        }

        private void lb_store_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            uifunc.ShowStore();
        }
        private void lb_premium_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            uifunc.ShowAll();
        }
        private void lb_paid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            uifunc.ShowPaid();
        }
        private void lb_fav_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            uifunc.ShowFav();
        }
        private void lb_ply_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            uifunc.ShowPly();
        }
        private void lb_history_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            uifunc.ShowHistory();
        }

        /// <summary>
        /// The promotion page is built on first use; its section labels come back through
        /// promotion_clickEvent.
        /// </summary>
        private void tb_welcomepage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            InitPromotionPage();
            m_promotionpage.promotionPageShow();
            m_promotionpage.Show();
        }
        private void InitPromotionPage()
        {
            if (m_promotionpage == null)
            {
                m_promotionpage = new PromotionPage(this, Promotion_WebBrowser);
                m_promotionpage.promotion_clickEvent += new PromotionDelegate(promotion_clickEvent);
            }
        }
        private void promotion_clickEvent(string type)
        {
            switch (type)
            {
                case "featured": uifunc.ShowStore(); break;
                case "all": uifunc.ShowAll(); break;
                case "paid": uifunc.ShowPaid(); break;
                case "favorite": uifunc.ShowFav(); break;
                case "playlist": uifunc.ShowPly(); break;
                case "history": uifunc.ShowHistory(); break;
            }
        }

        /// <summary>
        /// The left half of the switch selects image view, the right half list view. The marks
        /// are switched first: the pages built next read them.
        /// </summary>
        private void img_view_bg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.GetPosition(img_view_bg).X < img_view_bg.ActualWidth / 2)
            {
                if (img_imgview.Visibility != Visibility.Visible)
                {
                    img_imgview.Visibility = Visibility.Visible;
                    img_listview.Visibility = Visibility.Hidden;
                    uifunc.Change_to_Imgview();
                }
            }
            else if (img_listview.Visibility != Visibility.Visible)
            {
                img_listview.Visibility = Visibility.Visible;
                img_imgview.Visibility = Visibility.Hidden;
                uifunc.Change_to_Listview();
            }
        }

        private void tb_search_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                img_search_MouseLeftButtonUp(sender, null);
            }
        }
        private void img_search_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_searchkey = tb_search.Text;
            uifunc.ShowSearch();
        }

        /// <summary>
        /// The login window also logs the current user out when it logs in another one.
        /// </summary>
        private void tb_login_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            uifunc.ShowLoginWindow();
        }

        private void btn_mini_Click(object sender, RoutedEventArgs e)
        {
            MiniMainWin();
        }
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            uifunc.CloseMainWin();
        }

        // The reload links of the list views, as FirstPageContainer's for the first pages.
        private void tb_free_refresh_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UserManager.GetFeatureContentList.Refresh_ContentList();
            LC_Free = RefreshListview(free_status_grid, free_listview_canvas, UserManager.GetFeatureContentList.m_common_MainCategoryList, firstpage_free, ContentType.featured);
        }
        private void tb_all_refresh_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UserManager.GetAllContentList.Refresh_ContentList();
            LC_All = RefreshListview(all_status_grid, all_listview_canvas, UserManager.GetAllContentList.m_common_MainCategoryList, firstpage_all, ContentType.all);
        }
        private void tb_paid_refresh_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UserManager.GetPaidContentList.Refresh_ContentList();
            LC_Paid = RefreshListview(paid_status_grid, paid_listview_canvas, UserManager.GetPaidContentList.m_common_MainCategoryList, firstpage_paid, ContentType.premium);
        }
        private ListviewContainer RefreshListview(Grid status_grid, Canvas listview_canvas, CommonMainCategoryList maincategorylist, FirstPageContainer firstpage, ContentType type)
        {
            status_grid.Visibility = Visibility.Hidden;
            if (firstpage != null)
            {
                firstpage.DataChange(maincategorylist, type);
            }
            listview_canvas.Children.Clear();
            return new ListviewContainer(maincategorylist, this, type);
        }

        // The category trees are fetched by UserManager.LoadContentList; a tab only fetches again
        // after a web error.
        public void StartGetFeaturedData()
        {
            if (UserManager.GetFeatureContentList.m_webexception != "")
            {
                UserManager.GetFeatureContentList.Refresh_ContentList();
            }
        }
        public void StartGetAllData()
        {
            if (UserManager.GetAllContentList.m_webexception != "")
            {
                UserManager.GetAllContentList.Refresh_ContentList();
            }
        }
        /// <summary>
        /// The purchases changed: the paid tree is fetched again and its pages are built anew.
        /// </summary>
        public void StartGetPaidData()
        {
            UserManager.GetPaidContentList.Refresh_ContentList();
            firstpage_paid = null;
            LC_Paid = null;
        }

        /// <summary>
        /// Opens the "more" page of a store column's main category in the view mode showing now,
        /// with the search box that searches the server within it (content_list's store branch).
        /// </summary>
        public void More_clickEvent(MainPage.ContentContainer Container)
        {
            m_sp_index = 0;
            m_subcategory_index = 0;
            m_contentprice_index = 0;
            uifunc.Visible_Search();
            if (Container.m_ContentType == ContentType.all)
            {
                maincategoryitem_all = Container.m_MainCategoryItemData;
                bool b_new = contentlist_all == null;
                contentlist_all = OpenMore(contentlist_all, maincategoryitem_all, all_content_canvas, all_list_canvas, all_more_canvas, all_more_list_canvas);
                if (b_new)
                {
                    contentlist_all.back_to_all_clickEvent += new MainPage.back_all(uifunc.ShowAll);
                }
            }
            else if (Container.m_ContentType == ContentType.premium)
            {
                maincategoryitem_paid = Container.m_MainCategoryItemData;
                bool b_new = contentlist_paid == null;
                contentlist_paid = OpenMore(contentlist_paid, maincategoryitem_paid, paid_content_canvas, paid_list_canvas, paid_more_canvas, paid_more_list_canvas);
                if (b_new)
                {
                    contentlist_paid.back_to_paid_clickEvent += new MainPage.back_paid(uifunc.ShowPaid);
                }
            }
            else
            {
                maincategoryitem_free = Container.m_MainCategoryItemData;
                bool b_new = contentlist_free == null;
                contentlist_free = OpenMore(contentlist_free, maincategoryitem_free, free_content_canvas, free_list_canvas, free_more_canvas, free_more_list_canvas);
                if (b_new)
                {
                    contentlist_free.back_to_free_clickEvent += new MainPage.back_free(uifunc.ShowStore);
                }
            }
        }
        private MainPage.content_list OpenMore(MainPage.content_list contentlist, CommonMainCategoryItem maincategoryitem, Canvas content_canvas, Canvas list_canvas, Canvas more_canvas, Canvas more_list_canvas)
        {
            bool b_listview = img_listview.Visibility == Visibility.Visible;
            Canvas target = b_listview ? more_list_canvas : more_canvas;
            if (contentlist == null)
            {
                contentlist = new MainPage.content_list(maincategoryitem, this, m_sp_index, m_subcategory_index, m_contentprice_index, b_listview);
                contentlist.back_to_fenvania_clickEvent += new MainPage.back_fenvania(uifunc.ShowStore);
            }
            else
            {
                contentlist.DataChange(maincategoryitem, m_sp_index, m_subcategory_index, m_contentprice_index, b_listview);
                more_canvas.Children.Clear();
                more_list_canvas.Children.Clear();
            }
            target.Children.Add(contentlist);
            if (bOpenAni)
            {
                current_canvas = target;
                uifunc.Hidden_Last_Canvas(true);
            }
            else
            {
                content_canvas.Visibility = Visibility.Hidden;
                list_canvas.Visibility = Visibility.Hidden;
                target.Visibility = Visibility.Visible;
            }
            return contentlist;
        }

        /// <summary>
        /// Logs in with UserManager.m_UserId/m_Pwd; the answer comes back as MS_LoginOk or
        /// MS_LoginFailed, and the login window enables the tabs again. The login window is made,
        /// hidden, when an auto-login comes first.
        /// </summary>
        public void StartLogin()
        {
            if (windowlogin == null)
            {
                windowlogin = new login_window(this);
                windowlogin.Visibility = Visibility.Hidden;
                main_canvas.Children.Add(windowlogin);
                Canvas.SetZIndex(windowlogin, 30);
            }
            uifunc.DisableAllTag(true);
            uifunc.DisableSwitcher(true);
            VisibleAni();
            windowlogin.Login();
        }

        /// <summary>
        /// Shows the new user, reads the user's local lists and resumes what asked for the login.
        /// </summary>
        private void LoginOk()
        {
            tb_login.Text = CommonString.strLogout;
            lb_user.Text = UserManager.m_UserId;
            HiddenAni();
            uifunc.ReadLocalXml();
            uifunc.RefreshFavoriteIcon();
            uifunc.RefreshDownloadIcon();
            // The paid tree was fetched at the start with the id stored then (none before a first
            // login): it is fetched again for this user, and ShowPaid builds its pages anew.
            StartGetPaidData();
            // The session holds for an hour; after it, purchase and protected content ask for the
            // password again (ConfirmPage).
            m_expireddate = DateTime.Now.AddHours(1);
            // The user's favourites are merged with the server's (FavUpData_Finish reads them again).
            m_favupdata = new FavUpData(this);
            m_favupdata.clickEvent += new GetFinshDelegate(FavUpData_Finish);
            m_favupdata.GetFav();
            if (b_paid_login_click)
            {
                b_paid_login_click = false;
                uifunc.ShowPaid();
            }
            else if (b_favorite_login_click)
            {
                b_favorite_login_click = false;
                uifunc.ShowFav();
            }
            else if (b_playlist_login_click)
            {
                b_playlist_login_click = false;
                uifunc.ShowPly();
            }
            else if (b_history_login_click)
            {
                b_history_login_click = false;
                uifunc.ShowHistory();
            }
            else if (b_add_fav_login_click)
            {
                b_add_fav_login_click = false;
                contentpopup.add_fav_click();
            }
            else if (b_cancel_fav_login_click)
            {
                b_cancel_fav_login_click = false;
                contentpopup.cancel_fav_click();
            }
            else if (b_add_playlist_login_click)
            {
                b_add_playlist_login_click = false;
                contentpopup.addtoply_click();
            }
            else if (b_purchase_login_click)
            {
                // The detail is read again for the user; content_popup then opens the purchase.
                contentpopup.GetContentDetail(false);
            }
            else if (b_udn_login_click)
            {
                b_udn_login_click = false;
                contentpopup.PlayFunction();
            }
            else if (b_playpage_login_click && BriveriaPlayerWindow != null)
            {
                b_playpage_login_click = false;
                BriveriaPlayerWindow.UpdateMedia(BriveriaPlayerWindow.data, BriveriaPlayerWindow.bSwitch);
            }
        }

        public void VisibleAni()
        {
            if (loadingWinCtrl == null)
            {
                loadingWinCtrl = new LoadingAni(this);
                main_canvas.Children.Add(loadingWinCtrl);
                loadingWinCtrl.SetPosition();
            }
            loadingWinCtrl.Visibility = Visibility.Visible;
            loadingWinCtrl.StartAni();
        }
        public void HiddenAni()
        {
            if (loadingWinCtrl != null)
            {
                loadingWinCtrl.StopAni();
                loadingWinCtrl.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Called before the process ends: the tray icon and the message hook go.
        /// </summary>
        public void Disconnect()
        {
            if (notifyIcon != null)
            {
                notifyIcon.Dispose();
            }
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).RemoveHook(new HwndSourceHook(WndProc));
        }

        public void MiniMainWin()
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Opens the content named by a launch URL such as
        /// fenvania://content?spid=..&amp;spcontentid=..&amp;maincategoryid=.. in the content popup.
        /// </summary>
        public void init_custom_protocol()
        {
            if (!strAutoLaunchUrl.Contains("fenvania://"))
            {
                return;
            }
            NameValueCollection query = common.GetQueryString(new Uri(strAutoLaunchUrl));
            ContentData data = new ContentData();
            data.SPID = query["spid"] ?? "";
            data.SPContentID = query["spcontentid"] ?? "";
            data.MainCategoryID = query["maincategoryid"] ?? "";
            InitContentPopup();
            contentpopup.Thumbnail_Click(data, false, true, false);
        }

        /// <summary>
        /// The content popup every tile opens, made once, above the pages (z-index 15).
        /// </summary>
        public void InitContentPopup()
        {
            if (contentpopup == null)
            {
                contentpopup = new content_popup(this);
                Panel.SetZIndex(contentpopup, 15);
                main_canvas.Children.Add(contentpopup);
            }
        }

        /// <summary>
        /// The licence page shows on the promotion page until it is accepted once; accepting it
        /// opens the promotion, and Cancel ends the program.
        /// </summary>
        private void ShowLicensePage()
        {
            if (RegistryOperations.GetKeyVauleFromReg(RegistryOperations.VibeSubKey, "eula") == "1")
            {
                return;
            }
            // The promotion's browser is loaded only after the page: a hosted browser would
            // cover it.
            InitPromotionPage();
            LicensePage licensepage = new LicensePage(this);
            licensepage.SetEULAEvent += new SetEULADelegate(LicensePage_SetEULAEvent);
            m_promotionpage.main_canvas.Children.Add(licensepage);
            Panel.SetZIndex(licensepage, 30);
            m_promotionpage.Show();
        }
        private void LicensePage_SetEULAEvent()
        {
            RegistryOperations.SetKeyVauleToReg(RegistryOperations.VibeSubKey, "eula", "1");
            m_promotionpage.promotionPageShow();
        }

        /// <summary>
        /// FavUpData reports from its own thread: after the sync at login the merged favourites
        /// are read again; after the upload at exit the logout goes on (login_window.Logout).
        /// </summary>
        private void FavUpData_Finish(FavUpData favupdata)
        {
            Dispatcher.BeginInvoke(new Action(delegate
            {
                if (favupdata.b_UpFavWithClose)
                {
                    windowlogin.Logout(2);
                }
                else
                {
                    uifunc.ReadLocalXml();
                    uifunc.RefreshFavoriteIcon();
                }
            }));
        }
    }
}
