/*
 * Syncs one user's favorites both ways between local per-region XML stores and a headquarters HTTP
 * service. For the download path, GetFav waits until UserManager's region list is filled, polling
 * it on a 500 ms dispatcher timer. A worker thread then fetches the server list, groups its items
 * by known region, reads the local region folders, and merges them: it adds server items missing
 * locally and deletes local items the server no longer lists. For the upload path,
 * StartUpDataThread runs UpData on a new thread, which collapses local items into one entry per
 * SPContentID, posts them as XML and reads a status reply. The merge raises clickEvent when it
 * finishes, while the upload raises it only when bIsClosed is set.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Management;
using System.Windows.Shell;
using System.Windows.Diagnostics;
using System.IO;
using System.Threading;
using WMPLib;
using Microsoft.Win32;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Web;
using System.Xml;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;

namespace fenvania
{
    /// <summary>
    /// One instance serves one user id. The merge thread stores its last fetched lists in SeverL
    /// and ClientL, and UpData reads bIsClosed, so that flag must be set before the upload thread
    /// starts.
    /// </summary>
    public class FavUpData
    {
        /// <summary>
        /// Backing delegate for clickEvent. It is invoked directly with this instance as the
        /// argument, on whichever thread runs the merge or the upload; the start methods make that
        /// a new thread, not the UI thread.
        /// </summary>
        private event GetFinshDelegate _clickEvent; 
        public event GetFinshDelegate clickEvent
        {
            add
            {
                _clickEvent += value;
            }
            remove
            {
                _clickEvent -= value;
            }
        }

        /// <summary>
        /// Set by StartUpDataThread before its thread starts. When it is true, UpData raises
        /// clickEvent on its finishing paths and first sets b_UpFavWithClose.
        /// </summary>
        public bool bIsClosed;
        public string m_UserId;
        /// <summary>
        /// Region codes, as RegionXmlItem entries, used to group server items. The second
        /// constructor shares UserManager's list object, and an empty list makes GetFav wait.
        /// </summary>
        private ArrayList regionList = new ArrayList();

        /// <summary>
        /// Last results of the merge thread: server items grouped by region as
        /// ServerRegionFavStruct, and local items grouped by folder as ClientFavStruct.
        /// </summary>
        private ArrayList SeverL = new ArrayList();
        private ArrayList ClientL = new ArrayList();

        private bool IsGuest;
        private string strHeadquarterHost;

        /// <summary>
        /// Polls for the region list every 500 ms. Only the second constructor creates it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Timer_Check_Region;

        private MainWindow mainwindow;

        /// <summary>
        /// Sets only what UpData needs: the window, the user id and the host. The region list, the
        /// guest flag and the timer that GetFav relies on are set only by the other constructor.
        /// </summary>
        public FavUpData(MainWindow main_win, string strUser)
        {
            mainwindow = main_win;
            m_UserId = strUser;

            strHeadquarterHost = Config.getValue("headquarterhost"); 
        }

        /// <summary>
        /// Takes the user id, the guest flag and the region-list reference from UserManager.
        /// Because the list is the same object, items later added to it are visible here.
        /// </summary>
        public FavUpData(MainWindow main_win)
        {
            mainwindow = main_win;
            m_UserId = main_win.UserManager.m_UserId;

            regionList = main_win.UserManager.regionList; 
            IsGuest = main_win.UserManager.bIsGuest;
         
            strHeadquarterHost = Config.getValue("headquarterhost"); 
        
            // A DispatcherTimer ticks on the dispatcher of the thread that created it, so
            // Check_Region runs on that thread. The timer does not start until GetFav finds the
            // list empty.
            Timer_Check_Region = new System.Windows.Threading.DispatcherTimer();
            Timer_Check_Region.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Timer_Check_Region.Tick += new EventHandler(Check_Region);
        }

        /// <summary>
        /// Turns the request into a POST with fixed identity headers plus the caller's pairs, a
        /// 20-second timeout and a UTF-8 body sent with the form-urlencoded content type.
        /// </summary>
        private void set_HttpWebRequestWithHeaders(System.Net.HttpWebRequest httpwebrequest, string request, NameValueCollection HeadersCol)
        {
            httpwebrequest.Method = "POST";

            httpwebrequest.Headers.Add("x-application", "1");
            httpwebrequest.Headers.Add("x-version", "1.0");
            httpwebrequest.Headers.Add("x-os", "windows-xp");
            httpwebrequest.Headers.Add("x-manufact", "briveria");
            httpwebrequest.Headers.Add("x-product", "T91");
            // Caller pairs are added after the fixed headers. Reading the collection by index
            // keeps each key with its own value.
            for (int x = 0; x < HeadersCol.Count; x++)
            {
                httpwebrequest.Headers.Add(HeadersCol.GetKey(x), HeadersCol.Get(x));
            }

            httpwebrequest.Timeout = 20000;

            // ContentLength must be the byte count, not the character count: a body of nine ASCII
            // characters and one two-byte UTF-8 character is 11 bytes. It is set before
            // GetRequestStream because HttpWebRequest rejects header changes once the request
            // stream is opened.
            byte[] bs = Encoding.UTF8.GetBytes(request);
            httpwebrequest.ContentType = "application/x-www-form-urlencoded";
            httpwebrequest.ContentLength = bs.Length;
            // A failed write is tried once more. If that also fails, the method returns quietly
            // and the caller learns of the problem only when it asks for the response inside its
            // own retry loop.
            try
            {
                Stream reqStream = httpwebrequest.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();
            }
            catch
            {
                try
                {
                    Stream reqStream = httpwebrequest.GetRequestStream();
                    reqStream.Write(bs, 0, bs.Length);
                    reqStream.Close();
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Starts the download sync at once when regions are known; otherwise it starts the polling
        /// timer. A null list skips the wait, and GetRegionFavList then returns null or an empty
        /// list, so the merge only raises clickEvent.
        /// </summary>
        public void GetFav()
        {
            if (regionList!=null && regionList.Count == 0)
            {
                
                Timer_Check_Region.Start();
                return;
            }
            AllowGetFav();
        }

        /// <summary>
        /// Timer tick. It reads UserManager's list afresh rather than the stored reference, so it
        /// picks up a list assigned after construction. It stops the timer before starting the
        /// merge so the sync is launched once.
        /// </summary>
        public void Check_Region(object source, EventArgs e)
        {
            if (mainwindow.UserManager.regionList != null && mainwindow.UserManager.regionList.Count != 0)
            {
                regionList = mainwindow.UserManager.regionList;
                Timer_Check_Region.Stop();
                AllowGetFav(); 
            }          
        }

        /// <summary>
        /// Guests never sync. The server and client lists are read and compared on a worker
        /// thread.
        /// </summary>
        private bool AllowGetFav()
        {
            if (IsGuest) return false;

            StartMergeServerFavoritesThread();
            return true;
        }

        /// <summary>
        /// Reads the local favorites. Each subfolder of the user's folder under commonpath is a
        /// region, loaded through LocalFavoriteListXml. Every ContentData of every list item in
        /// that region goes into the region's CurFav.
        /// </summary>
        private ArrayList GetClientFav()
        {
            string path = CommonStringPath.commonpath + m_UserId + "\\";

            ArrayList clinetL = new ArrayList();
            try
            {
                string[] dirs = Directory.GetDirectories(path);
                foreach (string dir in dirs)
                {
                    ClientFavStruct tempData = new ClientFavStruct();
                    tempData.CurRegion = dir.Substring(dir.LastIndexOf("\\") + 1, dir.Length - dir.LastIndexOf("\\") - 1);
                    LocalFavoriteListXml one = new LocalFavoriteListXml(m_UserId, tempData.CurRegion);
                    ArrayList newone = one.ReadFavoriteListXml();

                    for (int a = 0; a < newone.Count; a++)
                    {
                        for (int b = 0; b < ((FavlistItem_Dradefen)newone[a]).ContentList.Count; b++)
                        {
                            ContentData temp2 = (ContentData)((FavlistItem_Dradefen)newone[a]).ContentList[b];
                            // Stamps the current user on each item; UpData later sends this value
                            // as LoginID.
                            temp2.UserId = m_UserId;

                            tempData.CurFav.Add(temp2); 
                        }
                    }
                    clinetL.Add(tempData);                 
                }
                return clinetL;
            }
            catch
            {
                return clinetL;
            }
        }

        /// <summary>
        /// Fetches the server list in at most two attempts, then hands the response stream to
        /// GetRegionFavList. Any failure ends in an empty list, which makes the merge raise
        /// clickEvent without touching local data.
        /// </summary>
        private ArrayList GetSeverFav()
        {

            ArrayList sL = new ArrayList();
      
            System.IO.Stream inStream = null;
            HttpWebResponse myHttpWebResponse = null;
            HttpWebRequest sverFavRequest = null;
            DateTime start_time = DateTime.Now;
            string idxO = ""; 

            // Counts failed attempts. The first failure sets it to 1 and the loop runs again; the
            // second sets it to 2, which passes get_try > 1 and returns the empty list.
            int get_try = 0;

            try
            {
                while (true)
                {
                    try
                    {
                        sverFavRequest = (HttpWebRequest)WebRequest.Create(strHeadquarterHost + "/client/getmyfavorite/");
                        // The body is hand-built XML naming the user. It goes out with the content
                        // type set by the helper.
                        string favxml_str = "<getmyfavoriterequest><loginid>" + m_UserId + "</loginid></getmyfavoriterequest>";
                        NameValueCollection favHeaderCol = new NameValueCollection();
                        favHeaderCol.Add("devID", mainwindow.UserManager.DeviceID);
                        favHeaderCol.Add("sID", mainwindow.UserManager.SessionID);
                        favHeaderCol.Add("maniVer", common.GetEdition());
                        // idxO is read again on every attempt and is logged with the successful
                        // response.
                        idxO = RegistryOperations.GetidxO(); 
                        favHeaderCol.Add("idxO", idxO);
                        favHeaderCol.Add("mID", "11");
                        favHeaderCol.Add("logF", "1");
                        set_HttpWebRequestWithHeaders(sverFavRequest, favxml_str, favHeaderCol);

                        start_time = DateTime.Now;
                        myHttpWebResponse = (HttpWebResponse)sverFavRequest.GetResponse();
                        // Logs the numeric and named status, the URL, the content length and the
                        // elapsed time; for example, 1.234 seconds is written as 1.23s.
                        Log.SessionInfo(Log.GetLineNum(), idxO, System.Convert.ToInt32(myHttpWebResponse.StatusCode).ToString(), myHttpWebResponse.StatusCode.ToString(), sverFavRequest.RequestUri.ToString(), myHttpWebResponse.ContentLength.ToString(), (DateTime.Now - start_time).TotalSeconds.ToString("0.00") + "s");

                        inStream = myHttpWebResponse.GetResponseStream();
                        break;
                    }
                    catch (System.Net.WebException webe)
                    {
                        string temp_status_number = "";
                        string temp_status_txt = "";
                        // Without a response, as on a timeout or a name-resolution failure, there
                        // is no HTTP status, so the WebException status name is logged instead.
                        if (webe.Response != null)
                        {
                            temp_status_number = System.Convert.ToInt32(((HttpWebResponse)webe.Response).StatusCode).ToString();
                            temp_status_txt = ((HttpWebResponse)webe.Response).StatusCode.ToString();
                        }
                        else
                        {
                            temp_status_number = "";
                            temp_status_txt = webe.Status.ToString();

                        }
                        // The failure entry passes "1" and "-1" where the success entry passes
                        // idxO and the content length.
                        Log.SessionInfo(Log.GetLineNum(), "1", temp_status_number, temp_status_txt, sverFavRequest.RequestUri.ToString(), "-1", (DateTime.Now - start_time).TotalSeconds.ToString("0.00") + "s"); 

                        get_try++;
                        if (get_try > 1)
                        {
                            return sL;
                        }
                    }
                    catch
                    {
                        get_try++;
                        if (get_try > 1)
                        {
                            return sL;
                        }
                    }
                }
            }
            catch
            {
                return sL;
            }

            if (inStream == null)
            {
                return sL;
            }

            sL = GetRegionFavList(inStream);

            return sL;

        }

        /// <summary>
        /// Parses every Content element in the response. It then builds one ServerRegionFavStruct
        /// per known region, holding each item whose Regions include that region's code. An item
        /// naming two known regions lands in both groups, and regions with no items are left out.
        /// </summary>
        private ArrayList GetRegionFavList(System.IO.Stream inStream)
        {
             
            ArrayList serverItems = new ArrayList();
            ArrayList regionGroups = new ArrayList();
             

            XmlTextReader oxmlreader = null;
            try
            {
                oxmlreader = new XmlTextReader(inStream);
                oxmlreader.XmlResolver = null;
                // Each Content start tag hands the reader to get_one_FavItem_xml, which consumes
                // the element through its end tag, so this loop resumes after that element.
                while (oxmlreader.Read())
                {
                    if (oxmlreader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        if (String.Compare(oxmlreader.Name, "Content") == 0)
                        {
                            SeverFavStruct item = get_one_FavItem_xml(oxmlreader);
                            // An IsFree that comes back empty is stored as "0".
                            if (item.IsFree == "")
                            {
                                item.IsFree = "0"; 
                            }
                            serverItems.Add(item);    
                        }
                    }
                }
            }
            catch
            {
                // A parse error drops any items already read and returns an empty list.
                return regionGroups;
            }


            if (serverItems.Count != 0)
            {
                // A null regionList makes this return null rather than an empty list.
                // MergeServerFavorites checks for null before using the count.
                if (regionList == null)
                {
                   return null;
                }
                // Worked case: with regions A, B and C and one item whose Regions are [A, B], the
                // result is two groups, A and B, each holding that item. C has no items and is
                // skipped.
                for (int iregion = 0; iregion < regionList.Count; iregion++)
                {
                    ServerRegionFavStruct group = new ServerRegionFavStruct(); 
                    for (int i = 0; i < serverItems.Count; i++)
                    {
                        SeverFavStruct tempA = (SeverFavStruct)serverItems[i];
                        if (IsInRegion(tempA.Regions, ((RegionXmlItem)regionList[iregion]).code))
                        {
                            group.CurRegion = ((RegionXmlItem)regionList[iregion]).code;
                            group.CurFav.Add(tempA);
                        }
                    }
                    if (group.CurFav.Count != 0)
                    {                          
                        regionGroups.Add(group);
                    }
                }
            }

            return regionGroups;
            

        }


        /// <summary>
        /// Compares code against each entry's string form with exact, case-sensitive equality. An
        /// empty list never matches.
        /// </summary>
        private bool IsInRegion(ArrayList regions, string code)
        {
            for (int i = 0; i < regions.Count; i++)
            {
                if (regions[i].ToString() == code)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Fills one SeverFavStruct from the children of a Content element and stops at its end
        /// tag. For each known child it reads one more node and takes that node's Value, which is
        /// the text inside the element. Region may repeat, and each value is appended; the other
        /// fields keep the last value seen. Unknown elements are passed over.
        /// </summary>
        private SeverFavStruct get_one_FavItem_xml(XmlTextReader oxmlreader)
        {
            SeverFavStruct sitem = new SeverFavStruct();
            try
            {
                
                while (oxmlreader.Read())
                {
                    switch (oxmlreader.NodeType)
                    {
                        case System.Xml.XmlNodeType.Element:
                            if (String.Compare(oxmlreader.Name, "Local") == 0)
                            {
                                oxmlreader.Read();
                                sitem.Local = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "SubCategoryID") == 0)
                            {
                                oxmlreader.Read();
                                sitem.SubCategoryID = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "MainCategoryName") == 0)
                            {
                                oxmlreader.Read();
                                sitem.MainCategoryName = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "MainCategoryID") == 0)
                            {
                                oxmlreader.Read();
                                sitem.MainCategoryID = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "SPID") == 0)
                            {
                                oxmlreader.Read();
                                sitem.SPID = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "SPContentID") == 0)
                            {
                                oxmlreader.Read();
                                sitem.SPContentID = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "ContentID") == 0)
                            {
                                oxmlreader.Read();
                                sitem.ContentID = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "Name") == 0)
                            {
                                oxmlreader.Read();
                                sitem.Name = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "IsFree") == 0)
                            {
                                oxmlreader.Read();
                                sitem.IsFree = oxmlreader.Value;
                            }
                            else if (String.Compare(oxmlreader.Name, "CoverPicUrl1") == 0)
                            {
                                oxmlreader.Read();
                                sitem.CoverPicUrl1 = oxmlreader.Value;
                            }                            
                            else if (String.Compare(oxmlreader.Name, "Region") == 0)
                            {
                                oxmlreader.Read();
                                sitem.Regions.Add(oxmlreader.Value);                               
                            }
                            else if (string.Compare(oxmlreader.Name, "LoginID") == 0)
                            {
                                oxmlreader.Read();
                                sitem.LoginID = oxmlreader.Value;
                            }
                            break;

                        case System.Xml.XmlNodeType.EndElement:
                            if (String.Compare(oxmlreader.Name, "Content") == 0)
                                return sitem;
                            break;
                    }
                }
                // Reaching the end of input without a closing Content tag returns what was read;
                // so does an exception below.
                return sitem;
            }
            catch
            {
                return sitem;
            }
        }

        #region UpData

        /// <summary>
        /// Stores the closing flag before the thread starts, so UpData sees the value passed here.
        /// </summary>
        public  void StartUpDataThread(bool bIsClose)
        {
            bIsClosed = bIsClose; 
            System.Threading.ThreadStart listthreadstart = new System.Threading.ThreadStart(UpData);
            System.Threading.Thread listthread = new System.Threading.Thread(listthreadstart);
            listthread.Start();
        }

        /// <summary>
        /// Set to true just before clickEvent on UpData's closing paths, so handlers can tell the
        /// event came from a closing upload. Nothing shown here resets it.
        /// </summary>
        public bool b_UpFavWithClose;
        /// <summary>
        /// Upload. It flattens local favorites across regions, merges them into one entry per
        /// SPContentID, posts them to sendtomyfavorite in up to two attempts, and reads the status
        /// element of the reply.
        /// </summary>
        public void UpData()
        {
            ArrayList clientRegions = GetClientFav();

            // With no local items, nothing is sent. When closing, the event fires first.
            if (clientRegions.Count == 0)
            {
                if (bIsClosed)
                {
                    b_UpFavWithClose = true;
                    _clickEvent(this); 
                    return;
                }
                else
                {
                    return;
                }
                
            }

            // Collects every region's items into one flat list so that duplicates across regions
            // can be merged.
            ArrayList allLocalFavs = new ArrayList();

            for (int a = 0; a < clientRegions.Count; a++)
            {
                for (int b = 0; b < ((ClientFavStruct)clientRegions[a]).CurFav.Count; b++)
                {
                    ContentData temp2 = (ContentData)((ClientFavStruct)clientRegions[a]).CurFav[b];
                    allLocalFavs.Add(temp2);
                }
            }
            ArrayList mergedFavs = new ArrayList();
             
            // Each SPContentID is handled at its first occurrence; later items with the same id
            // find it in mergedFavs and are skipped. The inner pass gathers every local item
            // carrying that id.
            for (int a = 0; a < allLocalFavs.Count; a++)
            {
                ArrayList temp = new ArrayList(); 
                string temp_spcontentid = ((ContentData)allLocalFavs[a]).SPContentID;

                bool hit_already = false; 
                for (int i = 0; i < mergedFavs.Count; i++)
                {
                    if(((SeverFavStruct)mergedFavs[i]).SPContentID == temp_spcontentid)
                    {
                        hit_already = true; 
                        break;
 
                    }
                }
                if (hit_already == false)
                { 

                    for (int q = 0; q < allLocalFavs.Count; q++)
                    {
                        if (((ContentData)allLocalFavs[q]).SPContentID == temp_spcontentid)
                        {
                            temp.Add(allLocalFavs[q]);
                        }
                    }
                    // Regions gets one entry per matching item, and each item's locale string is
                    // appended to Local in order. The other fields take the last match's values.
                    // For example, items with id x in regions A and B give one entry whose Regions
                    // is [A, B].
                    SeverFavStruct newone = new SeverFavStruct();
                    for (int d = 0; d < temp.Count; d++)
                    {

                        newone.CoverPicUrl1 = ((ContentData)temp[d]).CoverPicURI1;
                        newone.Local += ((ContentData)temp[d]).LocaleInfo;
                        newone.Regions.Add(((ContentData)temp[d]).RegionInfo);
                        newone.SPContentID = ((ContentData)temp[d]).SPContentID;
                        newone.ContentID = ((ContentData)temp[d]).ContentID;
                        newone.Name = ((ContentData)temp[d]).Name;
                        newone.SPID = ((ContentData)temp[d]).SPID;
                        newone.MainCategoryName = ((ContentData)temp[d]).MainCategoryName;
                        newone.MainCategoryID = ((ContentData)temp[d]).MainCategoryID;
                        newone.SubCategoryID = ((ContentData)temp[d]).SubcategoryID;
                        newone.IsFree = ((ContentData)temp[d]).IsFree;
                        newone.LoginID = ((ContentData)temp[d]).UserId;
                    }
                    mergedFavs.Add(newone);
                }
            }

            // Field values are XML-escaped, so characters such as & or < in a name stay valid.
            string requestXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            requestXml = requestXml + "<sendtomyfavoriterequest><loginid>" + m_UserId + "</loginid><myfavoritexml>";
            string contentsXml = "";
            for (int a = 0; a < mergedFavs.Count; a++)
            {
                SeverFavStruct tempStruct = (SeverFavStruct)mergedFavs[a];
                // Each Content uses the element names that get_one_FavItem_xml reads, so an
                // uploaded list parses back into the same fields.
                string excange = " <Content><Local>" + System.Security.SecurityElement.Escape(tempStruct.Local) +
                                                     "</Local><MainCategoryName>" + System.Security.SecurityElement.Escape(tempStruct.MainCategoryName) +
                                                     "</MainCategoryName><MainCategoryID>" + System.Security.SecurityElement.Escape(tempStruct.MainCategoryID) +
                                                     "</MainCategoryID><SubCategoryID>" + System.Security.SecurityElement.Escape(tempStruct.SubCategoryID) +
                                                     "</SubCategoryID><SPID>" + System.Security.SecurityElement.Escape(tempStruct.SPID) +
                                                     "</SPID><SPContentID>" + System.Security.SecurityElement.Escape(tempStruct.SPContentID) +
                                                     "</SPContentID><ContentID>" + System.Security.SecurityElement.Escape(tempStruct.ContentID) +
                                                     "</ContentID><Name>" + System.Security.SecurityElement.Escape(tempStruct.Name) +
                                                     "</Name><IsFree>" + System.Security.SecurityElement.Escape(tempStruct.IsFree) +
                                                     "</IsFree><CoverPicUrl1>" + System.Security.SecurityElement.Escape(tempStruct.CoverPicUrl1) +
                                                     "</CoverPicUrl1><LoginID>" + System.Security.SecurityElement.Escape(tempStruct.LoginID) + "</LoginID>";

                // Writes one Region element per collected region, matching the repeated Region
                // children the parser appends.
                for (int b = 0; b < tempStruct.Regions.Count; b++)
                {
                    excange = excange + "<Region>" + System.Security.SecurityElement.Escape(tempStruct.Regions[b].ToString()) + "</Region>";

                }
                excange = excange + "</Content>";
                contentsXml = contentsXml + excange;
            }
            requestXml = requestXml + contentsXml;

            requestXml = requestXml + "</myfavoritexml></sendtomyfavoriterequest>";

            XmlTextReader oxmlreader = null;
            HttpWebResponse myHttpWebResponse = null;
            HttpWebRequest upFavRequest = null;
            DateTime start_time = DateTime.Now;
            string idxO = ""; 

            // Same two-attempt rule as GetSeverFav. After the second failure, the closing event
            // fires if bIsClosed is set and the method returns.
            int up_try = 0;
            try
            {
                while (true)
                {
                    try
                    {
                        upFavRequest = (HttpWebRequest)WebRequest.Create(strHeadquarterHost + "/client/sendtomyfavorite/");
                        NameValueCollection upFavCol = new NameValueCollection(); 
                        upFavCol.Add("devID", mainwindow.UserManager.DeviceID);
                        upFavCol.Add("sID", mainwindow.UserManager.SessionID);
                        upFavCol.Add("maniVer", common.GetEdition());
                        idxO = RegistryOperations.GetidxO();
                        upFavCol.Add("idxO", idxO);
                        upFavCol.Add("mID", "12");
                        upFavCol.Add("logF", "1");
                        set_HttpWebRequestWithHeaders(upFavRequest, requestXml, upFavCol);
                       
                        start_time = DateTime.Now;
                        myHttpWebResponse = (HttpWebResponse)upFavRequest.GetResponse();
                        Log.SessionInfo(Log.GetLineNum(), idxO, System.Convert.ToInt32(myHttpWebResponse.StatusCode).ToString(), myHttpWebResponse.StatusCode.ToString(), upFavRequest.RequestUri.ToString(), myHttpWebResponse.ContentLength.ToString(), (DateTime.Now - start_time).TotalSeconds.ToString("0.00") + "s");

                        // The reply is read as UTF-8 XML after the loop. Setting XmlResolver to
                        // null stops the reader from resolving external resources.
                        System.IO.Stream inStream = myHttpWebResponse.GetResponseStream(); 
                        StreamReader Reader = new StreamReader(inStream, System.Text.Encoding.UTF8);
                        oxmlreader = new XmlTextReader(Reader);
                        oxmlreader.XmlResolver = null;
                        break;
                    }
                    catch (System.Net.WebException webe)
                    { 
                    
                        string temp_status_number = "";
                        string temp_status_txt = "";
                        if (webe.Response != null)
                        {
                            temp_status_number = System.Convert.ToInt32(((HttpWebResponse)webe.Response).StatusCode).ToString();
                            temp_status_txt = ((HttpWebResponse)webe.Response).StatusCode.ToString();
                        }
                        else
                        {
                            temp_status_number = "";
                            temp_status_txt = webe.Status.ToString();
                             
                        }
                        Log.SessionInfo(Log.GetLineNum(), "1", temp_status_number, temp_status_txt, upFavRequest.RequestUri.ToString(), "-1", (DateTime.Now - start_time).TotalSeconds.ToString("0.00") + "s");

                        up_try++;
                        if (up_try > 1)
                        {
                            if (bIsClosed)
                            {
                                b_UpFavWithClose = true;
                                _clickEvent(this); 
                            }
                            return;
                        }
                    }
                    catch
                    {
                        up_try++;
                        if (up_try > 1)
                        {
                            if (bIsClosed)
                            {
                                b_UpFavWithClose = true;
                                _clickEvent(this);
                            }
                            return;
                        }
                    }
                }
            }
            catch
            {
                if (bIsClosed)
                {
                    b_UpFavWithClose = true;
                    _clickEvent(this);
                }
                return;
            }


            // Scans for the first status element. Once it is found, the closing event fires when
            // bIsClosed is set, and the method returns whatever the status value is.
            try
            {
                while (oxmlreader.Read())
                {
                    XmlNodeType n = oxmlreader.NodeType;
                    if (n == XmlNodeType.Element && String.Compare(oxmlreader.Name, "status") == 0)
                    {
                        oxmlreader.Read();
                        string strstatus = oxmlreader.Value;
                        if (bIsClosed)
                        {
                            b_UpFavWithClose = true;
                            _clickEvent(this); 
                        }

                        if (strstatus == "0")
                        {
                            return;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            catch
            {
                if (bIsClosed)
                {
                    b_UpFavWithClose = true;
                    _clickEvent(this); 
                }
            }
        }

        /// <summary>
        /// Opens the file for reading. The caller owns the returned stream and must close it.
        /// </summary>
        private System.IO.Stream ReadFile(string filename)
        {
            System.IO.Stream fileStream = System.IO.File.OpenRead(filename);
            return fileStream;
        }

        /// <summary>
        /// Copies ns into filename in 512-byte chunks, creating or overwriting the file; a Read
        /// that returns 0 marks the end of the stream. On error, only the file stream is closed,
        /// not ns.
        /// </summary>
        private void DownLoadFile(string filename, System.IO.Stream ns)
        {
            string path = filename;
            FileStream fs = new FileStream(path, FileMode.Create);
            try
            {
                byte[] bt = new byte[512];
                int iByteSize = 0;
                iByteSize = ns.Read(bt, 0, 512);
                while (iByteSize > 0)
                {

                    fs.Write(bt, 0, iByteSize);
                    iByteSize = ns.Read(bt, 0, 512);
                }
                fs.Close();
                ns.Close();
                Console.WriteLine("下载完成");
            }
            catch
            {
                fs.Close();
                return;
            }
        }
        #endregion




        /// <summary>
        /// Merges the grouped server list into local storage: adds missing items and removes stale
        /// ones per region. The completion event fires on every path, and an exception is
        /// swallowed after reporting completion.
        /// </summary>
        private void MergeServerFavorites(ArrayList SeverL, ArrayList ClientL)
        {
            try
            {
                ArrayList addList = new ArrayList();
                ArrayList deleteList = new ArrayList();

                // A null list comes from GetRegionFavList when there is no region list. With no
                // server groups, nothing local is added or deleted.
                if (SeverL == null)
                {
                    _clickEvent(this);
                    return;
                }

                if (SeverL.Count == 0)
                {
                    _clickEvent(this);
                    return;
                }

                // With no local data at all, each server item is added once under each known region
                // it lists: it sits in the group of every such region, so each group stores its own
                // copy of the item under the group's region, as the Check == 0 branch below does.
                if (ClientL.Count == 0)
                {
                    for (int a = 0; a < SeverL.Count; a++)
                    {

                        for (int b = 0; b < ((ServerRegionFavStruct)SeverL[a]).CurFav.Count; b++)
                        {
                            SeverFavStruct RealFile = new SeverFavStruct((SeverFavStruct)((ServerRegionFavStruct)SeverL[a]).CurFav[b]);
                            RealFile.Regions.Clear();
                            RealFile.Regions.Add(((ServerRegionFavStruct)SeverL[a]).CurRegion); 
                            RealFile.Local = RegistryOperations.GetLocale(); 
                            addList.Add(RealFile);
                        }
                    }
                }

                // Both sides have data. First, local regions with no server group are cleared;
                // then the lists are compared region by region.
                if (SeverL.Count != 0 && ClientL.Count != 0)
                {
                    for (int c = 0; c < ClientL.Count; c++)
                    {
                        int Check_Local = 0;
                        for (int d = 0; d < SeverL.Count; d++)
                        { 
                            if (((ClientFavStruct)ClientL[c]).CurRegion == ((ServerRegionFavStruct)SeverL[d]).CurRegion) //两边都有region
                            {
                                Check_Local += 1;
                            } 
                        }
                        if (Check_Local == 0)//客户端有，,服务端无
                        { 
                            // ClearAll empties that region's whole local list directly, so its
                            // items never go through deleteList.
                            LocalFavoriteListXml temp3 = new LocalFavoriteListXml(m_UserId, ((ClientFavStruct)ClientL[c]).CurRegion);
                            temp3.ClearAll();
                        }
                    } 

                    // For each server group, finds the client region with the same code. The break
                    // stops at the first match, and Check stays 0 when no client region matches.
                    for (int a = 0; a < SeverL.Count; a++)
                    {
                        int Check = 0; 
                        for (int clientIndex = 0; clientIndex < ClientL.Count; clientIndex++)
                        {
                            if (((ClientFavStruct)ClientL[clientIndex]).CurRegion == ((ServerRegionFavStruct)SeverL[a]).CurRegion)
                            {
                                Check += 1;
             
                                for (int b = 0; b < ((ServerRegionFavStruct)SeverL[a]).CurFav.Count; b++)
                                {
                                    // Items match when both SPContentID and MainCategoryName
                                    // agree. A server item with no local match is copied, given
                                    // this group's region as its only region and the current
                                    // locale as Local, and queued for adding.
                                    int Check_1 = 0;  
                                    for (int c = 0; c < ((ClientFavStruct)ClientL[clientIndex]).CurFav.Count; c++)
                                    {
                                        SeverFavStruct tempSever = (SeverFavStruct)((ServerRegionFavStruct)SeverL[a]).CurFav[b];
                                        ContentData tempClient = (ContentData)((ClientFavStruct)ClientL[clientIndex]).CurFav[c];
                                        if (tempSever.SPContentID == tempClient.SPContentID && tempSever.MainCategoryName == tempClient.MainCategoryName)
                                        {
                                            Check_1 += 1;
                                        }
                                    
                                    }
                                    if (Check_1 == 0)
                                    {
                                        SeverFavStruct realState = new SeverFavStruct((SeverFavStruct)((ServerRegionFavStruct)SeverL[a]).CurFav[b]);
                                        realState.Regions.Clear();
                                        realState.Regions.Add(((ServerRegionFavStruct)SeverL[a]).CurRegion);
                                        realState.Local = RegistryOperations.GetLocale(); 
                                        addList.Add(realState);
                                    }
                                }
                                // Reverse check with the same key: a local item with no server
                                // match in this region is queued for deletion.
                                for (int c = 0; c < ((ClientFavStruct)ClientL[clientIndex]).CurFav.Count; c++)
                                {
                                    int Check_2 = 0;
                                    ContentData tempClient = (ContentData)((ClientFavStruct)ClientL[clientIndex]).CurFav[c];
                                    for (int b = 0; b < ((ServerRegionFavStruct)SeverL[a]).CurFav.Count; b++)
                                    {
                                        SeverFavStruct tempSever = (SeverFavStruct)((ServerRegionFavStruct)SeverL[a]).CurFav[b];
                                        if (tempSever.SPContentID == tempClient.SPContentID && tempSever.MainCategoryName == tempClient.MainCategoryName)
                                        {
                                            Check_2 += 1;
                                        }
                                    
                                    }
                                    if (Check_2 == 0)
                                    {
                                        deleteList.Add(tempClient);
                                    }
                                }
                                break;
                            }                  
                        }
                        // The server region has no local folder, so every item in it is queued for
                        // adding.
                        if (Check == 0)
                        { 
                            for (int b = 0; b < ((ServerRegionFavStruct)SeverL[a]).CurFav.Count; b++)
                            {
                                SeverFavStruct bb = new SeverFavStruct((SeverFavStruct)((ServerRegionFavStruct)SeverL[a]).CurFav[b]);
                                bb.Regions.Clear();
                                bb.Regions.Add(((ServerRegionFavStruct)SeverL[a]).CurRegion);
                                bb.Local = RegistryOperations.GetLocale(); 
                                addList.Add(bb);
                            }
                        }
                    }
                }

                // Adds run before deletes. Each queued item becomes ContentData through
                // GetDetailContent and is written to the store of its single region; items with an
                // empty name are skipped.
                for (int e = 0; e < addList.Count; e++)
                {
                    SeverFavStruct tempF = (SeverFavStruct)addList[e];
                    ContentData ContentM1 = new ContentData(GetDetailContent(tempF));
                    if (ContentM1.Name != "")
                    {
                        LocalFavoriteListXml temp = new LocalFavoriteListXml(m_UserId, ContentM1.RegionInfo);
                        temp.AddItem(ContentM1);
                    }
                }

                // Deletes use the ContentData read from disk, so each item is removed from the
                // region it was read from.
                for (int f = 0; f < deleteList.Count; f++)
                {
                    ContentData ContentM2 = (ContentData)deleteList[f];
                    LocalFavoriteListXml temp1 = new LocalFavoriteListXml(m_UserId, ContentM2.RegionInfo);
                    temp1.DeleteItem(ContentM2);
                }

                _clickEvent(this);
            }
            catch
            {
                _clickEvent(this);
            }
        }

        /// <summary>
        /// Maps server field names onto ContentData. RegionInfo takes the first region, which the
        /// merge has already set as the item's only region.
        /// </summary>
        private ContentData GetDetailContent(SeverFavStruct temp)
        {
            SeverFavStruct item = temp;
            ContentData One = new ContentData();
            One.Name = item.Name;
            One.LocaleInfo = item.Local;
            One.RegionInfo = item.Regions[0].ToString();    
            One.IsFree = item.IsFree;
            One.MainCategoryName = item.MainCategoryName;
            One.MainCategoryID = item.MainCategoryID;
            One.UserId = item.LoginID;
            One.SPContentID = item.SPContentID;
            One.ContentID = item.ContentID;
            One.SPID = item.SPID;
            One.CoverPicURI1 = item.CoverPicUrl1;
            One.SubcategoryID = item.SubCategoryID;
            return One;
        }

        /// <summary>
        /// The server fetch and the local read run on a new thread, so the caller's thread does not
        /// wait on an HTTP call of up to two 20-second timeouts.
        /// </summary>
        private void StartMergeServerFavoritesThread()
        {
            ThreadStart listthreadstart = new ThreadStart(Start_Thread_MergeServerFavorites);
            Thread listthread = new Thread(listthreadstart);
            listthread.Start();
        }
        /// <summary>
        /// Both lists are complete before the merge starts, and they are also kept in the SeverL
        /// and ClientL fields.
        /// </summary>
        private void Start_Thread_MergeServerFavorites()
        { 
            SeverL = GetSeverFav();
            ClientL = GetClientFav();
            MergeServerFavorites(SeverL, ClientL); 
        }

    }
    /// <summary>
    /// Signature of clickEvent handlers. The argument is the FavUpData that finished, whose
    /// b_UpFavWithClose can be read.
    /// </summary>
    public delegate void GetFinshDelegate(FavUpData Container);
}
