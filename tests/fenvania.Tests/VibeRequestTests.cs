using System;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace fenvania.Tests
{
    // Inside the namespace, so that 004's UserInfo, AttrItem and Region win over the program's classes of those names.
    using VibeClientDBRequest;

    /// <summary>004's server jobs through VibeRequest, against the stand-in.</summary>
    [Collection("SharedSettings")]
    public class VibeRequestTests : IClassFixture<VibeServerFixture>
    {
        private static string NewUser(string nickname)
        {
            string id = nickname + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True(VibeRequest.AddOneUser(id, id + "@example.com", nickname));
            return id;
        }

        [Fact]
        public void AccountIsAddedCheckedUpdatedAndRead()
        {
            string id = "acc" + Guid.NewGuid().ToString("N");
            Assert.False(VibeRequest.CheckValidUser(id));
            Assert.True(VibeRequest.AddOneUser(id, "ann@example.com", "Ann"));
            Assert.False(VibeRequest.AddOneUser(id, "ann@example.com", "Ann"));
            Assert.True(VibeRequest.CheckValidUser(id));
            Assert.True(VibeRequest.UpdateUserInfo(id, "bea@example.com", "Bea"));
            UserInfo info = VibeRequest.GetUserInfo(id);
            Assert.Equal("Bea", info.NickName);
            Assert.Equal("bea@example.com", info.Email);
            Assert.Null(VibeRequest.GetUserInfo(id + "x"));
        }

        [Fact]
        public void FriendIsListedOnceApprovedRenamedNotedAndDeleted()
        {
            string ann = NewUser("Ann");
            string bob = NewUser("Bob");
            Assert.True(VibeRequest.AddFriend(ann, bob));
            Assert.Empty(VibeRequest.GetFriendList(ann));
            Assert.True(VibeRequest.FriendApprove(bob, ann, "true"));
            Assert.True(VibeRequest.FriendNickName(ann, bob, "Bobby"));
            Assert.True(VibeRequest.FriendMemo(ann, bob, "met at work"));
            FriendInfo friend = (FriendInfo)Assert.Single(VibeRequest.GetFriendList(ann));
            Assert.Equal(new[] { bob, "Bobby", "met at work" }, new[] { friend.FriendID, friend.NickName, friend.Memo });
            Assert.Equal(ann, ((FriendInfo)Assert.Single(VibeRequest.GetFriendList(bob))).FriendID);
            Assert.True(VibeRequest.DelFriend(ann, bob));
            Assert.Empty(VibeRequest.GetFriendList(bob));
            Assert.False(VibeRequest.DelFriend(ann, bob));
        }

        [Fact]
        public void FavouriteIsAddedReadByMainCategoryAndDeletedAndStaysUnpaid()
        {
            string ann = NewUser("Ann");
            FavContentData data = new FavContentData { MainCategoryID = "1", SubcategoryID = "11", Name = "Clip <1> & more", SPID = "10001", SPContentID = "c1", Paid = "1" };
            data.setPreviewUri("video/mp4", "http://127.0.0.1/clip.mp4?a=1&b=2");
            data.AddAttribute("1", "length", "3:20");
            Assert.True(VibeRequest.AddToMyFavorite(ann, data));

            FavContentData got = (FavContentData)Assert.Single(VibeRequest.GetMyFavorite(ann, "VideoMusic"));
            Assert.Equal(new[] { "1", "VideoMusic", "11", "Clip <1> & more", "c1", "0" }, new[] { got.MainCategoryID, got.MainCategoryName, got.SubcategoryID, got.Name, got.SPContentID, got.Paid });
            Assert.Equal("http://127.0.0.1/clip.mp4?a=1&b=2", got.getPreviewUri().URL);
            AttrItem attribute = (AttrItem)Assert.Single(got.getAttributes());
            Assert.Equal(new[] { "length", "3:20" }, new[] { attribute.AttrName, attribute.AttrValue });
            Assert.Empty(VibeRequest.GetMyFavorite(ann, "RingtoneMusic"));

            Assert.True(VibeRequest.DelFromMyFavorite(got.FavoriteID));
            Assert.Empty(VibeRequest.GetMyFavorite(ann, "VideoMusic"));
        }

        [Fact]
        public void ContentUrlsFollowRegionAndMainCategoryAndProvidersAreListed()
        {
            SPUrl video = (SPUrl)Assert.Single(VibeRequest.GetContentUrl("DE", "VideoMusic"));
            Assert.Equal(new[] { "10001", "1" }, new[] { video.SPID, video.MainCategoryID });
            Assert.True(video.Enable);
            Assert.Equal(VibeServerFixture.BaseUrl + "/content/detail/?spid=10001&maincategoryid=1", video.DetailUrl);
            Assert.Equal(2, VibeRequest.GetContentUrl("TW").Count);

            ArrayList providers = VibeRequest.GetAllSPInfo();
            Assert.Equal(new[] { "Demo Video", "Demo Music" }, new[] { ((SPInfo)providers[0]).DisplayName, ((SPInfo)providers[1]).DisplayName });
            Assert.Equal(VibeServerFixture.BaseUrl + "/content/list/?spid=CMS", VibeRequest.GetEcaremeUrl().ContentUrl);
        }

        [Fact]
        public void RegionsComeFromTheServerOrFromTheLocalFileWhenOneIsSet()
        {
            Assert.False(VibeRequest.IsLocale());
            ArrayList regions = VibeRequest.GetAllRegions();
            Assert.Equal(4, regions.Count);
            Assert.Equal(new[] { "TW", "zh_TW", "Taiwan" }, new[] { ((Region)regions[0]).RegionCode, ((Region)regions[0]).Locale, ((Region)regions[0]).Name });

            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<getregionresponse><region><code>FR</code><locale>fr_FR</locale><name>France</name></region></getregionresponse>");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryOperations.VibeSubKey))
            {
                key.SetValue("asusregionxml", file);
                try
                {
                    Assert.True(VibeRequest.IsLocale());
                    Assert.Equal("FR", ((Region)Assert.Single(VibeRequest.GetAllRegions())).RegionCode);
                }
                finally
                {
                    key.DeleteValue("asusregionxml");
                    File.Delete(file);
                }
            }
        }
    }
}
