// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// The region list (004's GetAllRegions, the program's getregionresponse), from data/regions.xml.
using System;
using System.Text;
using System.Xml;

namespace VibeServer
{
    public partial class Server
    {
        private void AddRegionRoutes()
        {
            AddRoute("/client/getregion/", GetRegions);
        }

        private string GetRegions(Request request)
        {
            StringBuilder reply = new StringBuilder("<getregionresponse>");
            foreach (XmlNode region in LoadData("regions.xml").GetElementsByTagName("region"))
            {
                reply.Append("<region>").Append(Element("code", Child(region, "code"))).Append(Element("locale", Child(region, "locale"))).Append(Element("name", Child(region, "name"))).Append("</region>");
            }
            return reply.Append("</getregionresponse>").ToString();
        }
    }
}
