/*
 * Runs the content detail popup. Thumbnail_Click loads a ContentData and gives it a PlayerManager;
 * RefreshPopup then starts background threads for detail, recommendations and packages, and each
 * thread hands its result to a UI method (UI_Detail, UI_Recommended, UI_Package) through
 * Dispatcher.Invoke. Every handler reads the shared m_ContentData and its pm field. Play,
 * purchase, favorite and playlist actions first check the login on main_win.UserManager. They then
 * update main_win's id lists and raise the Ply, Fav, His and Refresh events, so the list view on
 * screen reloads. PlayFunction sends each play kind to the download manager, the shell, a reader
 * or a media player. refresh_dropdown rebuilds the action menu after every change.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Navigation;
using System.IO;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Data;

namespace fenvania
{
    /// <summary>
    /// Parameterless callbacks raised so the playlist (Ply) views reload; the Firstpage,
    /// Contentlist and Listview variants match which canvas of that view is visible when the change
    /// happens.
    /// </summary>
    public delegate void PlyRefresh_Firstpage_Delegate();
    public delegate void PlyRefresh_Contentlist_Delegate();
    public delegate void PlyRefresh_Listview_Delegate();
    /// <summary>
    /// The same three variants for the favorite views, raised by Add_Fav_Func and Cancel_Fav_Func
    /// only.
    /// </summary>
    public delegate void FavRefresh_Firstpage_Delegate();
    public delegate void FavRefresh_Contentlist_Delegate();
    public delegate void FavRefresh_Listview_Delegate();
    /// <summary>
    /// Raised after a favorite change while the history tab or the search results are on screen;
    /// both of those views share this one callback.
    /// </summary>
    public delegate void HisRefreshDelegate();
    /// <summary>
    /// Carries the main category name and SPContentID of the content whose favorite state changed;
    /// b_fav is true when Add_Fav_Func raises it and false when Cancel_Fav_Func does.
    /// </summary>
    public delegate void Refresh_Firstpage_Delegate(string category,string spcid,bool b_fav);
    /// <summary>
    /// Used for the store, paid and premium tabs, which share these callbacks; the one raised
    /// depends on which of their canvases is visible.
    /// </summary>
    public delegate void Refresh_Contentlist_Delegate();
    public delegate void Refresh_Listview_Delegate();

    public partial class content_popup : UserControl
    {
        /// <summary>
        /// Window in milliseconds in which a second left click on img_content_big counts as a
        /// double click and starts playback; clicks at t=0 and t=250 play, clicks at t=0 and t=350
        /// don't.
        /// </summary>
        const int MaxClickInterval = 300;
        /// <summary>
        /// Main window that holds every shared list (ply_id_list, fav_id_list, history_list,
        /// download ids), the user session and the other dialogs; nearly every method here reads or
        /// writes through it.
        /// </summary>
        public MainWindow main_win;
        /// <summary>
        /// Content shown in the popup. Thumbnail_Click, a click on a recommended item, or the
        /// detail fetch thread replaces it. Its pm field is rebuilt whenever play state must be
        /// worked out again.
        /// </summary>
        public ContentData m_ContentData;
        /// <summary>
        /// List handed to the media players by PlayMedia. PlayFunction sets it just before each
        /// PlayMedia call, to the audiobook chapters, to the items of the current playlist, or to
        /// an empty list for a single item.
        /// </summary>
        private ArrayList CurrentList = new ArrayList();
        /// <summary>
        /// Action button used in place of Dropdown_btn in the b_IsAcetrax layout.
        /// button_for_acetrax creates it on first use and button_for_normal removes it from the
        /// canvas again.
        /// </summary>
        public ThreePicButton btn_dropdown;
        public System.Windows.Controls.Image img_arrow_down;
        /// <summary>
        /// Favorite icons used only in the b_IsAcetrax layout. Both sit at the same spot, and the
        /// refresh code shows one and hides the other to reflect the favorite state.
        /// </summary>
        public System.Windows.Controls.Image img_add_fav;
        public System.Windows.Controls.Image img_cancel_fav;

        /// <summary>
        /// True while the content's SPID is one of the two values refresh_for_acetrax tests. The
        /// favorite, layout and purchase-caption code reads it to keep the alternate icons and
        /// positions in step.
        /// </summary>
        public bool b_IsAcetrax = false;

        /// <summary>
        /// Zero-interval timer started after the player window is shown. Its single tick runs
        /// ShowPlayWindow once the dispatcher reaches it, and ShowPlayWindow then stops the timer.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Timer_ShowPlayWindow;

        /// <summary>
        /// Text animators for lb_name, tb_info_1 and tb_info_2, built in uc_popup_Loaded. The mouse
        /// handlers check them for null because they don't exist until the control has loaded.
        /// </summary>
        private TextBlockAni lbani;
        private TextBlockAni lbani1;
        private TextBlockAni lbani2;

        /// <summary>
        /// Set when the left button goes down on Dropdown_btn, or when btn_dropdown opens the menu.
        /// uc_popup_MouseLeftButtonDown uses it to tell a press meant for the menu from any other
        /// click on the popup.
        /// </summary>
        public bool b_dropdown_click = false;
        /// <summary>
        /// DropDownItem rows currently in dropdown_stackpanel. refresh_dropdown keeps the two in
        /// step, so the outside-click test can inspect each row's hover background.
        /// </summary>
        public ArrayList dropdown_list = new ArrayList();

        /// <summary>
        /// Guards GetBanner so the three banner browsers are created and navigated once per shown
        /// content. The banner case of HiddenComponent and PlayFunction clear it.
        /// </summary>
        Boolean b_banner_inited = false;

        /// <summary>
        /// Banner browsers placed side by side under the detail area. Each starts at zero size and
        /// gets 234x60 only once its page has loaded.
        /// </summary>
        private System.Windows.Controls.WebBrowser web_Banner_L;
        private System.Windows.Controls.WebBrowser web_Banner_M;
        private System.Windows.Controls.WebBrowser web_Banner_R;

        /// <summary>
        /// Time of the last single click on img_content_big; it starts at construction time, so a
        /// click within 300 ms of construction already counts as the second click.
        /// </summary>
        private DateTime _lastClickTime = DateTime.Now;

        /// <summary>
        /// Polls once a second after the user agreed to fetch the reader, until
        /// Ckeck_Process_Thread can open the content in it; it is created anew on every such
        /// agreement.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Ckeck_Process_Timer;
        /// <summary>
        /// Polls once a second while a reader started by OpenFileWithADE runs; CheckAdobeExit stops
        /// it once no such process remains.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Check_AdobeProcess_Timer;
        /// <summary>
        /// Set by mbw_closeEvent when the reader download browser closes, so that
        /// Ckeck_Process_Thread doesn't close it again.
        /// </summary>
        private Boolean b_browser_closed = false;
        /// <summary>
        /// Browser control that shows the reader download page, opened from msgbox_clickEvent.
        /// </summary>
        private MyBrower mbw_adobe;

        /// <summary>
        /// Each event pairs a private backing field with a public event. The public accessors
        /// forward to the field, and the code checks the field for null before raising it.
        /// </summary>
        private event PlyRefresh_Firstpage_Delegate _PlyRefresh_Firstpage_Event;
        public event PlyRefresh_Firstpage_Delegate PlyRefresh_Firstpage_Event { add { _PlyRefresh_Firstpage_Event += value; } remove { _PlyRefresh_Firstpage_Event -= value; } }
        private event PlyRefresh_Contentlist_Delegate _PlyRefresh_Contentlist_Event;
        public event PlyRefresh_Contentlist_Delegate PlyRefresh_Contentlist_Event { add { _PlyRefresh_Contentlist_Event += value; } remove { _PlyRefresh_Contentlist_Event -= value; } }
        private event PlyRefresh_Listview_Delegate _PlyRefresh_Listview_Event;
        public event PlyRefresh_Listview_Delegate PlyRefresh_Listview_Event { add { _PlyRefresh_Listview_Event += value; } remove { _PlyRefresh_Listview_Event -= value; } }

        private event FavRefresh_Firstpage_Delegate _FavRefresh_Firstpage_Event;
        public event FavRefresh_Firstpage_Delegate FavRefresh_Firstpage_Event { add { _FavRefresh_Firstpage_Event += value; } remove { _FavRefresh_Firstpage_Event -= value; } }
        private event FavRefresh_Contentlist_Delegate _FavRefresh_Contentlist_Event;
        public event FavRefresh_Contentlist_Delegate FavRefresh_Contentlist_Event { add { _FavRefresh_Contentlist_Event += value; } remove { _FavRefresh_Contentlist_Event -= value; } }
        private event FavRefresh_Listview_Delegate _FavRefresh_Listview_Event;
        public event FavRefresh_Listview_Delegate FavRefresh_Listview_Event { add { _FavRefresh_Listview_Event += value; } remove { _FavRefresh_Listview_Event -= value; } }

        private event HisRefreshDelegate _HisRefreshEvent;
        public event HisRefreshDelegate HisRefreshEvent { add { _HisRefreshEvent += value; } remove { _HisRefreshEvent -= value; } }

        private event Refresh_Firstpage_Delegate _Refresh_Firstpage_Event;
        public event Refresh_Firstpage_Delegate Refresh_Firstpage_Event { add { _Refresh_Firstpage_Event += value; } remove { _Refresh_Firstpage_Event -= value; } }
        private event Refresh_Contentlist_Delegate _Refresh_Contentlist_Event;
        public event Refresh_Contentlist_Delegate Refresh_Contentlist_Event { add { _Refresh_Contentlist_Event += value; } remove { _Refresh_Contentlist_Event -= value; } }
        private event Refresh_Listview_Delegate _Refresh_Listview_Event;
        public event Refresh_Listview_Delegate Refresh_Listview_Event { add { _Refresh_Listview_Event += value; } remove { _Refresh_Listview_Event -= value; } }

        /// <summary>
        /// Hidden WinForms browser for UDNREADER content, created on the first such play and then
        /// navigated to the play Uri on each later one.
        /// </summary>
        private System.Windows.Forms.WebBrowser udnBrowser;
        /// <summary>
        /// Prompt for the user id that PlayFunction and ConfirmUserIDWindow_OkClickEvent use as the
        /// decryption key for CADE content; created on first use and only shown again after that.
        /// </summary>
        private ConfirmPage ConfirmUserIDWindow;

        /// <summary>
        /// Browser control for the most recent share page; each share click replaces this reference
        /// with a new control.
        /// </summary>
        public MyBrower mybrowser_share;

        /// <summary>
        /// Background threads that fetch detail, recommendations and packages. Each Get method asks
        /// the previous thread of its kind to abort before starting a new one.
        /// </summary>
        private Thread Detail_Thread;
        private Thread Recommended_Thread;
        private Thread Package_Thread;
        /// <summary>
        /// Hidden WinForms browser that FilterAttrsHtml uses to turn HTML attribute values into
        /// plain text.
        /// </summary>
        private System.Windows.Forms.WebBrowser filterBrowser;
        /// <summary>
        /// True when the popup was opened with b_delete set; the action buttons are then disabled
        /// and btn_addtoply stays off.
        /// </summary>
        private bool b_Delete = false;
        /// <summary>
        /// Copied from b_custonprotocol. The popup stays hidden and skips its open animation in
        /// Thumbnail_Click, and UI_Detail shows it only once attributes have arrived.
        /// </summary>
        private bool b_CustonPro = false;
        /// <summary>
        /// Passed as the last argument to every fetch request. GetContentDetail(true) sets it when
        /// a recommended item is clicked.
        /// </summary>
        private bool b_UserClicked = false;
        /// <summary>
        /// Recommendation row controls and the ContentData behind them, at matching indexes for the
        /// first 20 entries; package_list holds the purchase packages last fetched for
        /// m_ContentData.
        /// </summary>
        private ArrayList recommendcontent_list;
        private ArrayList recommendcontent_date_list;
        public ArrayList package_list;

        /// <summary>
        /// Builds the popup at the main window's current resolution, sets the localized button
        /// captions and creates the two timers. No content is loaded here; that waits for
        /// Thumbnail_Click.
        /// </summary>
        public content_popup(MainWindow mainwindow)
        {
            InitializeComponent();
            btn_play.Content = CommonString.strPlay;
            lb_detail.Content = CommonString.strDetail;
            btn_purchase.Content = CommonString.strPurchase;
            btn_addtoply.Content = CommonString.strAddToPlyL;
            lb_action.Text = CommonString.strAction;
            btn_close.Content = CommonString.strClose;

            main_win = mainwindow;
            this.Width = main_win.cur_resolution.Width;
            this.Height = main_win.cur_resolution.Height;
            // With animations on, the viewbox fills the control and Popup_Animation scales it.
            // Without them, the 753x556 center canvas is centered by hand.
            if (main_win.bOpenAni)
            {
                viewbox.Stretch = Stretch.Fill;
            }
            else
            {
                viewbox.Stretch = Stretch.None;
                // For example, at 1280x800 the canvas goes to left (1280-753)/2 = 263.5 and top
                // (800-556)/2 = 122.
                Canvas.SetLeft(center_canvas, (this.Width - 753) / 2);
                Canvas.SetTop(center_canvas, (this.Height - 556) / 2);
            }
            
            img_content_big.MouseLeftButtonDown += new MouseButtonEventHandler(img_content_big_MouseLeftButtonDown);
            Timer_ShowPlayWindow = new DispatcherTimer();
            // A zero interval lets the first tick run as soon as the dispatcher gets to timer work
            // after Start.
            Timer_ShowPlayWindow.Interval = new TimeSpan(0, 0, 0, 0, 0);
            Timer_ShowPlayWindow.Tick += new EventHandler(ShowPlayWindow);

            Check_AdobeProcess_Timer = new DispatcherTimer();
            Check_AdobeProcess_Timer.Interval = new TimeSpan(0, 0, 0, 1);
            Check_AdobeProcess_Timer.Tick += new EventHandler(CheckAdobeExit);
            lb_name_tip.MaxWidth = 564;

            // Share icons are built once, from main_win.share_list as it is at construction, so
            // later changes to that list don't reach an existing popup.
            SetShareIcon();
        }

        /// <summary>
        /// Adds one 26x25 canvas holding a 24x24 icon for each share service name. The image's Name
        /// keeps the service name, so shareimg_MouseLeftButtonUp can tell from the clicked image
        /// which service to use.
        /// </summary>
        private void SetShareIcon()
        {
            try
            {
                foreach (string str in main_win.share_list)
                {
                    Canvas c = new Canvas();
                    c.Width = 26;
                    c.Height = 25;
                    System.Windows.Controls.Image share_image = new System.Windows.Controls.Image();
                    ToolTip s_tip = new ToolTip();
                    s_tip.VerticalOffset = -65;
                    s_tip.HorizontalOffset = -20;
                    // Only weibo and renren get localized tooltip text; any other service shows
                    // its own name as given in share_list.
                    if (str.ToLower() == "weibo")
                    {
                        s_tip.Content = CommonString.strSina;
                        share_image.ToolTip = s_tip;
                    }
                    else if (str.ToLower() == "renren")
                    {
                        s_tip.Content = CommonString.strRenRen;
                        share_image.ToolTip = s_tip;
                    }
                    else
                    {
                        s_tip.Content = str;
                        share_image.ToolTip = s_tip;
                    }
                    // FrameworkElement.Name only accepts valid identifiers; a rejected name lands
                    // in the catch below, which ends the loop, so services later in the list get
                    // no icon.
                    share_image.Name = str;
                    share_image.MouseLeftButtonUp += new MouseButtonEventHandler(shareimg_MouseLeftButtonUp);
                    share_image.MouseEnter += new MouseEventHandler(shareimg_MouseEnter);
                    share_image.MouseLeave += new MouseEventHandler(shareimg_MouseLeave);

                    // Looks up the icon resource by the lowercased service name; a name with no
                    // entry gets an image with no source set through SetImage.
                    foreach (KeyValuePair<string, string> kvp in ShareImages)
                    {
                        string path = "";
                        if (kvp.Key == str.ToLower())
                        {
                            path = kvp.Value;
                            SetImage(share_image, 24, 24, path);
                            break;
                        }
                    }
                    c.Children.Add(share_image);
                    share_stackpanel.Children.Add(c);
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(Log.GetLineNum(), "Set Share Images Error! Error Type:" + ex.Message);
            }
        }

        /// <summary>
        /// Maps lowercased share service names to image resource paths for SetImage; the keys must
        /// match the lowercased entries of main_win.share_list to get an icon.
        /// </summary>
        private static readonly Dictionary<string, string> ShareImages = new Dictionary<string, string>
        {
            { "facebook", "Rows[28][11]" },
            { "weibo", "Rows[29][11]" },
            { "google", "Rows[30][11]" },
            { "twitter", "Rows[31][11]" },
            { "plurk", "Rows[32][11]" },
            { "renren", "Rows[33][11]" },
        };

        /// <summary>
        /// Sizes the image, attaches its source through SetImgBinding with the given resource path,
        /// and shows it with Fill stretch so the picture matches the given width and height.
        /// </summary>
        private void SetImage(System.Windows.Controls.Image image, double width, double height, string path)
        {
            image.Width = width;
            image.Height = height;
            SetImgBinding b = new SetImgBinding(path, image);
            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;
        }

        /// <summary>
        /// Runs when the reader download browser closes. Focus returns to the main window, and
        /// b_browser_closed tells Ckeck_Process_Thread that the browser no longer needs closing.
        /// </summary>
        private void mbw_closeEvent()
        {
            if (main_win != null)
            {
                main_win.Focus();
            }
            b_browser_closed = true;
        }

        /// <summary>
        /// Handles a DropDownItem choice by comparing the item's label with the CommonString
        /// captions, so the labels built in refresh_dropdown and the tests here must stay
        /// identical. Every choice closes the menu afterwards.
        /// </summary>
        public void Action_Click(string action)
        {
            if (action == CommonString.strRemoveFP)
            {
                Remove_Ply_Func();
                // The menu is rebuilt at once, so the item no longer offers Remove or Move.
                refresh_dropdown(m_ContentData.pm.getPlayType());
            }
            else if (action == CommonString.strMoveToAnotherPlyL)
            {
                // Moving needs a ready local playlist store, otherwise the choice is ignored. The
                // dialog is created in mode 2 on first use; later uses reload its data and replay
                // the open animation.
                if (main_win.localplaylist != null && main_win.localplaylist.b_ply_ok)
                {
                    if (main_win.addtoply == null)
                    {
                        main_win.addtoply = new AddtoPlaylist(main_win, 2);
                        main_win.addtoply.lb_title.Content = CommonString.strMoveToAnotherPlyL;
                        main_win.addtoply.clickEvent += new PlaylistDelegate(AddtoPlaylist_Click);
                        main_win.addtoply.Show();
                    }
                    else
                    {
                        main_win.addtoply.changedata();
                        main_win.addtoply.lb_title.Content = CommonString.strMoveToAnotherPlyL;
                        main_win.addtoply.Show();
                        if (main_win.bOpenAni)
                        {
                            DPI dpi = common.GetCurrentDPI();
                            // 516x320 is the dialog's size. All sizes are divided by the values
                            // from common.GetCurrentDPI, and the last argument is true where the
                            // code opens a dialog and false where it closes one.
                            Popup_Animation popup_anim = new Popup_Animation(main_win.addtoply.viewbox, 516 / dpi.dpi_x, 320 / dpi.dpi_y, main_win.Width / dpi.dpi_x, main_win.Height / dpi.dpi_y, true);
                            popup_anim.sb.Begin(main_win.addtoply.viewbox, true);
                        }
                    }
                }
            }
            else if (action == CommonString.strAddToPlyL)
            {
                addtoply_click();
            }
            else if (action == CommonString.strAddToFav)
            {
                add_fav_click();
            }
            else if (action == CommonString.strRmFromFav)
            {
                cancel_fav_click();
            }

            // Closing here covers every action, including those that return without opening a
            // dialog.
            Dropdown_popup.PlacementTarget = null;
            Dropdown_popup.IsOpen = false;
            dropdown_stackpanel.Visibility = Visibility.Hidden;
            b_dropdown_click = false;
        }

        /// <summary>
        /// Removes the content from its current playlist, both in the local store and in
        /// main_win.ply_id_list, clears its playlist fields and asks the visible playlist view to
        /// reload. Without a local store nothing changes.
        /// </summary>
        private void Remove_Ply_Func()
        {
            if (main_win.localplaylist != null)
            {
                main_win.localplaylist.DeleteItem(m_ContentData);
                // Every PlyId whose id matches loses the SPContentID; ArrayList.Remove drops only
                // the first match in each list.
                for (int i = 0; i < main_win.ply_id_list.Count; i++)
                {
                    if (((PlyId)main_win.ply_id_list[i]).id == m_ContentData.PlayListId)
                    {
                        ((PlyId)main_win.ply_id_list[i]).list.Remove(m_ContentData.SPContentID);
                    }
                }

                // playlist_index -1 marks the content as having no playlist position, which the
                // player's list window later receives.
                m_ContentData.PlayListId = "";
                m_ContentData.PlayListName = "";
                m_ContentData.playlist_index = -1;

                // Only the playlist view on screen is refreshed. The first page is checked first,
                // then the two 'more' lists, then the list view, and the first visible one wins.
                if (main_win.img_ply.Visibility == Visibility.Visible)
                {
                    if (main_win.playlist_content_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Firstpage_Event != null)
                        {
                            _PlyRefresh_Firstpage_Event();
                        }
                    }
                    else if (main_win.playlist_more_canvas.Visibility == Visibility.Visible || main_win.ply_more_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Contentlist_Event != null)
                        {
                            _PlyRefresh_Contentlist_Event();
                        }
                    }
                    else if (main_win.ply_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Listview_Event != null)
                        {
                            _PlyRefresh_Listview_Event();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the action menu and rebuilds it, together with the playlist button state, from
        /// the play type, b_Delete and main_win's id lists. Rows come in a fixed order: Remove and
        /// Move (only inside the matching playlist view), Add to playlist, and finally a favorite
        /// row.
        /// </summary>
        private void refresh_dropdown(PlayType playtype)
        {
            Dropdown_popup.PlacementTarget = null;
            Dropdown_popup.IsOpen = false;
            dropdown_stackpanel.Visibility = Visibility.Hidden;
            b_dropdown_click = false;
            dropdown_stackpanel.Children.Clear();
            dropdown_list.Clear();

            String actiontype = "";
            // An actiontype of default in the SP info keeps the content off playlists; when there
            // is no feature list, the actiontype stays empty and doesn't block.
            if (main_win.UserManager.GetFeatureContentList != null)
            {
                actiontype = main_win.UserManager.GetFeatureContentList.GetSpInfo(m_ContentData, "actiontype");
            }

            // Only play kinds 0 to 2 with a non-empty Uri may go on a playlist. Kind 3, which
            // PlayFunction treats as a download, leaves btn_addtoply disabled at 0.3 opacity and
            // the menu without playlist rows.
            if (playtype != null && playtype.Uri != "" && playtype.Kind < 3 && playtype.Kind >= 0 && actiontype != "default")
            {
                // Deleted content still gets the Add row in the menu, but the button is disabled.
                if (b_Delete)
                {
                    btn_addtoply.IsEnabled = false;
                    btn_addtoply.Opacity = 0.3;
                }
                else
                {
                    btn_addtoply.IsEnabled = true;
                    btn_addtoply.Opacity = 1;
                }

                // Remove and Move appear only while the playlist tab is shown outside search and
                // the content belongs to the playlist being viewed, that is, a PlyId whose id
                // equals m_ContentData.PlayListId lists its SPContentID.
                for (int i = 0; i < main_win.ply_id_list.Count; i++)
                {
                    if (((PlyId)main_win.ply_id_list[i]).list.IndexOf(m_ContentData.SPContentID) != -1)
                    {
                        if (main_win.img_ply.Visibility == Visibility.Visible && main_win.search_canvas.Visibility == Visibility.Hidden && main_win.search_list_canvas.Visibility == Visibility.Hidden)
                        {
                            if (((PlyId)main_win.ply_id_list[i]).id == m_ContentData.PlayListId)
                            {
                                DropDownItem playlist_item = new DropDownItem(CommonString.strRemoveFP, 180, 21);
                                playlist_item.clickEvent2 += new PlyDelegate(Action_Click);
                                dropdown_stackpanel.Children.Add(playlist_item);
                                dropdown_list.Add(playlist_item);

                                DropDownItem moveply_item = new DropDownItem(CommonString.strMoveToAnotherPlyL, 180, 21);
                                moveply_item.clickEvent2 += new PlyDelegate(Action_Click);
                                dropdown_stackpanel.Children.Add(moveply_item);
                                dropdown_list.Add(moveply_item);
                            }
                        }
                    }
                }

                DropDownItem addply_item = new DropDownItem(CommonString.strAddToPlyL, 180, 21);
                addply_item.clickEvent2 += new PlyDelegate(Action_Click);
                dropdown_stackpanel.Children.Add(addply_item);
                dropdown_list.Add(addply_item);

            }
            else
            {
                btn_addtoply.IsEnabled = false;
                btn_addtoply.Opacity = 0.3;
            }

            // Favorite state comes from main_win.fav_id_list, not from the local favorite store.
            // It drives img_fav, btn_add_fav and, in the b_IsAcetrax layout, the two favorite
            // icons, and it adds exactly one favorite row as the last menu entry.
            if (main_win.fav_id_list.IndexOf(m_ContentData.SPContentID) != -1)
            {
                img_fav.Visibility = Visibility.Visible;
                btn_add_fav.Visibility = Visibility.Hidden;
                if (b_IsAcetrax)
                {
                    img_add_fav.Visibility = Visibility.Hidden;
                    img_cancel_fav.Visibility = Visibility.Visible;
                }

                DropDownItem remove_favitem = new DropDownItem(CommonString.strRmFromFav, 180, 21);
                remove_favitem.clickEvent2 += new PlyDelegate(Action_Click);
                dropdown_stackpanel.Children.Add(remove_favitem);
                dropdown_list.Add(remove_favitem);
            }
            else
            {
                img_fav.Visibility = Visibility.Hidden;
                btn_add_fav.Visibility = Visibility.Visible;
                if (b_IsAcetrax)
                {
                    img_add_fav.Visibility = Visibility.Visible;
                    img_cancel_fav.Visibility = Visibility.Hidden;
                }

                DropDownItem add_favitem = new DropDownItem(CommonString.strAddToFav, 180, 21);
                add_favitem.clickEvent2 += new PlyDelegate(Action_Click);
                dropdown_stackpanel.Children.Add(add_favitem);
                dropdown_list.Add(add_favitem);
            }
        }

        /// <summary>
        /// Chooses the skin from the content's SPID: the two values tested here select
        /// skin_for_acetrax and set b_IsAcetrax, anything else gets the normal skin.
        /// Thumbnail_Click calls this before the favorite state is refreshed, so the icon choice
        /// copies btn_add_fav's current visibility.
        /// </summary>
        private void refresh_for_acetrax()
        {
            if (m_ContentData.SPID == "10310" || m_ContentData.SPID == "Acetrax")
            {
                skin_for_acetrax();
                b_IsAcetrax = true;

                // A hidden btn_add_fav means the content already counts as a favorite, so the
                // cancel icon is the one shown.
                if (btn_add_fav.Visibility == Visibility.Hidden)
                {
                    img_add_fav.Visibility = Visibility.Hidden;
                    img_cancel_fav.Visibility = Visibility.Visible;
                }
                else
                {
                    img_add_fav.Visibility = Visibility.Visible;
                    img_cancel_fav.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                skin_for_normal();
                b_IsAcetrax = false;
            }
        }

        /// <summary>
        /// Receives the playlist dialog's buttons. With i == 2 the dialog just closes. With i == 1
        /// the content joins either a newly named playlist or the one chosen in the dialog; when
        /// the dialog was opened for a move, it first leaves its current playlist. Any other i only
        /// rebuilds the menu.
        /// </summary>
        public void AddtoPlaylist_Click(AddtoPlaylist playlist, int i)
        {
            if (i == 2)
            {
                // With animations on, the close animation's Completed handler hides the dialog;
                // without them it hides at once.
                if (main_win.bOpenAni)
                {
                    DPI dpi = common.GetCurrentDPI();
                    Popup_Animation popup_anim = new Popup_Animation(main_win.addtoply.viewbox, 516 / dpi.dpi_x, 320 / dpi.dpi_y, this.Width / dpi.dpi_x, this.Height / dpi.dpi_y, false);
                    popup_anim.sb.Completed += new EventHandler(sb_Completed_Ok);
                    popup_anim.sb.Begin(main_win.addtoply.viewbox, true);
                }
                else
                {
                    main_win.addtoply.Hide();
                }
            }
            if (i == 1)
            {
                // A visible rb_sel_new selects the new-playlist path; otherwise the playlist
                // picked in the dialog is used.
                if (playlist.rb_sel_new.Visibility == Visibility.Visible)
                {
                    // A move is recognised by the dialog's title text, which Action_Click sets.
                    // The old membership is removed while m_ContentData.PlayListId still holds the
                    // old id.
                    if (playlist.lb_title.Content.Equals(CommonString.strMoveToAnotherPlyL))
                    {
                        main_win.localplaylist.DeleteItem(m_ContentData);
                        for (int n = 0; n < main_win.ply_id_list.Count; n++)
                        {
                            if (((PlyId)main_win.ply_id_list[n]).id == m_ContentData.PlayListId)
                            {
                                ((PlyId)main_win.ply_id_list[n]).list.Remove(m_ContentData.SPContentID);
                            }
                        }
                    }

                    // Spaces are stripped only to test for blank input; the stored name keeps the
                    // text as typed. Input of two spaces becomes New Playlist, while ' Trip ' is
                    // kept with its spaces.
                    string name = playlist.tb_newname.Text;
                    name = name.Replace(" ", "");
                    if (name != "")
                    {
                        m_ContentData.PlayListName = playlist.tb_newname.Text;
                    }
                    else
                    {
                        m_ContentData.PlayListName = "New Playlist";
                    }
                    // Each new playlist gets a fresh GUID, so the search below finds no PlyId and
                    // a new one is appended with this item as its only entry.
                    m_ContentData.PlayListId = System.Guid.NewGuid().ToString();

                    main_win.localplaylist.AddItem(m_ContentData);

                    bool b_exist = false;
                    for (int i1 = 0; i1 < main_win.ply_id_list.Count; i1++)
                    {
                        if (((PlyId)main_win.ply_id_list[i1]).id == m_ContentData.PlayListId)
                        {
                            ((PlyId)main_win.ply_id_list[i1]).list.Add(m_ContentData.SPContentID);
                            b_exist = true;
                        }
                    }
                    if (!b_exist)
                    {
                        PlyId id = new PlyId();
                        id.id = m_ContentData.PlayListId;
                        id.list = new ArrayList();
                        id.list.Add(m_ContentData.SPContentID);
                        main_win.ply_id_list.Add(id);
                    }

                    main_win.last_sel_ply.name = m_ContentData.PlayListName;
                    main_win.last_sel_ply.id = m_ContentData.PlayListId;

                    if (main_win.bOpenAni)
                    {
                        DPI dpi = common.GetCurrentDPI();
                        Popup_Animation popup_anim = new Popup_Animation(main_win.addtoply.viewbox, 516 / dpi.dpi_x, 320 / dpi.dpi_y, this.Width / dpi.dpi_x, this.Height / dpi.dpi_y, false);
                        popup_anim.sb.Completed += new EventHandler(sb_Completed_Ok);
                        popup_anim.sb.Begin(main_win.addtoply.viewbox, true);
                    }
                    else
                    {
                        main_win.addtoply.Hide();
                    }
                }
                else
                {
                    // Without a new name, the dialog's playlist_info is the target. If
                    // lb_currentname's text is null nothing happens and the dialog stays open.
                    if (playlist.lb_currentname.Text != null)
                    {
                        if (playlist.lb_title.Content.Equals(CommonString.strMoveToAnotherPlyL))
                        {
                            main_win.localplaylist.DeleteItem(m_ContentData);
                            for (int n = 0; n < main_win.ply_id_list.Count; n++)
                            {
                                if (((PlyId)main_win.ply_id_list[n]).id == m_ContentData.PlayListId)
                                {
                                    ((PlyId)main_win.ply_id_list[n]).list.Remove(m_ContentData.SPContentID);
                                }
                            }
                        }

                        // last_sel_ply takes the dialog's playlist_info object itself; the content
                        // copies its name and id.
                        main_win.last_sel_ply = playlist.playlist_info;
                        m_ContentData.PlayListName = playlist.playlist_info.name;
                        m_ContentData.PlayListId = playlist.playlist_info.id;
                        
                        main_win.localplaylist.AddItem(m_ContentData);
                        bool b_exist = false;
                        // Appends to the existing PlyId for the target playlist; if
                        // main_win.ply_id_list has none yet, a new one is added holding only this
                        // SPContentID.
                        for (int i1 = 0; i1 < main_win.ply_id_list.Count; i1++)
                        {
                            if (((PlyId)main_win.ply_id_list[i1]).id == m_ContentData.PlayListId)
                            {
                                ((PlyId)main_win.ply_id_list[i1]).list.Add(m_ContentData.SPContentID);
                                b_exist = true;
                            }
                        }
                        if (!b_exist)
                        {
                            PlyId id = new PlyId();
                            id.id = m_ContentData.PlayListId;
                            id.list = new ArrayList();
                            id.list.Add(m_ContentData.SPContentID);
                            main_win.ply_id_list.Add(id);
                        }

                        // The playlist store is reloaded from its XML after the add; the
                        // new-playlist path above doesn't reload it.
                        main_win.localplaylist.ReadPlayListXml();

                        if (main_win.bOpenAni)
                        {
                            DPI dpi = common.GetCurrentDPI();
                            Popup_Animation popup_anim = new Popup_Animation(main_win.addtoply.viewbox, 516 / dpi.dpi_x, 320 / dpi.dpi_y, this.Width / dpi.dpi_x, this.Height / dpi.dpi_y, false);
                            popup_anim.sb.Completed += new EventHandler(sb_Completed_Ok);
                            popup_anim.sb.Begin(main_win.addtoply.viewbox, true);
                        }
                        else
                        {
                            main_win.addtoply.Hide();
                        }
                    }
                }
                // Both confirm paths then refresh whichever playlist view is on screen, in the
                // same order as Remove_Ply_Func.
                if (main_win.img_ply.Visibility == Visibility.Visible)
                {
                    if (main_win.playlist_content_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Firstpage_Event != null)
                        {
                            _PlyRefresh_Firstpage_Event();
                        }
                    }
                    else if (main_win.playlist_more_canvas.Visibility == Visibility.Visible || main_win.ply_more_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Contentlist_Event != null)
                        {
                            _PlyRefresh_Contentlist_Event();
                        }
                    }
                    else if (main_win.ply_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Listview_Event != null)
                        {
                            _PlyRefresh_Listview_Event();
                        }
                    }
                }
            }

            // Runs for every value of i, cancel included, so the menu shows the final membership.
            refresh_dropdown(m_ContentData.pm.getPlayType());
        }

        /// <summary>
        /// Hides the playlist dialog once its close animation has finished.
        /// </summary>
        private void sb_Completed_Ok(object sender, EventArgs e)
        {
            main_win.addtoply.Hide();
        }

        private void btn_addtoply_Click(object sender, RoutedEventArgs e)
        {
            addtoply_click();
        }

        /// <summary>
        /// Opens the add-to-playlist dialog in mode 1 for m_ContentData. Without a logged-in user
        /// it sets main_win.b_add_playlist_login_click and shows the login window instead. Nothing
        /// opens while the local playlist store is missing or not ready.
        /// </summary>
        public void addtoply_click()
        {
            Dropdown_popup.PlacementTarget = null;
            Dropdown_popup.IsOpen = false;
            dropdown_stackpanel.Visibility = Visibility.Hidden;
            b_dropdown_click = false;
            if (main_win.UserManager == null || main_win.UserManager.m_loginStatus == 0)
            {
                main_win.b_add_playlist_login_click = true;
                main_win.uifunc.ShowLoginWindow();
                return;
            }
            if (main_win.localplaylist != null)
            {
                if (main_win.localplaylist.b_ply_ok)
                {
                    if (main_win.addtoply == null)
                    {
                        main_win.addtoply = new AddtoPlaylist(main_win,1);
                        main_win.addtoply.lb_title.Content = CommonString.strAddToPlyL;
                        main_win.addtoply.clickEvent += new PlaylistDelegate(AddtoPlaylist_Click);
                        main_win.addtoply.Show();
                    }
                    else
                    {
                        main_win.addtoply.changedata();
                        main_win.addtoply.lb_title.Content = CommonString.strAddToPlyL;
                        main_win.addtoply.Show();
                        if (main_win.bOpenAni)
                        {
                            DPI dpi = common.GetCurrentDPI();
                            Popup_Animation popup_anim = new Popup_Animation(main_win.addtoply.viewbox, 516 / dpi.dpi_x, 320 / dpi.dpi_y, main_win.Width / dpi.dpi_x, main_win.Height / dpi.dpi_y, true);
                            popup_anim.sb.Begin(main_win.addtoply.viewbox, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hovering, leaving and pressing swap Dropdown_btn's image among three resource paths.
        /// </summary>
        private void Dropdown_btn_MouseEnter(object sender, MouseEventArgs e)
        {
            SetImgBinding bind = new SetImgBinding("Rows[2][11]", Dropdown_btn);
        }

        private void Dropdown_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            SetImgBinding bind = new SetImgBinding("Rows[1][11]", Dropdown_btn);
        }

        private void Dropdown_btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing also sets b_dropdown_click, which the popup-wide handler
            // uc_popup_MouseLeftButtonDown reads to open the menu.
            SetImgBinding bind = new SetImgBinding("Rows[0][11]", Dropdown_btn);
            b_dropdown_click = true;
        }

        /// <summary>
        /// When animations are on, close plays the shrink animation first and clears the popup in
        /// sb_Completed_Close; otherwise it clears and hides at once. HiddenComponent(null) also
        /// resets the banners so they load again for the next content.
        /// </summary>
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            if (main_win.bOpenAni)
            {
                Popup_Animation popup_anim = new Popup_Animation(viewbox, 753, 556, this.Width, this.Height, false);
                popup_anim.sb.Completed += new EventHandler(sb_Completed_Close);
                popup_anim.sb.Begin(viewbox, true);
            }
            else
            {
                HiddenComponent(null);
                uc_popup.Visibility = Visibility.Hidden;
            }
        }

        private void sb_Completed_Close(object sender, EventArgs e)
        {
            HiddenComponent(null);
            uc_popup.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The button handler forwards to the public overload, which UI_Detail and UI_Package also
        /// call without event arguments.
        /// </summary>
        private void btn_purchase_Click(object sender, RoutedEventArgs e)
        {
            btn_purchase_Click();
        }

        /// <summary>
        /// Opens the purchase dialog for m_ContentData with the packages last fetched into
        /// package_list. Without a login it sets main_win.b_purchase_login_click and shows the
        /// login window; UI_Detail later clears that flag and opens purchase. Exceptions while
        /// opening are swallowed.
        /// </summary>
        public void btn_purchase_Click()
        {
            if (main_win.UserManager == null || main_win.UserManager.m_loginStatus == 0)
            {
                main_win.b_purchase_login_click = true;
                main_win.uifunc.ShowLoginWindow();
                return;
            }
            try
            {
                // The dialog is created once; later calls hand it the new content and packages
                // through changedata and replay the 436x350 open animation before showing.
                if (main_win.purchasepage == null)
                {
                    main_win.purchasepage = new Purchase(main_win, m_ContentData, package_list);
                    main_win.purchasepage.Show();
                }
                else
                {
                    main_win.purchasepage.changedata(m_ContentData, package_list);
                    if (main_win.bOpenAni)
                    {
                        DPI dpi = common.GetCurrentDPI();
                        Popup_Animation popup_anim = new Popup_Animation(main_win.purchasepage.viewbox, 436 / dpi.dpi_x, 350 / dpi.dpi_y, main_win.Width / dpi.dpi_x, main_win.Height / dpi.dpi_y, true);
                        popup_anim.sb.Begin(main_win.purchasepage.viewbox, true);
                    }
                    main_win.purchasepage.Show();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Answer from the file-not-exist message box. With OK (1) play state is rebuilt through
        /// CheckWithoutLocalFile, the play button is relabelled or hidden, and the buy button
        /// appears if purchase is possible.
        /// </summary>
        private void FileNotExist_MsgBox_ClickEvent(int i)
        {
            if (i == 1)
            {
                m_ContentData.pm = new PlayerManager(m_ContentData, main_win);
                m_ContentData.pm.CheckWithoutLocalFile();

                if (m_ContentData.pm.canPlay())
                {
                    btn_play.Content = m_ContentData.pm.getButtonString();
                    btn_play.Visibility = Visibility.Visible;
                }
                else
                {
                    btn_play.Visibility = Visibility.Hidden;
                }

                if (m_ContentData.pm.canBuy())
                {
                    Show_Buy_Button();
                }
            }
        }

        /// <summary>
        /// Plays or opens m_ContentData by its play type. After two early exits (missing file,
        /// empty Uri) it closes the popup, records history and branches on Kind. Download kinds go
        /// to the download manager, UDNREADER to a hidden browser, FILE and PDF to the shell, and
        /// the rest to players, readers or the shell. Exceptions anywhere are swallowed.
        /// </summary>
        public void PlayFunction()
        {
            try
            {
                // Clears the flag that marks a play requested from the play page before login.
                main_win.b_playpage_login_click = false;
                PlayType playType = m_ContentData.pm.getPlayType();
                // FileNotExist is a marker value in Uri. The message box lets
                // FileNotExist_MsgBox_ClickEvent work out play state again without the local file,
                // and the attempt is still logged.
                if (playType.Uri == "FileNotExist")
                {
                    MyMessageBox msgbox = new MyMessageBox(CommonString.strFileNotExist, CommonString.strOk, main_win);
                    msgbox.clickEvent += new WarningclickDelegate(FileNotExist_MsgBox_ClickEvent);
                    msgbox.Show();
                    main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                    return;
                }
                if (playType.Uri == "")
                {
                    return;
                }
                Dropdown_popup.PlacementTarget = null;
                Dropdown_popup.IsOpen = false;
                dropdown_stackpanel.Visibility = Visibility.Hidden;
                b_dropdown_click = false;
                // The popup is hidden and cleared before launching. Clearing b_banner_inited makes
                // GetBanner load new banners the next time detail is shown.
                uc_popup.Visibility = Visibility.Hidden;
                HiddenComponent(null);
                b_banner_inited = false;

                // History is recorded before the branch, so every play that passes the early exits
                // is recorded, downloads included. The history view reloads only when it is the
                // visible tab.
                if (main_win.localhistory != null)
                {
                    main_win.localhistory.AddItem(m_ContentData);
                    if (main_win.img_history.Visibility == Visibility.Visible)
                    {
                        refresh_history();
                    }
                }

                // Kinds 3 to 6 and the four DOWNLOAD mime kinds are downloads. The manager is
                // created on first use, pinned to the bottom right of the main canvas at z-index
                // 10, and its success event leads to downloadManager_Download_Success_Event.
                if ((playType.Kind > 2 && playType.Kind < 7) || playType.Kind == MimeType.ACSMDOWNLOAD || playType.Kind == MimeType.CEPUBDOWNLOAD || playType.Kind == MimeType.PDFDOWNLOAD || playType.Kind == MimeType.FILEDOWNLOAD)
                {
                    //downloading
                    if (main_win.downloadManager == null)
                    {
                        main_win.downloadManager = new downloadwindow(main_win);
                        main_win.main_canvas.Children.Add(main_win.downloadManager);
                        Panel.SetZIndex(main_win.downloadManager, 10);
                        Canvas.SetRight(main_win.downloadManager, 1);
                        Canvas.SetBottom(main_win.downloadManager, 0);
                        main_win.downloadManager.Download_Success_Event += new Download_Success(downloadManager_Download_Success_Event);
                    }
                    main_win.downloadManager.Visibility = Visibility.Visible;
                    // File name parts come from the SP name, attribute 1 and attribute 0. Each
                    // passes through ReplaceBadCharOfFileName only when IsValidFileName rejects
                    // it, and stays empty when its source is missing, for example a single
                    // attribute gives an artist but no content name.
                    String filename = "";
                    if (main_win.UserManager.GetFeatureContentList != null)
                    {
                        filename = main_win.UserManager.GetFeatureContentList.GetSpInfo(m_ContentData, "spname");
                        if (!common.IsValidFileName(filename))
                        {
                            filename = common.ReplaceBadCharOfFileName(filename);
                        }
                    }

                    String contentname = "";
                    if (m_ContentData.AttrList.Count >= 2)
                    {
                        contentname = ((AttrItem)m_ContentData.AttrList[1]).AttrValue;
                        if (!common.IsValidFileName(contentname))
                        {
                            contentname = common.ReplaceBadCharOfFileName(contentname);
                        }
                    }

                    String artist = "";
                    if (m_ContentData.AttrList.Count >= 1)
                    {
                        artist = ((AttrItem)m_ContentData.AttrList[0]).AttrValue;
                        if (!common.IsValidFileName(artist))
                        {
                            artist = common.ReplaceBadCharOfFileName(artist);
                        }
                    }

                    main_win.downloadManager.AddtoDownload(m_ContentData, playType, m_ContentData.MainCategoryID, filename, contentname, artist, m_ContentData.SPContentID);
                    main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                }
                else if (playType.Kind == MimeType.UDNREADER)
                {
                    // UDNREADER needs .NET 4; without it the user is told and CallFrameWork4 runs
                    // instead of playing.
                    if (!common.IsDotNet4())
                    {
                        String msg = CommonString.strDotNet4;
                        System.Windows.MessageBox.Show(msg);
                        common.CallFrameWork4();
                    }
                    else
                    {
                        // A Uri that contains lorravel needs a login, and a logged-in user whose
                        // m_expireddate has passed must enter the password first;
                        // DateTime.MinValue counts as no expiry date.
                        if (playType.Uri.ToLower().Contains("lorravel"))
                        {
                            if (main_win.UserManager == null || main_win.UserManager.m_loginStatus == 0)
                            {
                                main_win.b_udn_login_click = true;
                                main_win.uifunc.ShowLoginWindow();
                                return;
                            }
                            else
                            {
                                if ((main_win.UserManager != null) && (main_win.UserManager.m_loginStatus == 1) && (main_win.m_expireddate != DateTime.MinValue) && (DateTime.Now > main_win.m_expireddate))
                                {
                                    ShowConfirmPasswordWindow(false);
                                    return;
                                }
                            }
                        }

                        // The hidden browser is kept between plays; Navigate starts the request
                        // without showing any control.
                        if (udnBrowser == null)
                        {
                            udnBrowser = new System.Windows.Forms.WebBrowser();
                        }

                        udnBrowser.Navigate(playType.Uri);
                        main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                    }
                }
                else if (playType.Kind == MimeType.FILE)
                {
                    // FILE content's Uri goes to the shell, which opens it with the program
                    // registered for it.
                    System.Diagnostics.Process.Start(playType.Uri);
                    main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                }
                else if (playType.Kind == MimeType.PDF)
                {
                    // If the shell can't open the PDF and common.GetAdobeReaderInstalledPath finds
                    // no reader, the user is offered the download and nothing is logged. When a
                    // reader path exists, the failure is ignored and the action is still logged.
                    try
                    {
                        System.Diagnostics.Process.Start(playType.Uri);
                    }
                    catch (Exception)
                    {
                        String reader_path = common.GetAdobeReaderInstalledPath();
                        if (reader_path == "")
                        {
                            MyMessageBox msgbox = new MyMessageBox(CommonString.strInstallPDF, CommonString.strOk, main_win);
                            msgbox.clickEvent += new WarningclickDelegate(msgbox_pdfreader_clickEvent);
                            msgbox.Show();
                            return;
                        }
                    }
                    main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                }
                else
                {
                    // The remaining kinds: audiobooks play their chapter list, CADE is decrypted
                    // with a user id, ADE and EXE start external programs, and everything else
                    // opens in the shell or plays in the media player.
                    if (playType.Kind == MimeType.WMPAUDIOBOOK)
                    { //audiobook
                        CurrentList = m_ContentData.pm.getAudiobookList();
                        PlayMedia();
                        main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                    }
                    else if (playType.Kind == MimeType.CADE)
                    { //encrypt
                        // A logged-in user's id is used directly as the key; otherwise the id
                        // prompt appears, and decryption waits for its OK.
                        if (main_win.UserManager.m_loginStatus == 1)
                        {
                            ConfirmUserIDWindow_OkClickEvent(main_win.UserManager.m_UserId);
                        }
                        else
                        {
                            ShowConfirmUserIDWindow(false);
                        }
                        main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                    }
                    else if (playType.Kind == MimeType.ADE)
                    { //book(epub)
                        OpenFileWithADE(playType);
                        main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                    }
                    else if (playType.Kind == MimeType.EXE)
                    { //executable file
                        StartExe(playType);
                        main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                    }
                    else
                    {
                        // An actiontype of default outside the playlist tab means the Uri opens in
                        // the shell. With SSO auth and a login, it goes through the member host's
                        // ticket validation instead.
                        String actiontype = "", auth_type = "";
                        if (main_win.UserManager.GetFeatureContentList != null)
                        {
                            actiontype = main_win.UserManager.GetFeatureContentList.GetSpInfo(m_ContentData, "actiontype");
                            auth_type = main_win.UserManager.GetFeatureContentList.GetSpInfo(m_ContentData, "authtype");
                        }

                        if (actiontype == "default" && main_win.img_ply.Visibility == Visibility.Hidden)
                        {
                            if (main_win.UserManager.m_loginStatus == 1 && auth_type == "SSO")
                            {
                                String strTicket = main_win.UserManager.getTicket();
                                // The play Uri is URL-encoded into a requestticket link on the
                                // member host. That whole link is encoded again as the l parameter
                                // of appvalidateticket, with the session ticket as a, so each
                                // level's own & and = stay inside one parameter.
                                String ticketurl = Config.getValue("memberhost") + "/access/appvalidateticket/?a=" + strTicket + "&l=" + HttpUtility.UrlEncode(Config.getValue("memberhost") + "/access/requestticket/?l=" + HttpUtility.UrlEncode(playType.Uri, System.Text.Encoding.UTF8), System.Text.Encoding.UTF8);
                                System.Diagnostics.Process.Start(ticketurl);
                            }
                            else
                            {
                                System.Diagnostics.Process.Start(playType.Uri);
                            }
                            main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                        }
                        else
                        {
                            // For SPID 10140, a BROWSER Uri is fetched to see whether its HTML
                            // page refers to a PDF. If it does and no PDF reader is installed, the
                            // user is offered one instead of playing.
                            if (playType.Kind == MimeType.BROWSER && m_ContentData.SPID == "10140" && IsPdf(playType.Uri))
                            {
                                String reader_path = common.GetAdobeReaderInstalledPath();
                                if (reader_path == "")
                                {
                                    MyMessageBox msgbox = new MyMessageBox(CommonString.strInstallPDF, CommonString.strOk, main_win);
                                    msgbox.clickEvent += new WarningclickDelegate(msgbox_pdfreader_clickEvent);
                                    msgbox.Show();
                                    return;
                                }
                            }

                            // In the playlist tab the whole playlist becomes the player's list;
                            // elsewhere the list stays empty and PlayMedia treats the content as a
                            // single item.
                            ArrayList templist = new ArrayList();
                            if (main_win.img_ply.Visibility == Visibility.Visible)
                            {
                                templist = main_win.localplaylist.SearchByPlayListId(m_ContentData.PlayListId);
                            }
                            CurrentList = templist;
                            PlayMedia();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts an executable. For paths under the local data folder it first looks for a running
        /// process with the file's base name and starts nothing if one exists; other paths are
        /// always started. A failed start is reported in a message box with the exception text.
        /// </summary>
        private void StartExe(PlayType pt)
        {
            try
            {
                String path = "c:\\FenvaNiaData";
                if (pt.Uri.Contains(path))
                {
                    String exename = GetExeName(pt.Uri);
                    Process[] processes = Process.GetProcessesByName(exename);
                    if (processes.Length < 1)
                    {
                        System.Diagnostics.Process.Start(pt.Uri);
                    }
                }
                else
                {
                    System.Diagnostics.Process.Start(pt.Uri);
                }
            }
            catch (Exception ex)
            {
                MyMessageBox msgbox = new MyMessageBox(ex.Message, CommonString.strOk, main_win);
                msgbox.Show();
            }
        }

        /// <summary>
        /// Returns the file name between the last backslash and the first dot after it:
        /// c:\\data\\run.exe gives run, and x.y.exe gives x. A name without a dot makes Substring
        /// throw, and the result is an empty string.
        /// </summary>
        private String GetExeName(String str)
        {
            String end = "";
            try
            {
                int intend = str.LastIndexOf("\\");
                end = str.Substring(intend + 1);
                intend = end.IndexOf(".");
                // IndexOf returns -1 when there is no dot, and Substring(0, -1) throws into the
                // catch.
                end = end.Substring(0, intend);
            }
            catch
            {
                end = "";
            }

            return end;
        }

        /// <summary>
        /// Opens pt.Uri in Adobe Digital Editions, whose program path is the InstallPath value
        /// under this registry key. Both paths are quoted so spaces survive. A missing value or a
        /// failed start shows the install prompt, whose OK leads to msgbox_clickEvent.
        /// </summary>
        private void OpenFileWithADE(PlayType pt)
        {
            String strKeyPath = @"software\Adobe\Digital Editions";
            String strKeyName = "InstallPath";
            String res = RegistryOperations.GetKeyVauleFromReg(strKeyPath, strKeyName);
            if (res != "")
            {
                try
                {
                    // Process.Start returns the started process, whose Id is read at once.
                    int ade_process_id = System.Diagnostics.Process.Start("\"" + res + "\"", "\"" + pt.Uri + "\"").Id;
                    // While an id is recorded, later starts keep the first one; CheckAdobeExit
                    // sets it back to 0.
                    if (main_win.AdobeProcessId == 0)
                    {
                        main_win.AdobeProcessId = ade_process_id;
                    }

                    // Starts the once-a-second exit check that deletes decrypted temp files after
                    // the reader closes.
                    Check_AdobeProcess_Timer.Start();
                }
                catch
                {
                    MyMessageBox msgbox = new MyMessageBox(CommonString.strInstallEPUB, CommonString.strOk, main_win);
                    msgbox.clickEvent += new WarningclickDelegate(msgbox_clickEvent);
                    msgbox.Show();
                }
            }
            else
            {
                MyMessageBox msgbox = new MyMessageBox(CommonString.strInstallEPUB, CommonString.strOk, main_win);
                msgbox.clickEvent += new WarningclickDelegate(msgbox_clickEvent);
                msgbox.Show();
            }
        }

        /// <summary>
        /// Runs every second while the timer is on. Once no process named digitaleditions remains,
        /// each temp file in main_win.AdobetmpList that still exists is deleted, the list is
        /// cleared, the timer stops and AdobeProcessId goes back to 0. While such a process runs
        /// nothing changes, and errors leave the timer ticking.
        /// </summary>
        private void CheckAdobeExit(object sender, EventArgs e)
        {
            try
            {
                Process[] processes = Process.GetProcessesByName("digitaleditions");
                if (processes.Length < 1)
                {
                    for (int i = 0; i < main_win.AdobetmpList.Count; i++)
                    {
                        if (File.Exists(main_win.AdobetmpList[i].ToString()))
                        {
                            File.Delete(main_win.AdobetmpList[i].ToString());
                        }
                    }
                    main_win.AdobetmpList.Clear();
                    Check_AdobeProcess_Timer.Stop();
                    main_win.AdobeProcessId = 0;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the user-id prompt whose input serves as the CADE decryption key. On first use it
        /// is created and added to the main canvas at z-index 30. On later calls the input is
        /// cleared and focused, and the warning shows only when b_error is true.
        /// </summary>
        private void ShowConfirmUserIDWindow(Boolean b_error)
        {
            if (ConfirmUserIDWindow == null)
            {
                ConfirmUserIDWindow = new ConfirmPage(main_win, true);
                ConfirmUserIDWindow.OkClickEvent += new OkClickDelegate(ConfirmUserIDWindow_OkClickEvent);
                main_win.main_canvas.Children.Add(ConfirmUserIDWindow);
                Panel.SetZIndex(ConfirmUserIDWindow, 30);
            }
            else
            {
                ConfirmUserIDWindow.Visibility = Visibility.Visible;
                ConfirmUserIDWindow.textBox_Account_in.Text = "";
                ConfirmUserIDWindow.textBox_Account_in.Focus();
                if (b_error)
                {
                    ConfirmUserIDWindow.lb_warning.Visibility = Visibility.Visible;
                }
                else
                {
                    ConfirmUserIDWindow.lb_warning.Visibility = Visibility.Hidden;
                }
            }
            if (main_win.bOpenAni)
            {
                // 416x235 is the prompt's size; its target area is the main window's height less
                // 80.
                Popup_Animation popup_anim = new Popup_Animation(ConfirmUserIDWindow.viewbox, 416, 235, main_win.Width, main_win.Height - 80, true);
                popup_anim.sb.Begin(ConfirmUserIDWindow.viewbox, true);
            }
        }

        /// <summary>
        /// Called with the prompt's input, or with the logged-in user id from PlayFunction. A blank
        /// id (spaces only) reopens the prompt with the warning. Otherwise pt.Uri is decrypted into
        /// a new temp file and opened as ADE; a failed decryption also reopens the prompt with the
        /// warning.
        /// </summary>
        private void ConfirmUserIDWindow_OkClickEvent(String userid)
        {
            PlayType pt = m_ContentData.pm.getPlayType();

            if (userid.Replace(" ", "") == "")
            {
                ShowConfirmUserIDWindow(true);
            }
            else
            {
                // The temp name is a GUID written as 32 uppercase hex digits with no dashes plus
                // .tmp, so each decryption gets its own file in the temp folder.
                String tmpname = Guid.NewGuid().ToString("N").ToUpper() + ".tmp";
                if (common.DeCrypt(pt.Uri, Path.GetTempPath() + tmpname, userid))
                {
                    pt.Kind = MimeType.ADE;
                    pt.Uri = Path.GetTempPath() + tmpname;
                    // OpenFileWithADE starts the exit check again. Listing the temp file first
                    // lets CheckAdobeExit delete it after the reader exits.
                    Check_AdobeProcess_Timer.Stop();
                    main_win.AdobetmpList.Add(Path.GetTempPath() + tmpname);
                    OpenFileWithADE(pt);
                }
                else
                {
                    ShowConfirmUserIDWindow(true);
                }
            }
        }

        /// <summary>
        /// Requests the Uri synchronously and returns true only for an HTML response whose body,
        /// read as UTF-8, contains .pdf in any letter case. Any other content type, a network error
        /// or an exception returns false, so a direct PDF response also gives false.
        /// </summary>
        private Boolean IsPdf(String Uri)
        {
            try
            {
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(Uri);
                using (HttpWebResponse myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse())
                {
                    if (myHttpWebResponse.ContentType.Contains("text/html"))
                    {
                        Stream receiveStream = myHttpWebResponse.GetResponseStream();
                        using (System.IO.StreamReader readStream = new System.IO.StreamReader(receiveStream, System.Text.Encoding.UTF8))
                        {
                            String strread = readStream.ReadToEnd();
                            if (strread.ToLower().Contains(".pdf"))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Reloads history from XML and places the shared content_list in the container for the
        /// current view mode: history_content_canvas when img_imgview is visible, otherwise
        /// history_list_canvas.
        /// </summary>
        private void refresh_history()
        {
            main_win.history_list = main_win.localhistory.ReadHistoryListXml();
            if (main_win.img_imgview.Visibility == Visibility.Visible)
            {
                if (main_win.contentlist_his == null)
                {
                    main_win.contentlist_his = new MainPage.content_list(main_win.history_list, main_win, false, "");
                    main_win.contentlist_his.back_to_fenvania_clickEvent +=new MainPage.back_fenvania(main_win.uifunc.ShowStore);
                    main_win.history_content_canvas.Children.Add(main_win.contentlist_his);
                }
                else
                {
                    main_win.contentlist_his.Datachange_His(main_win.history_list, false, "");
                    // An existing list gets the new data, and if the other container still holds
                    // children it is moved over.
                    if (main_win.history_list_canvas.Children.Count != 0)
                    {
                        // The other container is emptied before the list is added, since a WPF
                        // element can have only one parent.
                        main_win.history_list_canvas.Children.Clear();
                        GC.Collect();
                        main_win.history_content_canvas.Children.Add(main_win.contentlist_his);
                    }
                }
            }
            else
            {
                if (main_win.contentlist_his == null)
                {
                    // The third constructor argument is false for the image view and true for the
                    // list view, the same flag passed to Datachange_His.
                    main_win.contentlist_his = new MainPage.content_list(main_win.history_list, main_win, true, "");
                    main_win.contentlist_his.back_to_fenvania_clickEvent += new MainPage.back_fenvania(main_win.uifunc.ShowStore);
                    main_win.history_list_canvas.Children.Add(main_win.contentlist_his);
                }
                else
                {
                    main_win.contentlist_his.Datachange_His(main_win.history_list, true, "");
                    if (main_win.history_content_canvas.Children.Count != 0)
                    {
                        main_win.history_content_canvas.Children.Clear();
                        GC.Collect();
                        main_win.history_list_canvas.Children.Add(main_win.contentlist_his);
                    }
                }
            }
        }

        private void btn_play_Click(object sender, RoutedEventArgs e)
        {
            PlayFunction();
        }

        /// <summary>
        /// OK (1) on the install prompt opens the reader's download page in a MyBrower at z-index
        /// 100 and starts a new Ckeck_Process_Timer, which opens the content once the reader is
        /// available. b_browser_closed is reset so the new browser counts as open.
        /// </summary>
        private void msgbox_clickEvent(int i)
        {
            if (i == 1)
            {
                String url = "http://www.adobe.com/products/digitaleditions/adb_web_library.swf";

                mbw_adobe = new MyBrower(url);
                mbw_adobe.closeEvent += new CloseDelegate(mbw_closeEvent);
                main_win.main_canvas.Children.Add(mbw_adobe);
                Panel.SetZIndex(mbw_adobe, 100);
                Canvas.SetLeft(mbw_adobe, 11);
                mbw_adobe.Visibility = Visibility.Visible;

                b_browser_closed = false;
                Ckeck_Process_Timer = new System.Windows.Threading.DispatcherTimer();
                Ckeck_Process_Timer.Interval = new TimeSpan(0, 0, 0, 1);
                Ckeck_Process_Timer.Tick += new EventHandler(Ckeck_Process_Thread);
                Ckeck_Process_Timer.Start();
            }
        }

        /// <summary>
        /// OK (1) opens the PDF reader's download page in Internet Explorer; errors while starting
        /// it are swallowed.
        /// </summary>
        private void msgbox_pdfreader_clickEvent(int i)
        {
            try
            {
                if (i == 1)
                {
                    System.Diagnostics.Process.Start("iexplore.exe", "http://www.adobe.com/products/acrobat/readstep2.html");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tick of Ckeck_Process_Timer. Most paths below read the reader's InstallPath from the
        /// registry and open the current play Uri with it.
        /// </summary>
        private void Ckeck_Process_Thread(object source, EventArgs e)
        {
            try
            {
                Process[] processes = Process.GetProcessesByName("digitaleditions");
                if (processes.Length == 0)
                {
                    // With no reader running and the download browser closed, the timer stops for
                    // good; the content opens only if the registry path is there.
                    if (b_browser_closed)
                    {
                        Ckeck_Process_Timer.Stop();
                        string strKeyPath = @"software\Adobe\Digital Editions";
                        string strKeyName = "InstallPath";
                        String strKeyValue = RegistryOperations.GetKeyVauleFromReg(strKeyPath, strKeyName);
                        if (strKeyValue != "")
                        {
                            try
                            {
                                System.Diagnostics.Process.Start("\"" + strKeyValue + "\"", "\"" + m_ContentData.pm.getPlayType().Uri + "\"");
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // With the browser still open, each tick tries the install path; the
                        // content opens and the browser and timer close only once the path appears
                        // and the start succeeds.
                        String strKeyPath = @"software\Adobe\Digital Editions";
                        String strKeyName = "InstallPath";
                        String strKeyValue = RegistryOperations.GetKeyVauleFromReg(strKeyPath, strKeyName);
                        if (strKeyValue != "")
                        {
                            try
                            {
                                System.Diagnostics.Process.Start("\"" + strKeyValue + "\"", "\"" + m_ContentData.pm.getPlayType().Uri + "\"");
                                mbw_adobe.CloseBrowser();
                                Ckeck_Process_Timer.Stop();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else if (processes.Length > 0)
                {
                    // Looks for a top-level window with class ShockwaveFlash and title Adobe
                    // Digital Editions; a positive handle means the reader's window exists.
                    int wndHandle = OneInstance.OneInstance.FindWindow("ShockwaveFlash", "Adobe Digital Editions");

                    if (wndHandle > 0)
                    {
                        Ckeck_Process_Timer.Stop();
                        string strKeyPath = @"software\Adobe\Digital Editions";
                        string strKeyName = "InstallPath";
                        String strKeyValue = RegistryOperations.GetKeyVauleFromReg(strKeyPath, strKeyName);
                        // Here the path is used without checking for an empty value; the outer
                        // catch swallows a failed start, with the timer already stopped.
                        System.Diagnostics.Process.Start("\"" + strKeyValue + "\"", "\"" + m_ContentData.pm.getPlayType().Uri + "\"");
                        if (!b_browser_closed)
                        {
                            mbw_adobe.CloseBrowser();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called by the download manager with the SPContentID of a finished download. For the
        /// popup's current content, play state is rebuilt and ADE or PDF results open at once.
        /// Every other case, ADE included, adds the id to main_win.downloadhis_id_list and
        /// refreshes the download icons; a handled PDF returns first.
        /// </summary>
        private void downloadManager_Download_Success_Event(String spcontentid)
        {
            if (m_ContentData.SPContentID == spcontentid)
            {
                m_ContentData.pm = new PlayerManager(m_ContentData, main_win);
                m_ContentData.pm.Check();
                // Invoke at Send priority runs UI_Play synchronously before going on, whatever
                // thread raised the event.
                this.Dispatcher.Invoke(DispatcherPriority.Send, new noarg(UI_Play));

                PlayType pt = m_ContentData.pm.getPlayType();
                if (pt.Kind == MimeType.ADE) //book(epub)
                {
                    OpenFileWithADE(pt);
                    main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                }
                if (pt.Kind == MimeType.PDF) //pdf
                {
                    try
                    {
                        System.Diagnostics.Process.Start(pt.Uri);
                    }
                    catch (Exception)
                    {
                        String reader_path = common.GetAdobeReaderInstalledPath();
                        if (reader_path == "")
                        {
                            MyMessageBox msgbox = new MyMessageBox(CommonString.strInstallPDF, CommonString.strOk, main_win);
                            msgbox.clickEvent += new WarningclickDelegate(msgbox_pdfreader_clickEvent);
                            msgbox.Show();
                            return;
                        }
                    }
                    main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                    return;
                }
            }
            main_win.downloadhis_id_list.Add(spcontentid);
            Refresh_Download_Icon();
        }

        /// <summary>
        /// Refreshes download icons in the visible view only. Tabs are tested in a fixed order
        /// (store, premium, paid, favorites, playlist, history, search), and the first visible one
        /// wins.
        /// </summary>
        private void Refresh_Download_Icon()
        {
            if (main_win.img_store.Visibility == Visibility.Visible)
            {
                if (main_win.free_content_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.firstpage_free != null)
                    {
                        main_win.firstpage_free.refresh_downloadicon_free_and_paid();
                    }
                }
                else if (main_win.free_more_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_free != null)
                    {
                        main_win.contentlist_free.refresh_down_icon();
                    }
                }
            }
            else if (main_win.img_premium.Visibility == Visibility.Visible)
            {
                if (main_win.all_content_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.firstpage_all != null)
                    {
                        main_win.firstpage_all.refresh_downloadicon_free_and_paid();
                    }
                }
                else if (main_win.all_more_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_all != null)
                    {
                        main_win.contentlist_all.refresh_down_icon();
                    }
                }
            }
            else if (main_win.img_paid.Visibility == Visibility.Visible)
            {
                if (main_win.paid_content_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.firstpage_paid != null)
                    {
                        main_win.firstpage_paid.refresh_downloadicon_free_and_paid();
                    }
                }
                else if (main_win.paid_more_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_paid != null)
                    {
                        main_win.contentlist_paid.refresh_down_icon();
                    }
                }
            }
            else if (main_win.img_fav.Visibility == Visibility.Visible)
            {
                if (main_win.fav_content_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.firstpage_fav != null)
                    {
                        main_win.firstpage_fav.refresh_downloadicon_free_and_paid();
                    }
                }
                else if (main_win.fav_more_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_fav != null)
                    {
                        main_win.contentlist_fav.refresh_down_icon();
                    }
                }
            }
            else if (main_win.img_ply.Visibility == Visibility.Visible)
            {
                if (main_win.playlist_content_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.firstpage_ply != null)
                    {
                        main_win.firstpage_ply.refresh_downloadicon_free_and_paid();
                    }
                }
                else if (main_win.playlist_more_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_ply != null)
                    {
                        main_win.contentlist_ply.refresh_down_icon();
                    }
                }
            }
            else if (main_win.img_history.Visibility == Visibility.Visible)
            {
                if (main_win.history_content_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_his != null)
                    {
                        main_win.contentlist_his.refresh_down_icon();
                    }
                }
            }
            else if (main_win.search_canvas.Visibility == Visibility.Visible)
            {
                if (main_win.contentlist_search != null)
                {
                    main_win.contentlist_search.refresh_down_icon();
                }
            }
        }

        /// <summary>
        /// Restores the play button's default caption after a download has finished.
        /// </summary>
        private void UI_Play()
        {
            btn_play.Content = CommonString.strPlay;
        }

        /// <summary>
        /// Starts playback in one of three player windows. A single WMP item goes to
        /// BackgroundPlayWindow, audiobooks to BackgroundPlayWindowWithExternPlayer, and everything
        /// else to BriveriaPlayerWindow with CurrentList. Each path closes the other background
        /// windows before loading.
        /// </summary>
        private void PlayMedia()
        {
            String maincatename = m_ContentData.MainCategoryName;

            if (m_ContentData.pm.getPlayType().Kind == MimeType.WMP && (CurrentList == null || CurrentList.Count == 0 ))
            {
                // If BackgroundPlayWindow exists but hasn't finished initialising, the request is
                // dropped, and nothing plays or is logged.
                if (main_win.BackgroundPlayWindow == null || main_win.BackgroundPlayWindow.bInitEnd)
                {
                    if (main_win.BackgroundPlayWindow == null)
                    {
                        main_win.BackgroundPlayWindow = new BgPlayWindow(main_win);
                    }
                    if (main_win.BackgroundPlayWindow != null)
                    {
                        // bInitEnd is cleared before CloseWin and SetMedia, so a second request
                        // that arrives before initialisation ends fails the check above.
                        main_win.BackgroundPlayWindow.bInitEnd = false;
                        main_win.BackgroundPlayWindow.CloseWin();
                    }
                    if (main_win.BackgroundPlayWindowWithExternPlayer != null)
                    {
                        main_win.BackgroundPlayWindowWithExternPlayer.CloseWin();
                    }
                    main_win.BackgroundPlayWindow.SetMedia(m_ContentData);
                    main_win.BackgroundPlayWindow.Visibility = Visibility.Visible;
                    main_win.BackgroundPlayWindow.Owner = main_win;
                    main_win.BackgroundPlayWindow.Show();
                    main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
                }
            }
            else
            {
                if (m_ContentData.pm.getPlayType().Kind == MimeType.WMPAUDIOBOOK)
                {
                    if (main_win.BackgroundPlayWindowWithExternPlayer == null)
                    {
                        main_win.BackgroundPlayWindowWithExternPlayer = new BgPlayWindow(main_win);
                    }

                    if (main_win.BriveriaPlayerWindow == null)
                    {
                        main_win.BriveriaPlayerWindow = new BriveriaMediaPlayer(main_win);
                    }

                    if (main_win.BackgroundPlayWindow != null)
                    {
                        main_win.BackgroundPlayWindow.CloseWin();
                    }

                    // Audiobook chapters always start at index 0. The window gets the main window
                    // as owner here but isn't shown by this method.
                    main_win.BackgroundPlayWindowWithExternPlayer.SetExternalMedia(CurrentList, 0, m_ContentData);
                    main_win.BackgroundPlayWindowWithExternPlayer.Owner = main_win;
                }
                else
                {
                    if (main_win.BriveriaPlayerWindow == null)
                    {
                        main_win.BriveriaPlayerWindow = new BriveriaMediaPlayer(main_win);
                    }

                    if (main_win.BackgroundPlayWindow != null)
                    {
                        main_win.BackgroundPlayWindow.CloseWin();
                    }

                    if (main_win.BackgroundPlayWindowWithExternPlayer != null)
                    {
                        main_win.BackgroundPlayWindowWithExternPlayer.CloseWin();
                    }

                    main_win.BriveriaPlayerWindow.SetPlayList(CurrentList);
                    // The playlist window highlights m_ContentData.playlist_index, which is -1 for
                    // content not on a playlist.
                    main_win.BriveriaPlayerWindow.m_PlayListWindow.UpdateList(CurrentList, m_ContentData.playlist_index);
                    Boolean res = main_win.BriveriaPlayerWindow.UpdateMedia(m_ContentData, false);

                    // The window is shown and re-owned only when UpdateMedia accepts the item.
                    if (res)
                    {
                        main_win.BriveriaPlayerWindow.Left = 0;
                        main_win.BriveriaPlayerWindow.Owner = main_win;
                        main_win.BriveriaPlayerWindow.Show();
                        // ShowPlayWindow runs on the timer's next tick and calls SetOwer after
                        // Show's own work has been processed.
                        Timer_ShowPlayWindow.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Public way to switch the player to another item. UpdateMedia's result decides whether
        /// the window is shown and re-owned, as in PlayMedia. BriveriaPlayerWindow must already
        /// exist, since it is used without a null check.
        /// </summary>
        public void UpdateMedia(ContentData tempdata, Boolean tempbSwitch)
        {
                Boolean res = main_win.BriveriaPlayerWindow.UpdateMedia(tempdata, tempbSwitch);

                if (res)
                {
                    main_win.BriveriaPlayerWindow.Left = 0;
                    main_win.BriveriaPlayerWindow.Owner = main_win;
                    main_win.BriveriaPlayerWindow.Show();
                    Timer_ShowPlayWindow.Start();
                }
        }

        /// <summary>
        /// Single tick of Timer_ShowPlayWindow: it makes sure the player exists, calls SetOwer and
        /// stops the timer, so the work runs once per Start.
        /// </summary>
        private void ShowPlayWindow(object sender, EventArgs e)
        {
            if (main_win.BriveriaPlayerWindow == null)
            {
                { main_win.BriveriaPlayerWindow = new BriveriaMediaPlayer(main_win); }
            }

            main_win.BriveriaPlayerWindow.SetOwer();
            Timer_ShowPlayWindow.Stop();
        }

        /// <summary>
        /// Shows the password prompt used when the login has expired before UDN reading. On first
        /// use it is created and added at z-index 30. Later calls clear and focus the input and
        /// show the warning only when b_error is true.
        /// </summary>
        public void ShowConfirmPasswordWindow(Boolean b_error)
        {
            if (main_win.ConfirmPasswordWindow == null)
            {
                main_win.ConfirmPasswordWindow = new ConfirmPage(main_win, false);
                main_win.ConfirmPasswordWindow.OkClickEvent += new OkClickDelegate(ConfirmUserPSWWindow_OkClickEvent);
                main_win.b_ConfirmPasswordWindow_AddEvent = true;
                main_win.main_canvas.Children.Add(main_win.ConfirmPasswordWindow);
                Panel.SetZIndex(main_win.ConfirmPasswordWindow, 30);
            }
            else
            {
                main_win.ConfirmPasswordWindow.Visibility = Visibility.Visible;
                main_win.ConfirmPasswordWindow.Visibility = Visibility.Hidden;
                main_win.ConfirmPasswordWindow.Visibility = Visibility.Visible;
                // The OK handler is attached only once, tracked by
                // main_win.b_ConfirmPasswordWindow_AddEvent, so repeated calls don't stack
                // handlers; if code elsewhere clears the flag, the next call attaches it again.
                if (!main_win.b_ConfirmPasswordWindow_AddEvent)
                {
                    main_win.ConfirmPasswordWindow.OkClickEvent += new OkClickDelegate(ConfirmUserPSWWindow_OkClickEvent);
                    main_win.b_ConfirmPasswordWindow_AddEvent = true;
                }
                main_win.ConfirmPasswordWindow.tb_password.Text = "";
                main_win.ConfirmPasswordWindow.tb_password.Focus();
                this.UpdateLayout();

                if (b_error)
                {
                    main_win.ConfirmPasswordWindow.lb_warning.Visibility = Visibility.Visible;
                }
                else
                {
                    main_win.ConfirmPasswordWindow.lb_warning.Visibility = Visibility.Hidden;
                }
            }
            if (main_win.bOpenAni)
            {
                Popup_Animation popup_anim = new Popup_Animation(main_win.ConfirmPasswordWindow.viewbox, 416, 235, main_win.Width, main_win.Height - 80, true);
                popup_anim.sb.Begin(main_win.ConfirmPasswordWindow.viewbox, true);
            }
        }

        /// <summary>
        /// Blank input (spaces only) reopens the prompt with the warning. Otherwise the password is
        /// stored on UserManager, b_udn_login_timeout is set, and StartLogin runs.
        /// </summary>
        private void ConfirmUserPSWWindow_OkClickEvent(string password)
        {
            if (password.Replace(" ", "") == "")
            {
                ShowConfirmPasswordWindow(true);
            }
            else
            {
                main_win.UserManager.m_Pwd = password;
                main_win.b_udn_login_timeout = true;
                main_win.StartLogin();
            }
        }

        /// <summary>
        /// Navigates the hidden UDN browser to the current play Uri and logs the action, without
        /// PlayFunction's .NET, login and expiry checks.
        /// </summary>
        public void PlayUDN()
        {
            PlayType playType = m_ContentData.pm.getPlayType();

            if (udnBrowser == null)
            {
                udnBrowser = new System.Windows.Forms.WebBrowser();
            }
            udnBrowser.Navigate(playType.Uri);
            main_win.UserManager.sendActionLog(m_ContentData, main_win.m_actionlog);
        }

        /// <summary>
        /// Handles a click anywhere on the popup, but only acts when b_dropdown_click is set.
        /// </summary>
        private void uc_popup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (b_dropdown_click && dropdown_stackpanel.Visibility == Visibility.Visible)
            {
                // With the menu open, each row whose hover background img_bg is hidden is counted;
                // if all are hidden, the click wasn't on a row, and the menu closes.
                int nCounter = 0;
                for (int i = 0; i < dropdown_list.Count; i++)
                {
                    if (((DropDownItem)dropdown_list[i]).img_bg.Visibility == Visibility.Hidden)
                    {
                        nCounter++;
                    }
                }

                if (nCounter == dropdown_list.Count)
                {
                    Dropdown_popup.PlacementTarget = null;
                    Dropdown_popup.IsOpen = false;
                    dropdown_stackpanel.Visibility = Visibility.Hidden;
                    b_dropdown_click = false;
                }
            }
            else if (b_dropdown_click && dropdown_stackpanel.Visibility == Visibility.Hidden)
            {
                // With the flag set and the menu hidden, the menu opens anchored to Dropdown_btn.
                Dropdown_popup.PlacementTarget = Dropdown_btn;
                Dropdown_popup.IsOpen = true;
                dropdown_stackpanel.Visibility = Visibility.Visible;
                b_dropdown_click = true;
            }
        }

        /// <summary>
        /// The hand cursor appears over a share icon and the arrow comes back on leave; the cursor
        /// is set on the whole popup.
        /// </summary>
        private void shareimg_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void shareimg_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Builds the share URL for the clicked service and opens it in a MyBrower on the main
        /// canvas at z-index 100. The URL is then logged, in decoded form, as an action of type 6.
        /// Most services go through the host's jumpget post page with sns set to the service; plurk
        /// goes straight to its own share page. Each case logs its own errors.
        /// </summary>
        private void shareimg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image img = e.Source as System.Windows.Controls.Image;
            String share_url = RegistryOperations.GetHost() + "/jumpget/post.php?";
            // The image's Name carries the service name set in SetShareIcon; a name that matches
            // no case does nothing.
            switch (img.Name.ToLower())
            {
                case "facebook":
                    try
                    {
                        share_url += "sns=facebook";
                        String get_url1 = "";
                        // The jump link carries locale, content, main category, SP and subcategory
                        // ids. It is URL-encoded before going into the outer query so its own &
                        // and = stay one value: a=1&b=2 becomes a%3d1%26b%3d2.
                        String tmp_jump_url = RegistryOperations.GetHost() + "/jumpget/index.php?" + "locale=" + main_win.UserManager.region_info + "&spcontentid=" + m_ContentData.SPContentID + "&maincategory=" + m_ContentData.MainCategoryID + "&spid=" + m_ContentData.SPID + "&subcategoryid=" + m_ContentData.SubcategoryID;
                        tmp_jump_url = HttpUtility.UrlEncode(tmp_jump_url, System.Text.Encoding.UTF8);
                        String tmpcaption = "";
                        if (main_win.UserManager.GetFeatureContentList != null)
                        {
                            tmpcaption = main_win.UserManager.GetFeatureContentList.GetSpInfo(m_ContentData, "spurl");
                        }
                        // With no spurl for the SP, a fixed site address is used as the caption.
                        if (tmpcaption == "")
                        {
                            tmpcaption = "http://www.briveria.com/";
                        }
                        String tmpdescription = "";
                        // The description lists every attribute as Name:Value, each followed by a
                        // space.
                        for (int i = 0; i < m_ContentData.AttrList.Count; i++)
                        {
                            tmpdescription += ((AttrItem)m_ContentData.AttrList[i]).AttrName + ":" + ((AttrItem)m_ContentData.AttrList[i]).AttrValue + " ";
                        }
                        // name and description are URL-encoded; picture, caption and redirect_uri
                        // are appended as they are.
                        get_url1 = share_url + "&redirect_uri=" + RegistryOperations.GetHost() + "/client/webmethod/PromotionEnd.php" + "&picture=" + m_ContentData.CoverPicURI1 + "&name=" + HttpUtility.UrlEncode(m_ContentData.Name, System.Text.Encoding.UTF8) + "&link=" + tmp_jump_url + "&caption=" + tmpcaption + "&description=" + HttpUtility.UrlEncode(tmpdescription, System.Text.Encoding.UTF8);

                        mybrowser_share = new MyBrower(get_url1);
                        mybrowser_share.closeEvent += new CloseDelegate(mybrowser_closeEvent);
                        main_win.main_canvas.Children.Add(mybrowser_share);
                        Panel.SetZIndex(mybrowser_share, 100);
                        Canvas.SetLeft(mybrowser_share, 11);
                        mybrowser_share.Visibility = Visibility.Visible;

                        // The log keeps the decoded form of the URL that was opened, not the
                        // encoded one.
                        get_url1 = HttpUtility.UrlDecode(get_url1, System.Text.Encoding.UTF8);
                        ActionLog logtmp = new ActionLog();
                        logtmp.action_type = "6";
                        logtmp.action_uri = get_url1;
                        main_win.UserManager.sendActionLog(m_ContentData, logtmp);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(Log.GetLineNum(), ex.Message);
                    }
                    break;
                case "weibo":
                    try
                    {
                        share_url += "sns=weibo";
                        String get_url2 = "";
                        // weibo gets url, title and pic; title and pic go through
                        // HttpUtility.UrlEncode's default UTF-8 overload.
                        String tmp_jump_url = RegistryOperations.GetHost() + "/jumpget/index.php?" + "locale=" + main_win.UserManager.region_info + "&spcontentid=" + m_ContentData.SPContentID + "&maincategory=" + m_ContentData.MainCategoryID + "&spid=" + m_ContentData.SPID + "&subcategoryid=" + m_ContentData.SubcategoryID;
                        tmp_jump_url = HttpUtility.UrlEncode(tmp_jump_url, System.Text.Encoding.UTF8);
                        get_url2 += "&url=" + tmp_jump_url;
                        String tmp_title = m_ContentData.Name;
                        tmp_title = HttpUtility.UrlEncode(tmp_title);
                        get_url2 += "&title=" + tmp_title;
                        String tmp_pic = m_ContentData.CoverPicURI1;
                        tmp_pic = HttpUtility.UrlEncode(tmp_pic);
                        get_url2 += "&pic=" + tmp_pic;
                        get_url2 = share_url + get_url2;

                        mybrowser_share = new MyBrower(get_url2);
                        mybrowser_share.closeEvent += new CloseDelegate(mybrowser_closeEvent);
                        main_win.main_canvas.Children.Add(mybrowser_share);
                        Panel.SetZIndex(mybrowser_share, 100);
                        Canvas.SetLeft(mybrowser_share, 11);
                        mybrowser_share.Visibility = Visibility.Visible;

                        get_url2 = HttpUtility.UrlDecode(get_url2, System.Text.Encoding.UTF8);
                        ActionLog logtmp = new ActionLog();
                        logtmp.action_type = "6";
                        logtmp.action_uri = get_url2;
                        main_win.UserManager.sendActionLog(m_ContentData, logtmp);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(Log.GetLineNum(), ex.Message);
                    }
                    break;
                case "twitter":
                    try
                    {
                        // twitter gets only the encoded jump link as url and the content name as
                        // text.
                        share_url += "sns=twitter";
                        String get_url3 = "";
                        String tmp_jump_url = RegistryOperations.GetHost() + "/jumpget/index.php?" + "locale=" + main_win.UserManager.region_info + "&spcontentid=" + m_ContentData.SPContentID + "&maincategory=" + m_ContentData.MainCategoryID + "&spid=" + m_ContentData.SPID + "&subcategoryid=" + m_ContentData.SubcategoryID;
                        get_url3 += "&url=" + HttpUtility.UrlEncode(tmp_jump_url, System.Text.Encoding.UTF8) ;
                        String tmp_title = m_ContentData.Name;
                        tmp_title = HttpUtility.UrlEncode(tmp_title);
                        get_url3 += "&text=" + tmp_title;
                        get_url3 = share_url + get_url3;

                        mybrowser_share = new MyBrower(get_url3);
                        mybrowser_share.closeEvent += new CloseDelegate(mybrowser_closeEvent);
                        main_win.main_canvas.Children.Add(mybrowser_share);
                        Panel.SetZIndex(mybrowser_share, 100);
                        Canvas.SetLeft(mybrowser_share, 11);
                        mybrowser_share.Visibility = Visibility.Visible;

                        get_url3 = HttpUtility.UrlDecode(get_url3, System.Text.Encoding.UTF8);
                        ActionLog logtmp = new ActionLog();
                        logtmp.action_type = "6";
                        logtmp.action_uri = get_url3;
                        main_win.UserManager.sendActionLog(m_ContentData, logtmp);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(Log.GetLineNum(), ex.Message);
                    }
                    break;
                case "plurk":
                    try
                    {
                        // plurk gets a single status text: the name, the unencoded jump link and
                        // the cover picture URI joined by spaces, encoded as a whole.
                        String get_url = "http://www.plurk.com/?qualifier=shares&status=";
                        String tmp_jump_url = RegistryOperations.GetHost() + "/jumpget/index.php?" + "locale=" + main_win.UserManager.region_info + "&spcontentid=" + m_ContentData.SPContentID + "&maincategory=" + m_ContentData.MainCategoryID + "&spid=" + m_ContentData.SPID + "&subcategoryid=" + m_ContentData.SubcategoryID;
                        String tempstr = m_ContentData.Name + " " + tmp_jump_url + " " + m_ContentData.CoverPicURI1;
                        tempstr = HttpUtility.UrlEncode(tempstr, System.Text.Encoding.UTF8);
                        get_url += tempstr;

                        mybrowser_share = new MyBrower(get_url);
                        mybrowser_share.closeEvent += new CloseDelegate(mybrowser_closeEvent);
                        main_win.main_canvas.Children.Add(mybrowser_share);
                        Panel.SetZIndex(mybrowser_share, 100);
                        Canvas.SetLeft(mybrowser_share, 11);
                        mybrowser_share.Visibility = Visibility.Visible;

                        get_url = HttpUtility.UrlDecode(get_url, System.Text.Encoding.UTF8);
                        ActionLog logtmp = new ActionLog();
                        logtmp.action_type = "6";
                        logtmp.action_uri = get_url;
                        main_win.UserManager.sendActionLog(m_ContentData, logtmp);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(Log.GetLineNum(), ex.Message);
                    }
                    break;
                case "renren":
                    try
                    {
                        // renren gets a fixed action name, the SP link (or the fixed fallback), a
                        // fixed redirect, the jump link, the name, a description from
                        // ShortDescription and the cover image, each encoded.
                        share_url += "sns=renren";
                        String get_url = "";
                        String tmp_action_name = "FenvaNia";
                        tmp_action_name = HttpUtility.UrlEncode(tmp_action_name);
                        get_url += "&action_name=" + tmp_action_name;
                        String tmpcaption = "";
                        if (main_win.UserManager.GetFeatureContentList != null)
                        {
                            tmpcaption = main_win.UserManager.GetFeatureContentList.GetSpInfo(m_ContentData, "spurl");
                        }
                        if (tmpcaption == "")
                        {
                            tmpcaption = "http://www.briveria.com/";
                        }
                        tmpcaption = HttpUtility.UrlEncode(tmpcaption);
                        get_url += "&action_link=" + tmpcaption;
                        String tmp_redir = "http://www.renren.com/";
                        tmp_redir = HttpUtility.UrlEncode(tmp_redir);
                        get_url += "&redirect_uri=" + tmp_redir;
                        String tmp_jump_url = RegistryOperations.GetHost() + "/jumpget/index.php?" + "locale=" + main_win.UserManager.region_info + "&spcontentid=" + m_ContentData.SPContentID + "&maincategory=" + m_ContentData.MainCategoryID + "&spid=" + m_ContentData.SPID + "&subcategoryid=" + m_ContentData.SubcategoryID;
                        tmp_jump_url = HttpUtility.UrlEncode(tmp_jump_url, System.Text.Encoding.UTF8);
                        get_url += "&url=" + tmp_jump_url;
                        String tmp_name = m_ContentData.Name;
                        tmp_name = HttpUtility.UrlEncode(tmp_name);
                        get_url += "&name=" + tmp_name;
                        String tmp_des = "";
                        // ShortDescription starts from an empty string, so the description is made
                        // only of the attributes, cut off at 117 characters.
                        tmp_des = ShortDescription(tmp_des, 117);
                        tmp_des = HttpUtility.UrlEncode(tmp_des);
                        get_url += "&description=" + tmp_des;
                        String tmp_link = m_ContentData.CoverPicURI1;
                        tmp_link = HttpUtility.UrlEncode(tmp_link);
                        get_url += "&image=" + tmp_link;
                        get_url = share_url + get_url;

                        mybrowser_share = new MyBrower(get_url);
                        mybrowser_share.closeEvent += new CloseDelegate(mybrowser_closeEvent);
                        main_win.main_canvas.Children.Add(mybrowser_share);
                        Panel.SetZIndex(mybrowser_share, 100);
                        Canvas.SetLeft(mybrowser_share, 11);
                        mybrowser_share.Visibility = Visibility.Visible;

                        get_url = HttpUtility.UrlDecode(get_url, System.Text.Encoding.UTF8);
                        ActionLog logtmp = new ActionLog();
                        logtmp.action_type = "6";
                        logtmp.action_uri = get_url;
                        main_win.UserManager.sendActionLog(m_ContentData, logtmp);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(Log.GetLineNum(), ex.Message);
                    }
                    break;
                case "google":
                    try
                    {
                        // google gets the user's locale_info as hl, plus url and title.
                        share_url += "sns=google";
                        String get_url = "";
                        String tmp_lang = "&hl=";
                        String tmp_lang2 = HttpUtility.UrlEncode(main_win.UserManager.locale_info, System.Text.Encoding.UTF8);
                        tmp_lang += tmp_lang2;
                        String tmp_jump_url = RegistryOperations.GetHost() + "/jumpget/index.php?" + "locale=" + main_win.UserManager.region_info + "&spcontentid=" + m_ContentData.SPContentID + "&maincategory=" + m_ContentData.MainCategoryID + "&spid=" + m_ContentData.SPID + "&subcategoryid=" + m_ContentData.SubcategoryID;
                        tmp_jump_url = HttpUtility.UrlEncode(tmp_jump_url, System.Text.Encoding.UTF8);
                        tmp_lang += "&url=" + tmp_jump_url;
                        String tmp_title = m_ContentData.Name;
                        tmp_title = HttpUtility.UrlEncode(tmp_title, System.Text.Encoding.UTF8);
                        tmp_lang += "&title=" + tmp_title;
                        get_url = share_url + tmp_lang;

                        mybrowser_share = new MyBrower(get_url);
                        mybrowser_share.closeEvent += new CloseDelegate(mybrowser_closeEvent);
                        main_win.main_canvas.Children.Add(mybrowser_share);
                        Panel.SetZIndex(mybrowser_share, 100);
                        Canvas.SetLeft(mybrowser_share, 11);
                        mybrowser_share.Visibility = Visibility.Visible;

                        get_url = HttpUtility.UrlDecode(get_url, System.Text.Encoding.UTF8);
                        ActionLog logtmp = new ActionLog();
                        logtmp.action_type = "6";
                        logtmp.action_uri = get_url;
                        main_win.UserManager.sendActionLog(m_ContentData, logtmp);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(Log.GetLineNum(), ex.Message);
                    }
                    break;
            }
        }

        /// <summary>
        /// Appends ' Name:Value' for each attribute while the text stays shorter than totalcount,
        /// and adds ... at the first attribute that would reach it. With totalcount 20 and
        /// attributes Artist:Ann and Album:Long Title, the text is ' Artist:Ann' (11 characters);
        /// the second would make 28, so the result is ' Artist:Ann...'. A starting text already at
        /// totalcount is replaced by the name plus ...
        /// </summary>
        private String ShortDescription(String description, int totalcount)
        {
            if (description.Length >= totalcount)
            {
                description = m_ContentData.Name + "...";                
            }
            else
            {
                for (int i = 0; i < m_ContentData.AttrList.Count; i++)
                {
                    String newdescription = description + " " + ((AttrItem)m_ContentData.AttrList[i]).AttrName + ":" + ((AttrItem)m_ContentData.AttrList[i]).AttrValue;
                    if (newdescription.Length >= totalcount)
                    {
                        description += "...";
                        break;
                    }
                    else
                    {
                        description += " " + ((AttrItem)m_ContentData.AttrList[i]).AttrName + ":" + ((AttrItem)m_ContentData.AttrList[i]).AttrValue;
                    }
                }
            }
            return description;
        }

        /// <summary>
        /// Returns focus to the main window when a share browser closes.
        /// </summary>
        private void mybrowser_closeEvent()
        {
            if(main_win != null)
            {
                main_win.Focus();
            }
        }

        /// <summary>
        /// A second click within MaxClickInterval of the stored time plays. That path doesn't
        /// update the time, so further clicks inside the same window play again.
        /// </summary>
        private void img_content_big_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DateTime.Now < _lastClickTime.AddMilliseconds(MaxClickInterval))
            {
                PlayFunction();
                return;
            }
            _lastClickTime = DateTime.Now;
        }

        private void btn_add_fav_Click(object sender, RoutedEventArgs e)
        {
            add_fav_click();
        }

        /// <summary>
        /// Closes the menu and adds m_ContentData to favorites. Without a login it sets
        /// main_win.b_add_fav_login_click and shows the login window instead. The menu is rebuilt
        /// afterwards so it offers removal.
        /// </summary>
        public void add_fav_click()
        {
            Dropdown_popup.PlacementTarget = null;
            Dropdown_popup.IsOpen = false;
            dropdown_stackpanel.Visibility = Visibility.Hidden;
            b_dropdown_click = false;

            if (main_win.UserManager == null || main_win.UserManager.m_loginStatus == 0)
            {
                main_win.b_add_fav_login_click = true;
                main_win.uifunc.ShowLoginWindow();
                return;
            }
            Add_Fav_Func();
            refresh_dropdown(m_ContentData.pm.getPlayType());
        }

        /// <summary>
        /// Shows the content as a favorite, and only when its SPContentID isn't yet in
        /// main_win.fav_id_list adds it to the local store and the id list. It then raises refresh
        /// events for every visible view that may show it: favorites, playlist, history, search,
        /// and the store, paid and premium tabs. A repeated add only updates the icons.
        /// </summary>
        private void Add_Fav_Func()
        {
            if (main_win.localfavorite != null)
            {
                img_fav.Visibility = Visibility.Visible;
                btn_add_fav.Visibility = Visibility.Hidden;
                if (b_IsAcetrax)
                {
                    img_add_fav.Visibility = Visibility.Hidden;
                    img_cancel_fav.Visibility = Visibility.Visible;
                }

                if (main_win.fav_id_list.IndexOf(m_ContentData.SPContentID) == -1)
                {
                    main_win.localfavorite.AddItem(m_ContentData);
                    main_win.fav_id_list.Add(m_ContentData.SPContentID);
                    if (main_win.img_fav.Visibility == Visibility.Visible)
                    {
                        if (main_win.fav_content_canvas.Visibility == Visibility.Visible)
                        {
                            if (_FavRefresh_Firstpage_Event != null)
                            {
                                _FavRefresh_Firstpage_Event();
                            }
                        }
                        else if (main_win.fav_more_canvas.Visibility == Visibility.Visible || main_win.fav_more_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_FavRefresh_Contentlist_Event != null)
                            {
                                _FavRefresh_Contentlist_Event();
                            }
                        }
                        else if (main_win.fav_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_FavRefresh_Listview_Event != null)
                            {
                                _FavRefresh_Listview_Event();
                            }
                        }
                    }

                    if (main_win.img_ply.Visibility == Visibility.Visible)
                    {
                        if (main_win.playlist_content_canvas.Visibility == Visibility.Visible)
                        {
                            if (_PlyRefresh_Firstpage_Event != null)
                            {
                                _PlyRefresh_Firstpage_Event();
                            }
                        }
                        else if (main_win.playlist_more_canvas.Visibility == Visibility.Visible || main_win.ply_more_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_PlyRefresh_Contentlist_Event != null)
                            {
                                _PlyRefresh_Contentlist_Event();
                            }
                        }
                        else if (main_win.ply_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_PlyRefresh_Listview_Event != null)
                            {
                                _PlyRefresh_Listview_Event();
                            }
                        }
                    }

                    // History and search share _HisRefreshEvent, and each check can raise it, so
                    // it fires twice when both are visible.
                    if (main_win.img_history.Visibility == Visibility.Visible)
                    {
                        if (main_win.history_content_canvas.Visibility == Visibility.Visible || main_win.history_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_HisRefreshEvent != null)
                            {
                                _HisRefreshEvent();
                            }
                        }
                    }
                    if (main_win.search_canvas.Visibility == Visibility.Visible || main_win.search_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_HisRefreshEvent != null)
                        {
                            _HisRefreshEvent();
                        }
                    }
                    // The store, paid and premium tabs share the three Refresh events; the
                    // first-page variant receives the category name, the id and true for an added
                    // favorite.
                    if (main_win.img_store.Visibility == Visibility.Visible)
                    {
                        if (main_win.free_content_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Firstpage_Event != null)
                            {
                                _Refresh_Firstpage_Event(m_ContentData.MainCategoryName,m_ContentData.SPContentID,true);
                            }
                        }
                        else if (main_win.free_more_canvas.Visibility == Visibility.Visible || main_win.free_more_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Contentlist_Event != null)
                            {
                                _Refresh_Contentlist_Event();
                            }
                        }
                        else if (main_win.free_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Listview_Event != null)
                            {
                                _Refresh_Listview_Event();
                            }
                        }
                    }
                    if (main_win.img_paid.Visibility == Visibility.Visible)
                    {
                        if (main_win.paid_content_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Firstpage_Event != null)
                            {
                                _Refresh_Firstpage_Event(m_ContentData.MainCategoryName, m_ContentData.SPContentID, true);
                            }
                        }
                        else if (main_win.paid_more_canvas.Visibility == Visibility.Visible || main_win.paid_more_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Contentlist_Event != null)
                            {
                                _Refresh_Contentlist_Event();
                            }
                        }
                        else if (main_win.paid_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Listview_Event != null)
                            {
                                _Refresh_Listview_Event();
                            }
                        }
                    }

                    if (main_win.img_premium.Visibility == Visibility.Visible)
                    {
                        if (main_win.all_content_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Firstpage_Event != null)
                            {
                                _Refresh_Firstpage_Event(m_ContentData.MainCategoryName, m_ContentData.SPContentID, true);
                            }
                        }
                        else if (main_win.all_more_canvas.Visibility == Visibility.Visible || main_win.all_more_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Contentlist_Event != null)
                            {
                                _Refresh_Contentlist_Event();
                            }
                        }
                        else if (main_win.all_list_canvas.Visibility == Visibility.Visible)
                        {
                            if (_Refresh_Listview_Event != null)
                            {
                                _Refresh_Listview_Event();
                            }
                        }
                    }
                }
            }
        }

        private void btn_cancel_fav_Click(object sender, RoutedEventArgs e)
        {
            cancel_fav_click();
        }

        /// <summary>
        /// Closes the menu and removes m_ContentData from favorites. Without a login it sets
        /// main_win.b_cancel_fav_login_click and shows the login window instead. The menu is
        /// rebuilt afterwards so it offers adding again.
        /// </summary>
        public void cancel_fav_click()
        {
            Dropdown_popup.PlacementTarget = null;
            Dropdown_popup.IsOpen = false;
            dropdown_stackpanel.Visibility = Visibility.Hidden;
            b_dropdown_click = false;

            if (main_win.UserManager == null || main_win.UserManager.m_loginStatus == 0)
            {
                main_win.b_cancel_fav_login_click = true;
                main_win.uifunc.ShowLoginWindow();
                return;
            }
            Cancel_Fav_Func();
            refresh_dropdown(m_ContentData.pm.getPlayType());
        }

        /// <summary>
        /// Removes the content from the local store and from main_win.fav_id_list and resets the
        /// icons, then raises the same refresh events as Add_Fav_Func, with false for the
        /// first-page variant. There is no membership check here, so removing a non-favorite still
        /// refreshes the views.
        /// </summary>
        private void Cancel_Fav_Func()
        {
            if (main_win.localfavorite != null)
            {
                main_win.localfavorite.DeleteItem(m_ContentData);
                img_fav.Visibility = Visibility.Hidden;
                btn_add_fav.Visibility = Visibility.Visible;
                if (b_IsAcetrax)
                {
                    img_add_fav.Visibility = Visibility.Visible;
                    img_cancel_fav.Visibility = Visibility.Hidden;
                }

                // ArrayList.Remove drops the first matching id and does nothing when the id is
                // absent.
                main_win.fav_id_list.Remove(m_ContentData.SPContentID);
                if (main_win.img_fav.Visibility == Visibility.Visible)
                {
                    if (main_win.fav_content_canvas.Visibility == Visibility.Visible)
                    {
                        if (_FavRefresh_Firstpage_Event != null)
                        {
                            _FavRefresh_Firstpage_Event();
                        }
                    }
                    else if (main_win.fav_more_canvas.Visibility == Visibility.Visible || main_win.fav_more_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_FavRefresh_Contentlist_Event != null)
                        {
                            _FavRefresh_Contentlist_Event();
                        }
                    }
                    else if (main_win.fav_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_FavRefresh_Listview_Event != null)
                        {
                            _FavRefresh_Listview_Event();
                        }
                    }
                }
                if (main_win.img_ply.Visibility == Visibility.Visible)
                {
                    if (main_win.playlist_content_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Firstpage_Event != null)
                        {
                            _PlyRefresh_Firstpage_Event();
                        }
                    }
                    else if (main_win.playlist_more_canvas.Visibility == Visibility.Visible || main_win.ply_more_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Contentlist_Event != null)
                        {
                            _PlyRefresh_Contentlist_Event();
                        }
                    }
                    else if (main_win.ply_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_PlyRefresh_Listview_Event != null)
                        {
                            _PlyRefresh_Listview_Event();
                        }
                    }
                }

                if (main_win.img_history.Visibility == Visibility.Visible)
                {
                    if (main_win.history_content_canvas.Visibility == Visibility.Visible || main_win.history_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_HisRefreshEvent != null)
                        {
                            _HisRefreshEvent();
                        }
                    }
                }
                if (main_win.search_canvas.Visibility == Visibility.Visible || main_win.search_list_canvas.Visibility == Visibility.Visible)
                {
                    if (_HisRefreshEvent != null)
                    {
                        _HisRefreshEvent();
                    }
                }

                if (main_win.img_store.Visibility == Visibility.Visible)
                {
                    if (main_win.free_content_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Firstpage_Event != null)
                        {
                            // false tells the first-page handler that this id has left favorites.
                            _Refresh_Firstpage_Event(m_ContentData.MainCategoryName, m_ContentData.SPContentID, false);
                        }
                    }
                    else if (main_win.free_more_canvas.Visibility == Visibility.Visible || main_win.free_more_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Contentlist_Event != null)
                        {
                            _Refresh_Contentlist_Event();
                        }
                    }
                    else if (main_win.free_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Listview_Event != null)
                        {
                            _Refresh_Listview_Event();
                        }
                    }
                }

                if (main_win.img_paid.Visibility == Visibility.Visible)
                {
                    if (main_win.paid_content_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Firstpage_Event != null)
                        {
                            _Refresh_Firstpage_Event(m_ContentData.MainCategoryName, m_ContentData.SPContentID, false);
                        }
                    }
                    else if (main_win.paid_more_canvas.Visibility == Visibility.Visible || main_win.paid_more_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Contentlist_Event != null)
                        {
                            _Refresh_Contentlist_Event();
                        }
                    }
                    else if (main_win.paid_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Listview_Event != null)
                        {
                            _Refresh_Listview_Event();
                        }
                    }
                }

                if (main_win.img_premium.Visibility == Visibility.Visible)
                {
                    if (main_win.all_content_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Firstpage_Event != null)
                        {
                            _Refresh_Firstpage_Event(m_ContentData.MainCategoryName, m_ContentData.SPContentID, false);
                        }
                    }
                    else if (main_win.all_more_canvas.Visibility == Visibility.Visible || main_win.all_more_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Contentlist_Event != null)
                        {
                            _Refresh_Contentlist_Event();
                        }
                    }
                    else if (main_win.all_list_canvas.Visibility == Visibility.Visible)
                    {
                        if (_Refresh_Listview_Event != null)
                        {
                            _Refresh_Listview_Event();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hovering the name or an info line starts its TextBlockAni with the current text, and
        /// leaving stops it; all six handlers do nothing until uc_popup_Loaded has built the
        /// animators.
        /// </summary>
        private void lb_name_MouseEnter(object sender, MouseEventArgs e)
        {
            if (lbani != null)
            {
                lbani.StartAni(lb_name.Text.ToString());
            }
        }

        private void lb_name_MouseLeave(object sender, MouseEventArgs e)
        {
            if (lbani != null)
            {
                lbani.StopAni();
            }
        }

        private void tb_info_1_MouseEnter(object sender, MouseEventArgs e)
        {
            if (lbani1 != null)
            {
                lbani1.StartAni(tb_info_1.Text.ToString());
            }
        }

        private void tb_info_1_MouseLeave(object sender, MouseEventArgs e)
        {
            if (lbani1 != null)
            {
                lbani1.StopAni();
            }
        }

        private void tb_info_2_MouseEnter(object sender, MouseEventArgs e)
        {
            if (lbani2 != null)
            {
                lbani2.StartAni(tb_info_2.Text.ToString());
            }
        }

        private void tb_info_2_MouseLeave(object sender, MouseEventArgs e)
        {
            if (lbani2 != null)
            {
                lbani2.StopAni();
            }
        }

        /// <summary>
        /// The animators are built when the control loads, each tied to one text element.
        /// </summary>
        private void uc_popup_Loaded(object sender, RoutedEventArgs e)
        {
            lbani = new TextBlockAni(lb_name);
            lbani1 = new TextBlockAni(tb_info_1);
            lbani2 = new TextBlockAni(tb_info_2);
        }

        /// <summary>
        /// A banner browser stays 0x0 until its page loads, so a banner that never loads takes no
        /// space; it is then sized to 234x60 and shown.
        /// </summary>
        private void web_Banner_LoadCompleted(object sender, NavigationEventArgs e)
        {
            System.Windows.Controls.WebBrowser wb = sender as System.Windows.Controls.WebBrowser;
            wb.Width = 234;
            wb.Height = 60;
            wb.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Alternate skin: the center canvas background drops to 35% opacity, the popup background
        /// becomes an image brush whose ImageSource is bound to a resource path, and
        /// button_for_acetrax applies the green buttons.
        /// </summary>
        public void skin_for_acetrax()
        {
            center_canvas.Background.Opacity = 0.35;
            ImageBrush ib = new ImageBrush();
            ib.Stretch = Stretch.UniformToFill;
            uc_popup.Background = ib;
            Binding be = new Binding();
            be.Path = new System.Windows.PropertyPath("Rows[0][23]");
            BindingOperations.SetBinding(uc_popup.Background, ImageBrush.ImageSourceProperty, be);
            
            button_for_acetrax();
        }

        /// <summary>
        /// Colors the standard buttons green, and swaps Dropdown_btn and lb_action for btn_dropdown
        /// with its arrow image and the two favorite icons. Each extra element is created once and
        /// added only when the canvas doesn't hold it yet, so repeated calls don't add duplicates.
        /// </summary>
        private void button_for_acetrax()
        {
            btn_add_fav.NormalBackground = System.Windows.Media.Brushes.Green;
            btn_add_fav.MouseOverBackground = System.Windows.Media.Brushes.LightGreen;
            btn_add_fav.PressedBackground = System.Windows.Media.Brushes.DarkGreen;

            btn_cancel_fav.NormalBackground = System.Windows.Media.Brushes.Green;
            btn_cancel_fav.MouseOverBackground = System.Windows.Media.Brushes.LightGreen;
            btn_cancel_fav.PressedBackground = System.Windows.Media.Brushes.DarkGreen;

            if (img_add_fav == null)
            {
                img_add_fav = new System.Windows.Controls.Image();
                img_add_fav.Cursor = System.Windows.Input.Cursors.Hand;
                SetImgBinding bind11 = new SetImgBinding("Rows[26][11]", img_add_fav);
                img_add_fav.Height = 16;
                img_add_fav.Width = 18;
                img_add_fav.Stretch = Stretch.Fill;
                img_add_fav.MouseLeftButtonDown += new MouseButtonEventHandler(btn_add_fav_Click);
            }
            if (center_canvas.Children.IndexOf(img_add_fav) == -1)
            {
                center_canvas.Children.Add(img_add_fav);
                // Both favorite icons share position 548,126; the refresh code makes only one of
                // them visible.
                Canvas.SetLeft(img_add_fav, 548);
                Canvas.SetTop(img_add_fav, 126);
            }

            if (img_cancel_fav == null)
            {
                img_cancel_fav = new System.Windows.Controls.Image();
                img_cancel_fav.Cursor = System.Windows.Input.Cursors.Hand;
                SetImgBinding bind22 = new SetImgBinding("Rows[27][11]", img_cancel_fav);
                img_cancel_fav.Height = 16;
                img_cancel_fav.Width = 18;
                img_cancel_fav.Stretch = Stretch.Fill;
                img_cancel_fav.MouseLeftButtonDown += new MouseButtonEventHandler(btn_cancel_fav_Click);
            }
            if (center_canvas.Children.IndexOf(img_cancel_fav) == -1)
            {
                center_canvas.Children.Add(img_cancel_fav);
                Canvas.SetLeft(img_cancel_fav, 548);
                Canvas.SetTop(img_cancel_fav, 126);
            }

            btn_play.NormalBackground = System.Windows.Media.Brushes.Green;
            btn_play.MouseOverBackground = System.Windows.Media.Brushes.LightGreen;
            btn_play.PressedBackground = System.Windows.Media.Brushes.DarkGreen;

            btn_purchase.NormalBackground = System.Windows.Media.Brushes.Green;
            btn_purchase.MouseOverBackground = System.Windows.Media.Brushes.LightGreen;
            btn_purchase.PressedBackground = System.Windows.Media.Brushes.DarkGreen;

            btn_addtoply.NormalBackground = System.Windows.Media.Brushes.Green;
            btn_addtoply.MouseOverBackground = System.Windows.Media.Brushes.LightGreen;
            btn_addtoply.PressedBackground = System.Windows.Media.Brushes.DarkGreen;

            btn_close.NormalBackground = System.Windows.Media.Brushes.Green;
            btn_close.MouseOverBackground = System.Windows.Media.Brushes.LightGreen;
            btn_close.PressedBackground = System.Windows.Media.Brushes.DarkGreen;
            
            // The standard dropdown and its label are taken off the canvas; button_for_normal puts
            // them back.
            center_canvas.Children.Remove(Dropdown_btn);
            center_canvas.Children.Remove(lb_action);

            if (btn_dropdown == null)
            {
                btn_dropdown = new ThreePicButton();
                btn_dropdown.NormalBackground = System.Windows.Media.Brushes.Green;
                btn_dropdown.MouseOverBackground = System.Windows.Media.Brushes.LightGreen;
                btn_dropdown.PressedBackground = System.Windows.Media.Brushes.DarkGreen;
                btn_dropdown.Height = 33;
                btn_dropdown.Width = 180;
                btn_dropdown.Content = CommonString.strAction;
                btn_dropdown.SetResourceReference(StyleProperty, "button_threepic");
                btn_dropdown.Click += new RoutedEventHandler(btn_dropdown_Click);

            }
            if (center_canvas.Children.IndexOf(btn_dropdown) == -1)
            {
                center_canvas.Children.Add(btn_dropdown);
                // btn_dropdown takes Dropdown_btn's x of 282; the arrow at x 430 sits 148 units to
                // the right, inside the 180-wide button.
                Canvas.SetLeft(btn_dropdown, 282);
                Canvas.SetTop(btn_dropdown, 468);
            }

            if (img_arrow_down == null)
            {
                img_arrow_down = new System.Windows.Controls.Image();
                SetImgBinding bind3 = new SetImgBinding("Rows[4][15]", img_arrow_down);
                img_arrow_down.Height = 11;
                img_arrow_down.Width = 13;
                img_arrow_down.Stretch = Stretch.Fill;
            }
            if (center_canvas.Children.IndexOf(img_arrow_down) == -1)
            {
                center_canvas.Children.Add(img_arrow_down);
                Canvas.SetLeft(img_arrow_down, 430);
                Canvas.SetTop(img_arrow_down, 479);
            }
        }

        /// <summary>
        /// Normal skin: the popup backdrop is black at alpha 180 of 255 (about 71% opaque), and the
        /// center canvas background is fully opaque again.
        /// </summary>
        public void skin_for_normal()
        {
            Color uc_popup_color = System.Windows.Media.Color.FromArgb(180, 0, 0, 0);
            uc_popup.Background = new SolidColorBrush(uc_popup_color);
            center_canvas.Background.Opacity = 1;

            button_for_normal();
        }

        /// <summary>
        /// Restores the three-state resource images on the standard buttons and removes the
        /// alternate skin's extras if they were ever created. Dropdown_btn and lb_action go back on
        /// the canvas if missing, and lb_action gets main_win.resource when it is re-added.
        /// </summary>
        private void button_for_normal()
        {
            SetThreePicBtnBinding btn_bind7 = new SetThreePicBtnBinding(btn_add_fav, "Rows[20][11]", "Rows[21][11]", "Rows[19][11]");
            SetThreePicBtnBinding btn_bind8 = new SetThreePicBtnBinding(btn_cancel_fav, "Rows[23][11]", "Rows[24][11]", "Rows[22][11]");
            if (img_add_fav != null)
            {
                center_canvas.Children.Remove(img_add_fav);
            }
            if (img_cancel_fav != null)
            {
                center_canvas.Children.Remove(img_cancel_fav);
            }

            SetThreePicBtnBinding btn_bind1 = new SetThreePicBtnBinding(btn_play, "Rows[4][1]", "Rows[7][1]", "Rows[1][1]");
            SetThreePicBtnBinding btn_bind2 = new SetThreePicBtnBinding(btn_purchase, "Rows[41][1]", "Rows[42][1]", "Rows[40][1]");
            SetThreePicBtnBinding btn_bind3 = new SetThreePicBtnBinding(btn_addtoply, "Rows[41][1]", "Rows[42][1]", "Rows[40][1]");
            SetThreePicBtnBinding btn_bind4 = new SetThreePicBtnBinding(btn_close, "Rows[41][1]", "Rows[42][1]", "Rows[40][1]");
            if (btn_dropdown != null)
            {
                center_canvas.Children.Remove(btn_dropdown);
            }
            if (img_arrow_down != null)
            {
                center_canvas.Children.Remove(img_arrow_down);
            }
            if (center_canvas.Children.IndexOf(Dropdown_btn) == -1)
            {
                center_canvas.Children.Add(Dropdown_btn);
            }
            if (center_canvas.Children.IndexOf(lb_action) == -1)
            {
                center_canvas.Children.Add(lb_action);
                lb_action.Resources = main_win.resource;
            }
        }

        /// <summary>
        /// Toggles the menu anchored to btn_dropdown in the alternate layout; b_dropdown_click
        /// follows the open state.
        /// </summary>
        private void btn_dropdown_Click(object sender, RoutedEventArgs e)
        {
            if (dropdown_stackpanel.Visibility == Visibility.Visible)
            {
                Dropdown_popup.PlacementTarget = null;
                Dropdown_popup.IsOpen = false;
                dropdown_stackpanel.Visibility = Visibility.Hidden;
                b_dropdown_click = false;
            }
            else
            {
                Dropdown_popup.PlacementTarget = btn_dropdown;
                Dropdown_popup.IsOpen = true;
                dropdown_stackpanel.Visibility = Visibility.Visible;
                b_dropdown_click = true;
            }
        }

        /// <summary>
        /// Greys out (opacity 0.3) and disables every action control for deleted content, including
        /// any alternate-layout extras. lb_action only stops receiving hits, and btn_purchase and
        /// btn_close stay usable.
        /// </summary>
        public void disable_button()
        {
            img_content_big.IsEnabled = false;

            btn_add_fav.IsEnabled = false;
            btn_add_fav.Opacity = 0.3;
            btn_cancel_fav.IsEnabled = false;
            btn_cancel_fav.Opacity = 0.3;
            btn_play.IsEnabled = false;
            btn_play.Opacity = 0.3;
            btn_addtoply.IsEnabled = false;
            btn_addtoply.Opacity = 0.3;
            Dropdown_btn.IsEnabled = false;
            Dropdown_btn.Opacity = 0.3;
            lb_action.IsHitTestVisible = false;
            lb_action.Opacity = 0.3;

            if (img_add_fav != null)
            {
                img_add_fav.IsEnabled = false;
                img_add_fav.Opacity = 0.3;
            }
            if (img_cancel_fav != null)
            {
                img_cancel_fav.IsEnabled = false;
                img_cancel_fav.Opacity = 0.3;
            }
            if (btn_dropdown != null)
            {
                btn_dropdown.IsEnabled = false;
                btn_dropdown.Opacity = 0.3;
            }
            if (img_arrow_down != null)
            {
                img_arrow_down.IsEnabled = false;
                img_arrow_down.Opacity = 0.3;
            }
        }

        /// <summary>
        /// Mirror of disable_button, except that btn_addtoply is left to refresh_dropdown, which
        /// decides it from the play type and b_Delete.
        /// </summary>
        public void enable_button()
        {
            img_content_big.IsEnabled = true;

            btn_add_fav.IsEnabled = true;
            btn_add_fav.Opacity = 1;
            btn_cancel_fav.IsEnabled = true;
            btn_cancel_fav.Opacity = 1;
            btn_play.IsEnabled = true;
            btn_play.Opacity = 1;
            Dropdown_btn.IsEnabled = true;
            Dropdown_btn.Opacity = 1;
            lb_action.IsHitTestVisible = true;
            lb_action.Opacity = 1;

            if (img_add_fav != null)
            {
                img_add_fav.IsEnabled = true;
                img_add_fav.Opacity = 1;
            }
            if (img_cancel_fav != null)
            {
                img_cancel_fav.IsEnabled = true;
                img_cancel_fav.Opacity = 1;
            }
            if (btn_dropdown != null)
            {
                btn_dropdown.IsEnabled = true;
                btn_dropdown.Opacity = 1;
            }
            if (img_arrow_down != null)
            {
                img_arrow_down.IsEnabled = true;
                img_arrow_down.Opacity = 1;
            }
        }

        /// <summary>
        /// Clears parts of the popup by name; types that match no case are ignored.
        /// </summary>
        public void HiddenComponent(string[] types)
        {
            if (types == null)
            {
                // null means all four parts, in this order.
                types = new string[] { "detail", "buybtn", "recommended", "banner" };
            }

            foreach (string t in types)
            {
                switch (t)
                {
                    case "detail":
                        lb_info_1.Content = "";
                        tb_info_1.Text = "";
                        lb_info_2.Content = "";
                        tb_info_2.Text = "";
                        lb_info2_canvas.Children.Clear();
                        img_content_big.Source = null;
                        img_fav.Visibility = Visibility.Hidden;
                        btn_play.Visibility = Visibility.Hidden;
                        break;
                    // buybtn returns to the layout without a purchase button (btn_addtoply at 51,
                    // dropdown at 282, close at 513), undoing Show_Buy_Button's shift.
                    case "buybtn":
                        btn_purchase.Visibility = Visibility.Hidden;
                        Canvas.SetLeft(btn_addtoply, 51);
                        Canvas.SetLeft(Dropdown_btn, 282);
                        Canvas.SetLeft(lb_action, 295);
                        Canvas.SetLeft(dropdown_stackpanel, 252);
                        Canvas.SetLeft(btn_close, 513);
                        if (btn_dropdown != null)
                        {
                            Canvas.SetLeft(btn_dropdown, 282);
                        }
                        if (img_arrow_down != null)
                        {
                            Canvas.SetLeft(img_arrow_down, 430);
                        }
                        Dropdown_popup.PlacementTarget = null;
                        Dropdown_popup.IsOpen = false;
                        // The menu is rebuilt from a new PlayType, since the old content's play
                        // type no longer applies.
                        refresh_dropdown(new PlayType());

                        break;
                    case "recommended":
                        recommend_wrappanel.Children.Clear();
                        break;
                    // banner disposes the three browsers and clears b_banner_inited, so GetBanner
                    // creates new ones.
                    case "banner":
                        if (web_Banner_L != null)
                        {
                            web_Banner_L.Dispose();
                        }
                        if (web_Banner_M != null)
                        {
                            web_Banner_M.Dispose();
                        }
                        if (web_Banner_R != null)
                        {
                            web_Banner_R.Dispose();
                        }
                        b_banner_inited = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Entry point for showing a content item. It sets m_ContentData with a new PlayerManager,
        /// fills an empty ContentType from the visible tab, stores the three flags, picks the skin,
        /// and shows the popup unless b_custonprotocol defers it. After clearing old parts,
        /// RefreshPopup loads detail either at once or when the open animation ends.
        /// </summary>
        public void Thumbnail_Click(ContentData contentdata, Boolean b_delete, Boolean b_custonprotocol, Boolean b_userclickeded)
        {
            m_ContentData = contentdata;
            m_ContentData.pm = new PlayerManager(m_ContentData, main_win);

            // The store tab means free, and the premium or paid tab means premium; other tabs
            // leave ContentType empty for Check_ContentType_Recommend.
            if (m_ContentData.ContentType == "")
            {
                if (main_win.img_store.Visibility == Visibility.Visible)
                {
                    m_ContentData.ContentType = "free";
                }
                else if (main_win.img_premium.Visibility == Visibility.Visible || main_win.img_paid.Visibility == Visibility.Visible)
                {
                    m_ContentData.ContentType = "premium";
                }
            }
            // Read the tabs here on the UI thread, so Start_Recommended_Thread's call returns at once.
            m_ContentData = Check_ContentType_Recommend(m_ContentData);

            b_Delete = b_delete;
            b_CustonPro = b_custonprotocol;
            b_UserClicked = b_userclickeded;
            refresh_for_acetrax();

            if (b_CustonPro == false)
            {
                // A custom-protocol popup stays hidden here, and UI_Detail shows it once the
                // detail has attributes.
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Hidden;
            }
            
            lb_name.Text = m_ContentData.Name;
            lb_name_tip.Text = m_ContentData.Name;

            // The SP logo loads before the clear, which doesn't touch it.
            loadspIcon();
            HiddenComponent(null);

            if (main_win.bOpenAni && !b_CustonPro)
            {
                // 753x556 is the center canvas's size; the last argument true plays the open
                // animation.
                Popup_Animation popup_anim = new Popup_Animation(viewbox, 753, 556, this.Width, this.Height, true);
                popup_anim.sb.Completed += new EventHandler(sb_Completed);
                popup_anim.sb.Begin(viewbox, true);
            }
            else
            {
                RefreshPopup();
            }
        }

        private void sb_Completed(object sender, EventArgs e)
        {
            RefreshPopup();
        }

        /// <summary>
        /// Sets the name, enables or disables actions by b_Delete, and starts the detail and
        /// recommendation fetches.
        /// </summary>
        private void RefreshPopup()
        {
            lb_name.Text = m_ContentData.Name;
            lb_name_tip.Text = m_ContentData.Name;
            if (b_Delete)
            {
                disable_button();
            }
            else
            {
                enable_button();
            }
            GetContentDetail(b_UserClicked);
            GetRecommended();
        }

        /// <summary>
        /// Stores the flag, asks any earlier detail thread to abort, and fetches detail for
        /// m_ContentData on a new thread. GetBanner then runs on the calling thread.
        /// </summary>
        public void GetContentDetail(Boolean b_userclickeded)
        {
            b_UserClicked = b_userclickeded;
            if (Detail_Thread != null)
            {
                Detail_Thread.Abort();
            }
            // The thread reads m_ContentData when it runs, so whatever the field holds at that
            // moment is fetched.
            ThreadStart threadStart = new ThreadStart(Start_Detail_Thread);
            Detail_Thread = new Thread(threadStart);
            Detail_Thread.Start(); 
            
            
            GetBanner();
        }

        /// <summary>
        /// Same abort-and-replace pattern for recommendations.
        /// </summary>
        private void GetRecommended()
        {
            if (Recommended_Thread != null)
            {
                Recommended_Thread.Abort();
            }
            ThreadStart threadStart = new ThreadStart(Start_Recommended_Thread);
            Recommended_Thread = new Thread(threadStart);
            Recommended_Thread.Start();
        }

        /// <summary>
        /// Creates the three ad browsers once per content, with ids 1, 2 and 3 and the platform,
        /// region and SPID in the query; subid is sent empty. Any error is swallowed and leaves
        /// b_banner_inited set, so no retry happens until it is cleared.
        /// </summary>
        public void GetBanner()
        {
            if (!b_banner_inited)
            {
                b_banner_inited = true;
                try
                {
                    String host = RegistryOperations.GetHost();
                    String webuitheme = "&platform=windows" + "&region=" + main_win.UserManager.region_info + "&spid=" + m_ContentData.SPID + "&subid=";
                    web_Banner_L = new System.Windows.Controls.WebBrowser();
                    web_Banner_L.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(web_Banner_LoadCompleted);
                    web_Banner_L.Width = 0;
                    web_Banner_L.Height = 0;
                    if (center_canvas.Children.IndexOf(web_Banner_L) == -1)
                    {
                        center_canvas.Children.Add(web_Banner_L);
                        Canvas.SetLeft(web_Banner_L, 9);
                        // Banners sit at x 9, 250 and 491, 241 units apart, all at y 392.5.
                        Canvas.SetTop(web_Banner_L, 392.5);
                    }

                    Uri url1 = new Uri(host + "/client/ads/AdRotator/?id=1" + webuitheme);
                    // The Navigating handler is attached before Navigate so it also runs for this
                    // first navigation.
                    SuppressScriptErrors(web_Banner_L, false);
                    web_Banner_L.Navigate(url1);

                    web_Banner_M = new System.Windows.Controls.WebBrowser();
                    web_Banner_M.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(web_Banner_LoadCompleted);
                    web_Banner_M.Width = 0;
                    web_Banner_M.Height = 0;
                    if (center_canvas.Children.IndexOf(web_Banner_M) == -1)
                    {
                        center_canvas.Children.Add(web_Banner_M);
                        Canvas.SetLeft(web_Banner_M, 250);
                        Canvas.SetTop(web_Banner_M, 392.5);
                    }

                    Uri url2 = new Uri(host + "/client/ads/AdRotator/?id=2" + webuitheme);
                    SuppressScriptErrors(web_Banner_M, false);
                    web_Banner_M.Navigate(url2);

                    web_Banner_R = new System.Windows.Controls.WebBrowser();
                    web_Banner_R.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(web_Banner_LoadCompleted);
                    web_Banner_R.Width = 0;
                    web_Banner_R.Height = 0;
                    if (center_canvas.Children.IndexOf(web_Banner_R) == -1)
                    {
                        center_canvas.Children.Add(web_Banner_R);
                        Canvas.SetLeft(web_Banner_R, 491);
                        Canvas.SetTop(web_Banner_R, 392.5);
                    }

                    Uri url3 = new Uri(host + "/client/ads/AdRotator/?id=3" + webuitheme);
                    SuppressScriptErrors(web_Banner_R, false);
                    web_Banner_R.Navigate(url3);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Attaches a Navigating handler that reaches the WPF WebBrowser's private COM browser
        /// field by reflection and sets its Silent property to hide. If the field or its value is
        /// missing it does nothing; every call in this class passes false.
        /// </summary>
        static void SuppressScriptErrors(System.Windows.Controls.WebBrowser webBrowser, bool hide)
        {
            webBrowser.Navigating += (s, e) =>
            {
                var fiComWebBrowser = typeof(System.Windows.Controls.WebBrowser).GetField(
                "_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (fiComWebBrowser == null)
                {
                    return;
                }
                var objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
                if (objComWebBrowser == null)
                {
                    return;
                }
                objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser, new object[] { hide });
            }
;
        }

        /// <summary>
        /// Same abort-and-replace pattern for the package fetch, which UI_Detail starts only when
        /// the content can be bought.
        /// </summary>
        private void GetPackage()
        {
            if (Package_Thread != null)
            {
                Package_Thread.Abort();
            }
            ThreadStart threadStart = new ThreadStart(Start_Package_Thread);
            Package_Thread = new Thread(threadStart);
            Package_Thread.Start();
        }

        /// <summary>
        /// Runs off the UI thread. It looks up the detail, package and recommendation URLs, then
        /// fetches detail with the user id when logged in and an empty id otherwise. The third
        /// argument is true only when no detail URL was found and UserManager.bypass is 0.
        /// </summary>
        private void Start_Detail_Thread()
        {
            try
            {
                if (main_win.UserManager.GetFeatureContentList != null)
                {
                    main_win.UserManager.GetFeatureContentList.GetDetailPackageRecUrl(m_ContentData);
                    String tmpid = "";
                    if (main_win.UserManager.m_loginStatus == 1)
                    {
                        tmpid = main_win.UserManager.m_UserId;
                    }
                    else
                    {
                        tmpid = "";
                    }
                    
                    if (m_ContentData.contentdetailurl == "" && main_win.UserManager.bypass == "0")
                    {
                        m_ContentData = main_win.UserManager.GetFeatureContentList.get_contentdetail_xml(m_ContentData, tmpid, true,b_UserClicked);
                    }
                    else
                    {
                        m_ContentData = main_win.UserManager.GetFeatureContentList.get_contentdetail_xml(m_ContentData, tmpid, false, b_UserClicked);
                    }
                }
            }
            catch
            {
            }
            // Runs even after a swallowed exception, so UI_Detail always gets called,
            // synchronously at Send priority.
            this.Dispatcher.Invoke(DispatcherPriority.Send, new noarg(UI_Detail));
        }

        /// <summary>
        /// For paid content, refreshes thumbnail tags while both the image view and the search box
        /// are visible. Each tab's list is refreshed when that tab is visible; playlist and
        /// favorites also need their content canvas shown.
        /// </summary>
        private void Refresh_Contentlist_Tag(ContentData m_data)
        {
            if (main_win.img_imgview.Visibility == Visibility.Visible && main_win.tp_search.Visibility == Visibility.Visible)
            {
                if (main_win.img_store.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_free != null)
                    {
                        main_win.contentlist_free.RefreshAllThumbnailList(m_data);
                    }
                }
                if (main_win.img_premium.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_all != null)
                    {
                        main_win.contentlist_all.RefreshAllThumbnailList(m_data);
                    }
                }
                if (main_win.img_ply.Visibility == Visibility.Visible && main_win.playlist_content_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_ply != null)
                    {
                        main_win.contentlist_ply.RefreshAllThumbnailList(m_data);
                    }
                }
                if (main_win.img_fav.Visibility == Visibility.Visible && main_win.fav_content_canvas.Visibility == Visibility.Visible)
                {
                    if (main_win.contentlist_fav != null)
                    {
                        main_win.contentlist_fav.RefreshAllThumbnailList(m_data);
                    }
                }
                if (main_win.img_history.Visibility == Visibility.Visible)
                {
                   if (main_win.contentlist_his != null)
                    {
                        main_win.contentlist_his.RefreshAllThumbnailList(m_data);
                    }
                }
            }
        }

        /// <summary>
        /// UI-thread half of the detail fetch. It works out play state again, marks paid content in
        /// the lists, handles the purchase flow, then refreshes the name, menu, attributes and
        /// cover.
        /// </summary>
        private void UI_Detail()
        {
            PlayUriType();

            if (m_ContentData.Paid == "1")
            {
                Refresh_Contentlist_Tag(m_ContentData);
                // Int_OrderedStatus moves from 0 to 1 at the first paid item; any other value is
                // kept.
                if (main_win.Int_OrderedStatus == 0)
                {
                    main_win.Int_OrderedStatus = 1;
                }
            }
            
            // A purchase requested before login opens purchase at once with the packages already
            // in package_list and skips the rest of the refresh; if the content can't be bought,
            // only the buy button is hidden.
            if (main_win.b_purchase_login_click) //purchase
            {
                main_win.b_purchase_login_click = false;
                if (m_ContentData.pm.canBuy())
                {
                    UI_Package();
                    btn_purchase_Click();
                }
                else
                {
                    HiddenComponent(new string[] { "buybtn" });
                }
                return;
            }
            else
            {
                // Otherwise packages are fetched in the background when buyable, and UI_Package
                // enables the button later.
                if (m_ContentData.pm.canBuy())
                {
                    GetPackage();
                }
                else
                {
                    HiddenComponent(new string[] { "buybtn" });
                }
            }

            lb_name.Text = m_ContentData.Name;
            lb_name_tip.Text = m_ContentData.Name;
            refresh_dropdown(m_ContentData.pm.getPlayType());
            FilterAttrsHtml();
            loadimage_big();
            // A custom-protocol popup becomes visible only if the detail brought attributes;
            // without them it stays hidden.
            if (b_CustonPro && m_ContentData.AttrList.Count > 0)
            {
                this.Visibility = Visibility.Visible;

                if (main_win.bOpenAni && !main_win.b_purchase_login_click)
                {
                    Popup_Animation popup_anim = new Popup_Animation(viewbox, 753, 556, this.Width, this.Height, true);
                    popup_anim.sb.Begin(viewbox, true);
                }
            }
        }

        /// <summary>
        /// Attributes 0 and 1 fill the two labelled rows, and later ones become 'Name : Value'
        /// lines in a wrapping text block 470 wide inside a myScroll. Values exactly equal to CR LF
        /// are skipped but still use their index, so a blank attribute 0 leaves the first row empty
        /// instead of moving attribute 1 up.
        /// </summary>
        private void ShowAttribute()
        {
            String str_tmp = "";
            for (int i = 0; i < m_ContentData.AttrList.Count; i++)
            {
                AttrItem at = (AttrItem)m_ContentData.AttrList[i];
                if (at.AttrValue != "\r\n")
                {
                    switch (i.ToString())
                    {
                        case "0":
                            {
                                lb_info_1.Content = at.AttrName + ":";
                                tb_info_1.Text = at.AttrValue;
                                break;
                            }
                        case "1":
                            {
                                lb_info_2.Content = at.AttrName + ":";
                                tb_info_2.Text = at.AttrValue;
                                break;
                            }
                        default:
                            {
                                str_tmp += at.AttrName + " : " + at.AttrValue + "\n";
                                break;
                            }
                    }
                }
            }

            System.Windows.Controls.TextBlock tb_info2 = new System.Windows.Controls.TextBlock();
            tb_info2.SetResourceReference(StyleProperty, "textblock_normal");
            tb_info2.Width = 470;
            tb_info2.TextWrapping = TextWrapping.Wrap;
            tb_info2.Text = str_tmp;
            List<UIElement> li = new List<UIElement>();
            li.Add(tb_info2);
            myScroll ms1 = new myScroll(li, 40, 78, 497, false);
            ms1.BlockLength = 30;
            lb_info2_canvas.Children.Clear();
            lb_info2_canvas.Children.Add(ms1);
        }

        /// <summary>
        /// Turns attribute values into plain text. A hidden WinForms browser is navigated to
        /// about:blank, and its Navigated handler writes each value as an HTML document and reads
        /// back the first element's InnerText; ShowAttribute then displays the results.
        /// </summary>
        private void FilterAttrsHtml()
        {
            if (filterBrowser == null)
            {
                filterBrowser = new System.Windows.Forms.WebBrowser();
                // The handler is attached once, when the browser is created, and reads
                // m_ContentData when it runs, so it converts whichever content is current at that
                // moment.
                filterBrowser.Navigated += (sender, e) =>
                {//method to process html
                    for (int i = 0; i < m_ContentData.AttrList.Count; i++)
                    {
                        String strTmp = "";
                        try
                        {
                            strTmp = ((AttrItem)m_ContentData.AttrList[i]).AttrValue;

                            // Without a document, or on any error, the raw value is kept.
                            if (((System.Windows.Forms.WebBrowser)sender).Document != null)
                            {
                                ((System.Windows.Forms.WebBrowser)sender).Document.OpenNew(true);
                                ((System.Windows.Forms.WebBrowser)sender).Document.Write(strTmp);
                                ((AttrItem)m_ContentData.AttrList[i]).AttrValue = ((System.Windows.Forms.WebBrowser)sender).Document.All[0].InnerText;
                            }
                            else
                            {
                                ((AttrItem)m_ContentData.AttrList[i]).AttrValue = strTmp;
                            }
                        }
                        catch
                        {
                            ((AttrItem)m_ContentData.AttrList[i]).AttrValue = strTmp;
                        }
                    }
                    ShowAttribute();
                };
            }
            filterBrowser.Navigate("about:blank");
        }

        /// <summary>
        /// Runs off the UI thread: fetches recommendations for m_ContentData and orders them with
        /// the current content first. An empty result makes the current content the only entry.
        /// UI_Recommended then runs on the dispatcher.
        /// </summary>
        private void Start_Recommended_Thread()
        {
            // A fresh list is assigned before the fetch, so UI_Recommended never sees entries from
            // an earlier content.
            recommendcontent_date_list = new ArrayList();
            ArrayList fav_recommendcontent_list = new ArrayList();

                if (main_win.UserManager.GetFeatureContentList != null)
                {
                    m_ContentData = Check_ContentType_Recommend(m_ContentData);
                    String tmpid = "";
                    if (main_win.UserManager.m_loginStatus == 1)
                    {
                        tmpid = main_win.UserManager.m_UserId;
                    }
                    else
                    {
                        tmpid = "";
                    }

                    if (m_ContentData.getrecommendedurl == "" && main_win.UserManager.bypass == "0")
                    {
                        fav_recommendcontent_list = main_win.UserManager.GetFeatureContentList.get_recommended_xml(m_ContentData, tmpid, true, b_UserClicked);
                    }
                    else
                    {
                        fav_recommendcontent_list = main_win.UserManager.GetFeatureContentList.get_recommended_xml(m_ContentData, tmpid, false, b_UserClicked);
                    }
                }

            if (fav_recommendcontent_list.Count == 0)
            {
                recommendcontent_date_list.Add(m_ContentData);
            }
            else
            {
                for (int i = 0; i < fav_recommendcontent_list.Count; i++)
                {
                    if (m_ContentData.SPContentID == ((ContentData)fav_recommendcontent_list[i]).SPContentID)
                    {
                        // Results [A, B, C] with B current become [B, A, C]; the other items keep
                        // their order.
                        recommendcontent_date_list.Insert(0, (ContentData)fav_recommendcontent_list[i]);
                    }
                    else
                    {
                        recommendcontent_date_list.Add((ContentData)fav_recommendcontent_list[i]);
                    }
                }
            }
            
            this.Dispatcher.Invoke(DispatcherPriority.Send, new noarg(UI_Recommended));
        }

        /// <summary>
        /// Shows at most 20 recommendations, one RecommendContent per entry. The first, which is
        /// the current content whenever it was in the results, is bold at full opacity.
        /// </summary>
        private void UI_Recommended()
        {
                recommend_wrappanel.Children.Clear();
                recommendcontent_list = new ArrayList();
                for (int i = 0; i < recommendcontent_date_list.Count; i++)
                {
                    // Index 20 ends the method, so entries from index 20 on get no row.
                    if (i >= 20)
                    {
                        return;
                    }

                    RecommendContent rc = new RecommendContent();
                    rc.tb_name.Text = ((ContentData)recommendcontent_date_list[i]).Name;
                    rc.sp_contentid = ((ContentData)recommendcontent_date_list[i]).SPContentID;
                    rc.MouseLeftButtonDown += new MouseButtonEventHandler(Recommend_Content_MouseLeftButtonDown);
                    if (i == 0)
                    {
                        rc.tb_name.Opacity = 1;
                        rc.tb_name.FontWeight = FontWeights.Bold;
                    }
                    recommend_wrappanel.Children.Add(rc);
                    recommendcontent_list.Add(rc);
                }
        }

        /// <summary>
        /// Runs off the UI thread. package_list is replaced with an empty list first, then filled
        /// from the package XML; the second argument is true only when there is no package URL and
        /// bypass is 0. UI_Package then runs on the dispatcher.
        /// </summary>
        private void Start_Package_Thread()
        {
            package_list = new ArrayList();

                if (main_win.UserManager.GetFeatureContentList != null)
                {
                    main_win.UserManager.GetFeatureContentList.GetDetailPackageRecUrl(m_ContentData);
                    if (m_ContentData.getpackageurl == "" && main_win.UserManager.bypass == "0")
                    {
                        package_list = main_win.UserManager.GetFeatureContentList.get_package_xml(m_ContentData, true, b_UserClicked);
                    }
                    else
                    {
                        package_list = main_win.UserManager.GetFeatureContentList.get_package_xml(m_ContentData, false, b_UserClicked);
                    }
                }
            this.Dispatcher.Invoke(DispatcherPriority.Send, new noarg(UI_Package));

        }

        /// <summary>
        /// Enables purchase when packages exist. A purchase requested from the play page
        /// (b_playpage_purchase_click) is consumed here and opens the purchase dialog. With no
        /// packages the button stays as Show_Buy_Button left it: disabled at 0.3.
        /// </summary>
        private void UI_Package()
        {
            if (package_list.Count > 0)
            {
                btn_purchase.IsEnabled = true;
                btn_purchase.Opacity = 1;

                // Outside the alternate SP layout, the caption shows the first package's price and
                // currency, for example 4.99 USD.
                if (m_ContentData.SPID != "10310" && m_ContentData.SPID != "Acetrax")
                {
                    btn_purchase.Content = ((CommonPackageItem)package_list[0]).strPrice + " " + ((CommonPackageItem)package_list[0]).strCurrency;
                }
                if (main_win.b_playpage_purchase_click)
                {
                    main_win.b_playpage_purchase_click = false;
                    btn_purchase_Click();
                }
            }
        }

        /// <summary>
        /// Click on a recommendation: it becomes bold, the others dim to 0.8, its ContentData
        /// becomes current with a new PlayerManager, detail and purchase parts are cleared, and
        /// detail is fetched again. Recommendations aren't fetched again, so the list stays.
        /// </summary>
        private void Recommend_Content_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RecommendContent rc = (RecommendContent)sender;
            rc.tb_name.Opacity = 1;
            rc.tb_name.FontWeight = FontWeights.Bold;
            // Rows are matched by sp_contentid, so a row with the same id as the clicked one keeps
            // its style.
            for (int i = 0; i < recommendcontent_list.Count; i++)
            {
                if (((RecommendContent)recommendcontent_list[i]).sp_contentid != rc.sp_contentid)
                {
                    ((RecommendContent)recommendcontent_list[i]).tb_name.FontWeight = FontWeights.Normal;
                    ((RecommendContent)recommendcontent_list[i]).tb_name.Opacity = 0.8;
                }
            }

            for (int i = 0; i < recommendcontent_date_list.Count; i++)
            {
                if (rc.sp_contentid == ((ContentData)recommendcontent_date_list[i]).SPContentID)
                {
                    ContentData m_data = (ContentData)recommendcontent_date_list[i];
                    m_ContentData = m_data;
                    m_ContentData.pm = new PlayerManager(m_ContentData, main_win);
                    HiddenComponent(new string[] { "detail", "buybtn" });
                    lb_name.Text = m_data.Name;
                    lb_name_tip.Text = m_data.Name;
                    GetContentDetail(true);
                }
            }
        }

        /// <summary>
        /// Loads the large cover from CoverPicURI2, or from CoverPicURI1 when that is empty, with
        /// common.Strimgpre in front. Online, the first decoded frame becomes the image, and a
        /// failed download falls back to the category placeholder. Offline, the placeholder is used
        /// at once, and load errors leave the image as it was.
        /// </summary>
        private void loadimage_big()
        {
            String url = "";
            if (m_ContentData.CoverPicURI2 != "")
            {
                url = common.Strimgpre + m_ContentData.CoverPicURI2;
            }
            else
            {
                url = common.Strimgpre + m_ContentData.CoverPicURI1;
            }
            if (url != "")
            {
                try
                {
                    if (common.IsConnected())
                    {
                        // The DownloadFailed handler is attached after Create returns, then the
                        // first frame is read.
                        BitmapDecoder dec = BitmapDecoder.Create(new Uri(url), BitmapCreateOptions.None, BitmapCacheOption.None);
                        dec.DownloadFailed += m_bitmapimage_DownloadFailed;
                        BitmapSource ori_image = dec.Frames[0];
                        img_content_big.Source = ori_image;
                    }
                    else
                    {
                        load_default_icon(m_ContentData.MainCategoryID, img_content_big);
                    }
                }
                catch
                {
                }
            }
            else
            {
                load_default_icon(m_ContentData.MainCategoryID, img_content_big);
            }
        }

        /// <summary>
        /// Shows the SP logo from main_win.SpIconInfoList; the loop doesn't stop at a match, so the
        /// last entry with this SPID wins. No match, no connection or any error clears the logo.
        /// </summary>
        private void loadspIcon()
        {
            String str = "";
            try
            {
                for (int i = 0; i < main_win.SpIconInfoList.Count; i++)
                {
                    if (((IconItem)main_win.SpIconInfoList[i]).id == m_ContentData.SPID)
                    {
                        str = ((IconItem)main_win.SpIconInfoList[i]).IconUrl;
                    }
                }
                if (str != "" && common.IsConnected())
                {
                    BitmapDecoder dec = BitmapDecoder.Create(new Uri(str), BitmapCreateOptions.None, BitmapCacheOption.None);
                    BitmapSource ori_spicon = dec.Frames[0];
                    img_splogo.Source = ori_spicon;
                }
                else
                {
                    img_splogo.Source = null;
                }
            }
            catch
            {
                img_splogo.Source = null;
            }
        }

        /// <summary>
        /// Chooses a placeholder image by the upper-cased category value; READING and BOOK share
        /// one image. Errors are swallowed.
        /// </summary>
        private void load_default_icon(String maincatename, Image image_name)
        {
            try
            {
                maincatename = maincatename.ToUpper();
                switch (maincatename)
                {
                    case "GAME":
                        SetImgBinding bind1 = new SetImgBinding("Rows[0][7]", image_name);
                        break;
                    case "KIDS":
                        SetImgBinding bind2 = new SetImgBinding("Rows[1][7]", image_name);
                        break;
                    case "LEARNING":
                        SetImgBinding bind3 = new SetImgBinding("Rows[2][7]", image_name);
                        break;
                    case "MAGAZINE":
                        SetImgBinding bind4 = new SetImgBinding("Rows[3][7]", image_name);
                        break;
                    case "MUSIC":
                        SetImgBinding bind5 = new SetImgBinding("Rows[4][7]", image_name);
                        break;
                    case "RADIO":
                        SetImgBinding bind6 = new SetImgBinding("Rows[5][7]", image_name);
                        break;
                    case "READING":
                        SetImgBinding bind7 = new SetImgBinding("Rows[6][7]", image_name);
                        break;
                    case "BOOK":
                        SetImgBinding bind7_1 = new SetImgBinding("Rows[6][7]", image_name);
                        break;
                    case "TV":
                        SetImgBinding bind8 = new SetImgBinding("Rows[7][7]", image_name);
                        break;
                    case "VIDEO":
                        SetImgBinding bind9 = new SetImgBinding("Rows[8][7]", image_name);
                        break;
                    case "NEWS":
                        SetImgBinding bind10 = new SetImgBinding("Rows[9][7]", image_name);
                        break;
                    case "AUDIOBOOK":
                        SetImgBinding bind11 = new SetImgBinding("Rows[10][7]", image_name);
                        break;
                    case "COMICS":
                        SetImgBinding bind12 = new SetImgBinding("Rows[11][7]", image_name);
                        break;
                    default:
                        // Any value not listed gets this default image.
                        SetImgBinding bind13 = new SetImgBinding("Rows[32][1]", image_name);
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// A failed cover download falls back to the category placeholder.
        /// </summary>
        private void m_bitmapimage_DownloadFailed(object sender, ExceptionEventArgs e)
        {
            load_default_icon(m_ContentData.MainCategoryID, img_content_big);
        }

        /// <summary>
        /// Rebuilds play state through Check, sets the play button's caption and visibility, and
        /// shows the still-disabled buy button when purchase is possible.
        /// </summary>
        private void PlayUriType()
        {
            m_ContentData.pm = new PlayerManager(m_ContentData, main_win);
            m_ContentData.pm.Check();

            if (m_ContentData.pm.canPlay())
            {
                btn_play.Content = m_ContentData.pm.getButtonString();
                btn_play.Visibility = Visibility.Visible;
            }
            else
            {
                btn_play.Visibility = Visibility.Hidden;
            }

            if (m_ContentData.pm.canBuy())
            {
                Show_Buy_Button();
            }
        }

        /// <summary>
        /// Shows the purchase button disabled at 0.3 until UI_Package finds packages, and shifts
        /// the action row right to make room: btn_addtoply 51 to 190, the dropdown 282 to 370
        /// (+88), the menu 252 to 340 and close 513 to 551.
        /// </summary>
        private void Show_Buy_Button()
        {
            btn_purchase.Visibility = Visibility.Visible;
            btn_purchase.Content = CommonString.strPurchase;
            btn_purchase.IsEnabled = false;
            btn_purchase.Opacity = 0.3;

            // The alternate SP layout moves btn_dropdown and its arrow (430 to 518) instead of
            // Dropdown_btn and lb_action, which aren't on its canvas.
            if (m_ContentData.SPID != "10310" && m_ContentData.SPID != "Acetrax")
            {
            Canvas.SetLeft(btn_addtoply, 190);
            Canvas.SetLeft(Dropdown_btn, 370);
            Canvas.SetLeft(lb_action, 383);
            Canvas.SetLeft(dropdown_stackpanel, 340);
            Canvas.SetLeft(btn_close, 551);
            }
            else
            {
                Canvas.SetLeft(btn_addtoply, 190);
                Canvas.SetLeft(btn_dropdown, 370);
                Canvas.SetLeft(img_arrow_down, 518);
                Canvas.SetLeft(dropdown_stackpanel, 340);
                Canvas.SetLeft(btn_close, 551);
            }
        }

        /// <summary>
        /// Fills an empty ContentType on the given object and returns that same object. The store
        /// tab gives free and the premium or paid tab gives premium; otherwise Paid equal to 1
        /// gives premium and anything else free. A non-empty value is returned unchanged.
        /// </summary>
        private ContentData Check_ContentType_Recommend(ContentData data)
        {
            if (data.ContentType != "")
            {
                return data;
            }
            if (main_win.img_store.Visibility == Visibility.Visible)
            {
                data.ContentType = "free";
            }
            else if (main_win.img_premium.Visibility == Visibility.Visible || main_win.img_paid.Visibility == Visibility.Visible)
            {
                data.ContentType = "premium";
            }
            else if (data.Paid == "1")
            {
                data.ContentType = "premium";
            }
            else
            {
                data.ContentType = "free";
            }
            return data;
        }
    }
}
