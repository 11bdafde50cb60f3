/*
 * Decides, for one content item, whether the UI should offer a local copy, a preview, a download
 * or a premium stream, and whether a buy action is available. Check first resolves a local file
 * through GetFilePath, which merges candidates from the per-user and shared DownloadHislist.xml
 * with a registry install path, and for archive entries looks in the extracted folder for an epub
 * or for mp3s listed in an m3u playlist; GetFileType then classifies the chosen path. When nothing
 * local qualifies, Check and CheckWithoutLocalFile walk the item's preview, download and premium
 * URIs in an order set by IsFree and Paid, and UrlAvailable classifies each URI from its MIME type
 * or, failing that, from its suffix, possibly by requesting the URL. Results stay in instance
 * fields read later through getPlayType, canPlay, canBuy, getButtonString and getAudiobookList,
 * and the chosen action is written into the main window's action log. MimeType holds the numeric
 * kinds shared by all of these steps.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;
using System.Linq;
using System.Windows;
using System. Threading;
using System. Collections.Generic;
using System. Collections;
using System.Windows.Controls;

using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;

namespace fenvania
{
#region   PlayerManager
    /// <summary>
    /// Bound to one ContentData; the current user id, region and provider lookup come through the
    /// MainWindow it is given, and the getters only return meaningful values after Check or
    /// CheckWithoutLocalFile has run.
    /// </summary>
    public class PlayerManager
    {
        /// <summary>
        /// Last resolved suffix, kind and URI. GetLocaleFileInfo overwrites it, and so does every
        /// UrlAvailable(TypeUri) call that passes its empty check, so after a check it holds the
        /// URI that was chosen, or an empty URI with Kind NONE when none was.
        /// </summary>
        private PlayType _PlayType;
        /// <summary>
        /// True when the last check found some action: local play, preview, download or premium.
        /// </summary>
        private bool _Play;
        /// <summary>
        /// Set only in the branch for items that are neither free nor paid. It is not cleared when
        /// no playable URI is found, so canBuy can be true while canPlay is false.
        /// </summary>
        private bool _Buy;
        /// <summary>
        /// Not cleared when a check ends without a result, so it keeps the caption from an earlier
        /// successful check.
        /// </summary>
        private string _ButtonString;
        /// <summary>
        /// Only assigned in the archive branch of GetFilePath, so it is null until an archive
        /// candidate reaches the playlist step, and later checks that take another path leave the
        /// earlier list in place.
        /// </summary>
        private ArrayList _AudiobookList;

        ContentData m_Data;
        MainWindow main_win;
        /// <summary>
        /// Only stores the references; no file, registry or network access happens until Check or
        /// CheckWithoutLocalFile is called.
        /// </summary>
        public PlayerManager(ContentData data,MainWindow mainwindow)
        {
            m_Data = data;
            main_win = mainwindow;
        }
        /// <summary>
        /// GetFilePath sets this when it visits a ".zip" candidate, and GetFileType reads it to
        /// tell audiobook mp3s from plain ones, so GetFilePath must run first.
        /// </summary>
        private bool b_zip;
        /// <summary>
        /// Builds the candidate local paths for m_Data, each one the FileSaveDir text followed
        /// directly by the FileName text, so FileSaveDir is expected to end with a separator:
        /// "D:\dl\" and "a.zip" give "D:\dl\a.zip".
        /// </summary>
        private ArrayList ReadDownloadHisList()
        {
            ArrayList Savedir = new ArrayList();
            // Returns an empty list only when neither history file exists; if just the shared one
            // exists, the per-user block below is skipped and the shared file alone is consulted.
            if (!File.Exists(CommonStringPath.commonpath + main_win.UserManager.m_UserId + "\\DownloadHislist.xml"))
            {
                if (!File.Exists(CommonStringPath.commonpath + "\\DownloadHislist.xml"))
                {
                    return Savedir;
                }
            }
            if (File.Exists(CommonStringPath.commonpath + main_win.UserManager.m_UserId + "\\DownloadHislist.xml"))
            {
                try
                {
                    XmlDocument playerxml = new XmlDocument();
                playerxml.Load(CommonStringPath.commonpath + main_win.UserManager.m_UserId + "\\DownloadHislist.xml");
                XmlNode node = playerxml.SelectSingleNode("CONTENTLIST");
                if (node != null)
                {
                    try
                    {
                        // A dedicated node named ITEM_ plus the content id wins outright: its
                        // single path is returned without scanning other items or reading the
                        // shared history. Any error in this lookup falls through to the scan.
                        XmlNode Item = node.SelectSingleNode("ITEM_" + m_Data.SPContentID);
                        if (Item != null)
                        {
                            Savedir.Add(Item.SelectSingleNode("FileSaveDir").InnerText + Item.SelectSingleNode("FileName").InnerText);
                            return Savedir;
                        }
                    }
                    catch
                    {
                    }
                    XmlNodeList nodelist = node.ChildNodes;
                    for (int i = 0; i < nodelist.Count; i++)
                        {
                            if (nodelist.Item(i).Name == "ITEM")
                            {
                                // Entries without SpID match on the content id alone; entries with
                                // SpID must also match m_Data.SPID. Every match is added, so
                                // repeated entries give several candidates in document order.
                                if (nodelist.Item(i).SelectSingleNode("SpID")==null)
                                {
                                    if (nodelist.Item(i).SelectSingleNode("SpContentID").InnerText == m_Data.SPContentID)
                                    {
                                        Savedir.Add(nodelist.Item(i).SelectSingleNode("FileSaveDir").InnerText + nodelist.Item(i).SelectSingleNode("FileName").InnerText);
                                    }
                                    continue;
                                }
                                
                                if (nodelist.Item(i).SelectSingleNode("SpID").InnerText == m_Data.SPID && nodelist.Item(i).SelectSingleNode("SpContentID").InnerText == m_Data.SPContentID)
                                {
                                    Savedir.Add(nodelist.Item(i).SelectSingleNode("FileSaveDir").InnerText + nodelist.Item(i).SelectSingleNode("FileName").InnerText);
                                }
                            }
                        }
                    }
                    
                }
                catch
                {
                }
            }
            // A failure while reading the per-user file keeps the paths added before the error and
            // still goes on here. Shared-history results are appended after the per-user ones, so
            // GetFilePath tries per-user paths first.
            if (File.Exists(CommonStringPath.commonpath + "\\DownloadHislist.xml"))
            {
                Savedir=IsItemHaddownloaded(Savedir);
            }
            return Savedir;
        }
        /// <summary>
        /// Looks under HKEY_CURRENT_USER\SOFTWARE for a fixed vendor subkey whose child keys are
        /// named by content id, and returns the data of the value listed first by GetValueNames in
        /// the child key matching contentID. Returns "" when the vendor key, the child key or any
        /// value is missing.
        /// </summary>
        public  string launchFromID(string contentID)
        {
            string registryPath = "SOFTWARE";
            RegistryKey softwareKey = Registry.CurrentUser.OpenSubKey(registryPath);
            string strFilepath = "";
            string[] softwareKeyNames = softwareKey.GetSubKeyNames();
            int isexist = 0;
            if (softwareKeyNames.Length > 0)
            {
                for (int i = 0; i < softwareKeyNames.Length; i++)
                {
                    if (softwareKeyNames[i] == "Oberon Media")
                    {
                        isexist = 1; break;
                    }
                }
            }
            if (isexist == 1)
            {
                try
                {
                    string path = registryPath + "\\Oberon Media";
                    RegistryKey OaidKey = Registry.CurrentUser.OpenSubKey(path);
                    if (OaidKey.SubKeyCount > 0)
                    {
                        string[] OaidName = OaidKey.GetSubKeyNames();
                        for (int i = 0; i < OaidName.Length; i++)
                        {
                            // An exact, case-sensitive string comparison against the subkey names.
                            if (contentID == OaidName[i])
                            {
                                string path_assetid = path + "\\" + OaidName[i];
                                RegistryKey AssetIdKey = Registry.CurrentUser.OpenSubKey(path_assetid);
                                string[] keyName = AssetIdKey.GetValueNames();
                                if (keyName.Length > 0)
                                {
                                    strFilepath = Convert.ToString(AssetIdKey.GetValue(keyName[0]));
                                }
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // strFilepath is only assigned right before the loop ends, so an error while
                    // opening or reading keys returns "".
                    return strFilepath;
                }
            }
            return strFilepath;
        }


        /// <summary>
        /// Appends to oldlist at most one path for m_Data, from the registry or the shared history.
        /// When launchFromID finds an install path, that path is appended and the file recorded in
        /// the shared history is deleted if it exists; otherwise the recorded path is appended.
        /// Example: the registry gives "C:\Games\x.exe" and the history records "D:\dl\x.exe",
        /// which exists; the list gains "C:\Games\x.exe" and "D:\dl\x.exe" is removed from disk.
        /// </summary>
        private ArrayList IsItemHaddownloaded(ArrayList oldlist)
        {

            try
            {
                // The registry lookup uses the content id alone and runs before the history is
                // read.
                string keeppath = launchFromID(m_Data.SPContentID);
                string oldpath = "";
                XmlDocument playerxml = new XmlDocument();
                playerxml.Load(CommonStringPath.commonpath + "\\DownloadHislist.xml");
                XmlNode node = playerxml.SelectSingleNode("CONTENTLIST");
                // A missing CONTENTLIST root makes this throw, and the outer catch then returns
                // oldlist unchanged.
                XmlNodeList nodelist = node.ChildNodes;

                try
                {
                    XmlNode Item = node.SelectSingleNode("ITEM_" + m_Data.SPContentID);
                    if (Item != null)
                    {
                        oldpath = Item.SelectSingleNode("FileSaveDir").InnerText + Item.SelectSingleNode("FileName").InnerText;
                    }
                }
                catch
                {

                }
                // Each matching ITEM entry overwrites oldpath, so the last match wins over earlier
                // entries and over the ITEM_ node. Unlike ReadDownloadHisList, SpID is not
                // compared here.
                for (int i = 0; i < nodelist.Count; i++)
                {
                    if ("ITEM" == nodelist.Item(i).Name)
                    {
                        XmlNode tempnode = nodelist.Item(i).SelectSingleNode("SpContentID");
                        if (tempnode != null && tempnode.InnerText == m_Data.SPContentID)
                        {
                            oldpath = nodelist.Item(i).SelectSingleNode("FileSaveDir").InnerText + nodelist.Item(i).SelectSingleNode("FileName").InnerText;
                        }
                    }
                }

                if (keeppath != "")
                {
                    if (keeppath != "")
                    {
                        oldlist.Add(keeppath);
                    }
                    if (oldpath != "")
                    {
                        if (File.Exists(oldpath))
                        {
                            try
                            {
                                // A failed delete is only written to the console; the registry
                                // path has already been added, so the returned list is the same.
                                File.Delete(oldpath);

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.ToString());
                            }
                        }
                    }
                }
                else
                {
                    if (oldpath != "")
                    {
                        oldlist.Add(oldpath);
                    }
                }
                return oldlist;
            }
            catch (Exception)
            {
                return oldlist;
            }
        }

        /// <summary>
        /// Returns a fresh PlayType. Its Uri is "" when there is no history entry or an error
        /// occurred, and "FileNotExist" when entries exist but none resolves to a file; GetFileType
        /// classifies both as NONE.
        /// </summary>
        private PlayType GetLocaleFileInfo()
        {
            PlayType myPlayType = new PlayType();
            myPlayType.Uri = GetFilePath();
            myPlayType.Kind = GetFileType(myPlayType.Uri);
            return myPlayType;
        }

        /// <summary>
        /// Tries the candidates in order and returns the first that resolves. A plain candidate
        /// resolves when its file exists. A ".zip" candidate is not opened: its extracted folder,
        /// built from the user id, region, main category, provider name and item name, is searched
        /// for an epub and otherwise for an existing mp3 listed in an m3u playlist.
        /// </summary>
        private string GetFilePath()
        {
            try
            {
                ArrayList Uris = new ArrayList();
                b_zip = false;
                Uris = ReadDownloadHisList();
                if (Uris.Count == 0)
                {
                    return "";
                }

                for (int i = 0; i < Uris.Count; i++)
                {
                    // Detection is by ".zip" anywhere in the path, case-sensitive. The archive
                    // file itself need not exist; only the extracted folder is used.
                    if (Uris[i].ToString().Contains(".zip"))
                    {
                        b_zip = true;
                        // Example: user "u1", region "r1", category "audiobook", provider "sp" and
                        // name "Tale" give commonpath + "u1\r1\audiobook\sp\Tale".
                        string dirname = CommonStringPath.commonpath + main_win.UserManager.m_UserId + "\\" + main_win.UserManager.region_info + "\\" + m_Data.MainCategoryID + "\\" + main_win.UserManager.GetFeatureContentList.GetSpInfo(m_Data, "spname") + "\\" + m_Data.Name;
                        // The search matches ".epub" anywhere in a lower-cased path, so a ".cepub"
                        // file also counts here. On a hit the folder is walked a second time to
                        // fetch the result.
                        if (IsSuffixExists(dirname, ".epub") != "")
                        {
                            return IsSuffixExists(dirname, ".epub");
                        }
                        // An existing playlist is preferred. Only when none is found is
                        // PLAYLIST_New.M3U written into the folder, and a folder without mp3s
                        // gives "" and then an empty list.
                        string m3ufilepath = IsSuffixExists(dirname, ".m3u");
                        if (m3ufilepath == "")
                        {
                            m3ufilepath = CreatM3UFile(dirname);
                        }
                        ArrayList m3udata = ReadInfoFromM3U(m3ufilepath);
                        // Assigned even when the list is empty or none of its files exist.
                        _AudiobookList = m3udata;
                        // The first listed mp3 that exists on disk is returned; if none exists,
                        // the outer loop moves on to the next candidate.
                        for (int j = 0; j < m3udata.Count; j++)
                        {
                            FileInfo fm3u = new FileInfo(m3udata[j].ToString());

                            if ((m3udata[j].ToString().Contains(".mp3")) && (fm3u.Exists))
                            {
                                return m3udata[j].ToString();
                            }
                        }
                    }
                    else
                    {
                        // A missing plain candidate is skipped and the next one is tried.
                        FileInfo f = new FileInfo(Uris[i].ToString());
                        if (f.Exists)
                        {
                            return Uris[i].ToString();
                        }
                    }
                }

                // Distinct from "": Check treats this marker as a local hit even though
                // GetFileType classifies it as NONE.
                return "FileNotExist";
            }
            catch
            {
                // Any exception, for example from the provider-name lookup, reports no local file.
                return "";
            }
            


        }
        

        /// <summary>
        /// Classifies by substring anywhere in the path, not by the final extension, and the first
        /// test that matches wins, so "D:\x.epub\a.mp3" is ADE. Archive mp3s give WMPAUDIOBOOK (7)
        /// and other mp3s give WMP (2); ".exe" and ".html" both give EXE.
        /// </summary>
        private int GetFileType(string uri)
        {
            // ".cepub" is tested before ".epub" because every ".cepub" path also contains ".epub".
            if (uri.Contains(".cepub"))
            {
                return MimeType.CADE;
            }
            else if (uri.Contains(".epub"))
            {
                return MimeType.ADE;
            }
            
            else if (uri.Contains(".mp3"))
            {
                if (b_zip) return MimeType.WMPAUDIOBOOK;
                return MimeType.WMP;
            }
            else if (uri.Contains(".exe"))
            {
                return MimeType.EXE;
            }
            else if (uri.Contains(".html"))
            {
                return MimeType.EXE;
            }
            else if (uri.Contains(".pdf"))
            {
                return MimeType.PDF;
            }
            else if (uri.Contains(".txt") || uri.Contains(".doc") || uri.Contains(".docx") || uri.Contains(".ppt") || uri.Contains(".pptx") || uri.Contains(".xls") || uri.Contains(".xlsx"))
            {
                return MimeType.FILE;
            }
            else
            {
                // Both "" and "FileNotExist" end here.
                return MimeType.NONE;
            }
        }
        /// <summary>
        /// Walks srcPath depth first and appends every file path to filelist, which is changed in
        /// place and also returned. Entries come in the order Directory.GetFileSystemEntries
        /// returns them. An error in a folder silently ends that folder's walk; files already added
        /// stay in the list.
        /// </summary>
        private ArrayList GetFileList(string srcPath,ArrayList filelist)
        {
            try
            {
			    string[] fileOrDirArray = Directory.GetFileSystemEntries(srcPath);

                foreach (string fileOrDir in fileOrDirArray)
                {
                if (Directory.Exists(fileOrDir))
                    GetFileList(fileOrDir, filelist);
                else
                    filelist.Add(fileOrDir);
                }
                
            }
            catch
            {
                
            }
            return filelist;

        }
        /// <summary>
        /// Returns the mp3 lines of a playlist as paths; a missing file gives an empty list. Only
        /// lines containing lowercase ".mp3" are kept, so blank lines and other entries are
        /// dropped.
        /// </summary>
        private ArrayList ReadInfoFromM3U(string filepath)
        {
            int index = filepath.LastIndexOf("\\");
            string dir = index == -1 ? "" : filepath.Substring(0, index);
            ArrayList m3udata = new ArrayList();
            // A case-sensitive test on the whole path, so only this exact casing gets the
            // relative-path treatment below.
            bool oldnew = !filepath.Contains("PLAYLIST.M3U");//true为PLAYLIS_NEW.M3U创建，false为PLAYLIST.M3U            
            if (File.Exists(filepath))
            {
                string[] str = File.ReadAllLines(filepath);
                foreach(string tmpstr in str)
                {
                    if (tmpstr.Contains(".mp3"))//for playlist.m3u change format
                    {
                        string tempfilename = tmpstr.ToString().Replace("/", "\\");
                        // Entries of PLAYLIST.M3U are taken as relative to its folder:
                        // "disc1/01.mp3" in "C:\b\PLAYLIST.M3U" becomes "C:\b\disc1\01.mp3".
                        // Entries of other playlists, such as the one CreatM3UFile writes with
                        // full paths, are used exactly as written.
                        if (!oldnew)
                        {
                            tempfilename = dir + "\\" + tempfilename;
                            m3udata.Add(tempfilename);
                        }
                        else
                        {
                            m3udata.Add(tmpstr);
                        }
                    }
                }                
            }          
            return m3udata;
        }
        /// <summary>
        /// Writes PLAYLIST_New.M3U into dirname, listing every mp3 found anywhere under it sorted
        /// by bare file name rather than by folder. Returns the playlist's path, or "" when the
        /// folder is missing, holds no mp3 or an error occurs.
        /// </summary>
        private string CreatM3UFile(string dirname)
        {            
            if (!Directory.Exists(dirname))
            {
                return "";
            }
            try
            {                
                ArrayList filelist = new ArrayList();
                // Keyed by bare file name, so two mp3s with the same name in different subfolders
                // make Add throw, and the catch then returns "" without writing a playlist.
                SortedDictionary<string, string> list = new SortedDictionary<string, string>();                
                filelist = GetFileList(dirname, filelist);
                // Sized for all files, not only mp3s, so the slots after the last mp3 stay null
                // and are written as blank lines, which ReadInfoFromM3U skips. Example:
                // "b\02.mp3", "a\01.mp3" and "cover.jpg" give lines for 01.mp3 and 02.mp3, then
                // one blank line.
                string[] m3ulist = new string[filelist.Count];
                string name = "";
                int position = 0;
                int j = 0;
                for (int i = 0; i < filelist.Count; i++)
                {
                    string suffix = filelist[i].ToString();
                    if (suffix.ToLower().Contains(".mp3"))
                    {
                        position = suffix.LastIndexOf("\\");
                        name = suffix.Substring(position + 1);
                        list.Add(name, suffix);
                    }
                }
                foreach (KeyValuePair<string, string> de in list)
                {
                    m3ulist[j] = de.Value;
                    j++;
                }

                if (j != 0)
                {
                    dirname += "\\PLAYLIST_New.M3U";
                    // Replaces any earlier file of this name; GetFilePath only calls this method
                    // when no ".m3u" was found, so an existing playlist is reused instead.
                    File.WriteAllLines(dirname, m3ulist);
                    return dirname;
                }
                else
                {
                    return "";
                }
            }           
            catch (Exception )
            {
                return "";
            }
        }
        /// <summary>
        /// Returns the path of an entry whose lower-cased path contains the suffix. When several
        /// match, the last entry visited wins. A later subfolder with no match leaves an earlier
        /// result in place.
        /// </summary>
        private static string IsSuffixExists(string srcPath, string suffix)
        {

            string retfile = "";
            try
            {
                if (!Directory.Exists(srcPath))
                {
                    return "";
                }

                string[] fileOrDirArray = Directory.GetFileSystemEntries(srcPath);

                foreach (string fileOrDir in fileOrDirArray)
                {
                    // The whole lower-cased path is tested, so suffix must be lower case, a folder
                    // whose name contains it matches as an entry without being searched, and if
                    // srcPath itself contains the suffix, every entry matches.
                    if (fileOrDir.ToLower().Contains(suffix))
                    {
                        retfile = fileOrDir;
                    }
                    else if (Directory.Exists(fileOrDir))
                    {
                        string found = IsSuffixExists(fileOrDir, suffix);
                        if (found != "")
                            retfile = found;
                    }
                }
            }
            catch
            {
            }
            return retfile;
        }

      
        /// <summary>
        /// Resolves the action for m_Data, preferring a local copy, and records it in the fields
        /// and the action log. Remote fallbacks by item state: free items try preview, download,
        /// premium; paid items try premium, then download; other items set the buy flag from
        /// getpackageurl, then try preview, then download. Each UrlAvailable call rewrites
        /// _PlayType, so the last URI tested is the one kept. When nothing applies, play is off,
        /// _PlayType is cleared and a new ActionLog replaces the old one.
        /// </summary>
        public void Check()
        {
            try
            {
                _Buy = false;

                _PlayType = GetLocaleFileInfo();

                // Taken for a resolved path of known kind and also for the "FileNotExist" marker,
                // which is then logged with mimetype "NONE". A path of kind NONE, such as
                // "D:\a.jpg", falls through to the remote URIs.
                if ((_PlayType.Uri != "" && _PlayType.Kind != MimeType.NONE) || (_PlayType.Uri == "FileNotExist"))
                {
                    _Play = true;
                    // A local copy always gets the play caption, never the preview one.
                    _ButtonString = CheckPlayWording(m_Data.MainCategoryID);

                    // The existing log object is updated in place; only the paths that end without
                    // a result replace it with a new ActionLog.
                    main_win.m_actionlog.action_type = "5";//LOCALPLAYER_START
                    main_win.m_actionlog.action_uri = _PlayType.Uri;
                    main_win.m_actionlog.mimetype = MimeType.getName(_PlayType.Kind);
                    return;
                }
                // IsFree is tested before Paid, so an item flagged as both follows the free order.
                if (m_Data.IsFree == "1")
                {
                    if (UrlAvailable(m_Data.PreviewURI))
                    {
                        _Play = true;
                        _ButtonString = CheckPreviewWording(m_Data.MainCategoryID);
                        main_win.m_actionlog.action_type = "1";
                        main_win.m_actionlog.action_uri = m_Data.PreviewURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.PreviewURI.MIMEType;
                        return;
                    }
                    if (UrlAvailable(m_Data.DownloadURI))
                    {
                        _Play = true;
                        _ButtonString = CommonString.strDownload;
                        main_win.m_actionlog.action_type = "3";
                        main_win.m_actionlog.action_uri = m_Data.DownloadURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.DownloadURI.MIMEType;
                        return;
                    }
                    if (UrlAvailable(m_Data.PremiumURI))
                    {
                        _Play = true;
                        _ButtonString = CheckPlayWording(m_Data.MainCategoryID);
                        main_win.m_actionlog.action_type = "2";
                        main_win.m_actionlog.action_uri = m_Data.PremiumURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.PremiumURI.MIMEType;
                        return;
                    }
                }
                else if (m_Data.Paid == "1")
                {
                    // Paid items never fall back to the preview URI.
                    if (UrlAvailable(m_Data.PremiumURI))
                    {
                        _Play = true;
                        _ButtonString = CheckPlayWording(m_Data.MainCategoryID);
                        main_win.m_actionlog.action_type = "2";
                        main_win.m_actionlog.action_uri = m_Data.PremiumURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.PremiumURI.MIMEType;
                        return;
                    }
                    if (UrlAvailable(m_Data.DownloadURI))
                    {
                        _Play = true;
                        _ButtonString = CommonString.strDownload;
                        main_win.m_actionlog.action_type = "3";
                        main_win.m_actionlog.action_uri = m_Data.DownloadURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.DownloadURI.MIMEType;
                        return;
                    }
                }
                else
                {
                    // The buy flag only needs getpackageurl to parse with new Uri, and it stays
                    // set even if no preview or download is found below.
                    if (UrlAvailable(m_Data.getpackageurl))
                    {
                        _Buy = true;
                    }
                    if (UrlAvailable(m_Data.PreviewURI))
                    {
                        _Play = true;
                        _ButtonString = CheckPreviewWording(m_Data.MainCategoryID);
                        main_win.m_actionlog.action_type = "1";
                        main_win.m_actionlog.action_uri = m_Data.PreviewURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.PreviewURI.MIMEType;
                        return;
                    }
                    if (UrlAvailable(m_Data.DownloadURI))
                    {
                        _Play = true;
                        _ButtonString = CommonString.strDownload;
                        main_win.m_actionlog.action_type = "3";
                        main_win.m_actionlog.action_uri = m_Data.DownloadURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.DownloadURI.MIMEType;
                        return;
                    }
                }
                // Clearing Kind and Uri undoes what the last rejected UrlAvailable call stored;
                // Suffix keeps that call's value.
                _Play = false;
                _PlayType.Kind = MimeType.NONE;
                _PlayType.Uri = "";
                main_win.m_actionlog = new ActionLog();
            }
            catch
            {
                // Any exception, including a failed request during suffix detection in
                // UrlAvailable, ends in the same cleared state; _Buy and _ButtonString keep
                // whatever they held at that point.
                _Play = false;
                _PlayType.Kind = MimeType.NONE;
                _PlayType.Uri = "";
                main_win.m_actionlog = new ActionLog();

            }
        }
//检测没有本地文件时，只能播放和购买
        public void CheckWithoutLocalFile()
        {
            try
            {
                _Buy = false;
                _PlayType = new PlayType();


                if (m_Data.IsFree == "1")
                {
                    if (UrlAvailable(m_Data.PreviewURI))
                    {
                        _Play = true;
                        _ButtonString = CheckPreviewWording(m_Data.MainCategoryID);
                        main_win.m_actionlog.action_type = "1";
                        main_win.m_actionlog.action_uri = m_Data.PreviewURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.PreviewURI.MIMEType;
                        return;
                    }
                    if (UrlAvailable(m_Data.DownloadURI))
                    {
                        _Play = true;
                        _ButtonString = CommonString.strDownload;
                        main_win.m_actionlog.action_type = "3";
                        main_win.m_actionlog.action_uri = m_Data.DownloadURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.DownloadURI.MIMEType;
                        return;
                    }
                    if (UrlAvailable(m_Data.PremiumURI))
                    {
                        _Play = true;
                        _ButtonString = CheckPlayWording(m_Data.MainCategoryID);
                        main_win.m_actionlog.action_type = "2";
                        main_win.m_actionlog.action_uri = m_Data.PremiumURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.PremiumURI.MIMEType;
                        return;
                    }
                }
                else if (m_Data.Paid == "1")
                {
                    if (UrlAvailable(m_Data.PremiumURI))
                    {
                        _Play = true;
                        _ButtonString = CheckPlayWording(m_Data.MainCategoryID);
                        main_win.m_actionlog.action_type = "2";
                        main_win.m_actionlog.action_uri = m_Data.PremiumURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.PremiumURI.MIMEType;
                        return;
                    }
                    if (UrlAvailable(m_Data.DownloadURI))
                    {
                        _Play = true;
                        _ButtonString = CommonString.strDownload;
                        main_win.m_actionlog.action_type = "3";
                        main_win.m_actionlog.action_uri = m_Data.DownloadURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.DownloadURI.MIMEType;
                        return;
                    }
                }
                else
                {
                    if (UrlAvailable(m_Data.getpackageurl))
                    {
                        _Buy = true;
                    }
                    if (UrlAvailable(m_Data.PreviewURI))
                    {
                        _Play = true;
                        _ButtonString = CheckPreviewWording(m_Data.MainCategoryID);
                        main_win.m_actionlog.action_type = "1";
                        main_win.m_actionlog.action_uri = m_Data.PreviewURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.PreviewURI.MIMEType;
                        return;
                    }
                    if (UrlAvailable(m_Data.DownloadURI))
                    {
                        _Play = true;
                        _ButtonString = CommonString.strDownload;
                        main_win.m_actionlog.action_type = "3";
                        main_win.m_actionlog.action_uri = m_Data.DownloadURI.Value;
                        main_win.m_actionlog.mimetype = m_Data.DownloadURI.MIMEType;
                        return;
                    }
                }
                _Play = false;
                _PlayType.Kind = MimeType.NONE;
                _PlayType.Uri = "";
                main_win.m_actionlog = new ActionLog();
            }
            catch
            {
                _Play = false;
                _PlayType.Kind = MimeType.NONE;
                _PlayType.Uri = "";
                main_win.m_actionlog = new ActionLog();

            }
        }
        /*
       *获得mimetype类型，并返回类型种类
       */
        private int get_mimetype_kind(string mimetype)
        {
            if (mimetype == null)
            {
                return MimeType.NONE;
            }
            mimetype = mimetype.Replace("\r", "");
            mimetype = mimetype.Replace("\n", "");
            mimetype = mimetype.Replace("\t", "");
            mimetype = mimetype.Replace(" ", "");
            if (mimetype.Equals(""))
            {
                return MimeType.NONE;
            }

            if (string.CompareOrdinal(mimetype, "application/vnd.adobe.adept+xml") == 0)
            {
                return MimeType.ACSMDOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "application/zip") == 0)
            {
                return MimeType.ZIPDOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "AUER") == 0)
            {
                return MimeType.MP3DOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "OBERON") == 0)
            {
                return MimeType.EXEDOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "application/octet-stream") == 0)
            {
                return MimeType.EXEDOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "book") == 0)
            {
                return MimeType.CEPUBDOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "EPUB") == 0)
            {
                return MimeType.EPUBDOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "application/epub+zip") == 0)
            {
                return MimeType.EPUBDOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "MEDIAPLAYER") == 0)
            {
                return MimeType.WMP;
            }
            // Served as audio/mpeg, a URI is a WMP stream, whereas the same URI classified by its
            // ".mp3" suffix would be MP3DOWNLOAD.
            if (string.CompareOrdinal(mimetype, "audio/mpeg") == 0)
            {
                return MimeType.WMP;
            }
            if (string.CompareOrdinal(mimetype, "audio/x-ms-wma") == 0)
            {
                return MimeType.WMP;
            }
            if (string.CompareOrdinal(mimetype, "audio/aac") == 0)
            {
                return MimeType.WMP;
            }
            if (string.CompareOrdinal(mimetype, "audio/aacp") == 0)
            {
                return MimeType.WMP;
            }
            if (string.CompareOrdinal(mimetype, "application/ogg") == 0)
            {
                return MimeType.WMP;
            }
            if (string.CompareOrdinal(mimetype, "application/x-ms-application") == 0)
            {
                return MimeType.UDNREADER;
            }
            if (string.CompareOrdinal(mimetype, "application/pdf") == 0)
            {
                return MimeType.PDFDOWNLOAD;
            }
            if (string.CompareOrdinal(mimetype, "text/html") == 0)
            {
                return MimeType.BROWSER;
            }

            return MimeType.UNKNOWN;
        }
        /*
         * 通过url查找资源后缀
         */
        private string get_Suffix_From_Url(string url_Path)
        {
            string resourceName = "";
            if (string.IsNullOrEmpty(url_Path))
            {
                return resourceName;
            }
            // A value with no "/" makes Remove throw ArgumentOutOfRangeException, which is not
            // caught here.
            resourceName = url_Path.Remove(0, url_Path.LastIndexOf("/"));

            if (resourceName.LastIndexOf("?") != -1)
            {
                resourceName = resourceName.Remove(resourceName.IndexOf("?"));
            }
            if (resourceName.LastIndexOf(".") != -1)
            {
                resourceName = resourceName.Remove(0, resourceName.LastIndexOf("."));
                if (resourceName != "")
                    return Trim(resourceName);
            }
            // Reached only when the last segment has no dot. GetResponse follows redirects by
            // default, so ResponseUri is the final address, and only headers are used before the
            // response is closed. Request errors such as WebException reach the caller, and
            // Check's catch then clears the result.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url_Path);

            httpWebRequest.UserAgent = "IE";
            WebResponse httpWebResponse = httpWebRequest.GetResponse();
            string responseUri = httpWebResponse.ResponseUri.ToString();
            string[] str = httpWebResponse.Headers.GetValues("Content-Disposition");
            httpWebResponse.Close();
            resourceName = responseUri.Remove(0, responseUri.LastIndexOf("/"));
            if (resourceName.LastIndexOf("?") != -1)
            {
                // Here the text from the last "?" onward is kept, so the dot search runs over the
                // query string of the final address: "/get?f=a.epub" gives "?f=a.epub" and then
                // ".epub".
                resourceName = resourceName.Remove(0, resourceName.LastIndexOf("?"));
            }
            if (resourceName.LastIndexOf(".") != -1)
            {
                resourceName = resourceName.Remove(0, resourceName.LastIndexOf("."));
                if (resourceName != "")
                    return Trim(resourceName);
            }
            // A header such as attachment; filename="a.epub" yields the text from its last dot,
            // closing quote included, and Trim reduces that to ".epub".
            if (str != null && str.Length > 0)
            {
                foreach (string temp in str)
                {
                    if (temp.LastIndexOf(".") != -1)
                    {
                        resourceName = temp.Remove(0, temp.LastIndexOf("."));
                        if (resourceName != "")
                            return Trim(resourceName);
                    }
                }

            }
            // With no dot anywhere, the last segment of the final address, such as "/download",
            // comes back unchanged, and get_suffix_kind later maps it to BROWSER.
            return Trim(resourceName);
        }
        /*
         * 把一些带?的后缀还原
         */
        private string Trim(string source)
        {
            if (source.Contains(".pdf"))
            {
                return ".pdf";
            }
            if (source.Contains(".acsm"))
            {
                return ".acsm";
            }
            if (source.Contains(".zip"))
            {
                return ".zip";
            }
            if (source.Contains(".mp3"))
            {
                return ".mp3";
            }
            if (source.Contains(".exe"))
            {
                return ".exe";
            }
            if (source.Contains(".cepub"))
            {
                return ".cepub";
            }
            if (source.Contains(".epub"))
            {
                return ".epub";
            }
            if (source.Contains(".txt"))
            {
                return ".txt";
            }
            if (source.Contains(".doc"))
            {
                return ".doc";
            }
            if (source.Contains(".docx"))
            {
                return ".docx";
            }
            if (source.Contains(".ppt"))
            {
                return ".ppt";
            }
            if (source.Contains(".pptx"))
            {
                return ".pptx";
            }
            if (source.Contains(".xls"))
            {
                return ".xls";
            }
            if (source.Contains(".xlsx"))
            {
                return ".xlsx";
            }
            return source;
        }

        /*
         * 将类型名称转换为数字
         */
        private int get_suffix_kind(string suffix)
        {
            if (suffix.Equals(""))
            {
                return MimeType.BROWSER;
            }
            if (string.CompareOrdinal(suffix, ".acsm") == 0)
            {
                return MimeType.ACSMDOWNLOAD;
            }
            if (string.CompareOrdinal(suffix, ".zip") == 0)
            {
                return MimeType.ZIPDOWNLOAD;
            }
            if (string.CompareOrdinal(suffix, ".mp3") == 0)
            {
                return MimeType.MP3DOWNLOAD;
            }
            if (string.CompareOrdinal(suffix, ".exe") == 0)
            {
                return MimeType.EXEDOWNLOAD;
            }
            if (string.CompareOrdinal(suffix, ".cepub") == 0)
            {
                return MimeType.CEPUBDOWNLOAD;
            }
            if (string.CompareOrdinal(suffix, ".epub") == 0)
            {
                return MimeType.EPUBDOWNLOAD;
            }
            if (string.CompareOrdinal(suffix, ".pdf") == 0)
            {
                return MimeType.PDFDOWNLOAD;
            }
            if (string.CompareOrdinal(suffix, ".txt") == 0 || string.CompareOrdinal(suffix, ".doc") == 0 || string.CompareOrdinal(suffix, ".docx") == 0 || string.CompareOrdinal(suffix, ".ppt") == 0 || string.CompareOrdinal(suffix, ".pptx") == 0 || string.CompareOrdinal(suffix, ".xls") == 0 || string.CompareOrdinal(suffix, ".xlsx") == 0)
            {
                return MimeType.FILEDOWNLOAD;
            }

            return MimeType.BROWSER;
        }
        /*
         * 类型转换
         */
        private string get_Suffix_From_Kind(int mimetype)
        {
            switch (mimetype)
            {
                case MimeType.ACSMDOWNLOAD:
                    return ".acsm";
                case MimeType.CEPUBDOWNLOAD:
                    return ".cepub";
                case MimeType.EPUBDOWNLOAD:
                    return ".epub";
                case MimeType.EXEDOWNLOAD:
                    return ".exe";
                case MimeType.MP3DOWNLOAD:
                    return ".mp3";
                case MimeType.PDFDOWNLOAD:
                    return ".pdf";
                case MimeType.ZIPDOWNLOAD:
                    return ".zip";
            }
            return "";
        }
        /// <summary>
        /// Decides whether a remote URI can be offered and, as a side effect, stores its suffix,
        /// kind and URI in _PlayType before the checks below, so a rejected URI still leaves its
        /// values there. The MIME type is used first; only an UNKNOWN MIME type triggers
        /// get_Suffix_From_Url, which may make a network request.
        /// </summary>
        private bool UrlAvailable(TypeUri typeuri)
        {
            bool blnavailable = true;
            String uri = typeuri.Value;
            if (String.IsNullOrEmpty(uri))
            {
                return blnavailable = false;
            }
            int kind = get_mimetype_kind(typeuri.MIMEType);
            String suffix = get_Suffix_From_Kind(kind);
            // A null or blank MIME type yields NONE, not UNKNOWN, so such a URI is rejected below
            // without its suffix being examined.
            if (kind == MimeType.UNKNOWN)
            {
                suffix = get_Suffix_From_Url(uri);
                kind = get_suffix_kind(suffix);
            }
            _PlayType.Suffix = suffix;
            _PlayType.Kind = kind;
            _PlayType.Uri = uri;
            String temp = String.Empty;
            temp = uri.Replace("\r", "");
            temp = temp.Replace("\n", "");
            // A value made only of CR and LF passes the first empty test but is rejected here,
            // after _PlayType has already been written.
            if (temp.Equals(String.Empty))
            {
                return false;
            }
            // BROWSER URIs must parse with new Uri; every other kind except NONE, WMP and all
            // download kinds included, is accepted without further checks. Example: MIME
            // "text/html" with the text "not a url" gives false, while MIME "application/pdf" with
            // the same text gives true.
            switch (kind)
            {
                case MimeType.NONE:
                    blnavailable = false;
                    break;
                case MimeType.BROWSER:
                    try
                    {
                        Uri ur = new Uri(uri);
                        blnavailable = true;
                    }
                    catch
                    {
                        blnavailable = false;
                    }
                    break;
                case MimeType.WMP:
                    break;

            }
            return blnavailable;


        }
        /// <summary>
        /// Used for the package URL: true when the text, ignoring CR and LF, is not empty and
        /// parses with new Uri. Unlike the TypeUri overload, it leaves _PlayType untouched.
        /// </summary>
        private bool UrlAvailable(string uri)
        {
            bool blnavailable = true;

            String temp = String.Empty;
            temp = uri.Replace("\r", "");
            temp = temp.Replace("\n", "");
            if (temp.Equals(String.Empty))
            {
                return false;
            }
            try
            {
                Uri ur = new Uri(uri);
                blnavailable = true;
            }
            catch
            {
                blnavailable = false;
            }
            return blnavailable;


        }
        
        /// <summary>
        /// Returns the value from the last Check or CheckWithoutLocalFile; before either runs, this
        /// is unset.
        /// </summary>
        public PlayType getPlayType()
        {
            return _PlayType;
        }
        public Boolean canPlay()
        {
            return _Play;
        }
        public Boolean canBuy()
        {
            return _Buy;
        }
        public string getButtonString()
        {
            return _ButtonString;
        }
        /// <summary>
        /// Holds the playlist entries from the most recent archive resolution, not necessarily from
        /// the last check.
        /// </summary>
        public ArrayList getAudiobookList()
        {
            return _AudiobookList;
        }
        /// <summary>
        /// Chooses the preview caption from the lower-cased main category id. Book, magazine and
        /// comics share one caption, news and video share another, and unknown ids get the generic
        /// preview text. A null id throws, which Check's catch turns into the cleared state.
        /// </summary>
        private string CheckPreviewWording(string main_ID)
        {
            string strvedioWording = CommonString.strPreview;

            switch (main_ID.ToLower())
            {
                case "music":
                    strvedioWording = CommonString.strMusicPreview;
                    break;
                case "radio":
                    strvedioWording = CommonString.strRadioPreview;
                    break;
                case "game":
                    strvedioWording = CommonString.strGamePreview;
                    break;
                case "book":
                    strvedioWording = CommonString.strBookPreview;
                    break;
                case "magazine":
                    strvedioWording = CommonString.strBookPreview;
                    break;
                case "comics":
                    strvedioWording = CommonString.strBookPreview;
                    break;
                case "news":
                    strvedioWording = CommonString.strVideoPreview;
                    break;
                case "video":
                    strvedioWording = CommonString.strVideoPreview;
                    break;
                case "audiobook":
                    strvedioWording = CommonString.strAudiobookPreview;
                    break;
                default:
                    strvedioWording = CommonString.strPreview;
                    break;
            }
            return strvedioWording;
        }
        /// <summary>
        /// Chooses the play caption with the same grouping as the preview captions; it is used for
        /// local copies and premium URIs.
        /// </summary>
        private string CheckPlayWording(string main_ID)
        {
            string strvedioWording = CommonString.strPlay;
            switch (main_ID.ToLower())
            {
                case "music":
                    strvedioWording = CommonString.strMusicPlay;
                    break;
                case "radio":
                    strvedioWording = CommonString.strRadioPlay;
                    break;
                case "game":
                    strvedioWording = CommonString.strGamePlay;
                    break;
                case "book":
                    strvedioWording = CommonString.strBookPlay;
                    break;
                case "magazine":
                    strvedioWording = CommonString.strBookPlay;
                    break;
                case "comics":
                    strvedioWording = CommonString.strBookPlay;
                    break;
                case "news":
                    strvedioWording = CommonString.strVideoPlay;
                    break;
                case "video":
                    strvedioWording = CommonString.strVideoPlay;
                    break;
                case "audiobook":
                    strvedioWording = CommonString.strAudiobookPlay;
                    break;
                default:
                    strvedioWording =CommonString.strPlay;
                    break;
            }
            return strvedioWording;
        }

    }

