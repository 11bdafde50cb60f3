using System;
using System.Collections;
using System.Windows;
using System.IO.Compression;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Management;
 
namespace fenvania{
    public class PlayType
    {
        /// <summary>
        /// Kind selects how Uri is played. It holds a MimeType code (MimeType.NONE when nothing is
        /// playable); a new PlayType starts at 0, MimeType.BROWSER.
        /// </summary>
        public int Kind = 0;
        public string Uri = "";
        public string Suffix ="";

        public PlayType()
        {
        }
    }

    public class CategoryItemData
    {
        public string link = "";
        public string presentationid = "";
        public string imglink = "";
        public string presentationname = "";
        public ArrayList subcategoryitemlist;

        public ArrayList ThumbnailDataList;
        public string region_info = "";
        public MainPage.MoreclickDelegate clickEvent;
        /// <summary>
        /// The loader that fetched this item, for its later tab and thumbnail loads.
        /// </summary>
        public FreeContentList_Dradefen GetData;
        /// <summary>
        /// get_subcategory_list sets this to 0 when it starts fetching this item's tab list and adds
        /// one when that fetch fails. No code compares it against a limit.
        /// </summary>
        public int error_cnt;

        public CategoryItemData()
        {
            region_info = "";
            link = "";
            presentationid = "";
            imglink = "";
            presentationname = "";
            subcategoryitemlist = new ArrayList();
            ThumbnailDataList = new ArrayList();
            clickEvent = null;
            error_cnt = 0;
        }

        /// <summary>
        /// The two ArrayLists and clickEvent are assigned by reference, so the copy and the source
        /// share the same lists.
        /// </summary>
        public CategoryItemData(CategoryItemData tempcopy)
        {
            region_info = tempcopy.region_info;
            link = tempcopy.link;
            presentationid = tempcopy.presentationid;
            imglink = tempcopy.imglink;
            subcategoryitemlist = tempcopy.subcategoryitemlist;
            ThumbnailDataList = tempcopy.ThumbnailDataList;
            presentationname = tempcopy.presentationname;
            clickEvent = tempcopy.clickEvent;
            error_cnt = tempcopy.error_cnt;
        }
    }

    public class ActionLog
    {
        public string action_type = "";
        public string action_uri = "";
        public string mimetype = "";
        public string price = "";

        public ActionLog()
        {
        }
    }

    internal class CommonStringPath
    {
        public static string commonpath = "";
        public static string commongamepath = "";

        /// <summary>
        /// Both paths stay empty until this runs, so callers must call it before reading commonpath
        /// or commongamepath.
        /// </summary>
        public static void InitPath()
        {
            commonpath = RegistryOperations.GetDataPath();
            commongamepath = RegistryOperations.GetGamePathToReg();
        }

        public CommonStringPath()
        {
        }
    }
}
