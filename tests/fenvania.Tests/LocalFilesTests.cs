using System;
using System.Collections;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace fenvania.Tests
{
    /// <summary>
    /// The user's local files (playlists, favourites, history per user and region; the login and region
    /// files the session starts from; the download lists) under the data path the program takes from
    /// HKCU\software\BRIVERIA\Vibe "Datapath" (CommonStringPath.InitPath). Windows separators in the
    /// program's paths become part of the file names on Linux: the tests check what is read back, not
    /// the layout on disk.
    /// LocalXmlManager's waiting-list reader and writers take or make DWFILEINFO, whose Canvas and Image
    /// fields mono cannot load, so only its delete methods are reached here.
    /// </summary>
    [Collection("SharedSettings")]
    public class LocalFilesTests : IClassFixture<VibeServerFixture>
    {
        private readonly string user = "u" + Guid.NewGuid().ToString("N");
        private readonly string data = VibeServerFixture.DataPath;

        private static ContentData Content(string name, string categoryId, string categoryName, string playlistId)
        {
            ContentData content = new ContentData();
            content.Name = name;
            content.SPContentID = "sp" + name;
            content.MainCategoryID = categoryId;
            content.MainCategoryName = categoryName;
            content.PlayListId = playlistId;
            return content;
        }

        private static string[] Names(IEnumerable contents)
        {
            return contents.Cast<ContentData>().Select(c => c.Name).ToArray();
        }

        [Fact]
        public void PlaylistsAreCreatedRenamedFilledMovedAndDeleted()
        {
            LocalPlayListXml lists = new LocalPlayListXml(user, "TW");
            lists.AddOnePlayList("Road", "p1");
            lists.AddOnePlayList("Home", "p2");
            lists.Rename("p1", "Trip");
            lists.AddItem(Content("a", "1", "Video", "p1"));
            lists.AddItem(Content("b", "1", "Video", "p1"));
            ContentData a = (ContentData)new LocalPlayListXml(user, "TW").SearchByPlayListId("p1")[0];
            lists.MoveToAnotherPlayList(a, "Home", "p2");

            LocalPlayListXml again = new LocalPlayListXml(user, "TW");
            Assert.Equal(new[] { "Trip", "Home" }, again.curList.Cast<PlaylistItem_Dradefen>().Select(p => p.Name));
            Assert.Equal(new[] { "b" }, Names(again.SearchByPlayListId("p1")));
            Assert.Equal(new[] { "a" }, Names(again.SearchByPlayListId("p2")));
            again.DeleteItem((ContentData)again.SearchByPlayListId("p2")[0]);
            again.DeleteItem(Content("b", "1", "Video", "p1")); // no list position: found by its id
            Assert.Empty(new LocalPlayListXml(user, "TW").SearchByPlayListId("p1"));
            again.DeleteOnePlayList("p1");
            PlaylistItem_Dradefen left = (PlaylistItem_Dradefen)Assert.Single(new LocalPlayListXml(user, "TW").curList);
            Assert.Equal("Home", left.Name);
            Assert.Empty(left.ContentList);
        }

        [Fact]
        public void PlaylistsHold200EntriesInAllButStillMoveOneWhenFull()
        {
            LocalPlayListXml lists = new LocalPlayListXml(user, "TW");
            for (int i = 0; i < 200; i++)
            {
                lists.AddItem(Content("c" + i, "1", "Video", i < 100 ? "p1" : "p2"));
            }
            lists.AddItem(Content("over", "1", "Video", "p2"));
            ContentData first = (ContentData)lists.SearchByPlayListId("p1")[0];
            lists.MoveToAnotherPlayList(first, "", "p2");
            LocalPlayListXml again = new LocalPlayListXml(user, "TW");
            Assert.Equal(99, again.SearchByPlayListId("p1").Count);
            Assert.Equal(new[] { "c199", "c0" }, Names(again.SearchByPlayListId("p2")).Skip(99));
        }

        [Fact]
        public void FavouritesAreAddedUnderTheCategoryIdRemovedAndCleared()
        {
            LocalFavoriteListXml favourites = new LocalFavoriteListXml(user, "TW");
            favourites.AddItem(Content("a", "2", "Music", ""));
            favourites.AddItem(Content("b", "2", "Music", ""));
            favourites.AddItem(Content("c", "3", "Games", ""));
            ArrayList read = new LocalFavoriteListXml(user, "TW").ReadFavoriteListXml();
            Assert.Equal(new[] { "2", "3" }, read.Cast<FavlistItem_Dradefen>().Select(f => f.Name));
            Assert.Equal(new[] { "a", "b" }, Names(((FavlistItem_Dradefen)read[0]).ContentList));

            favourites.DeleteItem(Content("c", "3", "Games", ""));
            favourites.DeleteItem(Content("a", "2", "Music", ""));
            FavlistItem_Dradefen music = (FavlistItem_Dradefen)Assert.Single(new LocalFavoriteListXml(user, "TW").ReadFavoriteListXml());
            Assert.Equal(new[] { "b" }, Names(music.ContentList));
            favourites.ClearAll();
            Assert.Empty(new LocalFavoriteListXml(user, "TW").ReadFavoriteListXml());
        }

        [Fact]
        public void FavouritesJoinACategoryStoredByItsNameAndStopAt200()
        {
            FavlistItem_Dradefen stored = new FavlistItem_Dradefen();
            stored.Name = "music";
            for (int i = 0; i < 199; i++)
            {
                stored.ContentList.Add(Content("c" + i, "2", "Music", ""));
            }
            Assert.True(new LocalFavoriteListXml(user, "TW").CreateFavoriteListXml(new ArrayList { stored }));
            LocalFavoriteListXml favourites = new LocalFavoriteListXml(user, "TW");
            favourites.AddItem(Content("last", "2", "Music", ""));
            favourites.AddItem(Content("over", "4", "Books", ""));
            FavlistItem_Dradefen music = (FavlistItem_Dradefen)Assert.Single(new LocalFavoriteListXml(user, "TW").ReadFavoriteListXml());
            Assert.Equal(200, music.ContentList.Count);
            Assert.Equal("last", ((ContentData)music.ContentList[199]).Name);
        }

        [Fact]
        public void HistoryListsNewestFirstAndDropsTheOldestPast200()
        {
            LocalHistoryListXml history = new LocalHistoryListXml(user, "TW");
            for (int i = 0; i <= 200; i++)
            {
                history.AddItem(Content("h" + i, "1", "Video", ""));
            }
            string[] names = Names(new LocalHistoryListXml(user, "TW").ReadHistoryListXml());
            Assert.Equal(200, names.Length);
            Assert.Equal(new[] { "h200", "h199" }, names.Take(2));
            Assert.Equal("h1", names[199]);
        }

        [Fact]
        public void HistoryDeletesTheEntryItListed()
        {
            LocalHistoryListXml history = new LocalHistoryListXml(user, "TW");
            history.AddItem(Content("a", "1", "Video", ""));
            history.AddItem(Content("b", "1", "Video", ""));
            history.DeleteItem((ContentData)history.ReadHistoryListXml()[0]);
            Assert.Equal(new[] { "a" }, Names(new LocalHistoryListXml(user, "TW").ReadHistoryListXml()));
        }

        [Fact]
        public void DownloadHistoryDeleteTakesTheEntryAndItsDownloadedFile()
        {
            string list = data + user + "DownloadHislist.xml";
            string items = "";
            foreach (string id in new[] { "11", "22" })
            {
                File.WriteAllText(data + user + id + ".mp3", id);
                items += "<ITEM><SpContentID>" + id + "</SpContentID><FileName>" + id + ".mp3</FileName><FileSaveDir>" + data + user + "</FileSaveDir><FileUrl>u</FileUrl></ITEM>";
            }
            File.WriteAllText(list, "<CONTENTLIST>" + items + "</CONTENTLIST>");
            LocalXmlManager.DeleteItemFromfile("11", list);
            Assert.False(File.Exists(data + user + "11.mp3"));
            Assert.True(File.Exists(data + user + "22.mp3"));
            System.Xml.XmlDocument left = new System.Xml.XmlDocument();
            left.Load(list);
            Assert.Equal(new[] { "22" }, left.SelectNodes("//SpContentID").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
        }

        [Fact]
        public void SessionTakesItsAccountFromTheLoginFileAndItsRegionFromTheRegionFiles()
        {
            string folder = Path.Combine(Path.GetTempPath(), "login" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string before = Environment.CurrentDirectory;
            RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryOperations.VibeSubKey);
            try
            {
                Environment.CurrentDirectory = folder;
                key.SetValue("LoginID", "");
                key.SetValue("testlocale", "en_GB");
                LoginInfo_Dradefen login = new LoginInfo_Dradefen();
                login.Method = "1";
                login.Id = "amy";
                login.Pwd = "secret";
                Assert.True(new LocalLogionXml().CreateLoginInfoXml(login));

                LocalRegionInfoXml regions = new LocalRegionInfoXml();
                RegionToLocal_Dradefen table = regions.ReadRegionInfoXml();
                RegionToLocalItem british = new RegionToLocalItem();
                british.region = "US";
                british.local = "en_GB";
                table.Item = table.Item.Concat(new[] { british }).ToArray();
                Assert.True(regions.CreateReginInfoXml(table));
                File.WriteAllText(data + "regioninfo_res.xml", "<getregionresponse><region><code>GB</code><locale>en_GB</locale><name>Britain</name></region></getregionresponse>");

                UserManager session = new UserManager();
                Assert.Equal(new[] { "1", "amy", "secret", "US" }, new[] { session.loginmethod, session.m_UserId, session.m_Pwd, session.region_info });
                ContentLoaderTests.WaitFor(() => session.regionList.Count != 0);
                Assert.Equal(new[] { "GB" }, session.regionList.Cast<RegionXmlItem>().Select(r => r.code));
            }
            finally
            {
                File.Delete(data + "regioninfo.xml");
                File.Delete(data + "regioninfo_res.xml");
                key.DeleteValue("testlocale");
                key.Close();
                Environment.CurrentDirectory = before;
            }
        }
    }
}