#endregion

    /// <summary>
    /// Numeric kinds stored in PlayType.Kind and logged by name. content_popup still tests some of
    /// them as numeric ranges (0 to 2, 3 to 6) and BriveriaMediaPlayer switches on Kind with
    /// PlayerType's 0 to 2, so renumbering a constant changes what that code means.
    /// </summary>
    public class MimeType
    {
        /// <summary>
        /// Within PlayerManager, FILE, PDF, EXE, CADE, ADE and WMPAUDIOBOOK come only from
        /// GetFileType for local paths, while the DOWNLOAD kinds and UDNREADER come from
        /// get_mimetype_kind or get_suffix_kind; WMP and BROWSER are produced by more than one of
        /// these.
        /// </summary>
        public const int FILE = 17;
        public const int FILEDOWNLOAD = 16;
        public const int PDF = 15;
        public const int PDFDOWNLOAD = 14;
        public const int UDNREADER = 13;

        public const int EXE = 12;
        public const int CADE = 11;
        public const int CEPUBDOWNLOAD = 10;
        public const int ACSMDOWNLOAD = 9;
        public const int ADE = 8;
        public const int WMPAUDIOBOOK = 7;


        public const int ZIPDOWNLOAD = 6;
        public const int MP3DOWNLOAD = 5;
        public const int EXEDOWNLOAD = 4;
        public const int EPUBDOWNLOAD = 3;
        public const int WMP = 2;

        /// <summary>
        /// No constant has the value 1, so getName(1) returns "NONE", like any other unlisted code.
        /// </summary>
        public const int BROWSER = 0;
        /// <summary>
        /// NONE means nothing usable and makes Check fall through. UNKNOWN is an intermediate
        /// result of get_mimetype_kind that UrlAvailable replaces with a suffix-based kind.
        /// </summary>
        public const int NONE = -1;
        public const int UNKNOWN = -2;
        /// <summary>
        /// Gives the constant's name, used for the action log's mimetype. Unlisted codes also map
        /// to "NONE", so the log cannot tell them from NONE.
        /// </summary>
        public static string getName(int typecode)
        {
            string strname = "";
            switch (typecode)
            {

                case UNKNOWN:
                    strname = "UNKNOWN";
                    break;
                case NONE:
                    strname = "NONE";
                    break;
                case BROWSER:
                    strname = "BROWSER";
                    break;
                case WMP:
                    strname = "WMP";
                    break;
                case EPUBDOWNLOAD:
                    strname = "EPUBDOWNLOAD";
                    break;
                case EXEDOWNLOAD:
                    strname = "EXEDOWNLOAD";
                    break;
                case MP3DOWNLOAD:
                    strname = "MP3DOWNLOAD";
                    break;
                case ZIPDOWNLOAD:
                    strname = "ZIPDOWNLOAD";
                    break;
                case WMPAUDIOBOOK:
                    strname = "WMPAUDIOBOOK";
                    break;
                case ADE:
                    strname = "ADE";
                    break;
                case ACSMDOWNLOAD:
                    strname = "ACSMDOWNLOAD";
                    break;
                case CEPUBDOWNLOAD:
                    strname = "CEPUBDOWNLOAD";
                    break;
                case CADE:
                    strname = "CADE";
                    break;
                case EXE:
                    strname = "EXE";
                    break;
                case UDNREADER:
                    strname = "UDNREADER";
                    break;
                case PDFDOWNLOAD:
                    strname = "PDFDOWNLOAD";
                    break;
                case PDF:
                    strname = "PDF";
                    break;
                case FILEDOWNLOAD:
                    strname = "FILEDOWNLOAD";
                    break;
                case FILE:
                    strname = "FILE";
                    break;
                default:
                    strname = "NONE";
                    break;
            }

            return strname;
        }
    }
    /// <summary>
    /// A holder for one package's id, payment URI, description, price and currency plus a list of
    /// subcategories, all public fields that start as empty strings and an empty list.
    /// </summary>
    public class CommonPackageItem
    {
        public CommonPackageItem()
        {
            this.strPackageId = "";
            this.strPaymentUri = "";
            this.strPackageDesc = "";
            this.strPrice = "";
            this.strCurrency = "";
            // The field initializer has already created a list before this body runs; this
            // replaces it with another empty one.
            this.SubcategoryList = new ArrayList();
        }
        public CommonPackageItem(CommonPackageItem tempcopy)
        {
            this.strPackageId = tempcopy.strPackageId;
            this.strPaymentUri = tempcopy.strPaymentUri;
            this.strPackageDesc = tempcopy.strPackageDesc;
            this.strPrice = tempcopy.strPrice;
            this.strCurrency = tempcopy.strCurrency;
            // Only the reference is copied, so the new item and tempcopy share one
            // SubcategoryList, and changes through either show in both. The string fields need no
            // deeper copy because strings are immutable.
            this.SubcategoryList = tempcopy.SubcategoryList;
        }
        public string strPackageId;
        public string strPaymentUri;
        public string strPackageDesc;
        public string strPrice;
        public string strCurrency;
        public ArrayList SubcategoryList = new ArrayList();
    }
}
