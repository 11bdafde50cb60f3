/*
 * Supplies the program's user-facing text as public static strings. Each one is filled once by
 * asking MulStr for a localized entry under an IDS_ key, falling back to an English default when
 * the lookup returns an empty string. All the fields are set by static initializers, which run in
 * declaration order the first time any member of the class is touched, so the text reflects
 * whatever MulStr returns at that moment. A few fields are plain literals that skip the lookup
 * entirely. Callers read the fields directly, and nothing here reloads them afterwards.
 */
using System;

namespace fenvania
{
    class CommonString
    {
        /// <summary>
        /// Only an exact empty string from MulStr counts as a miss: if MulStr.GetStr("IDS_Ok")
        /// returns "Aceptar" the field becomes "Aceptar", and if it returns "" the field keeps
        /// "Ok". Any other returned value, whitespace included, replaces the default.
        /// </summary>
        private static String getStr(String strid, String defaultstr)
        {
            String str = MulStr.GetStr(strid);
            if (str != "")
                defaultstr = str;
            return defaultstr;
        }

        /// <summary>
        /// Labels for the account bar and the main navigation. Each key is looked up on its own, so
        /// a missing key falls back only for that one label.
        /// </summary>
        public static String strLogin = getStr("IDS_LogIn", "Log In");
        public static String strLogout = getStr("IDS_LogOut", "Log Out");
        public static String strHello = getStr("IDS_Hello", "Hello");
        public static String strUser = getStr("IDS_User", "user");
        public static String strFeatured = getStr("IDS_Featured", "Featured");
        public static String strPaid = getStr("IDS_Paid", "Paid");
        public static String strFav = getStr("IDS_Favorite", "Favorite");
        public static String strPly = getStr("IDS_Playlist", "Playlist");
        public static String strHiy = getStr("IDS_History", "History");
        public static String strall = getStr("IDS_all", "all");
        public static String strSetting = getStr("IDS_Settings", "Settings");
        public static String strFriend = getStr("IDS_Friends", "Friends");
        ///login
        public static String strMLogin = getStr("IDS_MLogin", "Manual Login");
        /// <summary>
        /// Login dialog texts and generic buttons. Field names do not always match their keys
        /// (strPsw uses IDS_Password), so search by key when tracing a translation entry.
        /// </summary>
        public static String strALogin = getStr("IDS_ALogin", "Auto Login");
        public static String strAccount = getStr("IDS_Account", "Account");
        public static String strPsw = getStr("IDS_Password", "Password");
        public static String strForgetPsw = getStr("IDS_ForgetPsw", "Forgot Password");
        public static String strNewAccount = getStr("IDS_NewAccount", "New Account");
        public static String strApply = getStr("IDS_Apply", "Apply");
        public static String strOk = getStr("IDS_Ok", "Ok");
        public static String strCancel = getStr("IDS_Cancel", "Cancel");
        /// <summary>
        /// Longer messages are single entries, so a translation replaces the whole sentence rather
        /// than parts of it.
        /// </summary>
        public static String strLogInFirst = getStr("IDS_LogInFirst", "Please log in first to enjoy the services.");
        public static String strRembAccount = getStr("IDS_RembAccount", "Remember Account");
        public static String strWrongAccount = getStr("IDS_Wrongaccorpsd", "Wrong account or password!");
        public static String strLoading = getStr("IDS_Loading", "Loading…");
        /// <summary>
        /// Labels for deleting, selecting and moving content and for playlist actions.
        /// </summary>
        public static String strDelContent = getStr("IDS_Delcontent", "Delete content");
        public static String strDel = getStr("IDS_Delete", "Delete");
        public static String strSelectAll = getStr("IDS_SelectAll", "Select All");
        public static String strDisSelectAll = getStr("IDS_DisselectAll", "Deselect All");
        public static String strNewPlayList = getStr("IDS_NewPlaylist", "New Playlist");
        public static String strPlay = getStr("IDS_Play", "Play");
        public static String strDetail = getStr("IDS_Detail", "Detail");
        public static String strMore = getStr("IDS_More", "More");
        public static String strAction = getStr("IDS_Action", "Action");
        public static String strClose = getStr("IDS_Close", "Close");
        public static String strAddToPlyL = getStr("IDS_Addtoplaylist", "Add to playlist");
        public static String strAddToFav = getStr("IDS_Addtofavorite", "Add to my favorite");
        public static String strCurPlyL = getStr("IDS_CurPlaylist", "Current Playlist");
        public static String strRmFromFav = getStr("IDS_Rmfromfav", "Remove from my favorite");
        public static String strMoveToAnotherPlyL = getStr("IDS_MoveToanotherplaylist", "Move to another playlist");
        public static String strAddMoreCon = getStr("IDS_AddMoreContentHere", "Add more content here!");
        public static String strCreatePlyL = getStr("IDS_CreatePlaylistHere", "Create your own Playlist here!.");
        public static String strNoContent = getStr("IDS_NocontentYet", "There is no content in this category yet.");
        public static String strWarning = getStr("IDS_Warning", "Warning");
        public static String strNotConnect = getStr("IDS_CanNotConnectAndCheck", "Cannot connect to the servers. Please check your internet connection and try again.");
        public static String strTryA = getStr("IDS_TryAgain", "Try Again");
        public static String strSearch = getStr("IDS_Search", "Search");
        public static string strAdd = getStr("IDS_Add","Add");
        /// <summary>
        /// Kept separate from strall: its key and default differ from strall's only in letter case,
        /// so the two can be translated differently.
        /// </summary>
        public static String strAll = getStr("IDS_All", "All");
        public static String strPage = getStr("IDS_Page", "Page");
        /// <summary>
        /// The default ends with a space, so text appended straight after it stays separated. A
        /// translated entry has to carry its own trailing space to keep that.
        /// </summary>
        public static String strOf = getStr("IDS_of", "of ");
        public static String strRegion = getStr("IDS_Region", "Region");
        public static String strSkin = getStr("IDS_Skin", "Skin");
        public static String strDebug = getStr("IDS_Debug", "Debug");
        public static String strEmail = getStr("IDS_Email", "E-mail");
        /// <summary>
        /// This field and the next are fixed literals that bypass getStr, so no localized entry can
        /// replace them.
        /// </summary>
        public static String strRenRen = "人人网";
        public static String strSina = "新浪微博";
        public static String strSend = getStr("IDS_Send", "Send");
        public static String strShareTo = getStr("IDS_Shareto", "Share to");
        public static String strExport = getStr("IDS_Export", "Export");
        public static String strRefresh = getStr("IDS_Refresh", "Refresh");
        public static String strDeleteAll = getStr("IDS_DeleteAll", "Delete All");
        /// <summary>
        /// Error and confirmation texts for downloads, playlist deletion and logout. Each is a full
        /// sentence stored under one key.
        /// </summary>
        public static String strSomeErrorFail = getStr("IDS_SomeErrorFailedDown","Some error occurred. Download failed.");
        public static String strCreate = getStr("IDS_Create","Create");
        public static String strEmptyPly = getStr("IDS_EmptyPly","Empty Playlist");
        public static String strVote = getStr("IDS_Vote","Vote");
        public static String strExit = getStr("IDS_Exit","Exit Application");
        public static String strServerBusy = getStr("IDS_ServerBusy", "The Server is busy,please try again later.");
        public static String strSureToDelt = getStr("IDS_SureToDel", "Are you sure you want to delete this playlist?");
        public static String strSureToLogout = getStr("IDS_SureToLogout", "Are you sure you want to log out?");
        /// <summary>
        /// Installer and license-screen wording, looked up through the same table as the rest of
        /// the interface.
        /// </summary>
        public static String strInstallation = getStr("IDS_Installation", "Installation");
        public static String strLicenseAgreement = getStr("IDS_LicenseAgreement", "License agreement");
        public static String strLicenseRead = getStr("IDS_LicenseRead", "Please read the following license agreement carefully.");
        public static String strLicenseAccept = getStr("IDS_LicenseAccept", "I accept the terms in the license agreement.");
        public static String strRename = getStr("IDS_Rename", "Rename");
        // Vibe 2.0 Premium
        public static String strConfig = getStr("IDS_Config", "Configuration");
        public static String strRunBg = getStr("IDS_RunBg", "Run Background");
        public static String strAbout = getStr("IDS_About", "About");
        public static String strAddNewPly = getStr("IDS_AddNewPly", "Add New Playlist");
        /// <summary>
        /// A fixed run of spaces assigned directly rather than looked up, so it stays the same in
        /// every language.
        /// </summary>
        public static String strPlease = "      "; 

