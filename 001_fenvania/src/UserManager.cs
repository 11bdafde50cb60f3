using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Management;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using VibeClientDBRequest;

namespace fenvania
{
    //*************************************************************************************************
    //类  名：UserManager
    //功能性描述：当前会话：用户、地区、设备信息，以及三个内容列表
    //备  注：不含 WPF 类型，内容列表的标志由界面轮询
    //*************************************************************************************************
    public class UserManager
    {
        public string m_UserId = "";
        public string m_Pwd = "";
        public int m_loginStatus = 0;           //0：未登录，1：已登录
        public bool bIsGuest = false;
        public string loginmethod = "";         //"1"：自动登录
        public string region_info = "";
        public string locale_info = "";
        /// <summary>
        /// RegionXmlItem entries. It stays empty until the background read has the whole list,
        /// then it is replaced at once, so a poller that sees Count != 0 sees every region.
        /// </summary>
        public ArrayList regionList = new ArrayList();
        public string DeviceID = "";
        public string SessionID = "";
        public string OSVersion = "";
        public string ModelName = "";
        public string IP_info = "";
        public string bypass = "0";

        public CommonContentList GetFeatureContentList;
        public CommonContentList GetAllContentList;
        public CommonContentList GetPaidContentList;

        public UserManager()
        {
            // The registry keeps the login of the last run; logininfo.xml (in the working folder,
            // which may not be writable) is read only when the registry holds no account.
            LoginInfo_Dradefen logininfo = RegistryOperations.GetLoginInfo();
            if (logininfo.Id == "")
            {
                try
                {
                    logininfo = new LocalLogionXml().ReadLoginInfoXml();
                }
                catch (Exception ex)
                {
                    Log.Error(Log.GetLineNum(), "ReadLoginInfoXml: " + ex.Message);
                }
            }
            loginmethod = logininfo.Method;
            m_UserId = logininfo.Id;
            m_Pwd = logininfo.Pwd;

            SessionID = RegistryOperations.GetSessionID();
            locale_info = RegistryOperations.GetLocale();
            region_info = GetRegionOfLocale(locale_info);

            DeviceID = GetDeviceID();
            OSVersion = Environment.OSVersion.Version.ToString();
            ModelName = GetModelName();
            IP_info = GetIP();

            Thread regionthread = new Thread(new ThreadStart(ReadRegionList));
            regionthread.IsBackground = true;
            regionthread.Start();
        }

        //*************************************************************************************************
        //函数名：LoadContentList
        //功能描述：为当前地区建立三个内容列表，各自在后台线程取分类树
        //备  注：m_common_MainCategoryList.b_AllMaincategoryOk 为 true 时树已取到
        //*************************************************************************************************
        public void LoadContentList()
        {
            GetFeatureContentList = new CommonContentList(this, ContentType.featured);
            GetAllContentList = new CommonContentList(this, ContentType.all);
            GetPaidContentList = new CommonContentList(this, ContentType.premium);
            GetFeatureContentList.Refresh_ContentList();
            GetAllContentList.Refresh_ContentList();
            GetPaidContentList.Refresh_ContentList();
        }

