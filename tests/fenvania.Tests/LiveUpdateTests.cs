using System;
using System.Collections;
using System.IO;
using System.Reflection;
using AutomaticUpdate;
using Xunit;

namespace fenvania.Tests
{
    /// <summary>
    /// Tests that change process-wide settings (the working directory, where 005 keeps its files; registry
    /// values) run alone, after the others.
    /// </summary>
    [CollectionDefinition("SharedSettings", DisableParallelization = true)]
    public class SharedSettingsCollection
    {
    }

    /// <summary>005's live update against the stand-in, which offers manifest 1.1 with one component (unzip into Datapath, action 41).</summary>
    [Collection("SharedSettings")]
    public class LiveUpdateTests : IClassFixture<VibeServerFixture>
    {
        private static void InFolderWithVersion(string version, Action test)
        {
            string folder = Path.Combine(Path.GetTempPath(), "lu" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "productinfo.xml"), "<manifestinfo><manifestversion>" + version + "</manifestversion><publishdate>2026-01-01</publishdate><components></components></manifestinfo>");
            string before = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                test();
            }
            finally
            {
                Environment.CurrentDirectory = before;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UpdateIsCheckedDownloadedInstalledAndRecorded()
        {
            InFolderWithVersion("1.0", () =>
            {
                // With no window (hWnd 0) BeginUpdate returns once every component is downloaded.
                LiveUpdate.BeginUpdate(0, "demo");
                Assert.Contains("<status>downloaded</status>", File.ReadAllText("downloadlist.xml"));

                LiveUpdate.InstallNewVersion(0, 1);
                Assert.Equal("1.1\n", File.ReadAllText(Path.Combine(VibeServerFixture.DataPath, "vibedata", "version.txt")));
                Assert.Contains("<status>installed</status>", File.ReadAllText("downloadlist.xml"));

                LiveUpdate.RecordUpdateArchive();
                Assert.Contains("<manifestversion>1.1</manifestversion>", File.ReadAllText("productinfo.xml"));
                Assert.Contains("<componentid>vibedata</componentid>", File.ReadAllText(VibeServerFixture.DataPath + "archive.xml"));
            });
        }

        [Fact]
        public void DownloadListKeepsAddressesWithAnAmpersand()
        {
            MethodInfo write = typeof(LiveUpdate).GetMethod("GenerateDownloadListFile", BindingFlags.NonPublic | BindingFlags.Static);
            MethodInfo read = typeof(LiveUpdate).GetMethod("GenerateListFromDownloadFile", BindingFlags.NonPublic | BindingFlags.Static);
            InFolderWithVersion("1.0", () =>
            {
                var component = new DownloadComponentInfo { Status = "pending", ErrorUrl = "http://e/?a=1&b=2" };
                component.DownloadList.Add(new DownloadUrl { Region = "TW", Url = "http://h/f?a=1&b=2" });
                write.Invoke(null, new object[] { new ArrayList { component } });
                object info = ((ArrayList)read.Invoke(null, new object[] { "pending" }))[0];
                var back = (DownloadComponentInfo)info.GetType().GetProperty("Info").GetValue(info);
                Assert.Equal("http://e/?a=1&b=2", back.ErrorUrl);
                Assert.Equal("http://h/f?a=1&b=2", ((DownloadUrl)back.DownloadList[0]).Url);
            });
        }

        [Fact]
        public void ComponentWithAnUnknownInstallActionIsNotRecordedAsInstalled()
        {
            MethodInfo write = typeof(LiveUpdate).GetMethod("GenerateDownloadListFile", BindingFlags.NonPublic | BindingFlags.Static);
            InFolderWithVersion("1.0", () =>
            {
                var component = new DownloadComponentInfo { ComponentID = "odd", FileName = "odd.zip", Status = "downloaded", InstallAction = "9", Priority = "1" };
                write.Invoke(null, new object[] { new ArrayList { component } });
                LiveUpdate.InstallNewVersion(0, 1);
                Assert.Contains("<status>downloaded</status>", File.ReadAllText("downloadlist.xml"));
            });
        }

        [Fact]
        public void CurrentVersionGetsTheNoUpdateAnswerWithTheTokenDecoded()
        {
            // BeginUpdate ends the process on this answer (Environment.Exit), so its check step is called alone.
            MethodInfo check = typeof(LiveUpdate).GetMethod("CheckUpdate", BindingFlags.NonPublic | BindingFlags.Static);
            InFolderWithVersion("1.1", () =>
            {
                UpdateInfo info = (UpdateInfo)check.Invoke(null, new object[] { "demo", "TW" });
                Assert.Equal("0", info.UpdateRequired);
                Assert.Empty(info.ComponentList);
            });
        }
    }
}
