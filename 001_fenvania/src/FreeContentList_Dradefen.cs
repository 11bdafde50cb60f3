/*
 * Builds the list of free content groups for the main window by POSTing small XML requests to RSS
 * endpoints under the shared server URL and reading the XML replies with XmlTextReader.
 * GetFreeContentList fills m_CategoryItemDataList with one CategoryItemData per group. Later calls
 * on a group fill in its tab list (get_subcategory_list), then each tab's items
 * (get_subcategorylist_content), or fetch its show items directly
 * (get_MainCategoryGroupShowThumbnail). Every request goes through set_HttpWebRequest for headers
 * and token, and every item element becomes ContentData through get_one_thumbnaildata. A local
 * folder tree can also supply the groups, with a fallback to the server whenever a piece is
 * missing. Most network and parse failures are caught and counted in error_cnt fields or shown as
 * a no-connection message, so they are not thrown.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Xml;
using System.Threading;
using System.Windows.Controls;
using fenvania.MainPage;


namespace fenvania
{
    public class FreeContentList_Dradefen
    {
        /// <summary>
        /// Window that supplies the click handler, the user id, the dispatcher and the canvas used
        /// for the no-connection message.
        /// </summary>
        public MainWindow m_MainWindow;
        /// <summary>
        /// Groups collected by the server fetch and the folder reader. Only Add is called on it
        /// here, so each call appends to whatever earlier calls left.
        /// </summary>
        public ArrayList m_CategoryItemDataList = new ArrayList();
        /// <summary>
        /// Static, so every instance and Get_Free_BigPic share the token and server URL given to
        /// the most recent constructor.
        /// </summary>
        public static string m_token;
        public static string m_gsrsurl;
        public string locale_info;
        public string region_info;
        /// <summary>
        /// Created on the first no-connection message and reused afterwards, so the box is added to
        /// the canvas only once.
        /// </summary>
        private MyMessageBox   msgbox;
        /// <summary>
        /// Failed attempts of the latest group fetch. It is reset to 0 at the start of each fetch
        /// and ends between 0 and 2, because the fetch gives up after the second failure.
        /// </summary>
        public int error_cnt;

        public FreeContentList_Dradefen(string token, string url, string Locale_info, string Region_info, MainWindow mainwindow)
        {
            m_token = token;
            m_gsrsurl = url;
            locale_info = Locale_info;
            region_info = Region_info;
            m_MainWindow = mainwindow;
        }
        /// <summary>
        /// Returns the list object this instance fills, not a copy, so later fetches by this
        /// instance change what the caller holds.
        /// </summary>
        public ArrayList GetFreeContentList()
        {
            //Vibe定义德国服务器与德语服务器相同：region=IFA, locale=de
            if (region_info == "IFA")
            {
                // For region IFA, the groups fetched with region DE come first in the list,
                // followed by those fetched with IFA. Each group keeps the region it was fetched
                // with in its region_info.
                get_MainCategoryGroup("DE");
            }
            //完全从服务器获取
            get_MainCategoryGroup(region_info);
            
            // Cleared after every fetch, whether or not any group was received.
            m_MainWindow.bFirstFreeDataOk = false;

            return m_CategoryItemDataList;
        }

        //从客户端的xml获取 Categorygroup
        private void get_ClientMainCategoryGroup()
        {
            string strRegion = "";
            // Expected layout is PreFreeContent\region\group\GroupShow.xml plus
            // PreFreeContent\region\group\tab\content.xml. If the root folder is missing, the
            // server fetch is used instead.
            if (!Directory.Exists("PreFreeContent"))
            {
                get_MainCategoryGroup(region_info);
                return;
            }
            try
            {
                // Only the first region folder returned is used and any others are ignored. An
                // exception while listing also falls back to the server.
                string[] RegionFolder = Directory.GetDirectories("PreFreeContent");
                if (RegionFolder.Length == 0)
                {
                    get_MainCategoryGroup(region_info);
                    return;
                }
                // Keeps the part after the last backslash. For example, PreFreeContent\EU gives
                // pos 14 and the name EU. With no backslash, the whole path is used.
                int pos = RegionFolder[0].LastIndexOf("\\");
                if (pos != -1)
                {
                    strRegion = RegionFolder[0].Substring(pos + 1, RegionFolder[0].Length - pos - 1);
                }
                else
                {
                    strRegion = RegionFolder[0];
                }
            }
            catch
            {
                get_MainCategoryGroup(region_info);
                return;
            }

            try
            {
                string[] CategoryFolder = Directory.GetDirectories("PreFreeContent\\" + strRegion);
                if (CategoryFolder.Length == 0)
                {
                    get_MainCategoryGroup(region_info);
                    return;
                }
                // Each group folder becomes one CategoryItemData. A missing GroupShow.xml, a group
                // without tab folders or a tab without content.xml switches to the server fetch at
                // once. Groups already added stay in the list, and the server groups are appended
                // after them.
                foreach (string oNode in CategoryFolder)
                {
                    //向树回传maincategory和sub category还有缩略图信息               
                    string strpresentationname = "";
                    int pos = oNode.LastIndexOf("\\");
                    if (pos != -1)
                    {
                        strpresentationname = oNode.Substring(pos + 1, oNode.Length - pos - 1);
                    }
                    else
                    {
                        strpresentationname = oNode;
                    }
                    CategoryItemData itemdata = new CategoryItemData();
                    itemdata.clickEvent = new MoreclickDelegate(m_MainWindow.More_clickEvent);

                    if (!File.Exists(oNode + "\\GroupShow.xml"))
                    {
                        get_MainCategoryGroup(region_info);
                        return;
                    }
                    // Reads the group's show items from its GroupShow.xml into the item's
                    // ThumbnailDataList.
                    get_Client_MainCategoryGroupShowThumbnail(oNode + "\\GroupShow.xml", itemdata);
                    itemdata.presentationname = strpresentationname;

                    string[] LocaleFolder = Directory.GetDirectories("PreFreeContent\\" + strRegion + "\\" + strpresentationname);
                    if (LocaleFolder.Length == 0)
                    {
                        get_MainCategoryGroup(region_info);
                        return;
                    }
                    foreach (string oContent in LocaleFolder)
                    {
                        if (!File.Exists(oContent + "\\content.xml"))
                        {
                            get_MainCategoryGroup(region_info);
                            return;
                        }
                        string temp_SubCategoryName = "";
                        int SubCategoryPos = oContent.LastIndexOf("\\");
                        if (SubCategoryPos != -1)
                        {
                            temp_SubCategoryName = oContent.Substring(SubCategoryPos + 1, oContent.Length - SubCategoryPos - 1);
                        }
                        else
                        {
                            temp_SubCategoryName = oContent;
                        }
                        _subcategory sub = default(_subcategory);
                        sub.name = temp_SubCategoryName;
                        sub.error_cnt = 0;
                        ArrayList temparray = new ArrayList();
                        // Tab items come from the tab's content.xml. The tab's subcategoryid is
                        // taken from its first item and stays unset when the file yields no items.
                        get_client_subcategory_thumbnaillist(oContent + "\\content.xml", "", temparray, itemdata);
                        sub.ThumbnailDataList = temparray;
                        if (temparray != null && temparray.Count != 0)
                        {
                            sub.subcategoryid = ((ContentData)temparray[0]).SubcategoryID;
                        }
                        itemdata.subcategoryitemlist.Add(sub);
                    }
                    m_CategoryItemDataList.Add(itemdata);
                }
            }
            catch
            {
                // Any I/O or parse exception during the walk also falls back to the server fetch.
                get_MainCategoryGroup(region_info);
                return;
            }
        }
        //从服务器端获取 Categorygroup
        private void get_MainCategoryGroup(string region)
        {
            //获取
            error_cnt = 0;
            // Two attempts in all. The first failure leaves trycount at 1, which is not above
            // nReTryNum, so the request is rebuilt and sent again. The second failure makes it 2
            // and ends the fetch with the no-connection message.
            int trycount = 0;
            XmlTextReader oxmlreader = null;
            int nReTryNum = 1;
            while (true)
            {
                try
                {
                    HttpWebRequest httpwebrequest;
                    // The request object is created anew on each attempt, because an
                    // HttpWebRequest can be sent only once.
                    httpwebrequest = (HttpWebRequest)WebRequest.Create(m_gsrsurl + "/rss/presentationgroup/");

                    // Asks for the groups of the stored locale and the region argument. That
                    // region can differ from region_info (see GetFreeContentList).
                    string strrequest = "<presentationgroup><locale>" + locale_info + "</locale><region>" + region + "</region></presentationgroup>";

                    set_HttpWebRequest(httpwebrequest, strrequest);
                    HttpWebResponse httpwebresponse;
                    httpwebresponse = (HttpWebResponse)httpwebrequest.GetResponse();
                    if (httpwebresponse.StatusCode == HttpStatusCode.OK)
                    {
                        Stream stream;
                        stream = httpwebresponse.GetResponseStream();
                        oxmlreader = new XmlTextReader(stream);
                        // With XmlResolver set to null, the reader does not fetch external DTDs or
                        // entities named in the reply.
                        oxmlreader.XmlResolver = null;
                        break;
                    }
                    else
                    {
                        // A reply other than 200 OK counts as a failed attempt, just like an
                        // exception.
                        httpwebresponse.Close();
                        error_cnt++;
                        trycount++;
                        if (trycount > nReTryNum)
                        {
                            // Invoke runs NoConnect_Msg on the window's dispatcher thread and
                            // blocks until it finishes, since WPF elements must be used from that
                            // thread.
                            m_MainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(NoConnect_Msg));
                            return;
                        }
                    }
                }
                catch
                {
                    error_cnt++;
                    trycount++;
                    if (trycount > nReTryNum)
                    {
                        m_MainWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new noarg(NoConnect_Msg));
                        return;
                    }
                }
            }
            // Parse errors are swallowed, and groups completed before the error stay in
            // m_CategoryItemDataList.
            try
            {
                // Walks the whole reply. Each item start tag begins an inner loop that collects
                // child values until the matching item end tag.
                while (oxmlreader.Read())
                {
                    if (oxmlreader.NodeType == XmlNodeType.Element)
                    {
                        if (String.Compare(oxmlreader.Name, "item") == 0)
                        {
                            CategoryItemData item = new CategoryItemData();
                            bool bItemEnd = false;
                            while (!bItemEnd && oxmlreader.Read())
                            {
                                switch (oxmlreader.NodeType)
                                {
                                    case XmlNodeType.Element:
                                        {
                                            if (String.Compare(oxmlreader.Name, "link") == 0)
                                            {
                                                // Read steps to the node after the start tag,
                                                // normally its text, and Value is taken from that
                                                // node.
                                                oxmlreader.Read();
                                                item.link = oxmlreader.Value;
                                            }
                                            else if (String.Compare(oxmlreader.Name, "presentationid") == 0)
                                            {
                                                oxmlreader.Read();
                                                item.presentationid = oxmlreader.Value;
                                            }
                                            else if (String.Compare(oxmlreader.Name, "imglink") == 0)
                                            {
                                                oxmlreader.Read();
                                                item.imglink = oxmlreader.Value;
                                            }
                                            else if (String.Compare(oxmlreader.Name, "presentationname") == 0)
                                            {
                                                oxmlreader.Read();
                                                item.presentationname = oxmlreader.Value;
                                            }
                                            break;
                                        }
                                    case XmlNodeType.EndElement:
                                        {
                                            if (String.Compare(oxmlreader.Name, "item") == 0)
                                            {
                                                // The collected values are copied into a fresh
                                                // CategoryItemData, which also gets the click
                                                // handler, this fetcher as GetData and the region
                                                // used. Later tab and item requests for the group
                                                // therefore go to the same region.
                                                CategoryItemData NewItem = new CategoryItemData(item);
                                                NewItem.clickEvent = new MoreclickDelegate(m_MainWindow.More_clickEvent);
                                                NewItem.GetData = this;
                                                NewItem.region_info = region;
                                                m_CategoryItemDataList.Add(NewItem);
                                                bItemEnd = true;
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                oxmlreader.Close();
            }
        }

        public void NoConnect_Msg()
        {
            // On the first call the box is created, added to the main canvas and given z-index 30
            // so it draws above children with a lower z-index.
            if (msgbox == null)
            {
                msgbox = new MyMessageBox(CommonString.strNotConnect, CommonString.strOk, m_MainWindow);
                m_MainWindow.main_canvas.Children.Add(msgbox);
                Canvas.SetZIndex(msgbox, 30);
            }
            else
            {
                msgbox.Visibility = System.Windows.Visibility.Visible;

                // Later calls only make the same box visible again. When bOpenAni is set, they
                // also replay a Popup_Animation on its viewbox with the fixed pair of numbers and
                // the window's size.
                if (m_MainWindow.bOpenAni)
                {
                    Popup_Animation ani = new Popup_Animation(msgbox.viewbox, 416d, 308d,  m_MainWindow.Width, m_MainWindow.Height, true);
                    ani.sb.Begin(msgbox.viewbox, true);
                }
            }
        }

        /// <summary>
        /// Reads show items from a local XML file into the group's ThumbnailDataList. If opening or
        /// reading fails, the method returns with whatever items were added so far.
        /// </summary>
        public void get_Client_MainCategoryGroupShowThumbnail(string filename, CategoryItemData categoryItemdata)
        {
            XmlTextReader oxmlreader = null;
            try
            {
                oxmlreader = new XmlTextReader(filename);
            }
            catch
            {
                return;
            }
            try
            {
                while (oxmlreader.Read())
                {
                    if (oxmlreader.NodeType == XmlNodeType.Element)
                    {
                        if (String.Compare(oxmlreader.Name, "item") == 0)
                        {
                            ContentData oItem = get_one_thumbnaildata(oxmlreader, categoryItemdata);
                            categoryItemdata.ThumbnailDataList.Add(oItem);
                        }
                    }
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Fetches a group's show items from /rss/presentationcontents/ into its ThumbnailDataList,
        /// making up to trycount + 1 attempts. With trycount 2, failures 1 and 2 retry and failure
        /// 3 returns with nothing added. With trycount 0, a single attempt is made.
        /// </summary>
        public void get_MainCategoryGroupShowThumbnail(CategoryItemData categoryItemdata, int trycount)
        {
            XmlTextReader oxmlreader = null;
            int cnt = 0;
            while (true)
            {
                try
                {
                    HttpWebRequest httpwebrequest;
                    httpwebrequest = (HttpWebRequest)WebRequest.Create(m_gsrsurl + "/rss/presentationcontents/");
                    string strrequest = "<presentationcontents><presentationid>" + categoryItemdata.presentationid + "</presentationid><locale>" + locale_info + "</locale><region>" + categoryItemdata.region_info + "</region></presentationcontents>";
                    set_HttpWebRequest(httpwebrequest, strrequest);
                    // There is no status check here, so any reply that GetResponse returns is
                    // parsed as it is.
                    HttpWebResponse httpwebresponse = (HttpWebResponse)httpwebrequest.GetResponse();
                    Stream stream;
                    stream = httpwebresponse.GetResponseStream();
                    oxmlreader = new XmlTextReader(stream);
                    oxmlreader.XmlResolver = null;
                    break;
                }
                catch
                {
                    cnt++;
                    if (cnt > trycount)
                        return;
                }
            }
            try
            {
                // Items are appended to any already in the list, so calling this twice for a group
                // lists each item twice.
                while (oxmlreader.Read())
                {
                    if (oxmlreader.NodeType == XmlNodeType.Element)
                    {
                        if (String.Compare(oxmlreader.Name, "item") == 0)
                        {
                            ContentData oItem = get_one_thumbnaildata(oxmlreader, categoryItemdata);
                            categoryItemdata.ThumbnailDataList.Add(oItem);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                oxmlreader.Close();
            }

        }

        /// <summary>
        /// Turns one item element into ContentData. The reader must be on the item's start tag. It
        /// reads forward through the children and returns at the first item end tag, leaving the
        /// reader there so the caller's loop continues with the next item. Group id, group name and
        /// region come from categoryItemdata, not from the XML.
        /// </summary>
        private ContentData get_one_thumbnaildata(XmlTextReader oxmlreader, CategoryItemData categoryItemdata)
        {
            ContentData item = new ContentData();
            item.MainCategoryID = categoryItemdata.presentationid;
            item.MainCategoryName = categoryItemdata.presentationname;            
            // Every item in a group is free and unpaid, whatever the server sends.
            item.Paid = "0";
            item.IsFree = "1";
            // Stamps each item with the current user's id from the window's UserManager.
            item.UserId = m_MainWindow.UserManager.m_UserId;
            item.RegionInfo = categoryItemdata.region_info;
            item.LocaleInfo = locale_info;

            // j numbers the desc attributes in the order they appear, starting at 0.
            int j = 0;
            try
            {

                while (oxmlreader.Read())
                {

                    switch (oxmlreader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                if (String.Compare(oxmlreader.Name, "link") == 0)
                                {
                                    // The single link value serves as both the premium and the
                                    // preview URI.
                                    oxmlreader.Read();
                                    item.PremiumURI.Value = oxmlreader.Value;
                                    item.PreviewURI.Value = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "subcategoryname") == 0)
                                {
                                    oxmlreader.Read();
                                    item.SubcategoryName = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "subcategoryid") == 0)
                                {
                                    oxmlreader.Read();
                                    item.SubcategoryID = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "imglink") == 0)
                                {
                                    // The single imglink value fills both cover picture URIs.
                                    oxmlreader.Read();
                                    item.CoverPicURI1 = oxmlreader.Value;
                                    item.CoverPicURI2 = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "spid") == 0)
                                {
                                    oxmlreader.Read();
                                    item.SPID = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "spcontentid") == 0)
                                {
                                    oxmlreader.Read();
                                    item.SPContentID = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "contentid") == 0)
                                {
                                    oxmlreader.Read();
                                    item.ContentID = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "name") == 0)
                                {
                                    oxmlreader.Read();
                                    item.Name = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "playertype") == 0)
                                {
                                    oxmlreader.Read();
                                    item.PlayerType = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "desc") == 0)
                                {
                                    oxmlreader.Read();

                                    AttrItem Attr = new AttrItem();
                                    Attr.Index = j.ToString();

                                    string temp = oxmlreader.Value;
                                    // Splits at the first colon. "Size:12MB" gives name Size and
                                    // value 12MB, and "a:b:c" gives a and b:c. Text without a
                                    // colon becomes the value, with an empty name.
                                    int pos = temp.IndexOf(":");
                                    if (pos != -1)
                                    {
                                        Attr.AttrName = temp.Substring(0, pos);
                                        Attr.AttrValue = temp.Substring(pos + 1, temp.Length - pos - 1);
                                    }
                                    else
                                    {
                                        Attr.AttrName = "";
                                        Attr.AttrValue = temp;
                                    }
                                    item.AttrList.Add(Attr);
                                    j++;
                                }
                                break;
                            }
                        case XmlNodeType.EndElement:
                            {
                                if (String.Compare(oxmlreader.Name, "item") == 0)
                                {
                                    return item;
                                }
                                break;
                            }
                    }

                }
                // Reached when the stream ends before the item end tag. Here, and after an
                // exception, the partly filled item is still returned, so callers always get an
                // item to add.
                return item;
            }
            catch
            {
                return item;

            }



        }

        //取得Maincategory下所有的subcategory列表
        public void get_subcategory_list(CategoryItemData categoryitemdata)
        {
            // Replaces any earlier tab list and error count, then makes one attempt with no retry.
            // A failed request or a non-OK reply leaves the list empty and error_cnt at 1.
            categoryitemdata.subcategoryitemlist = new ArrayList();
            categoryitemdata.error_cnt = 0;
            XmlTextReader oxmlreader = null;
            try
            {
                HttpWebRequest httpwebrequest;
                httpwebrequest = (HttpWebRequest)WebRequest.Create(m_gsrsurl + "/rss/tablist/");
                string strrequest = "<tablist><presentationid>" + categoryitemdata.presentationid + "</presentationid><locale>" + locale_info + "</locale><region>" +categoryitemdata.region_info + "</region></tablist>";

                set_HttpWebRequest(httpwebrequest, strrequest);
                HttpWebResponse httpwebresponse;
                httpwebresponse = (HttpWebResponse)httpwebrequest.GetResponse();
                if (httpwebresponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream stream;
                    stream = httpwebresponse.GetResponseStream();
                    oxmlreader = new XmlTextReader(stream);
                    oxmlreader.XmlResolver = null;
                }
                else
                {
                    httpwebresponse.Close();
                    categoryitemdata.error_cnt = categoryitemdata.error_cnt + 1;
                    return;
                }
            }
            catch
            {
                categoryitemdata.error_cnt = categoryitemdata.error_cnt + 1;
                return;
            }
            try
            {
                // Parse errors are swallowed, and tabs read before the error stay in the list.
                while (oxmlreader.Read())
                {
                    if (oxmlreader.NodeType == XmlNodeType.Element)
                    {
                        if (String.Compare(oxmlreader.Name, "item") == 0)
                        {
                            _subcategory sub;
                            sub = get_one_subcategory_xml(oxmlreader, categoryitemdata);

                            // Each tab starts with bIsDataOk false and no items, and
                            // get_subcategorylist_content fills it later.
                            sub.bIsDataOk = false;
                            categoryitemdata.subcategoryitemlist.Add(sub);
                        }

                    }
                }
            }
            catch
            {
            }
            finally
            {
                oxmlreader.Close();
            }
        }
        //取得Maincategory下subcategory列表中item对应的下一级目录
        public void get_subcategorylist_content(CategoryItemData categoryitemdata, int sub_index)
        {
            // sub_index -1 loads items for every tab, and any other index loads that tab only. An
            // index at or past Count does nothing, and so does a null list, for example before
            // get_subcategory_list has run.
            if (sub_index == -1)
            {
                if (categoryitemdata.subcategoryitemlist != null && categoryitemdata.subcategoryitemlist.Count != 0)
                {
                    for (int i = 0; i < categoryitemdata.subcategoryitemlist.Count; i++)
                    {
                        // A new value is built from the stored tab's name, id and flag, then
                        // written back into the slot. This replaces the old entry together with
                        // its ThumbnailDataList.
                        _subcategory temp = default(_subcategory);
                        temp.error_cnt = 0;
                        temp.name = ((_subcategory)categoryitemdata.subcategoryitemlist[i]).name;
                        temp.subcategoryid = ((_subcategory)categoryitemdata.subcategoryitemlist[i]).subcategoryid;
                        temp.bIsDataOk = ((_subcategory)categoryitemdata.subcategoryitemlist[i]).bIsDataOk;
                        ArrayList tempArray = new ArrayList();
                        // error_cnt is 0 after a successful fetch and 1 after a failed one.
                        // bIsDataOk is then set to true in both cases, so it marks that a fetch
                        // was tried, and error_cnt tells whether it worked.
                        temp.error_cnt = get_subcategory_thumbnaillist(temp, tempArray, categoryitemdata);
                        temp.ThumbnailDataList = tempArray;

                        temp.bIsDataOk = true;
                        categoryitemdata.subcategoryitemlist[i] = temp;
                    }
                }
            }
            else
            {
                if (categoryitemdata.subcategoryitemlist != null && categoryitemdata.subcategoryitemlist.Count > sub_index)
                {
                    _subcategory temp = default(_subcategory);
                    temp.error_cnt = 0;
                    temp.name = ((_subcategory)categoryitemdata.subcategoryitemlist[sub_index]).name;
                    temp.subcategoryid = ((_subcategory)categoryitemdata.subcategoryitemlist[sub_index]).subcategoryid;
                    temp.bIsDataOk = ((_subcategory)categoryitemdata.subcategoryitemlist[sub_index]).bIsDataOk;
                    ArrayList tempArray = new ArrayList();
                    temp.error_cnt = get_subcategory_thumbnaillist(temp, tempArray, categoryitemdata);
                    temp.ThumbnailDataList = tempArray;

                    temp.bIsDataOk = true;
                    categoryitemdata.subcategoryitemlist[sub_index] = temp;
                }
            }
        }

        /// <summary>
        /// Reads subcategoryid and name from one tab item, starting on its start tag. It returns at
        /// the first item end tag, at the end of the stream or on an exception.
        /// </summary>
        private _subcategory get_one_subcategory_xml(XmlTextReader oxmlreader, CategoryItemData categoryitemdata)
        {
            _subcategory item = default(_subcategory);
            item.error_cnt = 0;

            try
            {
                while (oxmlreader.Read())
                {
                    switch (oxmlreader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                if (String.Compare(oxmlreader.Name, "subcategoryid") == 0)
                                {
                                    oxmlreader.Read();
                                    item.subcategoryid = oxmlreader.Value;
                                }
                                else if (String.Compare(oxmlreader.Name, "name") == 0)
                                {
                                    oxmlreader.Read();
                                    item.name = oxmlreader.Value;
                                }
                                break;
                            }
                        case XmlNodeType.EndElement:
                            {
                                if (String.Compare(oxmlreader.Name, "item") == 0)
                                {
                                    return item;
                                }
                                break;
                            }
                    }

                }
                return item;
            }
            catch
            {
                return item;
            }


        }

        /// <summary>
        /// Reads item elements from a local content.xml into thumbnaillist and stops on any error,
        /// keeping the items added so far.
        /// </summary>
        private void get_client_subcategory_thumbnaillist(string strfilename, string subcategoryid, ArrayList thumbnaillist, CategoryItemData categoryitemdata)
        {
            try
            {
                XmlTextReader oxmlreader = new XmlTextReader(strfilename);
                while (oxmlreader.Read())
                {
                    if (oxmlreader.NodeType == XmlNodeType.Element)
                    {
                        if (String.Compare(oxmlreader.Name, "item") == 0)
                        {
                            ContentData oItem = get_one_thumbnaildata(oxmlreader, categoryitemdata);
                            thumbnaillist.Add(oItem);
                        }
                    }
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// Fetches one tab's items from /rss/indexcontents/ into thumbnaillist in a single attempt
        /// and returns a failure count. The count is 0 on success and 1 if the request, the status
        /// or the parsing failed. After a parse failure, items read before it stay in
        /// thumbnaillist.
        /// </summary>
        private int get_subcategory_thumbnaillist(_subcategory tempsub, ArrayList thumbnaillist, CategoryItemData categoryitemdata)
        {
            string subcategoryid = tempsub.subcategoryid;
            tempsub.error_cnt = 0;
            int pagesize = 0;
            int currpageno = 1;
            XmlTextReader oxmlreader = null;
            try
            {
                HttpWebRequest httpwebrequest;
                httpwebrequest = (HttpWebRequest)WebRequest.Create(m_gsrsurl + "/rss/indexcontents/");
                // Requests page 1 with the pagesize value 0 set above, and only that one reply is
                // read.
                string strrequest = "<indexcontents><subcategoryid>" + subcategoryid + "</subcategoryid><locale>" + locale_info + "</locale><region>" + categoryitemdata.region_info + "</region><pagesize>" + pagesize + "</pagesize><currpageno>" + currpageno + "</currpageno></indexcontents>";
                set_HttpWebRequest(httpwebrequest, strrequest);
                HttpWebResponse httpwebresponse;
                httpwebresponse = (HttpWebResponse)httpwebrequest.GetResponse();
                if (httpwebresponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream stream;
                    stream = httpwebresponse.GetResponseStream();
                    oxmlreader = new XmlTextReader(stream);
                    oxmlreader.XmlResolver = null;
                }
                else
                {
                    httpwebresponse.Close();
                    tempsub.error_cnt = tempsub.error_cnt + 1;
                    return tempsub.error_cnt;
                }
            }
            catch
            {
                tempsub.error_cnt = tempsub.error_cnt + 1;
                return tempsub.error_cnt;
            }

            try
            {
                while (oxmlreader.Read())
                {
                    if (oxmlreader.NodeType == XmlNodeType.Element)
                    {
                        if (String.Compare(oxmlreader.Name, "item") == 0)
                        {
                            ContentData oItem = get_one_thumbnaildata(oxmlreader, categoryitemdata);
                            thumbnaillist.Add(oItem);
                        }

                    }
                }
                return tempsub.error_cnt;
            }
            catch
            {
                tempsub.error_cnt = tempsub.error_cnt + 1;
                return tempsub.error_cnt;
            }
            finally
            {
                oxmlreader.Close();
            }
        }
        /// <summary>
        /// Makes the request a POST with the XML text as its body, the fixed x- headers and the
        /// shared token. When common.bConnecttoWan returns false for the host, the request is left
        /// untouched.
        /// </summary>
        private void set_HttpWebRequest(HttpWebRequest httpwebrequest, string request)
        {
            //Donot preparing Web request if there is no network connection
            if (!common.bConnecttoWan(httpwebrequest.RequestUri.Host.ToString()))
            {
                return;
            }
            httpwebrequest.Method = "POST";
            httpwebrequest.Headers.Add("x-application", "1");
            httpwebrequest.Headers.Add("x-version", "1.0");
            httpwebrequest.Headers.Add("x-os", "windows-xp");//windowsxp
            httpwebrequest.Headers.Add("x-manufact", "briveria");
            httpwebrequest.Headers.Add("x-product", "T91");
            httpwebrequest.Headers.Add("x-token", m_token);
            //Set 10 seconds timeout
            httpwebrequest.Timeout = 10000;
            // Encoding.ASCII turns any non-ASCII character in the body into '?'.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(request);
            httpwebrequest.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must match the number of bytes written to the request stream below.
            httpwebrequest.ContentLength = bytes.Length;
            // The body write is tried twice. If both tries fail, the method returns quietly and
            // the caller still goes on to GetResponse.
            try
            {
                Stream outStream = httpwebrequest.GetRequestStream();
                outStream.Write(bytes, 0, bytes.Length);
                outStream.Close();
            }
            catch
            {
                try
                {
                    Stream outStream = httpwebrequest.GetRequestStream();
                    outStream.Write(bytes, 0, bytes.Length);
                    outStream.Close();
                }
                catch
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Opens a file for reading and hands the stream to the caller, who must close it. A
        /// missing file makes File.OpenRead throw.
        /// </summary>
        private System.IO.Stream ReadFile(string filename)
        {
            Stream ns;
            ns = File.OpenRead(filename);
            return ns;
        }
        /// <summary>
        /// Copies ns into filename 512 bytes at a time, creating or overwriting the file. For
        /// example, a 1300-byte stream is read as 512, 512 and 276 bytes, and then a read of 0 ends
        /// the loop. An error while creating the file is not caught here.
        /// </summary>
        private void DownLoadFile(string filename, Stream ns)
        {
            string localfilename = filename;
            FileStream fs = new FileStream(localfilename, FileMode.Create);
            try
            {
                byte[] b = new byte[512];
                //开始读取数据流
                int r = 0;
                r = ns.Read(b, 0, 512);
                while (r > 0)
                {
                    fs.Write(b, 0, r);
                    r = ns.Read(b, 0, 512);
                }
                // Both streams are closed on success. After a read or write error, only the file
                // stream is closed.
                fs.Close();
                ns.Close();
                System.Console.WriteLine("下载完成");
                
            }
            catch
            {
                fs.Close();
            }
        }


    }
}
