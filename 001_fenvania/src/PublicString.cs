/*
 * Holds the shared helpers and data types for the app: a static file logger, in-memory records for
 * content, favourites and playlists, and classes mapped to XML through XmlSerializer attributes.
 * Every Log entry point formats one line with the current time and a caller tag, then passes it to
 * LogLine. LogLine writes that line only when a registry flag is "1" and the entry's level is
 * enabled in Log.Level. ContentData, the favourite structs and the playlist items are plain field
 * bags with copy constructors. The *_Dradefen, Region* and LoginInfo classes describe the element
 * and attribute layout used when such XML is read or written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;
using System.Windows.Resources;
using System.Resources;
using System.Globalization;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Collections;


namespace fenvania
{
    //*************************************************************************************************
    //类  名：Log
    //功能性描述：记录日志信息
    //备  注：无
    //*************************************************************************************************
    public class Log
    {
        /// <summary>
        /// Bit mask of the enabled levels. LogLine writes an entry only when every bit of that
        /// entry's level is set here, so a level left out of this mask never reaches the file
        /// unless the mask is changed at runtime.
        /// </summary>
        public static LogLevel Level = LogLevel.Info | LogLevel.Debug | LogLevel.Session;
        //*************************************************************************************************
        //函数名：Warn
        //功能描述：记录warn状态的日志文件
        //参  数（输入、输出）：LineNum：传入的辅助信息，str：需要记录的信息
        //返回值：无
        //备  注：无
        //*************************************************************************************************
        public static void Warn(string LineNum, string str)
        {
            // LineNum is left-aligned in an 8-character column, and the time uses the current
            // culture's default DateTime format. A tag from GetLineNum such as "Line  42||" is 10
            // characters long, so it gets no padding and the columns shift.
            Log.LogLine(LogLevel.Waring, string.Format("{0} {1,-8} {2} {3}", DateTime.Now, LineNum, "WARN", str));
        }

        //*************************************************************************************************
        //函数名：Error
        //功能描述：记录error状态的日志文件
        //参  数（输入、输出）：LineNum：传入的辅助信息，str：需要记录的信息
        //返回值：无
        //备  注：无
        //*************************************************************************************************

        public static void Error(string LineNum, string str)
        {
            Log.LogLine(LogLevel.Error, string.Format("{0} {1,-8} {2} {3}", DateTime.Now, LineNum, "ERROR", str));
        }

        //*************************************************************************************************
        //函数名：Debug
        //功能描述：记录debug状态的日志文件
        //参  数（输入、输出）：LineNum：传入的辅助信息，str：需要记录的信息
        //返回值：无
        //备  注：无
        //*************************************************************************************************
        public static void Debug(string LineNum, string str)
        {
            Log.LogLine(LogLevel.Debug, string.Format("{0} {1,-8} {2} {3}", DateTime.Now, LineNum, "DEBUG", str));
        }
        //*************************************************************************************************
        //函数名：Info
        //功能描述：记录Info状态的日志文件
        //参  数（输入、输出）：LineNum：传入的辅助信息，str：需要记录的信息
        //返回值：无
        //备  注：无
        //*************************************************************************************************
        public static void Info(string LineNum, string str)
        {
            Log.LogLine(LogLevel.Info, string.Format("{0} {1,-8} {2} {3}", DateTime.Now, LineNum, "INFO", str));
        }


        //*************************************************************************************************
        //函数名：SessionInfo
        //功能描述：记录会话的运行日志
        //参  数（输入、输出）：对应日志文件辅助信息
        //返回值：无
        //备  注：无
        //*************************************************************************************************
        public static void SessionInfo(string LineNum, string idxO, string StatusCode, string Result, string URL, string Body, string Elapsed)
        {

            // Only an exact empty string selects the shorter layout without a status column. A
            // null StatusCode fails this test and takes the else branch, which prints an empty
            // status column.
            if (StatusCode == "")
            {
                //无statuscode的为send出去的
                Log.LogLine(LogLevel.Session, string.Format("{0} {1,-8} {2,-3} {3,-20} {4,10} {5,-10} {6,-80} ", DateTime.Now, LineNum, "#" + idxO, Result, Body, Elapsed, URL));

            }
            else//有statuscode的为receive中返回的
            {
                // Adds a 4-wide StatusCode column and narrows Result from 20 to 15 characters, so
                // send and receive lines do not line up in the same columns.
                Log.LogLine(LogLevel.Session, string.Format("{0} {1,-8} {2,-3} {3,-4} {4,-15} {5,10} {6,-10} {7,-80} ", DateTime.Now, LineNum, "#" + idxO, StatusCode, Result, Body, Elapsed, URL));
            }
        }
        /// <summary>
        /// Logged at Info level like Info(), but with no level word, so the entry shows only the
        /// time, the tag and the text.
        /// </summary>
        public static void WriteLog(string LineNum, string str)
        {
            LogLine(LogLevel.Info, string.Format("{0} {1,-8} {2}", DateTime.Now, LineNum, str));
        }

        //*************************************************************************************************
        //函数名：LogLine
        //功能描述：写日志文件
        //参  数（输入、输出）：级别、信息
        //返回值：无
        //备  注：无
        //*************************************************************************************************
        static void LogLine(LogLevel level, string msg)
        {
            // The flag is read from the registry on every call, so logging can be switched on or
            // off while the app runs. Any value other than exactly "1", including a missing value,
            // turns all logging off.
            string strLogFlag = RegistryOperations.GetKeyVauleFromReg("software\\BRIVERIA\\Vibe", "enablelog");
            if ("1" == strLogFlag)
            {
                // Every exception is swallowed, including a missing folder or a locked file, so a
                // failed write drops the message silently and never reaches the caller.
                try
                {
                    StreamWriter sw = null;
                    // Compares the masked bits with the whole level value, so a level made of
                    // several bits is written only when all of them are enabled.
                    if ((Log.Level & level) == level)
                    {
                        // The log folder is created on first use under
                        // CommonStringPath.commonpath, so that path must be set before any message
                        // is logged.
                        if (!Directory.Exists(CommonStringPath.commonpath + "\\log"))
                        {
                            Directory.CreateDirectory(CommonStringPath.commonpath + "\\log");
                        }
                        // Opens the file in append mode and names it by the current date, so one
                        // file is kept per day. An entry written on 5 March goes into
                        // "log\\yyyyMMdd.log" with that day's digits, and a new file starts at
                        // midnight. The file is opened and closed for each line.
                        sw = new StreamWriter(CommonStringPath.commonpath + "\\log\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true);
                        sw.WriteLine(msg);

                    }
                    // sw stays null when the level is filtered out, so Close is only called on a
                    // writer that was actually opened.
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns a tag for the calling method's source line, used as the LineNum argument of the
        /// Log methods.
        /// </summary>
        public static string GetLineNum()
        {
            // Skipping one frame drops GetLineNum itself, so frame 0 is the method that called it.
            // The true argument asks for file and line data, which is only present when debug
            // symbols are available.
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(1, true);
            String strFileLineNum = "Line" + string.Format("{0,4}", (st.GetFrame(0).GetFileLineNumber().ToString(System.Globalization.CultureInfo.InvariantCulture))) + "||"; 
            return strFileLineNum;
        }
    }
    //*************************************************************************************************
    //类  名：ContentData
    //功能性描述：记录UI相关的数据
    //备  注：无
    //*************************************************************************************************
    public class ContentData
    {
        /// <summary>
        /// CurrentPage starts at 1 and Index at 0. Both constructors set them again.
        /// </summary>
        public int CurrentPage = 1;
        public int Index = 0;
        
        public string Name = "";
        public string SPID = "";
        public string ApiVersion = "";
        public string SPContentID = "";
        public string ContentID = "";
        public string PlayerType = "";
        public string CoverPicURI1 = "";
        public string CoverPicURI2 = "";
        public string IsFree = "";
        public string Paid = "";
        public string Tag1 = "";
        public string Tag2 = "";
        public string osset = "";
        public string MainCategoryName = "";
        public string MainCategoryID = "";
        public string SubcategoryName = "";
        public string SubcategoryID = "";
        public string PlayListName = "";
        public string PlayListId = "";
        public string LocaleInfo = "";
        public string RegionInfo = "";
        public string UserId = "";
        public TypeUri PreviewURI;
        public TypeUri PremiumURI;
        public TypeUri DownloadURI;
        public ArrayList AttrList;
        /// <summary>
        /// -1 stands for "no playlist position" and is set again by the default constructor.
        /// </summary>
        public int playlist_index = -1;
        public string contentdetailurl = "";
        public string getpackageurl = "";
        public string getrecommendedurl = "";
        public string ContentType = "";
        public PlayerManager pm=null;
        /// <summary>
        /// Sets the same empty defaults as the field initializers. It also creates the three
        /// TypeUri objects and AttrList, which the initializers leave null, so a default-built
        /// instance never has null URIs or a null attribute list.
        /// </summary>
        public ContentData(){
                CurrentPage = 1;
                Index = 0;
                LocaleInfo = "";
                RegionInfo = "";
                UserId = "";
                Name = "";
                SPID = "";
                ApiVersion = "";
                SPContentID = "";
                ContentID = "";
                PlayerType = "";
                CoverPicURI1 = "";
                CoverPicURI2 = "";
                IsFree = "";
                Paid = "";
                Tag1 = "";
                Tag2 = "";
                osset = "";
                MainCategoryName = "";
                MainCategoryID = "";
                SubcategoryName = "";
                SubcategoryID = "";
                PlayListName = "";
                PlayListId = "";
                PreviewURI = new TypeUri();
                PremiumURI = new TypeUri();
                DownloadURI = new TypeUri();
                contentdetailurl = "";
                getpackageurl = "";
                getrecommendedurl = "";
                AttrList = new ArrayList();
                playlist_index = -1;
                this.ContentType = "";
                pm = null;
        }
        //copy construct
        public ContentData(ContentData tempContentData)
        {
                // Shallow copy: strings and ints are copied, but PreviewURI, PremiumURI,
                // DownloadURI, AttrList and pm point to the same objects as the source. Changing
                // the attribute list or a URI object through the copy also changes the original.
                CurrentPage = tempContentData.CurrentPage;
                Index = tempContentData.Index;
                LocaleInfo = tempContentData.LocaleInfo;
                RegionInfo = tempContentData.RegionInfo;
                UserId = tempContentData.UserId;
                PlayListName = tempContentData.PlayListName;
                PlayListId = tempContentData.PlayListId;
                Name = tempContentData.Name;
                SPID = tempContentData.SPID;
                ApiVersion = tempContentData.ApiVersion;
                SPContentID = tempContentData.SPContentID;
                ContentID = tempContentData.ContentID;
                PlayerType = tempContentData.PlayerType;
                CoverPicURI1 = tempContentData.CoverPicURI1;
                CoverPicURI2 = tempContentData.CoverPicURI2;
                IsFree = tempContentData.IsFree;
                Paid = tempContentData.Paid;
                Tag1 = tempContentData.Tag1;
                Tag2 = tempContentData.Tag2;
                osset = tempContentData.osset;
                MainCategoryName = tempContentData.MainCategoryName;
                MainCategoryID = tempContentData.MainCategoryID;
                SubcategoryName = tempContentData.SubcategoryName;
                SubcategoryID = tempContentData.SubcategoryID;
                PreviewURI = tempContentData.PreviewURI;
                PremiumURI = tempContentData.PremiumURI;
                DownloadURI = tempContentData.DownloadURI;
                AttrList = tempContentData.AttrList;
                playlist_index = tempContentData.playlist_index;
                contentdetailurl = tempContentData.contentdetailurl;
                getpackageurl = tempContentData.getpackageurl;
                getrecommendedurl = tempContentData.getrecommendedurl;
                this.ContentType = tempContentData.ContentType;
                pm=tempContentData.pm;
        }

    }

    /// <summary>
    /// Flat record of one favourite item with its login and the list of regions it belongs to.
    /// Fields default to empty strings only when the parameterless constructor runs.
    /// </summary>
    public class SeverFavStruct
    {
        public string Local;
        /// <summary>
        /// The initializer matters for the copy constructor, which calls AddRange on this list
        /// without creating one first.
        /// </summary>
        public System.Collections.ArrayList Regions = new ArrayList();
        public string MainCategoryName;
        public string MainCategoryID;
        public string SubCategoryID;
        public string SPContentID;
        public string ContentID;
        public string Name;
        public string SPID;
        public string IsFree;
        public string CoverPicUrl1;
        public string LoginID;
        public SeverFavStruct()
        {
            Local = "";
            // Replaces the list that the field initializer already created. The result is the same
            // empty list.
            Regions = new ArrayList();
            MainCategoryName = "";
            MainCategoryID = "";
            SubCategoryID = "";
            SPContentID = "";
            ContentID = "";
            Name = "";
            SPID = "";
            IsFree = "";
            CoverPicUrl1 = "";
            LoginID = "";
        }
        public SeverFavStruct(SeverFavStruct temp)
        {
            Local = temp.Local;
            // Copies the region entries into this instance's own list, so adding or removing
            // regions later does not affect temp. The entries themselves are shared, and a null
            // temp.Regions makes AddRange throw.
            Regions.AddRange(temp.Regions);
            MainCategoryName = temp.MainCategoryName;
            MainCategoryID = temp.MainCategoryID;
            SubCategoryID = temp.SubCategoryID;
            SPContentID = temp.SPContentID;
            ContentID = temp.ContentID;
            Name = temp.Name;
            SPID = temp.SPID;
            IsFree = temp.IsFree;
            CoverPicUrl1 = temp.CoverPicUrl1;
            LoginID = temp.LoginID;
        }
    }

    //*************************************************************************************************
    //类  名：ServerRegionFavStruct
    //功能性描述：保存收藏内容数据
    //日  期：2012-09-07
    //备  注：无
    //*************************************************************************************************
    public class ServerRegionFavStruct
    {
        /// <summary>
        /// Region key for the favourites held in CurFav. The constructor starts it as an empty
        /// string with an empty list.
        /// </summary>
        public string CurRegion;
        public ArrayList CurFav;
        public ServerRegionFavStruct()
        {
            CurRegion = "";
            CurFav = new ArrayList();
        }
    }

    //*************************************************************************************************
    //类  名：ClientFavStruct
    //功能性描述：保存收藏内容数据
    //备  注：无
    //*************************************************************************************************
    public class ClientFavStruct
    {
        /// <summary>
        /// Same shape as ServerRegionFavStruct: one region string and the favourites stored for it.
        /// </summary>
        public string CurRegion;
        public ArrayList CurFav;
        public ClientFavStruct()
        {
            CurRegion = "";
            CurFav = new ArrayList();
        }
    }

    //*************************************************************************************************
    //类  名：PlaylistItem_Dradefen
    //功能性描述：记录播放列表的具体信息
    //备  注：无
    //*************************************************************************************************
    public class PlaylistItem_Dradefen
    {
        /// <summary>
        /// Identifying name and id of the playlist. ContentList is created empty by the default
        /// constructor.
        /// </summary>
        public string Name = "";
        public string Id = "";
        public ArrayList ContentList;
        public PlaylistItem_Dradefen()
        {
            Name = "";
            Id = "";
            ContentList = new ArrayList();
        }
        public PlaylistItem_Dradefen(PlaylistItem_Dradefen temp)
        {
            Name = temp.Name;
            Id = temp.Id;
            // The copy shares the same ContentList object, so items added through either playlist
            // appear in both.
            ContentList = temp.ContentList;
        }
    }

    //*************************************************************************************************
    //类  名：FavlistItem_Dradefen
    //功能性描述：收藏列表信息
    //备  注：无
    //*************************************************************************************************
    public class FavlistItem_Dradefen
    {
        public string Name = "";
        public ArrayList ContentList = null;
        public FavlistItem_Dradefen()
        {
            Name = "";
            ContentList = new ArrayList();
        }
        public FavlistItem_Dradefen(FavlistItem_Dradefen temp)
        {
            Name = temp.Name;
            // As in PlaylistItem_Dradefen, the content list is shared with temp and not copied.
            ContentList = temp.ContentList;
        }
    }

    //*************************************************************************************************
    //类  名：MyPlaylist_Dradefen
    //功能性描述：播放列表信息
    //备  注：无
    //*************************************************************************************************
    [System.Xml.Serialization.XmlRoot("MyPlaylist")]
    public class MyPlaylist_Dradefen
    {
        /// <summary>
        /// With XmlElement on an array, each Playlist child appears directly under
        /// &lt;MyPlaylist&gt; with no wrapper element. The array stays null when the XML has none.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Playlist")]
        public Playlist_Dradefen[] Playlist;
    }

    //*************************************************************************************************
    //类  名：Playlist_Dradefen
    //功能性描述：播放列表结构
    //日  期：20120907
    //备  注：无
    //*************************************************************************************************
    public class Playlist_Dradefen
    {
        /// <summary>
        /// Name and Id are read from attributes of the &lt;Playlist&gt; element, and its
        /// &lt;Content&gt; children fill the array below.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name = "";
        [System.Xml.Serialization.XmlAttribute("Id")]
        public string Id = "";

        [System.Xml.Serialization.XmlElement("Content")]
        public Content_Dradefen[] Content;
    }


    //*************************************************************************************************
    //类  名：History_Dradefen
    //功能性描述：历史播放列表描述
    //备  注：无
    //*************************************************************************************************
    [System.Xml.Serialization.XmlRoot("History")]
    public class History_Dradefen
    {
        /// <summary>
        /// Repeated &lt;Content&gt; elements directly under the &lt;History&gt; root. The array is
        /// null when the history has no entries.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Content")]
        public Content_Dradefen[] Content;
    }
    //*************************************************************************************************
    //类  名：MyFavorite_Dradefen
    //功能性描述：收藏列表描述
    //备  注：无
    //*************************************************************************************************
    [System.Xml.Serialization.XmlRoot("MyFavorite")]
    public class MyFavorite_Dradefen
    {
        /// <summary>
        /// Favourites are grouped by main category: each &lt;MainCategory&gt; has a Name attribute
        /// and its own repeated &lt;Content&gt; elements.
        /// </summary>
        [System.Xml.Serialization.XmlElement("MainCategory")]
        public MainCategory_Dradefen[] MainCategory;
    }

    //*************************************************************************************************
    //类  名：MainCategory_Dradefen
    //功能性描述：一级目录结构描述
    //备  注：无
    //*************************************************************************************************
    public class MainCategory_Dradefen
    {
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name = "";

        [System.Xml.Serialization.XmlElement("Content")]
        public Content_Dradefen[] Content;
    }
    //*************************************************************************************************
    //类  名：Content_Dradefen
    //功能性描述：内容描述
    //备  注：无
    //*************************************************************************************************
    public class Content_Dradefen
    {
        /// <summary>
        /// The content name comes from an attribute. All other values are child elements.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name = "";

        /// <summary>
        /// Each of the three URI elements maps to one TypeUrl_Dradefen and is left null when the
        /// element is absent, unlike the string fields, which keep "".
        /// </summary>
        [System.Xml.Serialization.XmlElement("PreviewURI")]
        public TypeUrl_Dradefen PreviewURI;

        [System.Xml.Serialization.XmlElement("PremiumURI")]
        public TypeUrl_Dradefen PremiumURI;

        [System.Xml.Serialization.XmlElement("DownloadURI")]
        public TypeUrl_Dradefen DownloadURI;

        /// <summary>
        /// Zero or more &lt;Attr&gt; elements with no wrapper. The array is null when there are
        /// none.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Attr")]
        public Attr_Dradefen[] Attr;

        /// <summary>
        /// String elements that are missing from the XML keep their "" initializer, so readers of a
        /// deserialized object see empty strings rather than null.
        /// </summary>
        [System.Xml.Serialization.XmlElement("contentdetailurl")]
        public string contentdetailurl = "";
        [System.Xml.Serialization.XmlElement("LocaleInfo")]
        public string LocaleInfo = "";
        [System.Xml.Serialization.XmlElement("RegionInfo")]
        public string RegionInfo = "";
        [System.Xml.Serialization.XmlElement("UserId")]
        public string UserId = "";
        [System.Xml.Serialization.XmlElement("SPID")]
        public string SPID = "";
        [System.Xml.Serialization.XmlElement("ContentType")]
        public string ContentType = "";
        [System.Xml.Serialization.XmlElement("SPContentID")]
        public string SPContentID = "";
        [System.Xml.Serialization.XmlElement("ContentID")]
        public string ContentID = "";
        [System.Xml.Serialization.XmlElement("PlayerType")]
        public string PlayerType = "";
        [System.Xml.Serialization.XmlElement("CoverPicURI1")]
        public string CoverPicURI1 = "";
        [System.Xml.Serialization.XmlElement("CoverPicURI2")]
        public string CoverPicURI2 = "";
        [System.Xml.Serialization.XmlElement("IsFree")]
        public string IsFree = "";
        [System.Xml.Serialization.XmlElement("Paid")]
        public string Paid = "";
        [System.Xml.Serialization.XmlElement("Tag1")]
        public string Tag1 = "";
        [System.Xml.Serialization.XmlElement("Tag2")]
        public string Tag2 = "";
        [System.Xml.Serialization.XmlElement("osset")]
        public string osset = "";
        [System.Xml.Serialization.XmlElement("MainCategoryName")]
        public string MainCategoryName = "";
        [System.Xml.Serialization.XmlElement("MainCategoryID")]
        public string MainCategoryID = "";
        /// <summary>
        /// The element names here are SubCategoryName and SubCategoryID, with a capital C, while
        /// ContentData spells its matching fields SubcategoryName and SubcategoryID.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SubCategoryName")]
        public string SubCategoryName = "";
        [System.Xml.Serialization.XmlElement("SubCategoryID")]
        public string SubCategoryID = "";
    }

    //*************************************************************************************************
    //类  名：TypeUrl_Dradefen
    //功能性描述：VibeStation CP URI描述
    //备  注：无
    //*************************************************************************************************
    public class TypeUrl_Dradefen
    {
        /// <summary>
        /// The MIME type is an attribute, and the URI is the element's text content, as in
        /// &lt;PreviewURI MIMEType="x"&gt;y&lt;/PreviewURI&gt;.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("MIMEType")]
        public string MIMEType = "";

        [System.Xml.Serialization.XmlText]
        public string URI = "";
    }
    //*************************************************************************************************
    //类  名：Attr_Dradefen
    //功能性描述：属性结构
    //备  注：无
    //*************************************************************************************************
    public class Attr_Dradefen
    {

        /// <summary>
        /// Index is kept as a string from an attribute, and the name and value are child elements.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Index")]
        public string Index = "";


        [System.Xml.Serialization.XmlElement("AttrName")]
        public string AttrName = "";

        [System.Xml.Serialization.XmlElement("AttrValue")]
        public string AttrValue = "";
    }


    //*************************************************************************************************
    //类  名：LoginInfo_Dradefen
    //功能性描述：登录信息
    //备  注：无
    //*************************************************************************************************
    [System.Xml.Serialization.XmlRoot("logininfo")]
    public class LoginInfo_Dradefen
    {
        /// <summary>
        /// Maps the root &lt;logininfo&gt; with three child elements. Pwd is stored as element text
        /// like the other two fields.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Method")]
        public string Method = "";
        [System.Xml.Serialization.XmlElement("Id")]
        public string Id = "";
        [System.Xml.Serialization.XmlElement("Pwd")]
        public string Pwd = "";
    }


    //*************************************************************************************************
    //类  名：UserInfo
    //功能性描述：用户信息
    //备  注：无
    //*************************************************************************************************
    public class UserInfo
    {
        /// <summary>
        /// No XmlRoot is set, so XmlSerializer uses the class name "UserInfo" as the root element
        /// when this type is serialized alone.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SkinUrl")]
        public string SkinUrl = "";
    }



    //*************************************************************************************************
    //类  名：RegionToLocal_Dradefen
    //功能性描述：region to local mappting table
    //备  注：无
    //*************************************************************************************************
    public class RegionToLocal_Dradefen
    {
        /// <summary>
        /// Repeated &lt;Item&gt; elements, each holding one region and local pair. No XmlRoot is
        /// set, so the root element name is the class name.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Item")]
        public RegionToLocalItem[] Item;

        /// <summary>
        /// Copies only the array reference, so both instances share the same Item elements.
        /// </summary>
        public RegionToLocal_Dradefen(RegionToLocal_Dradefen temp)
        {
            Item = temp.Item;
        }
        /// <summary>
        /// An explicit parameterless constructor is needed, because declaring the copy constructor
        /// removes the implicit one, and XmlSerializer needs a public parameterless constructor to
        /// create the object.
        /// </summary>
        public RegionToLocal_Dradefen()
        {
        }
    }

    public class RegionToLocalItem
    {
        /// <summary>
        /// One mapping entry: a region string and the local value it corresponds to, both read as
        /// child elements.
        /// </summary>
        [System.Xml.Serialization.XmlElement("region")]
        public string region = "";
        [System.Xml.Serialization.XmlElement("local")]
        public string local = "";
    }


    //*************************************************************************************************
    //类  名：RegionXml
    //功能性描述：解析资源文件中的region tag 和 getstore 返回的region信息
    //日  期：2012-09-07
    //备  注：无
    //*************************************************************************************************
    [System.Xml.Serialization.XmlRoot("getregionresponse")]
    public class RegionXml
    {
        /// <summary>
        /// Each &lt;region&gt; child under the &lt;getregionresponse&gt; root becomes one
        /// RegionXmlItem. The array is null when none are present.
        /// </summary>
        [System.Xml.Serialization.XmlElement("region")]
        public RegionXmlItem[] region;

        /// <summary>
        /// The copy shares the same region array, and the empty constructor below keeps the type
        /// usable by XmlSerializer.
        /// </summary>
        public RegionXml(RegionXml temp)
        {
            region = temp.region;
        }
        public RegionXml()
        {
        }
    }

    //*************************************************************************************************
    //类  名：RegionXmlItem
    //功能性描述：解析资源文件中的region tag 和 getstore 返回的region信息
    //日  期：2012-09-07
    //备  注：无
    //*************************************************************************************************
    public class RegionXmlItem
    {
        /// <summary>
        /// Code, locale and display name of one region. Each is read from a child element and
        /// defaults to "".
        /// </summary>
        [System.Xml.Serialization.XmlElement("code")]
        public string code = "";
        [System.Xml.Serialization.XmlElement("locale")]
        public string locale = "";
        [System.Xml.Serialization.XmlElement("name")]
        public string name = "";
    }

}