        /// <summary>
        /// Playlist editing and account-limit messages. strDotNetTip is only text; nothing in this
        /// class checks for the framework.
        /// </summary>
        public static String strRemoveFP = getStr("IDS_RemoveFP", "Remove from the playlist");
        public static String strBriveriaOnly = getStr("IDS_BriveriaOnly", "The @Vibe service is available for BRIVERIA products only.");
        public static String strRenamePLY = getStr("IDS_RenamePLY", "Rename playlist");
        public static String strDeletePly = getStr("IDS_DeletePly", "Delete playlist");
        public static String strDotNetTip = getStr("IDS_DotNetTip","Microsoft .NET Framework 4.0 not found, You will install it.");
        public static String strGuestAccountLim = getStr("IDS_GuestAccountLim","Guest Account Access Denied");
        public static String strResetPsw = getStr("IDS_ResetPsw","Reset Password");

        /// <summary>
        /// Names of the content categories. Each has its own key, so categories can be renamed per
        /// language without touching code.
        /// </summary>
        public static String strGame = getStr("IDS_Game","Game");
        public static String strLearning = getStr("IDS_Learning", "Learning");
        public static String strMagazine = getStr("IDS_Magazine", "Magazine");
        public static String strRadio = getStr("IDS_Radio", "Radio");
        public static String strMusic = getStr("IDS_Music", "Music");
        public static String strLiveTV = getStr("IDS_LiveTV", "LiveTV");
        public static String strVideo = getStr("IDS_Video", "Video");
        public static String strComics = getStr("IDS_Comics", "Comics");
        public static String strEreading = getStr("IDS_Ereading", "E-Reading");
        public static String strBook = getStr("IDS_Book", "Book");
        public static String strNews = getStr("IDS_News", "News");
        public static String strAudioBook = getStr("IDS_AudioBook", "Audiobook");
        /// <summary>
        /// Purchase-flow labels. strPurchase's field name and key say purchase, while its default
        /// is the shorter Buy.
        /// </summary>
        public static String strBuynow = getStr("IDS_Buynow", "Purchase instantly");
        public static String strPMNSopport = getStr("IDS_PMNSopport","Portrait Mode Not Supported");
        public static String strFree = getStr("IDS_Free","Free");
        public static String strDownload = getStr("IDS_Download","Download");
        public static String strPreview = getStr("IDS_Preview","Preview");
        public static String strPurchase = getStr("IDS_Purchase","Buy");
        /// <summary>
        /// The three agreement parts are fragments. The first ends with an opening bracket and the
        /// next two start with a closing bracket, so they read as one sentence only when joined
        /// with text placed between them. Translations must keep those brackets in the same places
        /// for the joins to line up.
        /// </summary>
        public static String strAGREEMENT1 = getStr("IDS_AGREEMENT1", "Thank you for taking interest in this product.  We will now redirect you to [");
        public static String strAGREEMENT2 = getStr("IDS_AGREEMENT2", "] website for online payment.  Any issue regarding the transaction will be forwarded to [");
        public static String strAGREEMENT3 = getStr("IDS_AGREEMENT3", "].  Once the online payment is complete, you will be able to enjoy the content at briveria@vibe!");
        public static String strIAgree = getStr("IDS_IAgree", "I Agree");
        public static String strReload = getStr("IDS_Reload", "Reload");
        /// <summary>
        /// strPremium defaults to Paid Content and is distinct from strPaid's shorter Paid.
        /// </summary>
        public static String strFileNotExist = getStr("IDS_FileNotExist", "Cannot open file or file does not exist!");
        public static String strPremium = getStr("IDS_Premium", "Paid Content");
        public static String strMyCollection = getStr("IDS_MyCollection", "My Collection");

