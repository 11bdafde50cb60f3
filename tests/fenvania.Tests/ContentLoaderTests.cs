using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace fenvania.Tests
{
    /// <summary>The session and its content lists (UserManager -> CommonContentList) against the stand-in's content data.</summary>
    public class ContentLoaderTests : IClassFixture<VibeServerFixture>
    {
        internal static void WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>A session for the region with its three lists loaded.</summary>
        private static UserManager Session(string region)
        {
            UserManager session = new UserManager();
            session.region_info = region;
            session.LoadContentList();
            WaitFor(() => session.GetFeatureContentList.m_common_MainCategoryList.b_AllMaincategoryOk && session.GetAllContentList.m_common_MainCategoryList.b_AllMaincategoryOk
                && session.GetPaidContentList.m_common_MainCategoryList.b_AllMaincategoryOk);
            return session;
        }

        private static CommonMainCategoryItem Video(CommonContentList list)
        {
            return list.m_common_MainCategoryList.MainCategoryList.Cast<CommonMainCategoryItem>().Single(m => m.strMainCategoryId == "1");
        }

        private static CommonSubcategoryItem Nature(CommonMainCategoryItem video)
        {
            return ((CommonSpItem)video.SpList[0]).SubcategoryList.Cast<CommonSubcategoryItem>().Single(s => s.strSubcategoryId == "101");
        }

        [Fact]
        public void SessionTakesItsRegionFromTheLocaleAndTheRegionListFromTheServer()
        {
            UserManager session;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryOperations.VibeSubKey))
            {
                key.SetValue("testlocale", "ja_JP");
                try
                {
                    session = new UserManager();
                }
                finally
                {
                    key.DeleteValue("testlocale");
                }
            }
            Assert.Equal(new[] { "ja_JP", "JP" }, new[] { session.locale_info, session.region_info });
            WaitFor(() => session.regionList.Count != 0);
            Assert.Equal(new[] { "TW", "US", "DE", "JP" }, session.regionList.Cast<RegionXmlItem>().Select(r => r.code));
        }

        [Fact]
        public void CategoryTreeIsTheRegionsProvidersWithTheirSubcategoriesAndFirstPages()
        {
            UserManager session = Session("DE");
            CommonContentList feature = session.GetFeatureContentList;
            CommonMainCategoryItem video = Video(feature);
            Assert.Single(feature.m_common_MainCategoryList.MainCategoryList);
            Assert.Equal("VideoMusic", feature.GetMaincategoryName("1"));
            CommonSpItem provider = (CommonSpItem)Assert.Single(video.SpList);
            Assert.Equal(new[] { "demovideo", "play", "2.0" }, new[] { provider.strSpName, provider.strActionType, provider.strApiVersion });
            Assert.Equal(new[] { "", "101", "102" }, provider.SubcategoryList.Cast<CommonSubcategoryItem>().Select(s => s.strSubcategoryId));
            Assert.Same(feature, video.BaseContentListGetData);
            WaitFor(() => video.b_FeatureFirstPageShowOk);
            Assert.Equal(6, video.FeatureFirstPageShowList.Count);
            WaitFor(() => Video(session.GetPaidContentList).b_PaidFirstPageShowOk);
            Assert.Empty(Video(session.GetPaidContentList).PaidFirstPageShowList);
        }

        [Fact]
        public void SubcategoryPageHasTheCountAndTheNextPageTheRest()
        {
            CommonContentList all = Session("TW").GetAllContentList;
            CommonMainCategoryItem video = Video(all);
            CommonSubcategoryItem nature = Nature(video);
            nature.m_GUID = Guid.NewGuid().ToString("N");
            all.GetAllContentInSubcategory(video, (CommonSpItem)video.SpList[0], nature, 1, 20, ContentType.premium, ContentPrice.all, "", "0", "", 1, true);
            Assert.True(nature.b_contentOk);
            Assert.Equal(25, nature.Int_ContentCount);
            Assert.Equal(20, nature.ContentList.Count);

            nature.b_contentOk = false;
            nature.ContentList.Clear();
            all.GetAllContentInSubcategory(video, (CommonSpItem)video.SpList[0], nature, 21, 40, ContentType.premium, ContentPrice.all, "", "0", "", 2, false);
            Assert.True(nature.b_contentOk);
            Assert.Equal(new[] { "Forest Walk 21", "Forest Walk 22", "Forest Walk 23", "Forest Walk 24", "Forest Walk 25" }, nature.ContentList.Cast<ContentData>().Select(c => c.Name));
            Assert.All(nature.ContentList.Cast<ContentData>(), c => Assert.Equal(2, c.CurrentPage));
        }

        [Fact]
        public void SearchFillsTheSearchListOfTheAllSubcategory()
        {
            CommonContentList feature = Session("TW").GetFeatureContentList;
            CommonMainCategoryItem video = Video(feature);
            CommonSubcategoryItem allitems = (CommonSubcategoryItem)((CommonSpItem)video.SpList[0]).SubcategoryList[0];
            feature.GetAllContentInSubcategory(video, (CommonSpItem)video.SpList[0], allitems, 1, 20, ContentType.free, ContentPrice.all, "", "0", "night tram", 1, true);
            Assert.True(allitems.b_searckOk);
            Assert.Equal("Night Tram", ((ContentData)Assert.Single(allitems.SearchList)).Name);
            Assert.Empty(allitems.ContentList);
        }

        [Fact]
        public void DetailRecommendedAndPackagesComeFromTheProvidersAddresses()
        {
            CommonContentList feature = Session("TW").GetFeatureContentList;
            WaitFor(() => Video(feature).b_FeatureFirstPageShowOk);
            ContentData listed = Video(feature).FeatureFirstPageShowList.Cast<ContentData>().Single(c => c.SPContentID == "v101-02");
            feature.GetDetailPackageRecUrl(listed);
            ContentData detail = feature.get_contentdetail_xml(listed, "", false, true);
            Assert.Equal("Forest Walk 02, a demo item of the stand-in.", ((AttrItem)Assert.Single(detail.AttrList)).AttrValue);
            Assert.Equal("0", detail.Paid);
            ArrayList recommended = feature.get_recommended_xml(detail, "", false, true);
            Assert.Equal(10, recommended.Count);
            Assert.Equal("v101-02", ((ContentData)recommended[0]).SPContentID);
            ArrayList packages = feature.get_package_xml(detail, false, true);
            Assert.Equal(new[] { "1.99 USD", "4.99 USD" }, packages.Cast<CommonPackageItem>().Select(p => p.strPrice + " " + p.strCurrency));
            Assert.Equal("play", feature.GetSpInfo(detail, "actiontype"));
        }

        [Fact]
        public void PaidListHoldsOnlyWhatTheUserPaid()
        {
            string user = "payer" + Guid.NewGuid().ToString("N");
            VibeServerFixture.Server.MarkPaid(user, "10001", "v101-04");
            CommonContentList paid = Session("TW").GetPaidContentList;
            CommonMainCategoryItem video = Video(paid);
            CommonSubcategoryItem nature = Nature(video);
            paid.GetAllContentInSubcategory(video, (CommonSpItem)video.SpList[0], nature, 1, 20, ContentType.premium, ContentPrice.all, user, "1", "", 1, true);
            ContentData item = (ContentData)Assert.Single(nature.ContentList);
            Assert.Equal(new[] { "v101-04", "1" }, new[] { item.SPContentID, item.Paid });
        }

        [Fact]
        public void WebErrorIsCountedAndReported()
        {
            int closedPort = VibeServer.Server.FreePort();
            CommonContentList feature = Session("TW").GetFeatureContentList;
            Assert.Equal("", feature.m_webexception);
            CommonMainCategoryItem video = Video(feature);
            CommonSpItem provider = new CommonSpItem((CommonSpItem)video.SpList[0]);
            provider.strSubcategoryGetContentUrl = "http://127.0.0.1:" + closedPort + "/content/list/";
            CommonSubcategoryItem nature = Nature(video);
            feature.GetAllContentInSubcategory(video, provider, nature, 1, 20, ContentType.free, ContentPrice.all, "", "0", "", 1, true);
            Assert.True(nature.b_contentOk);
            Assert.Equal(1, nature.Int_errorcount);
            Assert.Equal(-1, nature.Int_ContentCount);
            Assert.NotEqual("", feature.m_webexception);
        }

        [Fact]
        public void ResultOfASupersededRequestIsDropped()
        {
            CommonContentList all = Session("TW").GetAllContentList;
            CommonMainCategoryItem video = Video(all);
            CommonSubcategoryItem nature = Nature(video);
            nature.m_GUID = "first";
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            CommonSpItem provider = new CommonSpItem((CommonSpItem)video.SpList[0]);
            provider.strSubcategoryGetContentUrl = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
            Thread request = new Thread(() => all.GetAllContentInSubcategory(video, provider, nature, 1, 20, ContentType.premium, ContentPrice.all, "", "0", "", 1, true));
            request.Start();
            using (TcpClient client = server.AcceptTcpClient())
            {
                // A newer request takes the subcategory over before this one's reply comes.
                nature.m_GUID = "second";
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n\r\n<getcontentresponse count=\"9\"/>");
                client.GetStream().Write(reply, 0, reply.Length);
            }
            request.Join();
            server.Stop();
            Assert.False(nature.b_contentOk);
            Assert.Equal(-1, nature.Int_ContentCount);
        }
    }
}
