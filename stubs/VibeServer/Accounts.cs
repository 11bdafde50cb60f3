// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// Accounts (004's VibeRequest): check, add, update and read a user. Users start from data/users.xml and
// what the clients add lives in memory for the run.
using System;
using System.Collections.Generic;
using System.Xml;

namespace VibeServer
{
    public class User
    {
        public string LoginId;
        public string Password = "";
        public string NickName = "";
        public string Email = "";
        public List<Friend> Friends = new List<Friend>();
    }

    public partial class Server
    {
        private readonly Dictionary<string, User> users = new Dictionary<string, User>();

        private void AddAccountRoutes()
        {
            foreach (XmlNode node in LoadData("users.xml").GetElementsByTagName("user"))
            {
                User user = new User { LoginId = Child(node, "loginid"), Password = Child(node, "password"), NickName = Child(node, "nickname"), Email = Child(node, "email") };
                users[user.LoginId] = user;
            }
            AddRoute("/client/checkvaliduser/", r => Status("checkvalidresponse", FindUser(r.Value("loginid")) != null));
            AddRoute("/client/adduser/", AddUser);
            AddRoute("/client/updateuserinfo/", UpdateUser);
            AddRoute("/client/getuserinfo/", GetUser);
        }

        /// <summary>The user of that login id, or null.</summary>
        protected internal User FindUser(string loginId)
        {
            User user;
            return users.TryGetValue(loginId ?? "", out user) ? user : null;
        }

        private string AddUser(Request request)
        {
            string loginId = request.Value("loginid");
            if (loginId == "" || FindUser(loginId) != null)
            {
                return Status("adduserresponse", false);
            }
            users[loginId] = new User { LoginId = loginId, Email = request.Value("email"), NickName = request.Value("nickname") };
            return Status("adduserresponse", true);
        }

        private string UpdateUser(Request request)
        {
            User user = FindUser(request.Value("loginid"));
            if (user != null)
            {
                user.Email = request.Value("email");
                user.NickName = request.Value("nickname");
            }
            return Status("updateuserinforesponse", user != null);
        }

        private string GetUser(Request request)
        {
            User user = FindUser(request.Value("loginid"));
            if (user == null)
            {
                request.StatusCode = 404;
                return "";
            }
            return "<getuserinforesponse>" + Element("password", user.Password) + Element("nickname", user.NickName) + Element("email", user.Email) + "</getuserinforesponse>";
        }
    }
}
