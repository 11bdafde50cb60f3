// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// The program's own requests: sign-in (requestticket -> validateticket.php with a ticket), sign-out, the
// user info it posts after sign-in, the ticket check of the stores, the sign-on session (a cookie) that
// sign-in and that check start and sign-out ends, buy-now info, the action log it posts on every play
// (answered, not kept), the promotion page (the featured items) and a blank page for the ad frames.
// The billing side answers unpaid: the payment page takes no payment; only MarkPaid (a test's own call) makes
// content paid.
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Xml;

namespace VibeServer
{
    public partial class Server
    {
        private readonly Dictionary<string, string> tickets = new Dictionary<string, string>();
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly HashSet<string> paid = new HashSet<string>();

        private void AddClientRoutes()
        {
            AddRoute("/access/requestticket/", RequestTicket);
            AddRoute("/access/logout/", Logout);
            AddRoute("/access/appvalidateticket/", ValidateTicket);
            AddRoute("/client/webmethod/userinfo/validateticket.php/", r => Page(r, TicketUser(r.Query["t"]) != null ? "Signed in." : "Signed out."));
            AddRoute("/client/webmethod/userinfo/", PostUserInfo);
            AddRoute("/client/webmethod/PromotionEnd.php", r => Page(r, "Done."));
            AddRoute("/client/buynowinfo/", BuyNowInfo);
            AddRoute("/payment/", PaymentPage);
            AddRoute("/client/actionlog/", ActionLog);
            AddRoute("/promotion/", PromotionPage);
            // The popup's three ad frames (?id=1..3): the ad service is not rebuilt, so they get a blank page.
            AddRoute("/client/ads/AdRotator/", r => Page(r, ""));
        }

        /// <summary>Marks a content paid for a user. Only tests call it: nothing on the wire pays.</summary>
        public void MarkPaid(string loginId, string spId, string spContentId)
        {
            lock (sync)
            {
                paid.Add(loginId + "\n" + spId + "\n" + spContentId);
            }
        }

        private bool IsPaid(string loginId, string spId, string spContentId)
        {
            lock (sync)
            {
                return paid.Contains(loginId + "\n" + spId + "\n" + spContentId);
            }
        }

        /// <summary>The user id a sign-in ticket was given to, or null.</summary>
        protected internal string TicketUser(string ticket)
        {
            string loginId;
            return tickets.TryGetValue(ticket ?? "", out loginId) ? loginId : null;
        }

        private static string Page(Request request, string text)
        {
            request.ContentType = "text/html";
            return "<html><body><p>" + Escape(text) + "</p></body></html>";
        }

        private static string WithQuery(string url, string name, string value)
        {
            return url + (url.Contains("?") ? "&" : "?") + name + "=" + HttpUtility.UrlEncode(value);
        }

        /// <summary>
        /// The sign-in form: a known user with the right password goes on to the address l with a ticket t and starts a
        /// sign-on session. A request without a user id (a store's) goes on the same way with the session of a sign-in.
        /// </summary>
        private string RequestTicket(Request request)
        {
            string loginId = request.Form["userid"];
            User user = FindUser(loginId);
            string back = request.Form["l"] ?? request.Query["l"];
            bool signIn = user != null && user.Password != "" && user.Password == request.Form["password"];
            bool signedOn = string.IsNullOrEmpty(loginId) && sessions.TryGetValue(request.Session ?? "", out loginId);
            if (!(signIn || signedOn) || string.IsNullOrEmpty(back))
            {
                return Page(request, "Wrong account or password.");
            }
            if (signIn)
            {
                StartSession(request, loginId);
            }
            string ticket = Guid.NewGuid().ToString("N");
            tickets[ticket] = loginId;
            request.Location = WithQuery(back, "t", ticket);
            return "";
        }

        /// <summary>A new sign-on session for the user, which the browser sends back as the cookie "session".</summary>
        private void StartSession(Request request, string loginId)
        {
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = loginId;
            request.SetCookie = "session=" + session + "; path=/";
        }

        /// <summary>Sign-out ends the sign-on session and goes back to l without a ticket, which the program reads as signed out.</summary>
        private string Logout(Request request)
        {
            sessions.Remove(request.Session ?? "");
            string back = request.Query["l"];
            if (string.IsNullOrEmpty(back))
            {
                return Page(request, "Signed out.");
            }
            request.Location = back;
            return "";
        }

        /// <summary>A store's ticket check: a valid ticket starts a sign-on session for its user and goes on to l.</summary>
        private string ValidateTicket(Request request)
        {
            string loginId = TicketUser(request.Query["a"]);
            if (loginId == null || string.IsNullOrEmpty(request.Query["l"]))
            {
                request.StatusCode = 403;
                return Page(request, "Ticket not valid.");
            }
            StartSession(request, loginId);
            request.Location = request.Query["l"];
            return "";
        }

        /// <summary>What the program posts after sign-in (device, model, OS, region): taken for a known user.</summary>
        private string PostUserInfo(Request request)
        {
            return "<userinforesponse><status>" + (FindUser(request.Value("userid")) != null ? "0" : "1") + "</status></userinforesponse>";
        }

        /// <summary>Buy-now info: the address of the stand-in's payment page for this package, which takes no payment.</summary>
        private string BuyNowInfo(Request request)
        {
            if (FindUser(request.Value("username")) == null || request.Value("packageid") == "")
            {
                return "<buynowinforesponse><status>1</status><paymenturl></paymenturl></buynowinforesponse>";
            }
            return "<buynowinforesponse><status>0</status>" + Element("paymenturl", PaymentUrl(request, request.Value("packageid"), request.Value("username"))) + "</buynowinforesponse>";
        }

        /// <summary>The stand-in's payment page for a package of the request's spid and spcontentid, which takes no payment.</summary>
        protected internal static string PaymentUrl(Request request, string packageId, string userName)
        {
            string url = WithQuery(WithQuery(request.BaseUrl + "/payment/", "spid", request.Value("spid")), "spcontentid", request.Value("spcontentid"));
            return WithQuery(WithQuery(WithQuery(url, "packageid", packageId), "username", userName), "redirecturl", request.Value("redirecturl"));
        }

        /// <summary>An action log (actionlogrequest: user, content, action type, address) gets a status reply; it is not kept.</summary>
        private string ActionLog(Request request)
        {
            return Status("actionlogresponse", request.Body != null && request.Body.DocumentElement.Name == "actionlogrequest");
        }

        /// <summary>The promotion page ("Hot News", the first run): the featured items of data/content.xml.</summary>
        private string PromotionPage(Request request)
        {
            request.ContentType = "text/html";
            StringBuilder page = new StringBuilder("<html><body><h1>Hot News</h1><ul>");
            foreach (XmlElement item in LoadData("content.xml").SelectNodes("//Content[@featured='1']"))
            {
                page.Append("<li>" + Escape(item.GetAttribute("Name")) + "</li>");
            }
            return page.Append("</ul></body></html>").ToString();
        }

        private string PaymentPage(Request request)
        {
            request.ContentType = "text/html";
            string back = request.Query["redirecturl"] ?? "";
            return "<html><body><p>Package " + Escape(request.Query["packageid"]) + ": the stand-in takes no payment; the content stays unpaid.</p>"
                + "<p><a href=\"" + Escape(back) + "\">Back</a></p></body></html>";
        }
    }
}
