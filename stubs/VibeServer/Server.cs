// Part of the server stand-in: a small working replacement for the content server, for tests and tries.
// The core: an HttpListener on 127.0.0.1, a table of routes (path -> handler), and files served from data/files/ (whole, or from the offset a Range asks).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace VibeServer
{
    /// <summary>One request as a handler sees it, and the few reply settings a handler may change.</summary>
    public class Request
    {
        public string Path;
        public string Method;
        public string Text;
        public XmlDocument Body;
        public NameValueCollection Query;
        public NameValueCollection Form;
        public string BaseUrl;
        public string ContentType = "text/xml";
        public string Location;
        public string Range;
        public string Session;
        public string SetCookie;
        public int StatusCode = 200;

        /// <summary>Text of the first element of that name in the body, or "" when there is none.</summary>
        public string Value(string tag)
        {
            if (Body == null)
            {
                return "";
            }
            XmlNodeList nodes = Body.GetElementsByTagName(tag);
            return nodes.Count == 0 ? "" : nodes[0].InnerText;
        }

        /// <summary>True when the body holds an element of that name, even an empty one.</summary>
        public bool Has(string tag)
        {
            return Body != null && Body.GetElementsByTagName(tag).Count > 0;
        }
    }

    public partial class Server : IDisposable
    {
        private readonly string dataFolder;
        private readonly Dictionary<string, Func<Request, string>> routes = new Dictionary<string, Func<Request, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly object sync = new object();
        private HttpListener listener;

        public Server(string dataFolder)
        {
            this.dataFolder = System.IO.Path.GetFullPath(dataFolder);
            AddAccountRoutes();
            AddFriendRoutes();
            AddFavouriteRoutes();
            AddRegionRoutes();
            AddProviderRoutes();
            AddLiveUpdateRoutes();
            AddClientRoutes();
            AddContentRoutes();
        }

        /// <summary>The content-list replies, written in ContentRoutes.cs.</summary>
        partial void AddContentRoutes();

        public string DataFolder
        {
            get { return dataFolder; }
        }

        /// <summary>Registers a handler for one path (e.g. "/client/getuserinfo/"), whatever the method.</summary>
        protected internal void AddRoute(string path, Func<Request, string> handler)
        {
            routes[path] = handler;
        }

        /// <summary>Binds http://127.0.0.1:port/ (0 picks a free port) and returns the port.</summary>
        public int Start(int port)
        {
            if (port == 0)
            {
                port = FreePort();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return port;
        }

        /// <summary>A loopback port free at the time of the call.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve()
        {
            HttpListener current = listener;
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                Request request = Read(context.Request);
                Func<Request, string> handler;
                if (routes.TryGetValue(request.Path, out handler))
                {
                    string reply;
                    lock (sync)
                    {
                        reply = handler(request);
                    }
                    response.StatusCode = request.StatusCode;
                    if (request.Location != null)
                    {
                        response.StatusCode = 302;
                        response.RedirectLocation = request.Location;
                    }
                    if (request.SetCookie != null)
                    {
                        response.AddHeader("Set-Cookie", request.SetCookie);
                    }
                    response.ContentType = request.ContentType;
                    Write(response, Encoding.ASCII.GetBytes(Ascii(reply ?? "")));
                }
                else if ((request.Method == "GET" || request.Method == "HEAD") && ServeFile(request, response))
                {
                    return;
                }
                else
                {
                    response.StatusCode = 404;
                    Write(response, new byte[0]);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try
                {
                    response.StatusCode = 500;
                    Write(response, new byte[0]);
                }
                catch
                {
                }
            }
        }

        private Request Read(HttpListenerRequest http)
        {
            Request request = new Request();
            request.Path = http.Url.AbsolutePath;
            request.Method = http.HttpMethod;
            request.Query = http.QueryString;
            request.BaseUrl = "http://" + http.Url.Authority;
            request.Range = http.Headers["Range"];
            request.Session = http.Cookies["session"] == null ? null : http.Cookies["session"].Value;
            using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8))
            {
                request.Text = reader.ReadToEnd();
            }
            request.Form = HttpUtility.ParseQueryString(request.Text);
            if (request.Text.TrimStart().StartsWith("<"))
            {
                try
                {
                    XmlDocument body = new XmlDocument();
                    body.XmlResolver = null;
                    body.LoadXml(request.Text);
                    request.Body = body;
                }
                catch (XmlException)
                {
                }
            }
            return request;
        }

        /// <summary>
        /// A file under data/files/, with its Content-Length (a HEAD request gets the length alone). "Range: bytes=N-"
        /// with N inside the file gets 206 and the bytes from N; another Range is ignored (the whole file, 200).
        /// </summary>
        private bool ServeFile(Request request, HttpListenerResponse response)
        {
            string root = System.IO.Path.Combine(dataFolder, "files");
            string file = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, Uri.UnescapeDataString(request.Path).TrimStart('/')));
            if (!file.StartsWith(root + System.IO.Path.DirectorySeparatorChar) || !File.Exists(file))
            {
                return false;
            }
            response.ContentType = "application/octet-stream";
            if (request.Method == "HEAD")
            {
                response.ContentLength64 = new FileInfo(file).Length;
                response.Close();
                return true;
            }
            byte[] bytes = File.ReadAllBytes(file);
            int from;
            if (request.Range != null && request.Range.StartsWith("bytes=") && request.Range.EndsWith("-")
                && int.TryParse(request.Range.Substring(6, request.Range.Length - 7), out from) && from >= 0 && from < bytes.Length)
            {
                response.StatusCode = 206;
                response.AddHeader("Content-Range", "bytes " + from + "-" + (bytes.Length - 1) + "/" + bytes.Length);
                Write(response, bytes, from);
                return true;
            }
            Write(response, bytes);
            return true;
        }

        private static void Write(HttpListenerResponse response, byte[] bytes, int from = 0)
        {
            response.ContentLength64 = bytes.Length - from;
            response.OutputStream.Write(bytes, from, bytes.Length - from);
            response.Close();
        }

        /// <summary>Replies stay ASCII: the clients read them in the ANSI code page, so other characters go as references.</summary>
        private static string Ascii(string text)
        {
            StringBuilder builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] < 128)
                {
                    builder.Append(text[i]);
                }
                else
                {
                    int code = char.ConvertToUtf32(text, i);
                    builder.Append("&#").Append(code).Append(';');
                    if (code > 0xFFFF)
                    {
                        i++;
                    }
                }
            }
            return builder.ToString();
        }

        protected internal static string Escape(string value)
        {
            return value == null ? "" : SecurityElement.Escape(value);
        }

        /// <summary>&lt;tag&gt;escaped value&lt;/tag&gt;</summary>
        protected internal static string Element(string tag, string value)
        {
            return "<" + tag + ">" + Escape(value) + "</" + tag + ">";
        }

        /// <summary>The status reply of the client library: a root holding only 0 (done) or 1 (refused).</summary>
        protected internal static string Status(string root, bool done)
        {
            return "<" + root + ">" + (done ? "0" : "1") + "</" + root + ">";
        }

        /// <summary>Loads data/NAME as XML.</summary>
        protected internal XmlDocument LoadData(string name)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(System.IO.Path.Combine(dataFolder, name));
            return document;
        }

        /// <summary>Text of a child element, or "" when it is missing.</summary>
        protected internal static string Child(XmlNode node, string name)
        {
            XmlNode child = node[name];
            return child == null ? "" : child.InnerText;
        }

        /// <summary>Addresses in the data that start with "/" are on this server.</summary>
        protected internal static string Absolute(Request request, string url)
        {
            return url.StartsWith("/") ? request.BaseUrl + url : url;
        }
    }
}
