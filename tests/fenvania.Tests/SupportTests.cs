using System;
using System.IO;
using System.Text;
using Xunit;

namespace fenvania.Tests
{
    public class SupportTests
    {
        [Fact]
        public void DownloadHistoryListsTheIdsOfTheSharedAndTheUserFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "his" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "shared.xml", "<CONTENTLIST><ITEM><SpContentID>11</SpContentID><FileName>a.mp3</FileName></ITEM></CONTENTLIST>");
            File.WriteAllText(dir + "user.xml", "<CONTENTLIST><ITEM_22><FileName>b.zip</FileName></ITEM_22><ITEM><SpID>5</SpID><SpContentID>33</SpContentID></ITEM></CONTENTLIST>");
            var ids = common.GetDownloadHisList(dir + "shared.xml", dir + "user.xml", dir + "missing.xml");
            Assert.Equal(new object[] { "11", "22", "33" }, ids.ToArray());
        }

        // The ImageCache folder FileCache keeps under the local application data.
        private static readonly string ImgDir = string.Format("{0}/Briveria/\\Vibe\\UserData\\ImageCache\\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

        [Fact]
        public void FileCacheStoresAPictureUnderTheCrcOfItsAddress()
        {
            var data = File.ReadAllBytes(VibeServerFixture.ServedFile("content/cover.png"));
            string url = VibeServerFixture.BaseUrl + "/content/cover.png";
            var crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            crc.Update(Encoding.Default.GetBytes(url));
            FileCache cache = FileCache.getFileCache();
            File.Delete(ImgDir + crc.Value);
            cache.FromUrl(url);
            Assert.Equal(data, File.ReadAllBytes(ImgDir + crc.Value));
        }

        [Fact]
        public void FileCacheMarksAnAddressItCannotFetch()
        {
            // 1041342088 is the standard CRC-32 of the address.
            FileCache cache = FileCache.getFileCache();
            File.Delete(ImgDir + "1041342088.err");
            cache.FromUrl("http://127.0.0.1:1/cover.png");
            Assert.True(File.Exists(ImgDir + "1041342088.err"));
        }
    }
}
