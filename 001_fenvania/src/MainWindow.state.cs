using System;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace fenvania
{
    /// <summary>
    /// The state the pages, popups and players share through the main window.
    /// </summary>
    public partial class MainWindow : Window
    {
        public UIFunction uifunc;
        public UserManager UserManager;
        public content_popup contentpopup;
        public AddtoPlaylist addtoply;
        public login_window windowlogin;
        public MyMessageBox messagebox;
        public ConfirmPage ConfirmPasswordWindow;
        public Purchase purchasepage;
        public downloadwindow downloadManager;
        public BriveriaMediaPlayer BriveriaPlayerWindow;
        public BgPlayWindow BackgroundPlayWindow;
        public BgPlayWindow BackgroundPlayWindowWithExternPlayer;
        public PromotionPage m_promotionpage;
        public ExtendWebBrowser Promotion_WebBrowser;
        public FavUpData m_favupdata;
        public System.Windows.Forms.NotifyIcon notifyIcon;
        public DispatcherTimer myTimer_ItemMoveAni_Return;
        public ListviewContainer LC_Free;
        public ListviewContainer LC_Paid;
        public ListviewContainer LC_All;
        public LocalFavoriteListXml localfavorite;
        public LocalHistoryListXml localhistory;
        public LocalPlayListXml localplaylist;
        public FirstPageContainer firstpage_free;
        public FirstPageContainer firstpage_paid;
        public FirstPageContainer firstpage_all;
        public FirstPageContainer firstpage_fav;
        public FirstPageContainer firstpage_ply;
        public MainPage.content_list contentlist_free;
        public MainPage.content_list contentlist_paid;
        public MainPage.content_list contentlist_all;
        public MainPage.content_list contentlist_fav;
        public MainPage.content_list contentlist_ply;
        public MainPage.content_list contentlist_his;
        public MainPage.content_list contentlist_search;
        public Canvas current_canvas;
        public Canvas last_canvas;
        public Canvas last_search_canvas;
        public ResourceDictionary resource;
        public DataTable DefaultSkinData;

        public ArrayList favorite_list;
        public ArrayList playlist_list;
        public ArrayList history_list;
        public ArrayList searchlist;
        public ArrayList fav_id_list;
        public ArrayList ply_id_list;
        public ArrayList downloadhis_id_list;
        public ArrayList user_list;
        public ArrayList AdobetmpList = new ArrayList();
        public ArrayList share_list = new ArrayList();
        public ArrayList SpIconInfoList = new ArrayList();

        public Size cur_resolution;
        public string skinfolder = "skin\\default\\";
        public string strAutoLaunchUrl = "";
        public string m_searchkey = "";
        public int m_sp_index;
        public int m_subcategory_index;
        public int m_contentprice_index;
        public CommonMainCategoryItem maincategoryitem_free;
        public CommonMainCategoryItem maincategoryitem_paid;
        public CommonMainCategoryItem maincategoryitem_all;
        public PlaylistInfo last_sel_ply;
        public ActionLog m_actionlog = new ActionLog();
        public DateTime m_expireddate = DateTime.MinValue;
        public double player_sound;
        public int AdobeProcessId;
        public int Int_OrderedStatus;
        public int iRowCount;
        public int iColumnCount;
        public int contentcontainer_ok;
        public int contentcontainer_error;
        public int contentcontainer_paidok;
        public int contentcontainer_paiderror;
        public int contentcontainer_allok;
        public int contentcontainer_allerror;

        public bool bOpenAni;
        public bool returnon;
        public bool b_mute;
        public bool b_Ismore;
        public bool b_islist;
        public bool b_IsFirstClose = true;
        public bool b_IsAllowLogin = true;
        public bool b_logining;
        public bool b_FavCanShow;
        public bool b_ConfirmPasswordWindow_AddEvent;
        public bool bFirstFreeDataOk;
        // Actions to resume after a login that they asked for (see LoginOk).
        public bool b_paid_login_click;
        public bool b_favorite_login_click;
        public bool b_playlist_login_click;
        public bool b_history_login_click;
        public bool b_purchase_login_click;
        public bool b_playpage_login_click;
        public bool b_add_fav_login_click;
        public bool b_cancel_fav_login_click;
        public bool b_add_playlist_login_click;
        public bool b_udn_login_click;
        public bool b_playpage_purchase_click;
        // Re-logins after an expired session, consumed by login_window.
        public bool b_playpage_login_timeout;
        public bool b_purchase_login_timeout;
        public bool b_udn_login_timeout;
    }
}
