// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// Favourites, kept in memory for the run. Two clients share them: 004's VibeRequest (add, get by main
// category, delete; the Content element format) and the program's FavUpData (getmyfavorite without a main
// category, and sendtomyfavorite, which sends the user's whole list).
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace VibeServer
{
    public class Favourite
    {
        public string Id;
        public string LoginId;
        public string MainCategoryId = "";
        public string MainCategoryName = "";
        public string SubcategoryId = "";
        public string Name = "";
        public string SPID = "";
        public string SPContentID = "";
        public string ContentID = "";
        public string IsFree = "";
        public string CoverPicture = "";
        public string Local = "";
        public List<string> Regions = new List<string>();
        /// <summary>The other children of the Content element 004 sent (player type, addresses, tags, attributes).</summary>
        public string Details = "";
    }

    public partial class Server
    {
        private readonly List<Favourite> favourites = new List<Favourite>();
        private int lastFavouriteId;

        private void AddFavouriteRoutes()
        {
            AddRoute("/client/getmyfavorite/", r => r.Has("maincategory") ? GetFavouritesByCategory(r) : GetFavouritesByRegion(r));
            AddRoute("/client/addtomyfavorite/", r => Status("addtomyfavoriteresponse", AddFavourite(r)));
            AddRoute("/client/delfrommyfavorite/", r => Status("delfrommyfavoriteresponse", favourites.RemoveAll(f => f.Id == r.Value("favoriteid")) > 0));
            AddRoute("/client/sendtomyfavorite/", r => "<sendtomyfavoriteresponse><status>" + (SyncFavourites(r) ? "0" : "1") + "</status></sendtomyfavoriteresponse>");
        }

        private bool AddFavourite(Request request)
        {
            string loginId = request.Value("loginid");
            XmlElement content = request.Body == null ? null : (XmlElement)request.Body.GetElementsByTagName("Content")[0];
            if (FindUser(loginId) == null || content == null)
            {
                return false;
            }
            Favourite favourite = favourites.Find(f => f.LoginId == loginId && f.Id == request.Value("favoriteid"));
            if (favourite == null)
            {
                favourite = new Favourite { Id = (++lastFavouriteId).ToString(), LoginId = loginId };
                favourites.Add(favourite);
            }
            favourite.MainCategoryId = request.Value("maincategory");
            favourite.MainCategoryName = MainCategoryName(favourite.MainCategoryId);
            favourite.SubcategoryId = request.Value("subcategory");
            favourite.Name = content.GetAttribute("Name");
            favourite.SPID = Child(content, "SPID");
            favourite.SPContentID = Child(content, "SPContentID");
            favourite.CoverPicture = Child(content, "CoverPicURI");
            favourite.IsFree = Child(content, "IsFree");
            StringBuilder details = new StringBuilder();
            foreach (XmlNode child in content.ChildNodes)
            {
                if (Array.IndexOf(new[] { "SPID", "SPContentID", "CoverPicURI", "IsFree", "Paid" }, child.Name) < 0)
                {
                    details.Append(child.OuterXml);
                }
            }
            favourite.Details = details.ToString();
            return true;
        }

        /// <summary>004's format: Content elements inside their main category (id and name), Paid from the billing side.</summary>
        private string GetFavouritesByCategory(Request request)
        {
            string loginId = request.Value("loginid");
            string category = request.Value("maincategory");
            List<Favourite> mine = favourites.FindAll(f => f.LoginId == loginId && (category == "" || category == f.MainCategoryId || category == f.MainCategoryName));
            StringBuilder reply = new StringBuilder("<getmyfavoriteresponse>");
            List<string> done = new List<string>();
            foreach (Favourite first in mine)
            {
                if (done.Contains(first.MainCategoryId))
                {
                    continue;
                }
                done.Add(first.MainCategoryId);
                reply.Append("<maincategory id=\"").Append(Escape(first.MainCategoryId)).Append("\" name=\"").Append(Escape(first.MainCategoryName)).Append("\">");
                foreach (Favourite f in mine.FindAll(m => m.MainCategoryId == first.MainCategoryId))
                {
                    reply.Append("<Content Name=\"").Append(Escape(f.Name)).Append("\">").Append(Element("favoriteid", f.Id))
                        .Append("<subcategory id=\"").Append(Escape(f.SubcategoryId)).Append("\"></subcategory>")
                        .Append(Element("SPID", f.SPID)).Append(Element("SPContentID", f.SPContentID)).Append(Element("CoverPicURI", f.CoverPicture))
                        .Append(Element("IsFree", f.IsFree)).Append(Element("Paid", IsPaid(loginId, f.SPID, f.SPContentID) ? "1" : "0"))
                        .Append(f.Details).Append("</Content>");
                }
                reply.Append("</maincategory>");
            }
            return reply.Append("</getmyfavoriteresponse>").ToString();
        }

        /// <summary>The program's format: every favourite of the user with the regions it belongs to.</summary>
        private string GetFavouritesByRegion(Request request)
        {
            StringBuilder reply = new StringBuilder("<getmyfavoriteresponse>");
            foreach (Favourite f in favourites.FindAll(m => m.LoginId == request.Value("loginid")))
            {
                reply.Append("<Content>").Append(Element("Local", f.Local)).Append(Element("MainCategoryName", f.MainCategoryName)).Append(Element("MainCategoryID", f.MainCategoryId))
                    .Append(Element("SubCategoryID", f.SubcategoryId)).Append(Element("SPID", f.SPID)).Append(Element("SPContentID", f.SPContentID))
                    .Append(Element("ContentID", f.ContentID)).Append(Element("Name", f.Name)).Append(Element("IsFree", f.IsFree))
                    .Append(Element("CoverPicUrl1", f.CoverPicture)).Append(Element("LoginID", f.LoginId));
                foreach (string region in f.Regions)
                {
                    reply.Append(Element("Region", region));
                }
                reply.Append("</Content>");
            }
            return reply.Append("</getmyfavoriteresponse>").ToString();
        }

        /// <summary>The program sends the user's whole list: what it holds stays (updated), the rest goes.</summary>
        private bool SyncFavourites(Request request)
        {
            string loginId = request.Value("loginid");
            if (FindUser(loginId) == null || !request.Has("myfavoritexml"))
            {
                return false;
            }
            List<Favourite> kept = new List<Favourite>();
            foreach (XmlNode content in request.Body.GetElementsByTagName("Content"))
            {
                Favourite f = favourites.Find(m => m.LoginId == loginId && m.SPID == Child(content, "SPID") && m.SPContentID == Child(content, "SPContentID") && m.MainCategoryId == Child(content, "MainCategoryID"));
                if (f == null)
                {
                    f = new Favourite { Id = (++lastFavouriteId).ToString(), LoginId = loginId, SPID = Child(content, "SPID"), SPContentID = Child(content, "SPContentID"), MainCategoryId = Child(content, "MainCategoryID") };
                    favourites.Add(f);
                }
                f.MainCategoryName = Child(content, "MainCategoryName");
                f.SubcategoryId = Child(content, "SubCategoryID");
                f.ContentID = Child(content, "ContentID");
                f.Name = Child(content, "Name");
                f.IsFree = Child(content, "IsFree");
                f.CoverPicture = Child(content, "CoverPicUrl1");
                f.Local = Child(content, "Local");
                f.Regions.Clear();
                foreach (XmlNode region in ((XmlElement)content).GetElementsByTagName("Region"))
                {
                    f.Regions.Add(region.InnerText);
                }
                kept.Add(f);
            }
            favourites.RemoveAll(f => f.LoginId == loginId && !kept.Contains(f));
            return true;
        }
    }
}
