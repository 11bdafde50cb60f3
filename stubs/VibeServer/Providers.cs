// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// Content providers (004's GetAllSPInfo, GetContentUrl, GetEcaremeUrl), from data/providers.xml: each sp
// with its addresses per main category (spurl, for the regions its region attribute lists; none = all).
using System;
using System.Text;
using System.Xml;

namespace VibeServer
{
    public partial class Server
    {
        private static readonly string[] urlNames = { "contenturl", "featureurl", "detailurl", "recommendurl", "packageurl", "subcategoryurl" };

        private void AddProviderRoutes()
        {
            AddRoute("/client/getallsp/", GetAllProviders);
            AddRoute("/client/getcontenturl/", GetContentUrls);
            AddRoute("/client/getcmsurl/", r => "<getcmsurlresponse>" + Urls(r, LoadData("providers.xml").GetElementsByTagName("cms")[0]) + "</getcmsurlresponse>");
        }

        private string GetAllProviders(Request request)
        {
            StringBuilder reply = new StringBuilder("<getallspresponse>");
            foreach (XmlNode sp in LoadData("providers.xml").GetElementsByTagName("sp"))
            {
                reply.Append("<sp>").Append(Element("spname", Child(sp, "spname"))).Append(Element("displayname", Child(sp, "displayname"))).Append(Element("spid", Child(sp, "spid"))).Append(Element("apiversion", Child(sp, "apiversion"))).Append("</sp>");
            }
            return reply.Append("</getallspresponse>").ToString();
        }

        /// <summary>The addresses for the asked region, and for the asked main category (id or name) when there is one.</summary>
        private string GetContentUrls(Request request)
        {
            string region = request.Value("region");
            string category = request.Value("maincategory");
            StringBuilder reply = new StringBuilder("<getcontenturlresponse>");
            foreach (XmlElement spurl in LoadData("providers.xml").GetElementsByTagName("spurl"))
            {
                string regions = spurl.GetAttribute("region");
                bool inRegion = regions == "" || Array.IndexOf(regions.Split(' '), region) >= 0;
                bool inCategory = !request.Has("maincategory") || category == Child(spurl, "maincategoryid") || category == Child(spurl, "maincategory");
                if (inRegion && inCategory)
                {
                    XmlNode sp = spurl.ParentNode;
                    reply.Append("<spurl>").Append(Element("spid", Child(sp, "spid"))).Append(Element("spname", Child(sp, "spname")))
                        .Append(Element("maincategoryid", Child(spurl, "maincategoryid"))).Append(Element("maincategory", Child(spurl, "maincategory")))
                        .Append(Urls(request, spurl)).Append(Element("enable", Child(spurl, "enable"))).Append("</spurl>");
                }
            }
            return reply.Append("</getcontenturlresponse>").ToString();
        }

        private static string Urls(Request request, XmlNode node)
        {
            StringBuilder urls = new StringBuilder();
            foreach (string name in urlNames)
            {
                urls.Append(Element(name, Absolute(request, Child(node, name))));
            }
            return urls.ToString();
        }

        /// <summary>The name of a main category by its id, as the providers' addresses give it ("" if unknown).</summary>
        protected internal string MainCategoryName(string id)
        {
            foreach (XmlNode spurl in LoadData("providers.xml").GetElementsByTagName("spurl"))
            {
                if (Child(spurl, "maincategoryid") == id)
                {
                    return Child(spurl, "maincategory");
                }
            }
            return "";
        }
    }
}
