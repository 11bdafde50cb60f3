/*
 * A full-screen window that shows a remote promotion page in a hosted WinForms web browser,
 * beneath tabs that lead to other app screens. The constructor applies the skin, sizes the layout
 * to the screen resolution and DPI, and starts a loading animation. promotionPageShow then calls
 * webBrowserInit, which creates a browser if needed and navigates it to the region-specific URL.
 * The Navigated handler removes the animation and reveals the page. Each tab click hides the
 * window, disposes the browser and raises promotion_clickEvent with a screen key, so the next
 * promotionPageShow has to build a fresh browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Data;

namespace fenvania
{
    public partial class PromotionPage : Window
    {
        /// <summary>
        /// The browser passed in by the caller. It is replaced inside webBrowserInit once it has
        /// been disposed.
        /// </summary>
        public ExtendWebBrowser promotionWebBrowser;      
        /// <summary>
        /// Public wrapper around the private event. Subscribers receive one of "featured", "all",
        /// "paid", "favorite", "playlist" or "history".
        /// </summary>
        public event PromotionDelegate promotion_clickEvent
        {
            add { _promotion_clickEvent += value; }
            remove { _promotion_clickEvent -= value; }
        }
        LoadingAni loading;
        MainWindow m_win;
        private event PromotionDelegate _promotion_clickEvent;
        //初始化promotionpage
        public PromotionPage(MainWindow _m_win,ExtendWebBrowser promotionWebBrowser)
        {
            InitializeComponent();
            try
            {
                m_win = _m_win;                
                this.promotionWebBrowser = promotionWebBrowser;
                DataTable route_dt = new DataTable();
                // The default skin folder gets the built-in skin table, and any other folder loads
                // its own table. The DataContext is the skin table either way.
                if (m_win.skinfolder == "skin\\default\\")
                {
                    route_dt = GetSkin.GetDefaultSkin();
                }
                else
                {
                    route_dt = GetSkin.GetSpecialSkin(m_win.skinfolder);
                    this.DataContext = null;
                }
                this.DataContext = route_dt;
                string culture;
                // Loads Dictionary.xaml from the skin folder as an absolute file URI and replaces
                // the window's resources with it. A missing file throws, and the exception jumps
                // to the catch, leaving the rest of the layout unset.
                culture = CommonStringPath.commonpath + m_win.skinfolder + "\\Dictionary.xaml";
                Uri uri = new Uri(culture, UriKind.Absolute);
                ResourceDictionary dic = new ResourceDictionary();
                dic.Source = uri;
                this.Resources = dic;
                // The window is sized in raw pixels, and the canvas is later scaled by 1/DPI. For
                // example, a height of 1080 with dpi_y 1.25 gives a Height of 1350, which the
                // scale transform shows back at 1080 units.
                Size scrSize = common.GetCurrentResolution();
                DPI m_dpi = common.GetCurrentDPI();
                this.Height = scrSize.Height * m_dpi.dpi_y;
                this.Width = scrSize.Width * m_dpi.dpi_x;
                this.main_canvas.Height = this.Height;
                this.main_canvas.Width = this.Width;
                this.promotion_canvas.Height = 0;

                // The browser host takes the full height minus a 50-unit and a 40-unit band. With
                // a Height of 1350, that leaves 1260.
                this.PlayerFormsHost.Height = this.Height - 50 - 40;
                this.promotion_canvas.Width = this.Width;
                this.promotion_handle_canvas.Height = 61;
                this.promotion_handle_canvas.Width = this.Width;
                this.Promotion_grid.Width = this.Width;
                this.Promotion_img.Width = this.Width;
                this.PlayerFormsHost.Width = this.Width;

                this.bg_02_mid.Width = this.main_canvas.Width - 991;
                this.bg_V_M.Width = this.Width;
                this.bg_V_M.Height = this.Height - 504;
                this.bg_M_B.Width = this.Width - 992;
                // Undoes the DPI multiplication applied above, so the enlarged canvas fills the
                // screen exactly.
                this.main_canvas.RenderTransform = new ScaleTransform( 1 / m_dpi.dpi_x, 1 / m_dpi.dpi_y, 0, 0);
                Canvas.SetTop(this.promotion_canvas, 40);
                Canvas.SetBottom(this.promotion_handle_canvas, 0);
                PlayerFormsHost.Child = promotionWebBrowser;
                promotion_canvas.Visibility = Visibility.Hidden;
                this.lb_store_promotion.Content = CommonString.strFeatured;
                this.lb_paid_promotion.Content = CommonString.strMyCollection;
                this.lb_premium_promotion.Content = CommonString.strAll;
                this.lb_favorite_promotion.Content = CommonString.strFav;
                this.lb_playlist_promotion.Content = CommonString.strPly;
                this.lb_history_promotion.Content = CommonString.strHiy;
                this.tb_refresh.Text = CommonString.strRefresh;
                // Buttons whose text measures over 86 get 10 units of extra width, and shorter
                // ones get 30. A width of 100 gives 110, and a width of 60 gives 90.
                double widthNum=MeasureTextWidth(tb_refresh.Text,tb_refresh.FontSize,tb_refresh.FontFamily);
                if( widthNum> 86){
                    this.RefreshButton.Width = widthNum+10;
                }else{
                    this.RefreshButton.Width = widthNum + 30; 
                }              
                this.lb_favorite_promotion.MouseLeftButtonUp += new MouseButtonEventHandler(lb_favorite_promotion_MouseLeftButtonUp);
                this.lb_history_promotion.MouseLeftButtonUp += new MouseButtonEventHandler(lb_history_promotion_MouseLeftButtonUp);
                this.lb_paid_promotion.MouseLeftButtonUp += new MouseButtonEventHandler(lb_paid_promotion_MouseLeftButtonUp);
                this.lb_playlist_promotion.MouseLeftButtonUp += new MouseButtonEventHandler(lb_playlist_promotion_MouseLeftButtonUp);
                this.lb_premium_promotion.MouseLeftButtonUp += new MouseButtonEventHandler(lb_premium_promotion_MouseLeftButtonUp);
                this.lb_store_promotion.MouseLeftButtonUp += new MouseButtonEventHandler(lb_store_promotion_MouseLeftButtonUp);

                //初始化loading动画
                loading = new LoadingAni(m_win);
                // Centres the animation with fixed offsets: with a Width of 1920, its left edge is
                // at (1920 - 66) / 2 = 927. A z-index of 20 keeps it above the other canvas
                // children.
                this.main_canvas.Children.Add(loading);
                loading.StartAni();
                Canvas.SetLeft(loading, (this.Width - 66) / 2);
                Canvas.SetTop(loading, (this.Height - 95) / 2 - 30);
                Panel.SetZIndex(loading, 20);                
            }
            catch (System.Exception ex)
            {
                // Any error in setup is logged at Debug level only. The window still opens,
                // possibly only partly laid out.
                Log.Debug(fenvania.Log.GetLineNum(), ex.Message);
            }
        }

        /// <summary>
        /// Builds a new browser when the current one is missing or was disposed by a tab or close
        /// click. It then hooks Navigated and starts loading the page.
        /// </summary>
        public void webBrowserInit(){
            //初始化webbrowser
            if (this.promotionWebBrowser == null || this.promotionWebBrowser.IsDisposed)
            {
                this.promotionWebBrowser = new ExtendWebBrowser();
            }
            promotionWebBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.Promotion_WebBrowser_Navigated);
            // The URL is the configured base plus the user's region and a fixed platform value.
            // For example, a base of "p" with region "r" gives "p?region=r&platform=windows".
            string url = Config.getValue("promotionpageurl")+"?region="+m_win.UserManager.region_info+"&platform=windows";
            promotionWebBrowser.Navigate(url);
            promotionWebBrowser.ScriptErrorsSuppressed = true;        
        }
        //展示promotionpage
        public void promotionPageShow()
        {
            // Puts the loading animation back if Navigated removed it on an earlier show. The page
            // stays hidden until the new navigation completes.
            if (!main_canvas.Children.Contains(loading))
            {
                this.main_canvas.Children.Add(loading);
                loading.StartAni();
                Canvas.SetLeft(loading, (this.Width - 66) / 2);
                Canvas.SetTop(loading, (this.Height - 95) / 2 - 30);
                Panel.SetZIndex(loading, 20);
            }
            promotion_canvas.Visibility = Visibility.Hidden;
            this.webBrowserInit();
            // The host has to be given the browser again, because webBrowserInit may have created
            // a new instance.
            this.PlayerFormsHost.Child = promotionWebBrowser;
        }
        
        /// <summary>
        /// 确定字符串所占长度
        /// </summary>
        static private double MeasureTextWidth(string text, double fontSize, FontFamily fontFamily)
        {
            // Both arguments are overwritten, so the width is always measured with the "Century
            // Gothic" family at size 16, whatever the caller passes.
            fontSize = 16;
            fontFamily = new FontFamily("Century Gothic");
            System.Windows.Media.FormattedText ft = new System.Windows.Media.FormattedText(text,
                System.Globalization.CultureInfo.InvariantCulture,
                                FlowDirection.LeftToRight,
                                new Typeface(fontFamily.ToString()),
                                fontSize,
                                Brushes.Black);
            return ft.WidthIncludingTrailingWhitespace;
        }
        //promotionWebBrowser加载完成事件
        private void Promotion_WebBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            // Ends the loading state: removes the animation if it is still present and shows the
            // promotion canvas.
            if (main_canvas.Children.Contains(loading))
            {
                main_canvas.Children.Remove(loading);
            }
            promotion_canvas.Visibility = Visibility.Visible;
        }
        //刷新promotionpage事件
        private void tb_refresh_promotion_MouseLeftButtonDown(object sender,MouseButtonEventArgs e)
        {
            // Refresh reloads the current page in place without showing the loading animation
            // again.
            if (promotionWebBrowser != null)
            {
                promotionWebBrowser.Refresh();
            }
        }
        //screen featured
        private void lb_store_promotion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each tab handler follows the same order: hide the canvas, hide the window, dispose
            // the browser, then notify subscribers. The next promotionPageShow therefore always
            // starts with a new browser.
            promotion_canvas.Visibility = Visibility.Hidden;
            this.Hide(); 
            promotionWebBrowser.Dispose();            
            if (_promotion_clickEvent != null)
            {
                _promotion_clickEvent("featured");                            
            }  
        }
        //screen my all
        private void lb_premium_promotion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            promotion_canvas.Visibility = Visibility.Hidden;
            this.Hide();
            promotionWebBrowser.Dispose();
            if (_promotion_clickEvent != null)
            {
                _promotion_clickEvent("all");
            }   
        }
        //screem my collection      
        private void lb_paid_promotion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            promotion_canvas.Visibility = Visibility.Hidden;
            this.Hide(); 
            promotionWebBrowser.Dispose();
            if (_promotion_clickEvent != null)
            {
                _promotion_clickEvent("paid");                
            }   
        }
        //screen my fav
        private void lb_favorite_promotion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            promotion_canvas.Visibility = Visibility.Hidden;
            this.Hide();
            promotionWebBrowser.Dispose();
            if (_promotion_clickEvent != null)
            {
                _promotion_clickEvent("favorite");                
            }  
        }
        //screen my playlist
        private void lb_playlist_promotion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            promotion_canvas.Visibility = Visibility.Hidden;
            this.Hide(); 
            promotionWebBrowser.Dispose();
            if (_promotion_clickEvent != null)
            {
                _promotion_clickEvent("playlist");                            
            }  
        }
        //screen my history
        private void lb_history_promotion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            promotion_canvas.Visibility = Visibility.Hidden;
            this.Hide(); 
            promotionWebBrowser.Dispose();
            if (_promotion_clickEvent != null)
            {
                _promotion_clickEvent("history");
            }   
        }
        //关闭promotion事件
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // Closes the page like a tab click, but raises no event, so no other screen is
            // requested.
            promotion_canvas.Visibility = Visibility.Hidden;
            this.Hide(); 
            promotionWebBrowser.Dispose();           
        }
        //刷新promotion事件
        private void btn_refresh_Click(object sender, RoutedEventArgs e)
        {
            if (promotionWebBrowser != null)
            {
                promotionWebBrowser.Refresh();
            }
        }
    }
}
