using System;
using System.Collections;
using System.Security;
using System.Threading;
using System.Xml;
using VibeClientDBRequest;

namespace fenvania
{
    //*************************************************************************************************
    //类  名：CommonContentList
    //功能性描述：一个页签（精选、全部、已付费）的内容：主分类 -> 服务商 -> 子分类的树，子分类的内容页，
    //            内容的详情、推荐与套餐
    //备  注：服务商的地址来自 VibeRequest.GetContentUrl；各地址的回复都用收藏夹的 Content 元素格式
    //*************************************************************************************************
    public class CommonContentList : BaseContentList
    {
        /// <summary>
        /// Items asked for each main category's first page, one screen as content_list asks.
        /// </summary>
        private const int FirstPageNum = 20;

        public CommonMainCategoryList m_common_MainCategoryList = new CommonMainCategoryList();
        /// <summary>
        /// "" while the server answers; the last web error otherwise.
        /// </summary>
        public string m_webexception = "";

        private UserManager m_UserManager;
        private ContentType m_ContentType;
        /// <summary>
        /// Counts the refreshes, so a tree fetch overtaken by a newer refresh drops what it got.
        /// </summary>
        private int m_RefreshCount = 0;

        public CommonContentList(UserManager usermanager, ContentType contenttype)
        {
            m_UserManager = usermanager;
            m_ContentType = contenttype;
        }

        //*************************************************************************************************
        //函数名：Refresh_ContentList
        //功能描述：清空分类树（同一个列表对象），在后台线程重新取树和每个主分类第一页的内容
        //备  注：树取到（或取树出错）时 b_AllMaincategoryOk 置为 true
        //*************************************************************************************************
        public void Refresh_ContentList()
        {
            m_common_MainCategoryList.ClearAll();
            m_webexception = "";
            int refresh = Interlocked.Increment(ref m_RefreshCount);
            Thread thread = new Thread(new ThreadStart(delegate { GetMainCategoryList(refresh); }));
            thread.IsBackground = true;
            thread.Start();
        }

