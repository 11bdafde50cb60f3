/*
 * Holds five string fields that describe one record, each set to an empty string rather than null.
 */
using System;
using System.Web;
using System.Xml.XPath;
using System.Timers;

namespace fenvania
{
    public class RecordItem
    {
        public String title = "";
        public String creator = "";
        public String publisher = "";
        public String identifier = "";
        public String localPath = "";
    }
}
