// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// 005's update check (/client/liveupdate/), answered from data/liveupdate.xml: the manifest version, the
// version a partial update needs (dependversion) and the components, whose download addresses are files
// under data/files/. It decodes the request's encryptnum and sends it back as deencryptnum.
using System;
using System.Xml;

namespace VibeServer
{
    public partial class Server
    {
        /// <summary>The key both ends of the update check share (005's Encryption).</summary>
        private const string UpdateKey = "SECRET_KEY";

        private void AddLiveUpdateRoutes()
        {
            AddRoute("/client/liveupdate/", CheckUpdate);
        }

        /// <summary>
        /// encryptnum is N (10 digits, each shifted by the key's character code, mod 10) followed by s (2 digits),
        /// where N = r + s; the answer is r. Null when the token is not of that form.
        /// </summary>
        private static string Decrypt(string encryptNum)
        {
            if (encryptNum == null || encryptNum.Length != UpdateKey.Length + 2)
            {
                return null;
            }
            long number = 0;
            for (int i = 0; i < UpdateKey.Length; i++)
            {
                if (!char.IsDigit(encryptNum[i]))
                {
                    return null;
                }
                number = number * 10 + ((encryptNum[i] - '0' - UpdateKey[i]) % 10 + 10) % 10;
            }
            int sum;
            if (!int.TryParse(encryptNum.Substring(UpdateKey.Length), out sum))
            {
                return null;
            }
            return (number - sum).ToString();
        }

        /// <summary>-1, 0 or 1 as version a is older, the same or newer than b (dotted numbers, missing parts are 0).</summary>
        private static int CompareVersion(string a, string b)
        {
            string[] x = a.Split('.');
            string[] y = b.Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int p = i < x.Length ? int.Parse(x[i]) : 0;
                int q = i < y.Length ? int.Parse(y[i]) : 0;
                if (p != q)
                {
                    return p < q ? -1 : 1;
                }
            }
            return 0;
        }

        private string CheckUpdate(Request request)
        {
            string answer = Decrypt(request.Value("encryptnum"));
            if (answer == null || request.Value("productcode") == "")
            {
                return "<manifestresponse><status>1</status></manifestresponse>";
            }
            XmlDocument manifest = LoadData("liveupdate.xml");
            XmlElement root = manifest.DocumentElement;
            string version = Child(root, "manifestversion");
            string current = request.Value("manifestversion");
            bool required = CompareVersion(version, current == "" ? "0" : current) > 0;
            string reply = "<manifestresponse>" + Element("deencryptnum", answer) + Element("updaterequired", required ? "1" : "0")
                + Element("manifestversion", version) + Element("publishdate", Child(root, "publishdate"));
            if (required)
            {
                reply += Element("dependversion", Child(root, "dependversion")) + "<components>";
                foreach (XmlElement component in root.GetElementsByTagName("component"))
                {
                    foreach (XmlNode url in component["downloadurllist"].ChildNodes)
                    {
                        url.InnerText = Absolute(request, url.InnerText);
                    }
                    reply += component.OuterXml;
                }
                reply += "</components>";
            }
            return reply + "</manifestresponse>";
        }
    }
}
