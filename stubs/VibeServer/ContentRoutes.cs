// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// The content lists the program's loaders read from the providers' addresses (data/providers.xml): each
// provider's subcategories, pages of its items (by subcategory, price, paid state, search key), its featured
// items, one item's detail, the items recommended with it and its packages. Items and subcategories are in
// data/content.xml, per provider and main category; replies use the Content element format of the favourites.
// Paid is "1" only for what a test marked paid (MarkPaid).
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace VibeServer
{
    public partial class Server
    {
        partial void AddContentRoutes()
        {
            AddRoute("/content/subcategory/", GetSubcategories);
            AddRoute("/content/list/", r => ContentReply(r, ContentPage(r, MatchingItems(r, false))));
            AddRoute("/content/feature/", r => ContentReply(r, ContentPage(r, MatchingItems(r, true))));
            AddRoute("/content/detail/", r => ContentReply(r, FindItems(r, false)));
            AddRoute("/content/recommend/", r => ContentReply(r, FindItems(r, true)));
            AddRoute("/content/package/", GetPackages);
        }

        /// <summary>The provider entry of data/content.xml for the address's spid and maincategoryid, or null.</summary>
        private XmlElement ContentProvider(Request request)
        {
            foreach (XmlElement sp in LoadData("content.xml").GetElementsByTagName("sp"))
            {
                if (sp.GetAttribute("spid") == request.Query["spid"] && sp.GetAttribute("maincategoryid") == request.Query["maincategoryid"])
                {
                    return sp;
                }
            }
            return null;
        }

        private string GetSubcategories(Request request)
        {
            XmlElement sp = ContentProvider(request);
            if (sp == null)
            {
                request.StatusCode = 404;
                return "";
            }
            StringBuilder reply = new StringBuilder("<getsubcategoryresponse actiontype=\"" + Escape(sp.GetAttribute("actiontype")) + "\" authtype=\"" + Escape(sp.GetAttribute("authtype"))
                + "\" spurl=\"" + Escape(Absolute(request, sp.GetAttribute("spurl"))) + "\">");
            int order = 0;
            foreach (XmlElement subcategory in sp.SelectNodes("subcategory"))
            {
                reply.Append("<subcategory id=\"" + Escape(subcategory.GetAttribute("id")) + "\" sortorder=\"" + (order++) + "\">" + Escape(subcategory.InnerText) + "</subcategory>");
            }
            return reply.Append("</getsubcategoryresponse>").ToString();
        }

        /// <summary>
        /// The provider's items the request asks for: of its subcategory ("" = all), its price (all, free, paid),
        /// only those paid by userid when paid is 1, whose name holds the search key (case and spaces aside);
        /// featured ones only for the feature address.
        /// </summary>
        private List<XmlElement> MatchingItems(Request request, bool featured)
        {
            List<XmlElement> items = new List<XmlElement>();
            XmlElement sp = ContentProvider(request);
            if (sp == null)
            {
                return items;
            }
            string subcategory = request.Value("subcategory");
            string price = request.Value("price");
            string key = request.Value("searchkey").Replace(" ", "").ToLowerInvariant();
            foreach (XmlElement item in sp.SelectNodes("Content"))
            {
                XmlElement itemSubcategory = item["subcategory"];
                bool free = Child(item, "IsFree") == "1";
                if ((subcategory != "" && (itemSubcategory == null || itemSubcategory.GetAttribute("id") != subcategory))
                    || (price == "free" && !free) || (price == "paid" && free)
                    || (request.Value("paid") == "1" && !IsPaid(request.Value("userid"), Child(item, "SPID"), Child(item, "SPContentID")))
                    || !item.GetAttribute("Name").Replace(" ", "").ToLowerInvariant().Contains(key)
                    || (featured && item.GetAttribute("featured") != "1"))
                {
                    continue;
                }
                items.Add(item);
            }
            return items;
        }

        /// <summary>Items start to end (1-based, both included) of the matches; the count attribute gives all of them.</summary>
        private static KeyValuePair<int, List<XmlElement>> ContentPage(Request request, List<XmlElement> items)
        {
            int start, end;
            if (!int.TryParse(request.Value("start"), out start) || start < 1)
            {
                start = 1;
            }
            if (!int.TryParse(request.Value("end"), out end) || end > items.Count)
            {
                end = items.Count;
            }
            return new KeyValuePair<int, List<XmlElement>>(items.Count, end < start ? new List<XmlElement>() : items.GetRange(start - 1, end - start + 1));
        }

        /// <summary>
        /// The item spcontentid of the provider spid (any provider for the CMS address): itself alone, or with
        /// recommended, it first and then the other items of its subcategory (ten at most).
        /// </summary>
        private KeyValuePair<int, List<XmlElement>> FindItems(Request request, bool recommended)
        {
            List<XmlElement> items = new List<XmlElement>();
            foreach (XmlElement item in LoadData("content.xml").GetElementsByTagName("Content"))
            {
                if (Child(item, "SPID") == request.Value("spid") && Child(item, "SPContentID") == request.Value("spcontentid")
                    && (request.Query["spid"] == "CMS" || ((XmlElement)item.ParentNode).GetAttribute("spid") == request.Query["spid"]))
                {
                    items.Add(item);
                    if (recommended)
                    {
                        string subcategory = item["subcategory"] == null ? "" : item["subcategory"].GetAttribute("id");
                        foreach (XmlElement other in item.ParentNode.SelectNodes("Content"))
                        {
                            if (other != item && items.Count < 10 && other["subcategory"] != null && other["subcategory"].GetAttribute("id") == subcategory)
                            {
                                items.Add(other);
                            }
                        }
                    }
                    break;
                }
            }
            return new KeyValuePair<int, List<XmlElement>>(items.Count, items);
        }

        /// <summary>
        /// &lt;getcontentresponse count="N"&gt;&lt;maincategory id name&gt;Content...: the client reads the main
        /// category from the Content's parent. Paid is set for the asking user; addresses on the stand-in are made whole.
        /// </summary>
        private string ContentReply(Request request, KeyValuePair<int, List<XmlElement>> page)
        {
            StringBuilder reply = new StringBuilder("<getcontentresponse count=\"" + page.Key + "\">");
            string category = null;
            foreach (XmlElement item in page.Value)
            {
                string itemCategory = ((XmlElement)item.ParentNode).GetAttribute("maincategoryid");
                if (itemCategory != category)
                {
                    reply.Append(category == null ? "" : "</maincategory>").Append("<maincategory id=\"" + Escape(itemCategory) + "\" name=\"" + Escape(MainCategoryName(itemCategory)) + "\">");
                    category = itemCategory;
                }
                XmlElement content = (XmlElement)item.CloneNode(true);
                content.RemoveAttribute("featured");
                foreach (XmlNode package in content.SelectNodes("package"))
                {
                    content.RemoveChild(package);
                }
                foreach (string name in new[] { "PreviewURI", "PremiumURI", "DownloadURI", "CoverPicURI" })
                {
                    if (content[name] != null)
                    {
                        content[name].InnerText = Absolute(request, content[name].InnerText);
                    }
                }
                if (content["Paid"] == null)
                {
                    content.AppendChild(content.OwnerDocument.CreateElement("Paid"));
                }
                content["Paid"].InnerText = IsPaid(request.Value("userid"), Child(item, "SPID"), Child(item, "SPContentID")) ? "1" : "0";
                reply.Append(content.OuterXml);
            }
            return reply.Append(category == null ? "" : "</maincategory>").Append("</getcontentresponse>").ToString();
        }

        /// <summary>The item's packages from the data, each paid on the stand-in's payment page (which takes no payment).</summary>
        private string GetPackages(Request request)
        {
            StringBuilder reply = new StringBuilder("<getpackageresponse>");
            foreach (XmlElement item in FindItems(request, false).Value)
            {
                foreach (XmlElement package in item.SelectNodes("package"))
                {
                    reply.Append("<package>").Append(Element("packageid", Child(package, "packageid"))).Append(Element("paymenturl", PaymentUrl(request, Child(package, "packageid"), request.Value("userid"))))
                        .Append(Element("packagedesc", Child(package, "packagedesc"))).Append(Element("price", Child(package, "price"))).Append(Element("currency", Child(package, "currency"))).Append("</package>");
                }
            }
            return reply.Append("</getpackageresponse>").ToString();
        }
    }
}