        private void GetMainCategoryList(int refresh)
        {
            ArrayList maincategorylist = new ArrayList();
            try
            {
                ArrayList spurllist = VibeRequest.GetContentUrl(m_UserManager.region_info);
                if (spurllist == null)
                {
                    throw new Exception("no content url for region " + m_UserManager.region_info + " from " + VibeRequest.GetHost());
                }
                Hashtable spinfolist = new Hashtable();
                ArrayList allsp = VibeRequest.GetAllSPInfo();
                if (allsp != null)
                {
                    foreach (SPInfo info in allsp)
                    {
                        spinfolist[info.SPID] = info;
                    }
                }
                foreach (SPUrl spurl in spurllist)
                {
                    if (!spurl.Enable)
                    {
                        continue;
                    }
                    CommonSpItem spitem = new CommonSpItem();
                    spitem.strSpId = spurl.SPID;
                    if (spinfolist.ContainsKey(spurl.SPID))
                    {
                        spitem.strSpName = ((SPInfo)spinfolist[spurl.SPID]).SPName;
                        spitem.strApiVersion = ((SPInfo)spinfolist[spurl.SPID]).APIVersion;
                    }
                    spitem.strSubcategoryUrl = spurl.SubcategoryUrl;
                    spitem.strSubcategoryGetFeatureUrl = spurl.FeatureUrl;
                    spitem.strSubcategoryGetContentUrl = spurl.ContentUrl;
                    spitem.strSubcategoryGetContentDetailUrl = spurl.DetailUrl;
                    spitem.strSubcategoryGetRecommendUrl = spurl.RecommendUrl;
                    spitem.strSubcategoryGetPackageUrl = spurl.PackageUrl;
                    // A provider whose subcategories cannot be had is left out: content_list needs
                    // at least one subcategory to show.
                    if (!GetSubcategoryList(spitem))
                    {
                        continue;
                    }
                    CommonMainCategoryItem mainitem = null;
                    foreach (CommonMainCategoryItem item in maincategorylist)
                    {
                        if (item.strMainCategoryId == spurl.MainCategoryID)
                        {
                            mainitem = item;
                        }
                    }
                    if (mainitem == null)
                    {
                        mainitem = new CommonMainCategoryItem();
                        mainitem.BaseContentListGetData = this;
                        mainitem.strMainCategoryId = spurl.MainCategoryID;
                        mainitem.strMainCategoryName = spurl.MainCategoryName;
                        mainitem.strSortOrder = maincategorylist.Count.ToString();
                        maincategorylist.Add(mainitem);
                    }
                    mainitem.SpList.Add(spitem);
                    mainitem.b_AllSubcategoryOk = true;
                }
            }
            catch (Exception ex)
            {
                m_webexception = ex.Message;
                m_common_MainCategoryList.Int_errorcount++;
                Log.Error(Log.GetLineNum(), "GetMainCategoryList: " + ex.Message);
            }
            if (refresh != m_RefreshCount)
            {
                return;
            }
            m_common_MainCategoryList.MainCategoryList.AddRange(maincategorylist);
            m_common_MainCategoryList.b_AllMaincategoryOk = true;

            // Then each main category's first page: the providers' featured items for the store,
            // their items for all, the user's paid items for paid.
            foreach (CommonMainCategoryItem mainitem in maincategorylist)
            {
                ArrayList showlist = new ArrayList();
                foreach (CommonSpItem spitem in mainitem.SpList)
                {
                    string url = (m_ContentType == ContentType.featured) ? spitem.strSubcategoryGetFeatureUrl : spitem.strSubcategoryGetContentUrl;
                    string userid = (m_ContentType == ContentType.premium || m_UserManager.m_loginStatus == 1) ? m_UserManager.m_UserId : "";
                    string paid = (m_ContentType == ContentType.premium) ? "1" : "0";
                    int count;
                    GetContentList(url, ContentRequestXml("", 1, FirstPageNum, m_ContentType, ContentPrice.all, userid, paid, "", true), spitem, 1, userid, showlist, out count);
                }
                if (refresh != m_RefreshCount)
                {
                    return;
                }
                switch (m_ContentType)
                {
                    case ContentType.featured:
                        mainitem.FeatureFirstPageShowList.AddRange(showlist);
                        mainitem.b_FeatureFirstPageShowOk = true;
                        break;
                    case ContentType.all:
                        mainitem.AllFirstPageShowList.AddRange(showlist);
                        mainitem.b_AllFirstPageShowOk = true;
                        break;
                    case ContentType.premium:
                        mainitem.PaidFirstPageShowList.AddRange(showlist);
                        mainitem.b_PaidFirstPageShowOk = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The provider's subcategories (the one with id "" is "All") and its action type, sign-on
        /// type and site address. False on a web error.
        /// </summary>
        private bool GetSubcategoryList(CommonSpItem spitem)
        {
            XmlElement root = SendContentRequest(spitem.strSubcategoryUrl, "<getsubcategoryrequest>" + RegionXml() + "</getsubcategoryrequest>");
            if (root == null)
            {
                return false;
            }
            spitem.strActionType = root.GetAttribute("actiontype");
            spitem.strAuthType = root.GetAttribute("authtype");
            spitem.strspurl = root.GetAttribute("spurl");
            foreach (XmlElement subcategory in root.GetElementsByTagName("subcategory"))
            {
                CommonSubcategoryItem subitem = new CommonSubcategoryItem();
                subitem.strSubcategoryId = subcategory.GetAttribute("id");
                subitem.strSortOrder = subcategory.GetAttribute("sortorder");
                subitem.strContentType = subcategory.GetAttribute("contenttype");
                subitem.strSubcategoryName = subcategory.InnerText;
                spitem.SubcategoryList.Add(subitem);
            }
            spitem.strTotalSubcategoryCount = spitem.SubcategoryList.Count.ToString();
            return true;
        }

        //*************************************************************************************************
        //函数名：GetAllContentInSubcategory
        //功能描述：取子分类第 start 到 end 项（从 1 起）；searchkey 非空时为检索
        //备  注：结果加到 ContentList（或 SearchList），Int_ContentCount 为服务器的总数，出错时 Int_errorcount 加一，
        //        最后置 b_contentOk（或 b_searckOk）。调用者先设 m_GUID，m_GUID 已换掉时结果丢弃
        //*************************************************************************************************
        public void GetAllContentInSubcategory(CommonMainCategoryItem mainitem, CommonSpItem spitem, CommonSubcategoryItem subitem, int start, int end, ContentType contenttype, ContentPrice contentprice, string userid, string paid, string searchkey, int currentpage, bool newsort)
        {
            string guid = subitem.m_GUID;
            ArrayList list = new ArrayList();
            int count;
            bool ok = GetContentList(spitem.strSubcategoryGetContentUrl, ContentRequestXml(subitem.strSubcategoryId, start, end, contenttype, contentprice, userid, paid, searchkey, newsort), spitem, currentpage, userid, list, out count);
            if (subitem.m_GUID != guid)
            {
                return;
            }
            if (!ok)
            {
                subitem.Int_errorcount++;
            }
            if (searchkey != "")
            {
                subitem.SearchList.AddRange(list);
                subitem.b_searckOk = true;
                return;
            }
            subitem.ContentList.AddRange(list);
            if (ok)
            {
                subitem.Int_ContentCount = count;
            }
            subitem.b_contentOk = true;
        }

        /// <summary>
        /// The provider of the content (SPID within its main category) and its actiontype,
        /// spname, authtype or spurl; "" when unknown.
        /// </summary>
        public string GetSpInfo(ContentData data, string key)
        {
            CommonSpItem spitem = GetSpItem(data);
            if (spitem == null)
            {
                return "";
            }
            switch (key)
            {
                case "actiontype":
                    return spitem.strActionType;
                case "spname":
                    return spitem.strSpName;
                case "authtype":
                    return spitem.strAuthType;
                case "spurl":
                    return spitem.strspurl;
            }
            return "";
        }

        /// <summary>
        /// Fills the content's detail, recommended and package addresses from its provider.
        /// </summary>
        public void GetDetailPackageRecUrl(ContentData data)
        {
            CommonSpItem spitem = GetSpItem(data);
            if (spitem != null)
            {
                data.contentdetailurl = spitem.strSubcategoryGetContentDetailUrl;
                data.getrecommendedurl = spitem.strSubcategoryGetRecommendUrl;
                data.getpackageurl = spitem.strSubcategoryGetPackageUrl;
            }
        }

        /// <summary>
        /// The content with its detail (attributes, addresses, paid state for the user). With
        /// bcms the provider gave no detail address and the CMS's is used. On an error the content
        /// comes back as it was.
        /// </summary>
        public ContentData get_contentdetail_xml(ContentData data, string userid, bool bcms, bool userclicked)
        {
            string url = bcms ? GetCmsUrl("detail") : data.contentdetailurl;
            ArrayList list = new ArrayList();
            int count;
            GetContentList(url, ContentItemRequestXml("getcontentdetailrequest", data, userid, userclicked), GetSpItem(data), data.CurrentPage, userid, list, out count);
            if (list.Count == 0)
            {
                return data;
            }
            ContentData detail = (ContentData)list[0];
            // What the list gave and the detail does not carry stays as it was.
            detail.Index = data.Index;
            detail.ContentID = data.ContentID;
            detail.CoverPicURI2 = data.CoverPicURI2;
            detail.PlayListName = data.PlayListName;
            detail.PlayListId = data.PlayListId;
            detail.playlist_index = data.playlist_index;
            detail.contentdetailurl = data.contentdetailurl;
            detail.getrecommendedurl = data.getrecommendedurl;
            detail.getpackageurl = data.getpackageurl;
            detail.ContentType = data.ContentType;
            detail.pm = data.pm;
            return detail;
        }

        /// <summary>
        /// ContentData items recommended with this content; empty on an error.
        /// </summary>
        public ArrayList get_recommended_xml(ContentData data, string userid, bool bcms, bool userclicked)
        {
            string url = bcms ? GetCmsUrl("recommend") : data.getrecommendedurl;
            ArrayList list = new ArrayList();
            int count;
            GetContentList(url, ContentItemRequestXml("getrecommendedrequest", data, userid, userclicked), GetSpItem(data), data.CurrentPage, userid, list, out count);
            return list;
        }

        /// <summary>
        /// The CommonPackageItem packages the content can be bought in; empty on an error.
        /// </summary>
        public ArrayList get_package_xml(ContentData data, bool bcms, bool userclicked)
        {
            string url = bcms ? GetCmsUrl("package") : data.getpackageurl;
            ArrayList list = new ArrayList();
            XmlElement root = SendContentRequest(url, ContentItemRequestXml("getpackagerequest", data, data.UserId, userclicked));
            if (root == null)
            {
                return list;
            }
            foreach (XmlElement package in root.GetElementsByTagName("package"))
            {
                CommonPackageItem item = new CommonPackageItem();
                item.strPackageId = ChildText(package, "packageid");
                item.strPaymentUri = ChildText(package, "paymenturl");
                item.strPackageDesc = ChildText(package, "packagedesc");
                item.strPrice = ChildText(package, "price");
                item.strCurrency = ChildText(package, "currency");
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// The server's name of a main category given by id or name; "" when unknown.
        /// </summary>
        public string GetMaincategoryName(string maincategory)
        {
            foreach (CommonMainCategoryItem mainitem in m_common_MainCategoryList.MainCategoryList)
            {
                if (string.Compare(mainitem.strMainCategoryId, maincategory, true) == 0 || string.Compare(mainitem.strMainCategoryName, maincategory, true) == 0)
                {
                    return mainitem.strMainCategoryName;
                }
            }
            return "";
        }

        private CommonSpItem GetSpItem(ContentData data)
        {
            foreach (CommonMainCategoryItem mainitem in m_common_MainCategoryList.MainCategoryList)
            {
                if (mainitem.strMainCategoryId != data.MainCategoryID)
                {
                    continue;
                }
                foreach (CommonSpItem spitem in mainitem.SpList)
                {
                    if (spitem.strSpId == data.SPID)
                    {
                        return spitem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The CMS's address of that kind ("detail", "recommend", "package"); "" when the server
        /// gives none.
        /// </summary>
        private string GetCmsUrl(string kind)
        {
            SPUrl cms = VibeRequest.GetEcaremeUrl();
            if (cms == null)
            {
                return "";
            }
            switch (kind)
            {
                case "detail":
                    return cms.DetailUrl;
                case "recommend":
                    return cms.RecommendUrl;
            }
            return cms.PackageUrl;
        }

        /// <summary>
        /// Posts the request and adds the reply's Content elements to list as ContentData of that
        /// provider and page; count is the reply's count attribute (the whole number of matches).
        /// False, with m_webexception set, on a web error.
        /// </summary>
        private bool GetContentList(string url, string xml, CommonSpItem spitem, int currentpage, string userid, ArrayList list, out int count)
        {
            count = 0;
            XmlElement root = SendContentRequest(url, xml);
            if (root == null)
            {
                return false;
            }
            int.TryParse(root.GetAttribute("count"), out count);
            ArrayList contents;
            try
            {
                contents = VibeRequest.GetFavoriteArrayList(root);
            }
            catch (Exception ex)
            {
                // A Content element the parser can't read (no parent id or name, a URI with no
                // MIMEType) fails the whole reply, as in 004's own requests.
                Log.Error(Log.GetLineNum(), "GetContentList: " + ex.Message);
                return false;
            }
            foreach (FavContentData content in contents)
            {
                ContentData data = new ContentData();
                data.CurrentPage = currentpage;
                data.Name = content.Name;
                data.SPID = content.SPID;
                data.ApiVersion = (spitem == null) ? "" : spitem.strApiVersion;
                data.SPContentID = content.SPContentID;
                data.PlayerType = content.PlayerType;
                data.CoverPicURI1 = content.CoverPicURI;
                data.IsFree = content.IsFree;
                data.Paid = content.Paid;
                data.Tag1 = content.Tag1;
                data.Tag2 = content.Tag2;
                data.osset = content.osset;
                data.MainCategoryName = content.MainCategoryName;
                data.MainCategoryID = content.MainCategoryID;
                data.SubcategoryName = content.SubcategoryName;
                data.SubcategoryID = content.SubcategoryID;
                data.LocaleInfo = m_UserManager.locale_info;
                data.RegionInfo = m_UserManager.region_info;
                data.UserId = userid;
                data.PreviewURI.MIMEType = content.getPreviewUri().MIMEType;
                data.PreviewURI.Value = content.getPreviewUri().URL;
                data.PremiumURI.MIMEType = content.getPremiumUri().MIMEType;
                data.PremiumURI.Value = content.getPremiumUri().URL;
                data.DownloadURI.MIMEType = content.getDownloadUri().MIMEType;
                data.DownloadURI.Value = content.getDownloadUri().URL;
                foreach (VibeClientDBRequest.AttrItem attr in content.getAttributes())
                {
                    AttrItem item = new AttrItem();
                    item.Index = attr.Index;
                    item.AttrName = attr.AttrName;
                    item.AttrValue = attr.AttrValue;
                    data.AttrList.Add(item);
                }
                list.Add(data);
            }
            return true;
        }

        /// <summary>
        /// The reply's root element; null, with m_webexception set, when there is no reply or it is
        /// not XML.
        /// </summary>
        private XmlElement SendContentRequest(string url, string xml)
        {
            try
            {
                string response = VibeRequest.SendRequest(url, "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
                if (response == null)
                {
                    throw new Exception("no reply from " + url);
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(response);
                return doc.DocumentElement;
            }
            catch (Exception ex)
            {
                m_webexception = ex.Message;
                Log.Error(Log.GetLineNum(), "SendContentRequest: " + ex.Message);
                return null;
            }
        }

        private string RegionXml()
        {
            return Element("region", m_UserManager.region_info) + Element("locale", m_UserManager.locale_info);
        }

        private string ContentRequestXml(string subcategoryid, int start, int end, ContentType contenttype, ContentPrice contentprice, string userid, string paid, string searchkey, bool newsort)
        {
            return "<getcontentrequest>" + RegionXml() + Element("subcategory", subcategoryid) + Element("start", start.ToString()) + Element("end", end.ToString())
                + Element("contenttype", contenttype.ToString()) + Element("price", contentprice.ToString()) + Element("userid", userid) + Element("paid", paid)
                + Element("searchkey", searchkey) + Element("newsort", newsort ? "1" : "0") + "</getcontentrequest>";
        }

        private string ContentItemRequestXml(string root, ContentData data, string userid, bool userclicked)
        {
            return "<" + root + ">" + RegionXml() + Element("spid", data.SPID) + Element("spcontentid", data.SPContentID) + Element("userid", userid)
                + Element("userclicked", userclicked ? "1" : "0") + "</" + root + ">";
        }

        private static string Element(string tag, string value)
        {
            return "<" + tag + ">" + SecurityElement.Escape(value) + "</" + tag + ">";
        }

        private static string ChildText(XmlElement node, string name)
        {
            XmlElement child = node[name];
            return child == null ? "" : child.InnerText;
        }
    }
}
