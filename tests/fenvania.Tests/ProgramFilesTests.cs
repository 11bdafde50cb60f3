using System;
using System.Collections;
using System.IO;
using System.Threading;
using Xunit;

namespace fenvania.Tests
{
    /// <summary>The program's own local files and its download thread.</summary>
    public class ProgramFilesTests
    {
        private static string TempDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "pf" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(d);
            return d;
        }

        [Fact]
        public void DownloadThreadResumesWithRangeAfterTheHeadProbe()
        {
            var data = File.ReadAllBytes(VibeServerFixture.ServedFile("content/guide.pdf"));
            string dir = TempDir();
            var part = new byte[300];
            Array.Copy(data, part, part.Length);
            File.WriteAllBytes(dir + "m.pdf.vibe", part);
            var t = new DownLoadFileThread(VibeServerFixture.BaseUrl + "/content/guide.pdf", dir, "m.pdf", "1");
            var done = new ManualResetEventSlim();
            int last = 0;
            t.DownloadChangeEvent += i => { last = i; if (i == 100 || i == -1) done.Set(); };
            t.Start(true);
            Assert.True(done.Wait(20000));
            Assert.Equal(100, last);
            Assert.Equal(data, File.ReadAllBytes(dir + "m.pdf"));
        }

        [Theory]
        [InlineData(335)] // the rest to fetch is as long as the part on disk
        [InlineData(700)] // a stale part longer than the file: the range gets the whole file (200)
        public void DownloadThreadResumeEndsWithTheWholeFile(int onDisk)
        {
            var data = File.ReadAllBytes(VibeServerFixture.ServedFile("content/guide.pdf"));
            string dir = TempDir();
            var part = new byte[onDisk];
            Array.Copy(data, part, Math.Min(onDisk, data.Length));
            File.WriteAllBytes(dir + "h.pdf.vibe", part);
            var t = new DownLoadFileThread(VibeServerFixture.BaseUrl + "/content/guide.pdf", dir, "h.pdf", "5");
            var done = new ManualResetEventSlim();
            int last = 0;
            t.DownloadChangeEvent += i => { last = i; if (i == 100 || i == -1) done.Set(); };
            t.Start(false);
            Assert.True(done.Wait(20000));
            Assert.Equal(100, last);
            Assert.Equal(data, File.ReadAllBytes(dir + "h.pdf"));
        }

        [Fact]
        public void DownloadThreadFinishesOverTheEmptyTargetARestartLeaves()
        {
            var data = File.ReadAllBytes(VibeServerFixture.ServedFile("content/guide.pdf"));
            string dir = TempDir();
            File.WriteAllBytes(dir + "d.pdf", new byte[0]);
            // Started as downloadwindow starts it; 408 says the target exists.
            var t = new DownLoadFileThread(VibeServerFixture.BaseUrl + "/content/guide.pdf", dir, "d.pdf", "4");
            var done = new ManualResetEventSlim();
            int last = 0;
            t.DownloadChangeEvent += i => { last = i; if (i != 408) done.Set(); };
            t.Start(false);
            Assert.True(done.Wait(30000));
            Assert.Equal(100, last);
            Assert.Equal(data, File.ReadAllBytes(dir + "d.pdf"));
        }

        [Fact]
        public void DownloadThreadFailsOnAKeptTargetOfAnotherLength()
        {
            string dir = TempDir();
            File.WriteAllBytes(dir + "k.pdf", new byte[10]);
            var t = new DownLoadFileThread(VibeServerFixture.BaseUrl + "/content/guide.pdf", dir, "k.pdf", "6");
            var done = new ManualResetEventSlim();
            int last = 0;
            t.DownloadChangeEvent += i => { last = i; if (i != 408) done.Set(); };
            t.Start(false);
            Assert.True(done.Wait(20000));
            Assert.Equal(-1, last);
            Assert.Equal(10, new FileInfo(dir + "k.pdf").Length);
        }

        [Fact]
        public void ChapterMarksFileKeepsItsPaths()
        {
            string file = TempDir() + "ChapterMarks.xml";
            var marks = new LocalChapterMarksXml(file);
            Assert.Empty(marks.ReadChapterMarksXml());
            Assert.True(marks.CreateChapterMarksXml(new ArrayList { @"C:\\a\\b.mkv", "d.avi" }));
            Assert.Equal(new ArrayList { @"C:\a\b.mkv", "d.avi" }, new LocalChapterMarksXml(file).ReadChapterMarksXml());
        }
    }
}
