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
        /// Kind selects how Uri is played: 0 image, 1 gif, 2 flash, 3 video, 4 link, 5 popup.
        /// </summary>
        public int Kind = 0;//0为图片，1为gif图片,2为flash,3为视频，4为link，5为弹出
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
        /// This goes up by one on each failed download of this item and is reset to 0 on success.
        /// It is compared against MAX_ERROR_CNT.
        /// </summary>
        public int error_cnt;//当该内容下载失败该属性加1，当内容成功下载时设为0，错误次数不得超过常量MAX_ERROR_CNT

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
