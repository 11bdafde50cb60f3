/*
 * Declares types shared across the fenvania namespace, including delegate signatures for UI,
 * download, playlist and settings callbacks. It also declares small structs and enums that carry
 * playlist, content, logging and download-file data between classes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Web;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shell;
using System.Windows.Forms.Integration;
using System.CodeDom.Compiler;
using System.Windows.Markup;

namespace fenvania
{
    
    public delegate void PromotionDelegate(string type);


    public delegate void MouseEnterDelegate(MainWindow test);
    public delegate void MouseLeaveDelegate(MainWindow test);
    public delegate void RenameclickDelegate(MainWindow test);

    public delegate void SetEULADelegate();
    public delegate void Refresh3Delegate();   

    public delegate void ChangeSkinDelegate(String foldername);

    public delegate void DownloadDelegate(int i);

    public delegate void PlyDelegate(String action); 

    public delegate void PlaylistDelegate(AddtoPlaylist playlist, int i);


    public delegate void NewPlyDelegate();
    public delegate void NewPlyDelegate2();
    public delegate void AddNewPlyDelegate(AddNewPlaylist playlist, int i);
    public delegate void AddNewPlyDelegate2();

    public delegate void noarg();
    public delegate void SelectedDelegate(PackageItem packageitem);

    public delegate void WarningclickDelegate(int i);

    public delegate void Download_Success(String spcontentid);
    public delegate void SettingClose();

    /// <summary>
    /// Pairs a playlist's display name with its id.
    /// </summary>
    public struct PlaylistInfo
    {
        public String name;
        public String id;
    }
    public enum ContentType
    {
        featured,
        free,
        all,
        premium
    }

    public enum PlayListMode
    {
        Show,
        Hide
    }
    public enum ContentPrice
    {
        all,
        free,
        paid
    }
    /// <summary>
    /// Values are assigned in order from Error = 0 to None = 5.
    /// </summary>
    [Flags]
    public enum LogLevel
    {
        Error     = 0,
        Info      = 1,
        Debug     = 2,
        Waring    = 3,
        Session   = 4, 
        None      = 5
    }

    /// <summary>
    /// Pairs an id with an untyped ArrayList, so readers must cast each element they take out.
    /// </summary>
    public struct PlyId
    {
        public String id;
        public ArrayList list;
    };
    /// <summary>
    /// Takes a single bool argument, named b_error.
    /// </summary>
    public delegate void RequestCompleted(bool b_error);

    /// <summary>
    /// Mixes download data (source URL, target directory, file name, id, shown name) with
    /// references to the Canvas and Image controls tied to that file.
    /// </summary>
    public struct DWFILEINFO
    {
        public string strFileUrl;
        public string strFileDir;
        public string strFileName;
        public Canvas thiscanvas;
        public System.Windows.Controls.Image warimg;
        public string strId;
        public string strShowFileName;
    }
}