        /// <summary>
        /// Asks the sign-on service for a ticket for the current account. The service answers
        /// with a redirect to the validate page whose query holds the ticket as t; "" when there is
        /// none.
        /// </summary>
        public string getTicket()
        {
            try
            {
                string queryurl = Config.getValue("headquarterhost") + "/client/webmethod/userinfo/validateticket.php/";
                string body = "userid=" + HttpUtility.UrlEncode(m_UserId, Encoding.UTF8) + "&password=" + HttpUtility.UrlEncode(m_Pwd, Encoding.UTF8) + "&srqs=&l=" + HttpUtility.UrlEncode(queryurl, Encoding.UTF8) + "&si=&lc=";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Config.getValue("memberhost") + "/access/requestticket/");
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] bs = Encoding.UTF8.GetBytes(body);
                request.ContentLength = bs.Length;
                using (System.IO.Stream st = request.GetRequestStream())
                {
                    st.Write(bs, 0, bs.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    string ticket = common.GetQueryString(response.ResponseUri)["t"];
                    return ticket == null ? "" : ticket;
                }
            }
            catch (Exception ex)
            {
                Log.Error(Log.GetLineNum(), "getTicket: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Reports one user action (ActionLog.action_type "1" preview ... "6" share) on a
        /// background thread, so the click that caused it never waits for the server.
        /// </summary>
        public void sendActionLog(ContentData data, ActionLog actionlog)
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><actionlogrequest>" +
                "<sequenceid>" + RegistryOperations.GetSequenceID() + "</sequenceid>" +
                "<userid>" + SecurityElement.Escape(m_UserId) + "</userid>" +
                "<region>" + SecurityElement.Escape(region_info) + "</region>" +
                "<locale>" + SecurityElement.Escape(locale_info) + "</locale>" +
                "<maincategory>" + SecurityElement.Escape(data.MainCategoryID) + "</maincategory>" +
                "<spid>" + SecurityElement.Escape(data.SPID) + "</spid>" +
                "<spcontentid>" + SecurityElement.Escape(data.SPContentID) + "</spcontentid>" +
                "<actiontype>" + SecurityElement.Escape(actionlog.action_type) + "</actiontype>" +
                "<actionuri>" + SecurityElement.Escape(actionlog.action_uri) + "</actionuri>" +
                "<mimetype>" + SecurityElement.Escape(actionlog.mimetype) + "</mimetype>" +
                "<price>" + SecurityElement.Escape(actionlog.price) + "</price>" +
                "</actionlogrequest>";
            string url = Config.getValue("headquarterhost") + "/client/actionlog/";
            Thread logthread = new Thread(new ThreadStart(delegate
            {
                if (VibeRequest.SendRequest(url, xml) == null)
                {
                    Log.Error(Log.GetLineNum(), "sendActionLog failed: " + url);
                }
            }));
            logthread.IsBackground = true;
            logthread.Start();
        }

        /// <summary>
        /// The region of a locale from regioninfo.xml (written with nine defaults when missing);
        /// a locale not in the table, or no table (no data folder), gives its country part: "en_GB"
        /// gives "GB".
        /// </summary>
        private string GetRegionOfLocale(string locale)
        {
            try
            {
                RegionToLocal_Dradefen table = new LocalRegionInfoXml().ReadRegionInfoXml();
                if (table.Item != null)
                {
                    foreach (RegionToLocalItem item in table.Item)
                    {
                        if (item.local == locale)
                        {
                            return item.region;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(Log.GetLineNum(), "GetRegionOfLocale: " + ex.Message);
            }
            return locale.Substring(locale.IndexOf('_') + 1);
        }

        /// <summary>
        /// The local regioninfo_res.xml first, the server's region list when that file gives none.
        /// </summary>
        private void ReadRegionList()
        {
            ArrayList list = new LocalRegionInfoXml().ReadRegionFromXml();
            if (list.Count == 0)
            {
                ArrayList serverlist = VibeRequest.GetAllRegions();
                if (serverlist != null)
                {
                    foreach (Region region in serverlist)
                    {
                        RegionXmlItem item = new RegionXmlItem();
                        item.code = region.RegionCode;
                        item.locale = region.Locale;
                        item.name = region.Name;
                        list.Add(item);
                    }
                }
            }
            regionList = list;
        }

        /// <summary>
        /// The address of the first working network card that has one; the machine name without.
        /// </summary>
        private static string GetDeviceID()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && nic.GetPhysicalAddress().ToString() != "")
                {
                    return nic.GetPhysicalAddress().ToString();
                }
            }
            return Environment.MachineName;
        }

        /// <summary>
        /// Win32_ComputerSystem.Model; "" where WMI cannot answer.
        /// </summary>
        private static string GetModelName()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ManagementScope("root\\cimv2"), new SelectQuery("Win32_ComputerSystem"));
                foreach (ManagementObject mo in searcher.Get())
                {
                    return mo["Model"].ToString();
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// The first IPv4 address of this machine; "" when it has none.
        /// </summary>
        private static string GetIP()
        {
            try
            {
                foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }
    }
}
