extern alias download;
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace fenvania.Tests
{
    using DownLoadFileThread = download::fenvania.DownLoadFileThread;

    public class DownloadTests
    {
        private static byte[] Data(int n)
        {
            var b = new byte[n];
            new Random(n).NextBytes(b);
            return b;
        }

        private static string TempDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "dl" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(d);
            return d;
        }

        // The stand-in's downloadable item (reading it starts the stand-in, which sets BaseUrl).
        private static readonly byte[] Guide = File.ReadAllBytes(VibeServerFixture.ServedFile("content/guide.pdf"));
        private static readonly string GuideUrl = VibeServerFixture.BaseUrl + "/content/guide.pdf";

        /// <summary>Starts the thread, which sets done when it ends (100) or fails (-1); the returned wait gives that last value.</summary>
        private static Func<int> Start(DownLoadFileThread t, ManualResetEventSlim done)
        {
            int last = 0;
            t.DownloadChangeEvent += i => { last = i; if (i == 100 || i == -1) done.Set(); };
            t.Start();
            return () => { Assert.True(done.Wait(30000)); return last; };
        }

        private static int Run(DownLoadFileThread t)
        {
            return Start(t, new ManualResetEventSlim())();
        }

        [Fact]
        public void DownloadsAFileWholeAndRaisesDone()
        {
            string dir = TempDir();
            var t = new DownLoadFileThread(GuideUrl, dir, "a.pdf", "1");
            Assert.Equal(100, Run(t));
            Assert.Equal(Guide, File.ReadAllBytes(dir + "a.pdf"));
            Assert.False(File.Exists(dir + "a.pdf.vibe"));
        }

        [Fact]
        public void ResumeAppendsTheRestToThePartOnDisk()
        {
            string dir = TempDir();
            var part = new byte[300];
            Array.Copy(Guide, part, part.Length);
            File.WriteAllBytes(dir + "b.pdf.vibe", part);
            var t = new DownLoadFileThread(GuideUrl, dir, "b.pdf", "2");
            t.BIsResumebd = true;
            Assert.Equal(100, Run(t));
            Assert.Equal(Guide, File.ReadAllBytes(dir + "b.pdf"));
        }

        [Fact]
        public void ResumeStartsOverWhenTheRangeGetsTheWholeFile()
        {
            // A stale part longer than the file: the stand-in answers its range with the whole file.
            string dir = TempDir();
            File.WriteAllBytes(dir + "e.pdf.vibe", new byte[Guide.Length + 30]);
            var t = new DownLoadFileThread(GuideUrl, dir, "e.pdf", "6");
            t.BIsResumebd = true;
            Assert.Equal(100, Run(t));
            Assert.Equal(Guide, File.ReadAllBytes(dir + "e.pdf"));
        }

        [Fact]
        public void AFileOfUnknownLengthIsKeptWhole()
        {
            var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                var response = listener.GetContext().Response;
                response.SendChunked = true; // no Content-Length
                response.OutputStream.Write(Guide, 0, Guide.Length);
                response.Close();
            }).Start();
            string dir = TempDir();
            Assert.Equal(100, Run(new DownLoadFileThread(url + "guide.pdf", dir, "u.pdf", "8")));
            listener.Stop();
            Assert.Equal(Guide, File.ReadAllBytes(dir + "u.pdf"));
        }

        [Theory]
        [InlineData("", "/content/none.pdf")] // the server has no such file
        [InlineData("file/sub/", "/content/guide.pdf")] // the save folder can't be made: a file has its name
        public void FailureIsReportedAndLeavesNoTarget(string folder, string path)
        {
            string dir = TempDir();
            File.WriteAllText(dir + "file", "");
            Assert.Equal(-1, Run(new DownLoadFileThread(VibeServerFixture.BaseUrl + path, dir + folder, "f.pdf", "7")));
            Assert.False(File.Exists(dir + folder + "f.pdf"));
        }

        [Fact]
        public void SuspendStopsCopyingUntilResumed()
        {
            var data = Data(20000000);
            File.WriteAllBytes(VibeServerFixture.ServedFile("large.bin"), data);
            string dir = TempDir();
            var t = new DownLoadFileThread(VibeServerFixture.BaseUrl + "/large.bin", dir, "c.bin", "3");
            var done = new ManualResetEventSlim();
            Func<int> wait = Start(t, done);
            while (t.ProcessDownLoad < 1 && !done.IsSet) Thread.Sleep(1);
            t.Suspend();
            Thread.Sleep(200);
            long paused = new FileInfo(dir + "c.bin.vibe").Length;
            Thread.Sleep(500);
            Assert.Equal(paused, new FileInfo(dir + "c.bin.vibe").Length);
            Assert.False(done.IsSet);
            t.Resume();
            Assert.Equal(100, wait());
            Assert.Equal(data.Length, new FileInfo(dir + "c.bin").Length);
        }
    }
}
