using System;
using System.Web;
using System.Xml.XPath;
using fenvania.Config;
using System.Timers;
using fenvania.Utils;
using GetBriveriaInfo;

namespace fenvania
{
    /// <summary>
    /// Fields start as empty strings so readers never see null for an unset field.
    /// </summary>
    public class RecordItem
    {
        public String title = "";
        public String creator = "";
        public String publisher = "";
        public String identifier = "";
        public String localPath = "";
    }
}