        /// <summary>
        /// Ebook messages. The wrong-account and wrong-password texts are separate entries, so the
        /// two errors can be worded apart from the combined strWrongAccount.
        /// </summary>
        public static String strInstallPDF = getStr("IDS_InstallPDF", "We will now redirect you to the website to install the Adobe PDF Reader and to read the ebook.");
        public static String strInstallEPUB = getStr("IDS_InstallEPUB", "We will now redirect you to the website to install the Adobe Digital Editions and to read the ebook. You may also apply for the adobe-id to enable reading your ebook on multiple devices.");
        public static String strBack = getStr("IDS_Back", "back");
        public static String strConfirmUserID = getStr("IDS_ConfirmUserID", "If this book was purchased from @Vibe bookstore , the default key of this book is @Vibe account.");
        public static String strConfirmPassword = getStr("IDS_ConfirmPassword", "To ensure the security of your transaction, please re-enter your password.");
        public static String strWrongAcc = getStr("IDS_WrongAcc", "Wrong account!");
        public static String strWrongPsw = getStr("IDS_WrongPsw", "Wrong password!");

        /// <summary>
        /// Terms-of-use labels. The two URL fields are lookups like any other, so a localized entry
        /// can substitute a different page address for each language.
        /// </summary>
        public static String strTermsofUse = getStr("IDS_TermsofUse", "Terms Of USE");
        public static String strPrivacyPolice = getStr("IDS_PrivacyPolice", "Privacy Policy");
        public static String strIAccept = getStr("IDS_IAccept", "I accept");
        public static String strTermsofUseURL = getStr("IDS_TermsofUseURL", "http://www.briveria.com/Terms_of_Use_Notice_Privacy_Policy/Terms_of_Use/");
        public static String strPrivacyPolicyURL = getStr("IDS_PrivacyPolicyURL", "http://www.briveria.com/Terms_of_Use_Notice_Privacy_Policy/Privacy_Policy/");

