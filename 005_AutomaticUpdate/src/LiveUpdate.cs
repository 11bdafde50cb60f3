/*
 * Checks an update server for a newer component manifest, downloads the components that changed,
 * starts their installation by priority and records the results in local XML files. BeginUpdate
 * reads the region from the registry and calls CheckUpdate. CheckUpdate posts a random challenge,
 * accepts the reply only if it echoes that challenge, filters components by install action, saves
 * the reply to temp.xml and keeps the result in the shared NewestInfo field. GenerateDownloadList
 * compares the offer with productinfo.xml and writes downloadlist.xml, whose entries move from
 * pending to downloaded as DownloadComponents fetches them one by one and then messages the main
 * window. InstallNewVersion starts install threads for downloaded entries, and RecordUpdateArchive
 * rereads temp.xml, rewrites productinfo.xml and appends installed entries to archive.xml. A
 * rejected reply, a no-update answer or a failed download ends the process through
 * Environment.Exit.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Net;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace AutomaticUpdate
{
	/// <summary>
	/// This class provides updating functionality for a software.
	/// </summary>    
    public class LiveUpdate
    {
        #region Member Field

        // Extension of files that need to download and install
        private static ArrayList ComponentExtension=new ArrayList();

        // Download threads list
        private static ArrayList DownloadThreadList=new ArrayList();

        // Lock
        private static Object Obj_Download=new Object();
  
        // Newest version information
        private static UpdateInfo NewestInfo=new UpdateInfo();

        // the ProductInfo XML file name
        private static string ProductInfoFile="productinfo.xml";

        // the Archive XML file name
        private static string ArchiveFile="archive.xml";

        // the DownloadList XML file name
        private static string DownloadListFile="downloadlist.xml";

        // the temporal XML file name
        private static string TempNewestVersionFile="temp.xml";

        // install threads list
        private static ArrayList InstallThreadList=new ArrayList();
        
        // main thread handle
        public static int hWndMain=0;

        // Windows messages
        private static int WM_USER=0x0500;
        /// <summary>
        /// WM_USER is 0x0500, so this value is 0x0502. DownloadComponents sends it to hWndMain,
        /// with both parameters zero, once every component has downloaded.
        /// </summary>
        public static int WM_DOWNLOADCOMPLETE=WM_USER+2;
        /// <summary>
        /// Equals 0x0503. InstallNewVersion sends it after starting the install threads and passes
        /// its own last argument through as lParam.
        /// </summary>
        public static int WM_INSTALLCOMPLETE=WM_USER+3;
        private static int WM_CHECKLASTUPDATEOK=WM_USER+4;

        // the number of components that need to be updated
        private static int ComponentCount=0;

        // the current downloaded component
        private static DownloadComponentInfo CurrentDownloadComponentInfo=new DownloadComponentInfo();

        // contains all components that need to be installed
        private static ArrayList AllInstallList=new ArrayList();
        #endregion

        #region Win32
        /// <summary>
        /// SendMessage is synchronous: it waits until the target window's procedure has handled the
        /// message, so the calling thread blocks until the main form returns from it.
        /// </summary>
        [DllImport("User32.dll", EntryPoint="SendMessage")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);
        #endregion

        #region Construct
        static LiveUpdate()
		{
			// A static constructor runs once before the class is first used, so the list holds
			// .exe and .dll before any update method can read it.
			ComponentExtension.Add(".exe");
            ComponentExtension.Add(".dll");
		}
        #endregion
        
        #region Function

        #region Common Function
        /// <summary>
        /// Send a request and receive the respond from the server
        /// </summary>
        /// <param name="url">server url</param>
        /// <param name="xml">the request's xml string</param>
        /// <returns>the server's respond string</returns>
        private static string SendRequest(string url, string xml)
        {
            // Any failure is swallowed and reported as null, from creating the request through to
            // reading the reply. CheckUpdate then fails in LoadXml and returns null itself, which
            // makes BeginUpdate end the process.
            try
			{
                // Create request
                System.Net.HttpWebRequest httpWebRequest=(System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                httpWebRequest.Method="POST";

                // Send request
                byte[] requestData=System.Text.Encoding.ASCII.GetBytes(xml);
                // ASCII gives one byte per character, so ContentLength equals xml.Length.
                // Characters outside ASCII are encoded as '?', so the body carries them as '?'.
                httpWebRequest.ContentType="text/xml";
                httpWebRequest.ContentLength=requestData.Length;
                // The body is written and its stream closed before GetResponse, which completes
                // the POST and waits for the server's reply.
                Stream stream=httpWebRequest.GetRequestStream();
                stream.Write(requestData, 0, requestData.Length);
                stream.Close();

                // Receive response
                System.Net.HttpWebResponse httpWebResponse=(System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                Stream responseStream=httpWebResponse.GetResponseStream();
                // The reply is decoded with the system's default code page rather than with any
                // encoding declared inside the reply.
                StreamReader streamReader=new StreamReader(responseStream, System.Text.Encoding.Default);
                string szResult=streamReader.ReadToEnd();
                responseStream.Close();
                streamReader.Close();

                return szResult;
			}
			catch
			{
                return null;
			}
        }
        #endregion

        #region GetInfoFromXML
        /// <summary>
        /// Read update information from xml
        /// </summary>
        /// <param name="ele">the root element of the XML</param>
        /// <param name="info">the UpdateInfo with information read from XML</param>
        private static void GetUpdateInfo(XmlElement ele, ref UpdateInfo info)
        {
            // Fetch ManifestVersion
            XmlNodeList manifestversion_list=ele.GetElementsByTagName("manifestversion");
            // The value is taken only when exactly one manifestversion element exists anywhere
            // under ele. Zero or several such elements leave info.ManifestVersion as it was.
            if(manifestversion_list.Count==1)
            {      
                XmlNode node=manifestversion_list.Item(0);
                info.ManifestVersion=node.InnerText;
            }

            // Fetch PublishDate
            XmlNodeList publishdate_list=ele.GetElementsByTagName("publishdate");
            if(publishdate_list.Count==1)
            {
                XmlNode node=publishdate_list.Item(0);
                info.PublishDate=node.InnerText;
            }

            // Fetch Components List
            XmlNodeList componentlist=ele.GetElementsByTagName("component");
            // GetElementsByTagName searches all descendants, so component elements at any depth
            // are read, in document order. Each one is appended to info.ComponentList. Nothing is
            // cleared first, so a second call on the same info adds the components again.
            int count=componentlist.Count;

            for(int i=0;i<count;i++)
            {
                Component com=new Component();
                XmlNode node=componentlist.Item(i);
                XmlNodeList cnList=node.ChildNodes;
                for(int k=0;k<cnList.Count;k++)
                {
                    XmlNode cn=cnList.Item(k);
                    // Child names are matched exactly and case-sensitively. Unknown children fall
                    // to default and are ignored, and a repeated child overwrites the earlier
                    // value.
                    switch(cn.Name)
                    {
                        case "componentid":
                            com.ComponentID=cn.InnerText;
                            break;
                        case "filename":
                            com.FileName=cn.InnerText;
                            break;
                        case "version":
                            com.Version=cn.InnerText;
                            break;
                        case "downloadurllist":
                            XmlNodeList urlnodes=cn.ChildNodes;
                            foreach(XmlNode urlnode in urlnodes)
                            {
                                DownloadUrl du=new DownloadUrl();
                                // For a url node with no region attribute, the indexer returns
                                // null and .Value throws. The empty catch skips just that entry
                                // and keeps the rest.
                                try
                                {
                                    XmlAttributeCollection urlAttributes=urlnode.Attributes;
                                    du.Region=urlAttributes["region"].Value;
                                    du.Url=urlnode.InnerText;
                                    com.DownloadList.Add(du);
                                }
                                catch
                                {
                                    
                                }
                            }
                            break;
                        case "size":
                            com.FileSize=cn.InnerText;
                            break;
                        case "downloadaction":
                            com.DownloadAction=cn.InnerText;
                            break;
                        case "installaction":
                            com.InstallAction=cn.InnerText;
                            break;
                        case "exceptionaction":
                            com.ExceptionAction=cn.InnerText;
                            break;
                        case "priority":
                            com.Priority=cn.InnerText;
                            break;
                        case "errorurl":
                            com.ErrorUrl=cn.InnerText;
                            break;
                        case "region":
                            // These attribute reads are not guarded, unlike the url entries. A
                            // region, os or model child without an inclusive attribute throws out
                            // of GetUpdateInfo, and in CheckUpdate the catch then turns the whole
                            // reply into null.
                            XmlAttributeCollection regatts=cn.Attributes;
                            com.rRegion.Inclusive=regatts["inclusive"].Value;
                            com.rRegion.sRegion=cn.InnerText;
                            break;
                        case "os":
                            XmlAttributeCollection osatts=cn.Attributes;
                            com.oOs.Inclusive=osatts["inclusive"].Value;
                            com.oOs.sOs=cn.InnerText;
                            break;
                        case "model":
                            XmlAttributeCollection modelatts=cn.Attributes;
                            com.mModel.Inclusive=modelatts["inclusive"].Value;
                            com.mModel.sModel=cn.InnerText;
                            break;
                        default:
                            break;
                    }
                }

                // Every component element yields one entry, even when it has none of the known
                // children.
                info.ComponentList.Add(com);
            }
        }
        
        /// <summary>
        /// Get the manifest version in ProductInfo file
        /// </summary>
        /// <returns>the current manifest version, 0 by default</returns>
        private static string GetCurrentVersion()
        {
            // "0" doubles as the marker for no installed manifest, and CheckUpdate treats it as a
            // fresh install. The file name is relative, so it is looked up in the process's
            // current directory.
            string manifestVersion="0";
            if(File.Exists(ProductInfoFile))
            {
                XmlDocument doc=new XmlDocument();
                // A malformed file throws here. Nothing in this method catches it, and CheckUpdate
                // calls this method outside its try block.
                doc.Load(ProductInfoFile);
                XmlElement manifestinfo=doc.DocumentElement;
                XmlNodeList nodelist=manifestinfo.GetElementsByTagName("manifestversion");
                if(nodelist.Count==1)
                {
                    XmlNode node=nodelist.Item(0);
                    manifestVersion=node.InnerText;
                }
            }

            return manifestVersion;
        }

        /// <summary>
        /// Get host info from registry
        /// </summary>
        /// <returns>host info. The default value is "http://global.update.example"</returns>
        private static string GetHost()
        {
            // default host value
            string host="http://global.update.example";

            // The lookup order is the liveupdatehost value, then the host value, then the built-in
            // default; a missing key also gives the default. CheckUpdate appends
            // /client/liveupdate/ directly to the result, so a stored value should not end in a
            // slash.
            RegistryKey currentUser=Registry.CurrentUser;
            RegistryKey rootKey=currentUser.OpenSubKey("software\\briveria\\vibe",false);
            if(rootKey!=null)
            {
                object value=rootKey.GetValue("liveupdatehost");
                if(value!=null)
                {
                    host=value.ToString();
                }
                else
                {
                    value=rootKey.GetValue("host");
                    if(value!=null)
                    {
                        host=value.ToString();
                    }
                }
            }

            return host;
        }

        private static string GetHostFromServer()
        {
            // Fetches an XML document from a fixed address and returns the server URL it names.
            // The default URL is returned when the request or the parsing fails.
            string szDefaultUrl="http://s01.update.example";
            WebRequest request=WebRequest.Create("http://s01.update.example/client/IPInfo/");
            WebResponse response;
            System.IO.Stream resStream;
            XmlTextReader reader = null;
            try
            {
                response = request.GetResponse();
                resStream = response.GetResponseStream();
                reader = new XmlTextReader(resStream);
                // With no resolver, external DTDs and entities in the reply are not fetched.
                reader.XmlResolver = null;

                while(reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Read moves to the node after the serverurl start tag, normally its
                            // text, and that node's Value is taken. If that node is not text, its
                            // Value is empty and the empty string replaces the default. With
                            // several serverurl elements, the last one wins.
                            if (String.Compare(reader.Name, "serverurl") == 0)
                            {
                                reader.Read();
                                szDefaultUrl = reader.Value;
                            }
                    
                            break;
                    }
                }

                return szDefaultUrl;

            }
            catch
            {

                return szDefaultUrl;
            }

        }

        /// <summary>
        /// Get the components in the ProductInfo file
        /// </summary>
        /// <returns>list of the current components</returns>
        private static ArrayList GetAllComponents()
        {
            // Returns an empty list when productinfo.xml is missing, so CompareList then treats
            // every offered component as new.
            ArrayList list=new ArrayList();

            if(File.Exists(ProductInfoFile))
            {
                XmlDocument doc=new XmlDocument();
                doc.Load(ProductInfoFile);
                XmlElement ele=doc.DocumentElement;
                XmlNodeList componentlist=ele.GetElementsByTagName("component");
                int count=componentlist.Count;

                for(int i=0;i<count;i++)
                {
                    // Only componentid, filename and version are read, because CompareList uses
                    // nothing else from the installed side.
                    CurrentComponentInfo com=new CurrentComponentInfo();
                    XmlNode node=componentlist.Item(i);
                    XmlNodeList cnList=node.ChildNodes;
                    for(int k=0;k<cnList.Count;k++)
                    {
                        XmlNode cn=cnList.Item(k);
                        switch(cn.Name)
                        {
                            case "componentid":
                                com.ComponentID=cn.InnerText;
                                break;
                            case "filename":
                                com.FileName=cn.InnerText;
                                break;
                            case "version":
                                com.Version=cn.InnerText;
                                break;
                            default:
                                break;
                        }
                    }

                    list.Add(com);
                }
            }

            return list;
        }
        #endregion

        #region CheckUpdate
        /// <summary>
        /// Send update request to the server and get the respond
        /// </summary>
        /// <param name="username">user name. ""(empty) by default</param>
        /// <param name="region">region info. "TW" by default</param>
        /// <returns>the newest version information. return null if failed</returns>
        private static UpdateInfo CheckUpdate(string username, string region)
        {
            // Four random bytes become an unsigned number reduced modulo 999999999, so r lies in
            // 0..999999998 and fits in an int. For example, 4294967295 % 999999999 = 294967299.
            // The server must echo r back in deencryptnum.
            byte[] randomBytes=new byte[4];
            using(RandomNumberGenerator rng=RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            int r=(int)(BitConverter.ToUInt32(randomBytes, 0)%999999999);
            // Only the Encrypt result goes into the request. r itself stays local for the check on
            // the reply.
            Encryption en=new Encryption(r);

            string encrypt_num=en.Encrypt();
            
            UpdateInfo info=new UpdateInfo();
            string manifestVersion=GetCurrentVersion();

            string host=GetHost();
            // The base is the registry host or its default, and /client/liveupdate/ is appended as
            // is.
            string url=host+"/client/liveupdate/";

            string xmlRequest="";
            // The request carries the encrypted challenge, the product code, the installed
            // manifest version, the region, the OS version string and the user name.
            xmlRequest+="<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            xmlRequest+="<manifestrequest>";
            xmlRequest+="<encryptnum>"+encrypt_num+"</encryptnum>";
            xmlRequest+="<productcode>vibe</productcode>";
            xmlRequest+="<manifestversion>"+manifestVersion+"</manifestversion>";
            xmlRequest+="<region>"+region+"</region>";
            xmlRequest+="<osversion>"+System.Environment.OSVersion.VersionString+"</osversion>";
            xmlRequest+="<username>"+username+"</username>";
            xmlRequest+="</manifestrequest>";

            // Send request to the server
            string respond=SendRequest(url, xmlRequest);

            // dependVer stays empty when the reply has no single dependversion element, and an
            // empty value later forces the install branch.
            string dependVer=string.Empty;

            // Get update information from respond
            try
            {
                XmlDocument doc=new XmlDocument();
                doc.XmlResolver=null;
                // A null reply from SendRequest makes LoadXml throw, and the catch below turns
                // that into a null result.
                doc.LoadXml(respond);
                // The raw reply is saved to temp.xml before it is validated, so the file exists
                // even when this method returns null. BeginUpdate deletes it on that path, and
                // RecordUpdateArchive rereads it after a successful update.
                doc.Save(TempNewestVersionFile);

                XmlElement ele=doc.DocumentElement;

                XmlNodeList response_list=ele.GetElementsByTagName("deencryptnum");
                // The reply must contain exactly one deencryptnum whose text equals r in decimal;
                // for example, r = 294967299 needs "294967299". A mismatch, or a missing or
                // repeated element, rejects the reply.
                if(response_list.Count==1)
                {
                    XmlNode node=response_list.Item(0);
                    string res=node.InnerText;
                    if(!res.Equals(r.ToString()))
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                XmlNodeList updaterequired_list=ele.GetElementsByTagName("updaterequired");
                // Components are parsed only when updaterequired is present. Without it,
                // UpdateRequired is "0" and the list stays empty, so BeginUpdate exits.
                if(updaterequired_list.Count==1)
                {
                    XmlNode node=updaterequired_list.Item(0);
                    string res=node.InnerText;
                    info.UpdateRequired=res;
                    GetUpdateInfo(ele, ref info);
                }
                else
                {
                    info.UpdateRequired="0";
                }

                XmlNodeList dependList=ele.GetElementsByTagName("dependversion");
                if(dependList.Count==1)
                {
                    XmlNode node=dependList.Item(0);
                    dependVer=node.InnerText;
                }                
            
            }
            catch(Exception)
            {
                return null;
            }

            // Filter out unnecessary components

            // Decide if we have install or unistall component use version
            bool install=false;
            if(manifestVersion.Equals("0"))
            {
                install=true;
            }
            else if(dependVer.Equals(string.Empty))
            {
                install=true;
            }
            else if(CompareVersion(manifestVersion, dependVer)<0)
            {
                install=true;
            }
            else
            {
                install=false;
            }



            if(install)
            {
                // The loop walks a shallow clone, because removing items from the list being
                // enumerated would throw. In this branch only components whose installaction
                // parses to 3 are kept; every other value, including an unparsable one, is
                // dropped.
                ArrayList removeList=new ArrayList();
                removeList=(ArrayList)info.ComponentList.Clone();
                foreach(Component com in removeList)
                {
                    try
                    {
                        if(int.Parse(com.InstallAction)!=3)
                        {
                            info.ComponentList.Remove(com);
                        }
                    }
                    catch
                    {
                        info.ComponentList.Remove(com);
                    }
                }
            }
            else
            {
                // This branch does the opposite: it drops components with installaction 3 and
                // those with an unparsable value, and keeps the rest.
                ArrayList removeList=new ArrayList();
                removeList=(ArrayList)info.ComponentList.Clone();
                foreach(Component com in removeList)
                {
                    try
                    {
                        if(int.Parse(com.InstallAction)==3)
                        {
                            info.ComponentList.Remove(com);
                        }
                    }
                    catch
                    {
                        info.ComponentList.Remove(com);
                    }
                }
            }

            // NewestInfo is the shared result that RecordUpdateArchive later trims and writes to
            // productinfo.xml.
            NewestInfo=info;
            
            return info;
        }

        /// <summary>
        /// Remove components that are recorded in the archive with a version
        /// not older than the newest one and that are still installed
        /// </summary>
        /// <param name="info">the newest version information</param>
        /// <returns>the filtered version information</returns>
        private static UpdateInfo FilterInfo(UpdateInfo info)
        {
            // The data folder comes from the Datapath registry value, or else the built-in
            // default. The archive file name is appended directly, so a stored value needs a
            // trailing backslash.
            string dataPath="C:\\FenvaNiaData\\";
            RegistryKey currentuser=Registry.CurrentUser;
            RegistryKey root=currentuser.OpenSubKey("software\\briveria\\vibe",false);
            if(root!=null)
            {
                object value=root.GetValue("Datapath");
                if(value!=null)
                {
                    dataPath=value.ToString();
                }
            }

            string archivePath=dataPath+ArchiveFile;
            ArrayList archiveList=GetArchiveList(archivePath);
            if(archiveList==null)
            {
                return info;
            }

            // filteredInfo is the same object as info, so removals also change the caller's
            // instance. The clone in checkList exists only as a copy that can be enumerated while
            // the original changes.
            UpdateInfo filteredInfo=info;
            ArrayList checkList=new ArrayList();
            checkList=(ArrayList)filteredInfo.ComponentList.Clone();
            foreach(Component com in checkList)
            {
                foreach(UpdateArchiveInfo archive in archiveList)
                {
                    if(archive.ComponentID.Equals(com.ComponentID))
                    {
                        // A component is removed only when the archive has it at the same or a
                        // higher version and bInstalled finds it present. For example, with
                        // archive 2.0, an offered 2.0 that is on disk is dropped, while an offered
                        // 2.1 is kept. Only the first archive entry with a matching ID is
                        // considered.
                        if(CompareVersion(com.Version, archive.Version)>0 || !bInstalled(com))
                        {
                            break;
                        }
                        filteredInfo.ComponentList.Remove(com);
                        break;
                    }
                }
            }

            return filteredInfo;
        }

        /// <summary>
        /// Check if the component is present on the machine
        /// </summary>
        /// <param name="comp">the component</param>
        /// <returns>true if the component is present</returns>
        private static bool bInstalled(Component comp)
        {
            // Presence is checked according to installaction. For 1, the file name is tested as a
            // path; for 22, a directory named by the component ID relative to the current
            // directory; for 42, a directory of that name under the data path.
            bool installed=false;
            int action=-1;
            try
            {
                action=int.Parse(comp.InstallAction);
            }
            catch(Exception)
            {
                // An unparsable installaction becomes -1, which matches no case, so the component
                // counts as not installed.
                action=-1;
            }

            switch(action)
            {
                case 1:
                    if(File.Exists(comp.FileName))
                    {
                        installed=true;
                    }
                    break;
                case 22:
                    if(Directory.Exists(comp.ComponentID))
                    {
                        installed=true;
                    }
                    break;
                case 42:
                    string dataPath="C:\\FenvaNiaData\\";
                    RegistryKey currentuser=Registry.CurrentUser;
                    RegistryKey root=currentuser.OpenSubKey("software\\briveria\\vibe",false);
                    if(root!=null)
                    {
                        object value=root.GetValue("Datapath");
                        if(value!=null)
                        {
                            dataPath=value.ToString();
                        }
                    }
                    if(Directory.Exists(dataPath+comp.ComponentID))
                    {
                        installed=true;
                    }
                    break;
            }

            return installed;
        }

        /// <summary>
        /// Read the archive file
        /// </summary>
        /// <param name="path">archive file path</param>
        /// <returns>list of the archived components</returns>
        private static ArrayList GetArchiveList(string path)
        {
            // Returns an empty list, never null, when the file is missing or cannot be read. A
            // parse error partway through keeps the entries read before it.
            ArrayList list=new ArrayList();

            try
            {
                if(File.Exists(path))
                {
                    XmlDocument doc=new XmlDocument();
                    doc.Load(path);
                    XmlElement ele=doc.DocumentElement;
                    XmlNodeList coms=ele.GetElementsByTagName("component");
                    foreach(XmlNode node in coms)
                    {
                        UpdateArchiveInfo info=new UpdateArchiveInfo();
                        XmlNodeList nodes=node.ChildNodes;
                        foreach(XmlNode cn in nodes)
                        {
                            switch(cn.Name)
                            {
                                case "componentid":
                                    info.ComponentID=cn.InnerText;
                                    break;
                                case "version":
                                    info.Version=cn.InnerText;
                                    break;
                            }
                        }

                        list.Add(info);
                    }
                }
            }
            catch
            {
            }

            return list;
        }

        /// <summary>
        /// Compare two version
        /// </summary>
        /// <param name="v1">version1</param>
        /// <param name="v2">version2</param>
        /// <returns> 1 if v1>v2 
        ///          -1 if v1<v2 
        ///           0 if v1=v2 </returns>
        /// <example> 6.0.1.101>6.0.1.100 returns 1</example>
        /// <example> 6.0.1.101<6.0.1.102 returns -1</example>
        /// <example> 6.0.1.101=6.0.1.101 returns 0</example>
        private static int CompareVersion(string v1, string v2)
        {
            int result=0;

            try
            {
                string[] ver1=v1.Split(new char[]{'.'});
                string[] ver2=v2.Split(new char[]{'.'});
                int len1=ver1.Length;
                int len2=ver2.Length;

                if(len1<len2)
                {
                    for(int i=0; i<len1; i++)
                    {
                        int a=int.Parse(ver1[i]);
                        int b=int.Parse(ver2[i]);
                        if(a<b)
                        {
                            return -1;
                        }
                        if(a>b)
                        {
                            return 1;
                        }
                    }

                    for(int k=len1; k<len2; k++)
                    {
                        if(int.Parse(ver2[k])!=0)
                        {
                            return -1;
                        }
                    }
                    return 0;
                }
                else if(len1>len2)
                {
                    for(int i=0; i<len2; i++)
                    {
                        int a=int.Parse(ver1[i]);
                        int b=int.Parse(ver2[i]);
                        if(a<b)
                        {
                            return -1;
                        }
                        if(a>b)
                        {
                            return 1;
                        }
                    }

                    for(int k=len2; k<len1; k++)
                    {
                        if(int.Parse(ver1[k])!=0)
                        {
                            return 1;
                        }
                    }
                    return 0;
                }
                else
                {
                    for(int i=0; i<len1; i++)
                    {
                        int a=int.Parse(ver1[i]);
                        int b=int.Parse(ver2[i]);
                        if(a<b)
                        {
                            return -1;
                        }
                        if(a>b)
                        {
                            return 1;
                        }
                    }
                    return 0;
                }
            }
            catch
            {
                // Any non-numeric part or a null argument lands here, and the result is 0, so
                // unparsable versions count as equal.
                result=0;
            }

            return result;        
        }
        #endregion

        #region GenerateDownloadList
        /// <summary>
        /// Compare the components in the current version with components in the newest version
        /// </summary>
        /// <param name="CurrentList">current components list</param>
        /// <param name="NewestList">newest components list</param>
        /// <returns>new components list</returns>
        private static ArrayList CompareList(ArrayList CurrentList, ArrayList NewestList)
        {
            // Builds new DownloadComponentInfo objects with status pending. An offered component
            // is kept when it is not installed at all, or when its version is higher than the
            // installed one; an equal or lower version is dropped. For example, with 1.2
            // installed, an offered 1.3 is kept and an offered 1.2 is dropped.
            ArrayList newestList=new ArrayList();

            // Discard components that no need to update in the NewestList
            foreach(Component nop in NewestList)
            {
                bool find=false;
                foreach(CurrentComponentInfo top in CurrentList)
                {
                    // Only the first installed entry with the same ID is compared, because of the
                    // break below. IDs are matched exactly and case-sensitively.
                    if(nop.ComponentID.Equals(top.ComponentID))
                    {
                        if(CompareVersion(nop.Version, top.Version)>0)
                        {
                            DownloadComponentInfo info=new DownloadComponentInfo();
                            info.ComponentID=nop.ComponentID;
                            info.DownloadAction=nop.DownloadAction;
                            info.DownloadList=nop.DownloadList;
                            info.ErrorUrl=nop.ErrorUrl;
                            info.ExceptionAction=nop.ExceptionAction;
                            info.FileName=nop.FileName;
                            info.FileSize=nop.FileSize;
                            info.InstallAction=nop.InstallAction;
                            info.Priority=nop.Priority;
                            info.Version=nop.Version;
                            info.Status="pending";
                            newestList.Add(info);
                        }
                        find=true;
                        break;
                    }
                }

                if(!find)
                {
                    DownloadComponentInfo info=new DownloadComponentInfo();
                    info.ComponentID=nop.ComponentID;
                    info.DownloadAction=nop.DownloadAction;
                    info.DownloadList=nop.DownloadList;
                    info.ErrorUrl=nop.ErrorUrl;
                    info.ExceptionAction=nop.ExceptionAction;
                    info.FileName=nop.FileName;
                    info.FileSize=nop.FileSize;
                    info.InstallAction=nop.InstallAction;
                    info.Priority=nop.Priority;
                    info.Version=nop.Version;
                    info.Status="pending";
                    newestList.Add(info);
                }
            }

            return newestList;
        }

        /// <summary>
        /// Generate download list
        /// </summary>
        /// <param name="NewestList">all updated component information</param>
        /// <returns>list to be downloaded</returns>
        private static ArrayList GenerateDownloadList(ArrayList NewestList)
        {
            // ComponentCount records how many components this run will download. The file is
            // written before any download starts, so downloadlist.xml first lists every entry as
            // pending.
            ArrayList DownloadList=new ArrayList();

            // Get components in the current version
            ArrayList CurrentList=GetAllComponents();

            // Get components need to be updated
            DownloadList=CompareList(CurrentList, NewestList);

            ComponentCount=DownloadList.Count;

            // Generate download list file
            GenerateDownloadListFile(DownloadList);
            
            return DownloadList;
        }

        /// <summary>
        /// Generate downloadlist xml file
        /// </summary>
        /// <param name="DownloadList">filtered newest components list (all the components need to be updated)</param>
        private static void GenerateDownloadListFile(ArrayList DownloadList)
        {
            // An existing file is reused only for its structure: its components element is emptied
            // and refilled, so entries from an earlier run are replaced. A file without exactly
            // one components element is saved back unchanged.
            XmlDocument doc=new XmlDocument();
            if(File.Exists(DownloadListFile))
            {
                doc.Load(DownloadListFile);
            }
            else
            {
                XmlNode headNode=doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                doc.AppendChild(headNode);
                XmlElement downloadlistEle=doc.CreateElement("", "downloadlist", "");
                doc.AppendChild(downloadlistEle);

                XmlElement componentsEle=doc.CreateElement("components");
                downloadlistEle.AppendChild(componentsEle);
            }

            XmlElement ele=doc.DocumentElement;
            XmlNodeList list=ele.GetElementsByTagName("components");
            if(list.Count==1)
            {
                XmlNode node=list.Item(0);
                // RemoveAll drops the children and also any attributes of the components element.
                node.RemoveAll();
                foreach(DownloadComponentInfo com in DownloadList)
                {
                    XmlElement comele=doc.CreateElement("component");
                    node.AppendChild(comele);
                    // The DownloadComponentInfo overload writes status pending and an empty
                    // savepath, which UpdateDownloadListFile fills in later.
                    comele.InnerXml=GenerateXml(com);
                }
            }

            doc.Save(DownloadListFile);
        }

        /// <summary>
        /// Returns the URL whose region matches exactly and case-sensitively. If several entries
        /// match, the last one wins. With no match the result is empty, which DownloadOneComponent
        /// treats as nothing to download for most files.
        /// </summary>
        private static string GetDownloadUrl(ArrayList list, string region)
        {
            string url="";
            foreach(DownloadUrl du in list)
            {
                if(du.Region.Equals(region))
                {
                    url=du.Url;
                }
            }

            return url;
        }
        #endregion

        #region Download Process
        /// <summary>
        /// Download a component
        /// </summary>
        /// <param name="info">the component information</param>
        /// <param name="region">region info</param>
        /// <returns>true if success, otherwise false</returns>
        private static bool DownloadOneComponent(DownloadComponentInfo info, string region)
        {
            // The data path is resolved here exactly as in FilterInfo: the Datapath registry
            // value, or else the default.
            string dataPath="C:\\FenvaNiaData\\";
            RegistryKey currentuser=Registry.CurrentUser;
            RegistryKey root=currentuser.OpenSubKey("software\\briveria\\vibe",false);
            if(root!=null)
            {
                object value=root.GetValue("Datapath");
                if(value!=null)
                {
                    dataPath=value.ToString();
                }
            }

            // Records this component in the shared field before its download starts.
            CurrentDownloadComponentInfo=info;

            string url=GetDownloadUrl(info.DownloadList, region);

            // Downloads go to a Download folder under the data path and keep the component's file
            // name.
            string save_path=dataPath+"\\Download\\";

            BriveriaDownload briveria_download=new BriveriaDownload(url, save_path, info.FileName, info.FileName);
            briveria_download._bIsReplaceFile=true;

            // A component with no URL for this region counts as done without downloading, and its
            // status stays pending. Only file names containing the setup marker tested here go on
            // to a download attempt even with an empty URL.
            if(!info.FileName.Contains("FenvaNiaSetupV"))
            {
                if(url=="")
                {
                    return true;
                }
            }

            // On success, the in-memory status becomes downloaded. The same status and save path
            // are written to downloadlist.xml, which InstallNewVersion later reads.
            if(briveria_download.Start())
            {
                info.Status="downloaded";
                info.Save_Path=save_path;
                UpdateDownloadListFile(info);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Download the components in downloadlist
        /// </summary>
        /// <param name="downloadlist">the components need to be downloaded</param>
        /// <param name="region">region info</param>
        private static void DownloadComponents(ArrayList downloadlist, string region)
        {
            // Components download one after another in list order. The first failure stops the
            // loop, records whatever downloadlist.xml marks as installed, and ends the process
            // with exit code 0, so later components are never attempted.
            foreach(DownloadComponentInfo info in downloadlist)
            {
                if(!DownloadOneComponent(info, region))
                {
                    RecordUpdateArchiveNoProductInfo();
                    Environment.Exit(0);
                    return;
                }
            }

            // Send message to main form to let it know that download process
            // complete
            if(hWndMain!=0)
            {
                // Sent only when a main window handle was given. Because SendMessage waits, this
                // thread blocks until the window has handled the message.
                SendMessage(hWndMain, WM_DOWNLOADCOMPLETE, 0, 0);
            }
        }

        /// <summary>
        /// Generate list from DownloadFile
        /// </summary>
        /// <param name="status">component status</param>
        /// <returns>list with all the components</returns>
        private static ArrayList GenerateListFromDownloadFile(string status)
        {
            // Returns an empty list when downloadlist.xml is missing. Every component is parsed,
            // but only those whose status text equals the argument exactly are returned. The save
            // path goes on the InstallInfo, and the other fields go on its Info.
            ArrayList list=new ArrayList();

            if(File.Exists(DownloadListFile))
            {
                XmlDocument doc=new XmlDocument();

                doc.Load(DownloadListFile);

                XmlElement ele=doc.DocumentElement;
                XmlNodeList coms=ele.GetElementsByTagName("component");
                foreach(XmlNode node in coms)
                {
                    InstallInfo info=new InstallInfo();
                    DownloadComponentInfo com=new DownloadComponentInfo();
                    XmlNodeList nodes=node.ChildNodes;
                    foreach(XmlNode cn in nodes)
                    {
                        switch(cn.Name)
                        {
                            case "componentid":
                                com.ComponentID=cn.InnerText;
                                break;
                            case "filename":
                                com.FileName=cn.InnerText;
                                break;
                            case "version":
                                com.Version=cn.InnerText;
                                break;
                            case "size":
                                com.FileSize=cn.InnerText;
                                break;
                            case "installaction":
                                com.InstallAction=cn.InnerText;
                                break;
                            case "priority":
                                com.Priority=cn.InnerText;
                                break;
                            case "savepath":
                                info.Save_Path=cn.InnerText;
                                break;
                            case "downloadaction":
                                com.DownloadAction=cn.InnerText;
                                break;
                            case "errorurl":
                                com.ErrorUrl=cn.InnerText;
                                break;
                            case "exceptionaction":
                                com.ExceptionAction=cn.InnerText;
                                break;
                            case "status":
                                com.Status=cn.InnerText;
                                break;
                            case "downloadurllist":
                                XmlNodeList urlnodes=cn.ChildNodes;
                                foreach(XmlNode urlnode in urlnodes)
                                {
                                    DownloadUrl du=new DownloadUrl();
                                    // Here a url node without a region attribute is not caught, so
                                    // it throws out of the method.
                                    XmlAttributeCollection urlAttributes=urlnode.Attributes;
                                    du.Region=urlAttributes["region"].Value;
                                    du.Url=urlnode.InnerText;
                                    com.DownloadList.Add(du);
                                }
                                break;
                        }
                    }

                    info.Info=com;
                    if(com.Status.Equals(status))
                    {
                        list.Add(info);
                    }
                }
            }

            return list;
        }
        #endregion

        #region Install Process
        /// <summary>
        /// Install newest version
        /// </summary>
        /// <param name="hWnd">Main form's handle</param>
        /// <param name="last">last install action</param>
        public static void InstallNewVersion(int hWnd, int last)
        {
            // The handle is stored for the completion message. The grouping below reads only
            // entries marked downloaded.
            hWndMain=hWnd;

            ArrayList list=new ArrayList();
            #region Group components by priority
            #region GroupOneComponentList
            AllInstallList=GenerateListFromDownloadFile("downloaded");

            // Entries are grouped by priority from 1 upward, and each level adds one sublist, even
            // an empty one. The loop stops as soon as the counted entries reach the total; with no
            // downloaded entries, the first pass already stops. For example, priorities 1, 1 and 3
            // give sublists of 2, 0 and 1 and stop at level 3. An entry whose priority is
            // unparsable or outside 1..99 is never counted, so the loop then runs to 99 and that
            // entry is not installed.
            int priorityLevel=1;
            int count=0;

            while(priorityLevel<=99)
            {
                ArrayList PlistWithLevel=new ArrayList();
                foreach(InstallInfo com in AllInstallList)
                {
                    try
                    {
                        int p=int.Parse(com.Info.Priority);
                        if(p==priorityLevel)
                        {
                            PlistWithLevel.Add(com);
                        }
                    }
                    catch
                    {

                    }
                }
                
                list.Add(PlistWithLevel);
                count=count+PlistWithLevel.Count;
                if(count>=AllInstallList.Count)
                {
                    break;
                }
                priorityLevel=priorityLevel+1;
            }
            #endregion
            #endregion

            #region Install
            // Start is called for each entry in turn, lowest priority number first, with one
            // InstallThread per entry.
            foreach(ArrayList sublist in list)
            {
                foreach(InstallInfo info in sublist)
                {
                    InstallThread it=new InstallThread();
                    it.Info=info;
                    it.Start();
                }
            }

            // The completion message goes out after every Start call has returned, with last
            // passed as lParam.
            SendMessage(hWndMain, WM_INSTALLCOMPLETE, 0, last);
            #endregion
        }
        #endregion

        #region Record Archive
        /// <summary>
        /// Record install information to Archive.xml
        /// </summary>
        /// <param name="info">install info</param>
        private static void RecordHistory(UpdateArchiveInfo info)
        {
            // The data path is resolved as elsewhere: the Datapath registry value, or else the
            // default.
            string dataPath="C:\\FenvaNiaData\\";
            RegistryKey currentuser=Registry.CurrentUser;
            RegistryKey root=currentuser.OpenSubKey("software\\briveria\\vibe",false);
            if(root!=null)
            {
                object value=root.GetValue("Datapath");
                if(value!=null)
                {
                    dataPath=value.ToString();
                }
            }

            // The folder is created when missing so that the archive can be saved into it.
            if(!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }

            // An archive.xml in the current directory is moved into the data folder. File.Move
            // throws if a file already exists at the destination.
            if(File.Exists(ArchiveFile))
            {
                File.Move(ArchiveFile, dataPath+ArchiveFile);
            }

            string fp=dataPath+ArchiveFile;

            XmlDocument doc=new XmlDocument();
            // A missing archive gets a new updatearchive root with an empty components element.
            // Otherwise, the new entry is appended to the existing file.
            if(!File.Exists(fp))
            {
                XmlNode headNode=doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                doc.AppendChild(headNode);

                XmlElement archiveEle=doc.CreateElement("", "updatearchive", "");
                doc.AppendChild(archiveEle);

                XmlElement componentsEle=doc.CreateElement("components");
                archiveEle.AppendChild(componentsEle);

            }
            else
            {
                doc.Load(fp);
            }


            XmlElement topEle=doc.DocumentElement;
            XmlElement componentEle=doc.CreateElement("component");
            XmlNodeList list=topEle.GetElementsByTagName("components");
            // The new component is attached only when exactly one components element exists.
            // Otherwise it is built but not part of the saved document.
            if(list.Count==1)
            {
                XmlNode node=list.Item(0);
                node.AppendChild(componentEle);
            }

            XmlElement installDateEle=doc.CreateElement("installdate");
            // DateTime's default ToString is used, so the text depends on the current culture.
            installDateEle.InnerText=info.InstallDate.ToString();
            componentEle.AppendChild(installDateEle);

            XmlElement componentIDEle=doc.CreateElement("componentid");
            componentIDEle.InnerText=info.ComponentID;
            componentEle.AppendChild(componentIDEle);

            XmlElement versionEle=doc.CreateElement("version");
            versionEle.InnerText=info.Version;
            componentEle.AppendChild(versionEle);

            XmlElement sizeEle=doc.CreateElement("size");
            sizeEle.InnerText=info.FileSize;
            componentEle.AppendChild(sizeEle);

            doc.Save(fp);
        }
        #endregion
        
        #region Update Record
        /// <summary>
        /// Update Archive.xml and ProductInfo.xml
        /// </summary>
        public static void RecordUpdateArchive()
        {
            #region Generate Newest Version Information
            // temp.xml holds the server reply that CheckUpdate saved. Its components are appended
            // to NewestInfo and the file is deleted. A failed load leaves the file in place and
            // NewestInfo as it was.
            if(File.Exists(TempNewestVersionFile))
            {
                try
                {
                    XmlDocument doc=new XmlDocument();
                    doc.XmlResolver=null;
                    doc.Load(TempNewestVersionFile);
                    XmlElement ele=doc.DocumentElement;
                    GetUpdateInfo(ele, ref NewestInfo);
                    File.Delete(TempNewestVersionFile);
                }
                catch
                {
                }
            }
            #endregion

            #region Generate Installed Component List
            ArrayList InstallList=new ArrayList();
            // Only entries that downloadlist.xml marks installed count as installed here.
            InstallList=GenerateListFromDownloadFile("installed");
            #endregion

            #region Update ProductInfo.xml And Generate UpdateArchiveInfo List
            // When there are no newest components, the manifest version and publish date are
            // copied from productinfo.xml, and the component list is rebuilt from the installed
            // entries. A missing element in that file throws, and the catch leaves NewestInfo
            // partly updated.
            if(NewestInfo==null || NewestInfo.ComponentList.Count==0)
            {
                if(File.Exists(ProductInfoFile))
                {
                    try
                    {
                        XmlDocument doc=new XmlDocument();
                        doc.Load(ProductInfoFile);
                        XmlElement ele=doc.DocumentElement;
                        NewestInfo.ManifestVersion=ele.GetElementsByTagName("manifestversion").Item(0).InnerText;
                        NewestInfo.PublishDate=ele.GetElementsByTagName("publishdate").Item(0).InnerText;
                        ArrayList list=new ArrayList();
                        foreach(InstallInfo component in InstallList)
                        {
                            Component com=new Component();
                            com.ComponentID=component.Info.ComponentID;
                            com.DownloadAction=component.Info.DownloadAction;
                            com.DownloadList=component.Info.DownloadList;
                            com.ErrorUrl=component.Info.ErrorUrl;
                            com.ExceptionAction=component.Info.ExceptionAction;
                            com.FileName=component.Info.FileName;
                            com.FileSize=component.Info.FileSize;
                            com.InstallAction=component.Info.InstallAction;
                            com.Priority=component.Info.Priority;
                            com.Version=component.Info.Version;
                            list.Add(com);
                        }
                        NewestInfo.ComponentList=list;
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                // Otherwise, NewestInfo is trimmed to the components whose ID appears among the
                // installed entries. Removals are collected first and applied after the loop,
                // because the list cannot change while it is enumerated. For example, newest A, B
                // and C with only A and C installed leaves A and C.
                ArrayList remove_list=new ArrayList();
                foreach(Component com in NewestInfo.ComponentList)
                {
                    bool bInstall=false;
                    foreach(InstallInfo info in InstallList)
                    {
                        if(com.ComponentID.Equals(info.Info.ComponentID))
                        {
                            bInstall=true;
                            break;
                        }
                    }
                    if(!bInstall)
                    {
                        remove_list.Add(com);
                    }
                }

                foreach(Component rc in remove_list)
                {
                    NewestInfo.ComponentList.Remove(rc);
                }
            }

            // Update ProductInfo.xml
            UpdateProductInfo();
            
            // Generate UpdateArchiveInfo List
            foreach(InstallInfo info in InstallList)
            {
                // Each installed entry adds one archive record stamped with the current time.
                // RecordHistory reloads and saves the archive once per entry.
                UpdateArchiveInfo ui_info=new UpdateArchiveInfo();
                ui_info.InstallDate=DateTime.Now;
                ui_info.ComponentID=info.Info.ComponentID;
                ui_info.Version=info.Info.Version;
                ui_info.FileSize=info.Info.FileSize;

                RecordHistory(ui_info);
            }
            #endregion
        }

        /// <summary>
        /// Follows the same steps as RecordUpdateArchive but never writes productinfo.xml.
        /// DownloadComponents calls it after a failed download, just before ending the process, so
        /// the archive still lists what was installed.
        /// </summary>
        public static void RecordUpdateArchiveNoProductInfo()
        {
            #region Generate Newest Version Information
            if(File.Exists(TempNewestVersionFile))
            {
                try
                {
                    XmlDocument doc=new XmlDocument();
                    doc.XmlResolver=null;
                    doc.Load(TempNewestVersionFile);
                    XmlElement ele=doc.DocumentElement;
                    GetUpdateInfo(ele, ref NewestInfo);
                    File.Delete(TempNewestVersionFile);
                }
                catch
                {
                }
            }
            #endregion

            #region Generate Installed Component List
            ArrayList InstallList=new ArrayList();
            InstallList=GenerateListFromDownloadFile("installed");
            #endregion

            #region Update ProductInfo.xml And Generate UpdateArchiveInfo List
            if(NewestInfo==null || NewestInfo.ComponentList.Count==0)
            {
                if(File.Exists(ProductInfoFile))
                {
                    try
                    {
                        XmlDocument doc=new XmlDocument();
                        doc.Load(ProductInfoFile);
                        XmlElement ele=doc.DocumentElement;
                        NewestInfo.ManifestVersion=ele.GetElementsByTagName("manifestversion").Item(0).InnerText;
                        NewestInfo.PublishDate=ele.GetElementsByTagName("publishdate").Item(0).InnerText;
                        ArrayList list=new ArrayList();
                        foreach(InstallInfo component in InstallList)
                        {
                            Component com=new Component();
                            com.ComponentID=component.Info.ComponentID;
                            com.DownloadAction=component.Info.DownloadAction;
                            com.DownloadList=component.Info.DownloadList;
                            com.ErrorUrl=component.Info.ErrorUrl;
                            com.ExceptionAction=component.Info.ExceptionAction;
                            com.FileName=component.Info.FileName;
                            com.FileSize=component.Info.FileSize;
                            com.InstallAction=component.Info.InstallAction;
                            com.Priority=component.Info.Priority;
                            com.Version=component.Info.Version;
                            list.Add(com);
                        }
                        NewestInfo.ComponentList=list;
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                ArrayList remove_list=new ArrayList();
                foreach(Component com in NewestInfo.ComponentList)
                {
                    bool bInstall=false;
                    foreach(InstallInfo info in InstallList)
                    {
                        if(com.ComponentID.Equals(info.Info.ComponentID))
                        {
                            bInstall=true;
                            break;
                        }
                    }
                    if(!bInstall)
                    {
                        remove_list.Add(com);
                    }
                }

                foreach(Component rc in remove_list)
                {
                    NewestInfo.ComponentList.Remove(rc);
                }
            }
            
            // Generate UpdateArchiveInfo List
            foreach(InstallInfo info in InstallList)
            {
                UpdateArchiveInfo ui_info=new UpdateArchiveInfo();
                ui_info.InstallDate=DateTime.Now;
                ui_info.ComponentID=info.Info.ComponentID;
                ui_info.Version=info.Info.Version;
                ui_info.FileSize=info.Info.FileSize;

                RecordHistory(ui_info);
            }
            #endregion
        }

        /// <summary>
        /// Writes NewestInfo into productinfo.xml. An existing file is edited in place; otherwise a
        /// new manifestinfo document is built from scratch.
        /// </summary>
        private static void UpdateProductInfo()
        {
            if(File.Exists(ProductInfoFile))
            {
                XmlDocument doc=new XmlDocument();
                doc.Load(ProductInfoFile);
                XmlElement ele=doc.DocumentElement;

                // Change ManifestVersion value
                XmlNodeList manifestVersionList=ele.GetElementsByTagName("manifestversion");
                // The version and the date are each replaced only when exactly one such element
                // exists.
                if(manifestVersionList.Count==1)
                {
                    XmlNode node=manifestVersionList.Item(0);
                    node.InnerText=NewestInfo.ManifestVersion;
                }

                // Change PublishDate value
                XmlNodeList publishDateList=ele.GetElementsByTagName("publishdate");
                if(publishDateList.Count==1)
                {
                    XmlNode node=publishDateList.Item(0);
                    node.InnerText=NewestInfo.PublishDate;
                }

                // Change Components Information
                XmlNodeList components=ele.GetElementsByTagName("component");

                // For each newest component, the file's component elements are searched by their
                // first componentid child. A match has its content rebuilt from the component, and
                // every matching element is rewritten, not just the first. Components with no
                // match are appended under the first components element, which must exist.
                foreach(Component com in NewestInfo.ComponentList)
                {
                    bool find=false;
                    for(int i=0; i<components.Count; i++)
                    {
                        XmlNode node=components.Item(i);
                        XmlNodeList childnodes=node.ChildNodes;
                        for(int j=0; j<childnodes.Count; j++)
                        {
                            XmlNode innernode=childnodes.Item(j);
                            if(innernode.Name.Equals("componentid"))
                            {
                                if(!com.ComponentID.Equals(innernode.InnerText))
                                {
                                    // The first componentid child decides, so a different ID skips
                                    // the rest of this element.
                                    break;
                                }
                                else
                                {
                                    node.RemoveAll();
                                    node.InnerXml=GenerateXml(com);
                                    find=true;
                                    break;
                                }
                            }
                        }
                    }
                    if(!find)
                    {
                        XmlElement comele=doc.CreateElement("component");
                        // Lists from GetElementsByTagName are live, so a component appended here
                        // is also searched when the components that follow are looked up.
                        XmlElement componentsEle=(XmlElement)ele.GetElementsByTagName("components").Item(0);
                        componentsEle.AppendChild(comele);
                        comele.InnerXml=GenerateXml(com);
                    }
                }


                doc.Save(ProductInfoFile);
            }
            else
            {
                // With no existing file, the manifest version, the publish date and every newest
                // component are written into a new document.
                XmlDocument doc=new XmlDocument();
                XmlNode headNode=doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                doc.AppendChild(headNode);

                XmlElement manifestinfoEle=doc.CreateElement("", "manifestinfo", "");
                doc.AppendChild(manifestinfoEle);

                XmlElement manifestversionEle=doc.CreateElement("manifestversion");
                manifestinfoEle.AppendChild(manifestversionEle);
                XmlText manifestversionvalue=doc.CreateTextNode(NewestInfo.ManifestVersion);
                manifestversionEle.AppendChild(manifestversionvalue);

                XmlElement publishdateEle=doc.CreateElement("publishdate");
                manifestinfoEle.AppendChild(publishdateEle);
                XmlText publishdatevalue=doc.CreateTextNode(NewestInfo.PublishDate);
                publishdateEle.AppendChild(publishdatevalue);

                XmlElement componentsEle=doc.CreateElement("components");
                manifestinfoEle.AppendChild(componentsEle);

                foreach(Component com in NewestInfo.ComponentList)
                {
                    XmlElement comele=doc.CreateElement("component");
                    componentsEle.AppendChild(comele);
                    comele.InnerXml=GenerateXml(com);
                }

                doc.Save(ProductInfoFile);
            }
        }
        #endregion

        #region Generate Xml
        /// <summary>
        /// Produces the inner XML of a productinfo component element, in the same order that
        /// GetUpdateInfo reads it. Only the download region and URL and the error URL pass through
        /// SecurityElement.Escape. The other values are inserted as they are and must already be
        /// valid XML text.
        /// </summary>
        private static string GenerateXml(Component component)
        {
            string xml="";

            xml+="<componentid>"+component.ComponentID+"</componentid>";
            xml+="<filename>"+component.FileName+"</filename>";
            xml+="<version>"+component.Version+"</version>";
            xml+="<downloadurllist>";
            foreach(DownloadUrl du in component.DownloadList)
            {
                xml+="<downloadurl region='"+System.Security.SecurityElement.Escape(du.Region)+"'>"+System.Security.SecurityElement.Escape(du.Url)+"</downloadurl>";
            }
            xml+="</downloadurllist>";
            xml+="<size>"+component.FileSize+"</size>";
            xml+="<downloadaction>"+component.DownloadAction+"</downloadaction>";
            xml+="<installaction>"+component.InstallAction+"</installaction>";
            xml+="<exceptionaction>"+component.ExceptionAction+"</exceptionaction>";
            xml+="<priority>"+component.Priority+"</priority>";
            xml+="<errorurl>"+System.Security.SecurityElement.Escape(component.ErrorUrl)+"</errorurl>";
            xml+="<region inclusive='"+component.rRegion.Inclusive+"'>"+component.rRegion.sRegion+"</region>";
            xml+="<os inclusive='"+component.oOs.Inclusive+"'>"+component.oOs.sOs+"</os>";
            xml+="<model inclusive='"+component.mModel.Inclusive+"'>"+component.mModel.sModel+"</model>";

            return xml;
        }

        /// <summary>
        /// Produces the inner XML of a downloadlist entry. It has no region, os or model children,
        /// but it has a status and an empty savepath, and UpdateDownloadListFile needs that
        /// savepath element before it can fill it in.
        /// </summary>
        private static string GenerateXml(DownloadComponentInfo component)
        {
            string xml="";

            xml+="<componentid>"+component.ComponentID+"</componentid>";
            xml+="<filename>"+component.FileName+"</filename>";
            xml+="<version>"+component.Version+"</version>";
            xml+="<downloadurllist>";
            foreach(DownloadUrl du in component.DownloadList)
            {
                xml+="<downloadurl region='"+System.Security.SecurityElement.Escape(du.Region)+"'>"+System.Security.SecurityElement.Escape(du.Url)+"</downloadurl>";
            }
            xml+="</downloadurllist>";
            xml+="<size>"+component.FileSize+"</size>";
            xml+="<downloadaction>"+component.DownloadAction+"</downloadaction>";
            xml+="<installaction>"+component.InstallAction+"</installaction>";
            xml+="<exceptionaction>"+component.ExceptionAction+"</exceptionaction>";
            xml+="<priority>"+component.Priority+"</priority>";
            xml+="<errorurl>"+System.Security.SecurityElement.Escape(component.ErrorUrl)+"</errorurl>";
            xml+="<status>"+component.Status+"</status>";
            
            xml+="<savepath></savepath>";

            return xml;
        }
        #endregion

        #region Update DownloadList
        /// <summary>
        /// Update downloadlist file
        /// </summary>
        /// <param name="info">components information need to be updated</param>
        public static void UpdateDownloadListFile(DownloadComponentInfo info)
        {
            // A missing file is replaced by an empty skeleton, so the component is not found and
            // only the skeleton is saved.
            XmlDocument doc=new XmlDocument();
            if(File.Exists(DownloadListFile))
            {
                doc.Load(DownloadListFile);
            }
            else
            {
                XmlNode headNode=doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                doc.AppendChild(headNode);
                XmlElement downloadlistEle=doc.CreateElement("", "downloadlist", "");
                doc.AppendChild(downloadlistEle);

                XmlElement componentsEle=doc.CreateElement("components");
                downloadlistEle.AppendChild(componentsEle);
            }

            XmlElement ele=doc.DocumentElement;
            // Each component's first componentid child decides the match. On a match, its status
            // and savepath children take their values from info and the search ends, so only the
            // first component with that ID changes. Children absent from the entry are not added.
            XmlNodeList coms=ele.GetElementsByTagName("component");
            foreach(XmlNode com in coms)
            {
                bool bFind=false;
                XmlNodeList nodes=com.ChildNodes;
                foreach(XmlNode node in nodes)
                {
                    if(node.Name.Equals("componentid"))
                    {
                        if(!node.InnerText.Equals(info.ComponentID))
                        {
                            break;
                        }

                        foreach(XmlNode cn in nodes)
                        {
                            if(cn.Name.Equals("status"))
                            {
                                cn.InnerText=info.Status;
                            }
                            else if(cn.Name.Equals("savepath"))
                            {
                                cn.InnerText=info.Save_Path;
                            }
                        }

                        bFind=true;
                        break;
                    }
                }

                if(bFind)
                {
                    break;
                }
            }

            // The file is saved even when no component matched.
            doc.Save(DownloadListFile);
        }
        #endregion
        
        #region Update
        /// <summary>
        /// Check if need to uninstall the component.
        /// </summary>
        /// <param name="hWnd">main form's handle.  used to send message</param>
        public static void CheckUnInstallComponent(int hWnd)
        {
            // Local Region Info
            string region="TW";
            RegistryKey currentuser=Registry.CurrentUser;
            RegistryKey root=currentuser.OpenSubKey("software\\briveria\\vibe",false);
            if(root!=null)
            {
                object value=root.GetValue("region");
                if(value!=null)
                {
                    region=value.ToString();
                }
            }
            
            // Runs the full update with an empty user name. BeginUpdate can end the process, so
            // this call may not return.
            BeginUpdate(hWnd, "");

        }
        #region BeginUpdate
        /// <summary>
        /// Begin update
        /// </summary>
        public static void BeginUpdate(int hWnd, string username)
        {
            // Local Region Info
            string region="TW";
            // The region defaults to TW and can be overridden by the region registry value. It is
            // sent to the server and also selects each component's download URL.
            RegistryKey currentuser=Registry.CurrentUser;
            RegistryKey root=currentuser.OpenSubKey("software\\briveria\\vibe",false);
            if(root!=null)
            {
                object value=root.GetValue("region");
                if(value!=null)
                {
                    region=value.ToString();
                }
            }

            // Stored before any work so that DownloadComponents can notify the main form.
            hWndMain=hWnd;

			// Send Update request and get information about new version
            UpdateInfo info=CheckUpdate(username, region);
            // A failed or rejected check deletes the saved reply and ends the process with exit
            // code 0. Environment.Exit does not return, so the return below is never reached.
            if(info==null)
            {
                if(File.Exists(TempNewestVersionFile))
                {
                    File.Delete(TempNewestVersionFile);
                }
                Environment.Exit(0);
                return;
            }
            else if(info.UpdateRequired.Equals("1"))
			{	
                // Generate Download list
                ArrayList downloadlist=GenerateDownloadList(info.ComponentList);

                // Download Components
                DownloadComponents(downloadlist, region);				
			}
            else
            {
                // When no update is required, the saved reply is removed and the process ends.
                // Only the update path returns normally, which leaves temp.xml for
                // RecordUpdateArchive.
                if(File.Exists(TempNewestVersionFile))
                {
                    File.Delete(TempNewestVersionFile);
                }
                Environment.Exit(0);
                return;
            }
        }



        #endregion

        #endregion
        #endregion
    }
}
