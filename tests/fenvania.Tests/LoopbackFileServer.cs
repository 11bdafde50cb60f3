using System;
using System.Net;
using System.Threading;

namespace fenvania.Tests
{
    /// <summary>
    /// Serves one byte array on a free loopback port, honouring "Range: bytes=N-", and records the
    /// Range header of each request.
    /// </summary>
    public sealed class LoopbackFileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly byte[] body;
        public readonly string Url;
        public string LastRange;

        public LoopbackFileServer(byte[] body)
        {
            this.body = body;
            int port = VibeServer.Server.FreePort();
            Url = "http://127.0.0.1:" + port + "/file.bin";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                try
                {
                    string range = ctx.Request.Headers["Range"];
                    if (ctx.Request.HttpMethod == "HEAD")
                    {
                        ctx.Response.ContentLength64 = body.Length;
                        ctx.Response.Close();
                        continue;
                    }
                    LastRange = range;
                    int from = 0;
                    if (range != null && range.StartsWith("bytes="))
                    {
                        from = int.Parse(range.Substring(6).TrimEnd('-'));
                        ctx.Response.StatusCode = 206;
                    }
                    ctx.Response.ContentLength64 = body.Length - from;
                    ctx.Response.OutputStream.Write(body, from, body.Length - from);
                    ctx.Response.Close();
                }
                catch { }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