        /// <summary>
        /// Action labels in Preview/Play pairs per content type. Several share the same default
        /// wording (Sample, Listen, Start) yet keep their own keys, so each type can be worded
        /// separately in translation.
        /// </summary>
        public static String strMusicPreview = getStr("IDS_Music_Preview", "Sample");
        public static String strMusicPlay = getStr("IDS_Music_Play", "Listen");
        public static String strRadioPreview = getStr("IDS_Radio_Preview", "Play");
        public static String strRadioPlay = getStr("IDS_Radio_Play", "Listen");
        public static String strGamePreview = getStr("IDS_Game_Preview", "Trial");
        public static String strGamePlay = getStr("IDS_Game_Play", "Start");
        public static String strBookPreview = getStr("IDS_Book_Preview", "Preview");
        public static String strBookPlay = getStr("IDS_Book_Play", "Read");
        public static String strVideoPreview = getStr("IDS_Video_Preview", "Preview");
        public static String strVideoPlay = getStr("IDS_Video_Play", "Start");
        public static String strAudiobookPreview = getStr("IDS_Audiobook_Preview", "Sample");
        public static String strAudiobookPlay = getStr("IDS_Audiobook_Play", "Play");
        /// <summary>
        /// Remaining menu and notice texts. strDotNet4 is a longer variant of strDotNetTip under a
        /// different key.
        /// </summary>
        public static String strContactUS = getStr("IDS_Contact_US", "Contact us");
        public static String strHotNews = getStr("IDS_HotNews", "Hot News");
        public static String strWhatNew = getStr("IDS_WhatNew", "What's new?");
        public static String strDotNet4 = getStr("IDS_DotNet4", "Microsoft .NET Framework 4.0 not found, You will install it and restart briveria@vibe application after installation.");
    }
}
