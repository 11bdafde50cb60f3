using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows;
using System.Xml;
using Microsoft.Win32;

namespace fenvania
{
    /// <summary>
    /// Helpers shared by the windows: process control, machine facts (screen, .NET, readers, WEI),
    /// network state, file names and the download history.
    /// </summary>
    public partial class common
    {
        /// <summary>
        /// Prefix put before a content's cover picture address. Cover addresses arrive absolute
        /// (bgplaywindow opens CoverPicURI1 as it is), so the prefix is empty.
        /// </summary>
        public static string Strimgpre = "";

        [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        [DllImport("winInet.dll", CharSet = CharSet.Auto, EntryPoint = "InternetCheckConnection")]
        private static extern bool InternetCheckConnection(string lpszUrl, int dwFlags, int dwReserved);

        private const int FLAG_ICC_FORCE_CONNECTION = 1;

        public static void KillSelf()
        {
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// True when the .NET Framework 4 full profile is installed (NDP\v4\Full Install = 1).
        /// </summary>
        public static bool IsDotNet4()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full"))
            {
                return key != null && Convert.ToInt32(key.GetValue("Install", 0)) == 1;
            }
        }

        /// <summary>
        /// Opens the .NET Framework download page in the browser, as the readers' download pages
        /// are opened; the caller then ends the program.
        /// </summary>
        public static void CallFrameWork()
        {
            try
            {
                Process.Start("https://dotnet.microsoft.com/download/dotnet-framework");
            }
            catch
            {
            }
        }

        /// <summary>
        /// The same installer page, offered from a content that needs .NET 4; the user restarts the
        /// program after installing.
        /// </summary>
        public static void CallFrameWork4()
        {
            CallFrameWork();
        }

        /// <summary>
        /// True when another process of the same name is running.
        /// </summary>
        public static bool PrevInstance()
        {
            return Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1;
        }

        public static bool IsConnected()
        {
            int dwFlag = 0;
            return InternetGetConnectedState(ref dwFlag, 0);
        }

        /// <summary>
        /// True when a connection to the host can be made.
        /// </summary>
        public static bool bConnecttoWan(string host)
        {
            return InternetCheckConnection("http://" + host, FLAG_ICC_FORCE_CONNECTION, 0);
        }

        public static bool IsValidFileName(string strIn)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[\\*\\\\/:?<>|\"]");
            return !regex.IsMatch(strIn);
        }

        public static string ReplaceBadCharOfFileName(string fileName)
        {
            string str = fileName;
            str = str.Replace("\\", string.Empty);
            str = str.Replace("/", string.Empty);
            str = str.Replace(":", string.Empty);
            str = str.Replace("*", string.Empty);
            str = str.Replace("?", string.Empty);
            str = str.Replace("\"", string.Empty);
            str = str.Replace("<", string.Empty);
            str = str.Replace(">", string.Empty);
            str = str.Replace("|", string.Empty);
            if (str != fileName)
            {
                str = str.Replace(" ", string.Empty);
            }
            return str;
        }

        /// <summary>
        /// The DPI scale factor of the screen (1.25 at 120 DPI).
        /// </summary>
        public static DPI GetCurrentDPI()
        {
            DPI dpi = new DPI();
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                dpi.dpi_x = graphics.DpiX / 96.0;
                dpi.dpi_y = graphics.DpiY / 96.0;
            }
            return dpi;
        }

        public static Size GetCurrentResolution()
        {
            return new Size(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
        }

        /// <summary>
        /// The manifest version the live update keeps in productinfo.xml, "0" when there is none.
        /// </summary>
        public static string GetEdition()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("productinfo.xml");
                XmlNodeList nodelist = doc.DocumentElement.GetElementsByTagName("manifestversion");
                if (nodelist.Count == 1)
                {
                    return nodelist.Item(0).InnerText;
                }
            }
            catch
            {
            }
            return "0";
        }

        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text.
        /// </summary>
        public static string GetMD5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        public static NameValueCollection GetQueryString(Uri uri)
        {
            return HttpUtility.ParseQueryString(uri.Query);
        }

        /// <summary>
        /// Would decrypt a protected e-book (.cepub) into dst with the user id as key. The protection
        /// format is not part of the sources, so no decoder is written: a protected book is refused
        /// as a wrong user id is.
        /// </summary>
        public static bool DeCrypt(string src, string dst, string key)
        {
            return false;
        }

        /// <summary>
        /// The Adobe Reader (or Acrobat) executable registered under App Paths, "" when none is.
        /// </summary>
        public static string GetAdobeReaderInstalledPath()
        {
            foreach (string exe in new string[] { "AcroRd32.exe", "Acrobat.exe" })
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" + exe))
                {
                    if (key != null && key.GetValue("") != null)
                    {
                        return key.GetValue("").ToString();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// The Windows Experience Index base score (WMI Win32_WinSAT.WinSPRLevel), 0 when unknown.
        /// </summary>
        public static double GetWEIScore()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\cimv2", "SELECT WinSPRLevel FROM Win32_WinSAT");
                foreach (ManagementObject mo in searcher.Get())
                {
                    return Convert.ToDouble(mo["WinSPRLevel"]);
                }
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// The SpContentIDs of the download history files (LocalXmlManager's CONTENTLIST format), in
        /// file order: an ITEM gives its SpContentID child, an ITEM_&lt;id&gt; the id in its name. A
        /// missing file adds nothing.
        /// </summary>
        public static ArrayList GetDownloadHisList(params string[] strListFilepaths)
        {
            ArrayList idlist = new ArrayList();
            foreach (string strListFilepath in strListFilepaths)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(strListFilepath);
                    foreach (XmlNode node in doc.SelectSingleNode("CONTENTLIST").ChildNodes)
                    {
                        // An empty ITEM, which older deletes left behind, is skipped.
                        if (node.Name == "ITEM" && node.SelectSingleNode("SpContentID") != null)
                        {
                            idlist.Add(node.SelectSingleNode("SpContentID").InnerText);
                        }
                        else if (node.Name.StartsWith("ITEM_"))
                        {
                            idlist.Add(node.Name.Substring("ITEM_".Length));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return idlist;
        }
    }
}
