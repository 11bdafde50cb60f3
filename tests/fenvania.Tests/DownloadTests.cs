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
            var data = Data(100000);
            using (var server = new LoopbackFileServer(data))
            {
                string dir = TempDir();
                var t = new DownLoadFileThread(server.Url, dir, "a.bin", "1");
                Assert.Equal(100, Run(t));
                Assert.Equal(data, File.ReadAllBytes(dir + "a.bin"));
                Assert.False(File.Exists(dir + "a.bin.vibe"));
            }
        }

        [Fact]
        public void ResumeSendsRangeAndEndsTheRightSize()
        {
            var data = Data(100000);
            using (var server = new LoopbackFileServer(data))
            {
                string dir = TempDir();
                var part = new byte[40000];
                Array.Copy(data, part, part.Length);
                File.WriteAllBytes(dir + "b.bin.vibe", part);
                var t = new DownLoadFileThread(server.Url, dir, "b.bin", "2");
                t.BIsResumebd = true;
                Assert.Equal(100, Run(t));
                Assert.Equal("bytes=40000-", server.LastRange);
                Assert.Equal(data, File.ReadAllBytes(dir + "b.bin"));
            }
        }

        [Fact]
        public void SuspendStopsCopyingUntilResumed()
        {
            var data = Data(20000000);
            using (var server = new LoopbackFileServer(data))
            {
                string dir = TempDir();
                var t = new DownLoadFileThread(server.Url, dir, "c.bin", "3");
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
}
