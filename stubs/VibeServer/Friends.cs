// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// Friend lists (004's VibeRequest). AddFriend asks; the friend approves (both lists then hold each other)
// or refuses; nickname and memo are the asker's own notes on a friend.
using System;
using System.Text;

namespace VibeServer
{
    public class Friend
    {
        public string FriendId;
        public string NickName;
        public string Memo = "";
        public bool Approved;
    }

    public partial class Server
    {
        private void AddFriendRoutes()
        {
            AddRoute("/client/getfriendlist/", GetFriendList);
            AddRoute("/client/addfriend/", r => Status("addfriendresponse", AddFriend(r.Value("loginid"), r.Value("friendid"))));
            AddRoute("/client/delfriend/", r => Status("delfriendresponse", DeleteFriend(r.Value("loginid"), r.Value("friendid"))));
            AddRoute("/client/friendapprove/", r => Status("friendapproveresponse", Approve(r.Value("loginid"), r.Value("friendid"), r.Value("approve"))));
            AddRoute("/client/friendnickname/", r => Status("friendnicknameresponse", SetFriendNote(r, "nickname")));
            AddRoute("/client/friendmemo/", r => Status("friendmemoresponse", SetFriendNote(r, "memo")));
        }

        private Friend FindFriend(User user, string friendId)
        {
            return user == null ? null : user.Friends.Find(f => f.FriendId == friendId);
        }

        private bool AddFriend(string loginId, string friendId)
        {
            User user = FindUser(loginId);
            User friend = FindUser(friendId);
            if (user == null || friend == null || user == friend || FindFriend(user, friendId) != null)
            {
                return false;
            }
            user.Friends.Add(new Friend { FriendId = friendId, NickName = friend.NickName });
            return true;
        }

        /// <summary>loginId answers the request friendId made.</summary>
        private bool Approve(string loginId, string friendId, string approve)
        {
            User user = FindUser(loginId);
            Friend request = FindFriend(FindUser(friendId), loginId);
            if (user == null || request == null || request.Approved)
            {
                return false;
            }
            if (approve != "true")
            {
                FindUser(friendId).Friends.Remove(request);
                return true;
            }
            request.Approved = true;
            Friend back = FindFriend(user, friendId);
            if (back == null)
            {
                back = new Friend { FriendId = friendId, NickName = FindUser(friendId).NickName };
                user.Friends.Add(back);
            }
            back.Approved = true;
            return true;
        }

        private bool DeleteFriend(string loginId, string friendId)
        {
            User user = FindUser(loginId);
            Friend friend = FindFriend(user, friendId);
            if (friend == null)
            {
                return false;
            }
            user.Friends.Remove(friend);
            User other = FindUser(friendId);
            Friend back = FindFriend(other, loginId);
            if (back != null)
            {
                other.Friends.Remove(back);
            }
            return true;
        }

        private bool SetFriendNote(Request request, string tag)
        {
            Friend friend = FindFriend(FindUser(request.Value("loginid")), request.Value("friendid"));
            if (friend == null)
            {
                return false;
            }
            if (tag == "memo")
            {
                friend.Memo = request.Value(tag);
            }
            else
            {
                friend.NickName = request.Value(tag);
            }
            return true;
        }

        /// <summary>The approved friends; a request not yet answered is not listed.</summary>
        private string GetFriendList(Request request)
        {
            User user = FindUser(request.Value("loginid"));
            StringBuilder reply = new StringBuilder("<friendlistresponse>");
            if (user != null)
            {
                foreach (Friend friend in user.Friends.FindAll(f => f.Approved))
                {
                    reply.Append("<friend>").Append(Element("id", friend.FriendId)).Append(Element("nickname", friend.NickName)).Append(Element("memo", friend.Memo)).Append("</friend>");
                }
            }
            return reply.Append("</friendlistresponse>").ToString();
        }
    }
}
