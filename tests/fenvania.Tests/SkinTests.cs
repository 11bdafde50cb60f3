using System;
using System.Data;
using System.IO;
using System.Reflection;
using Xunit;

namespace fenvania.Tests
{
    /// <summary>The skin table the image bindings and the tray icon read, from the shipped default skin.</summary>
    [Collection("SharedSettings")]
    public class SkinTests
    {
        [Fact]
        public void ShippedSkinTableGivesFullPathsPerRowAndColumn()
        {
            string data = AppDomain.CurrentDomain.BaseDirectory;
            FieldInfo path = typeof(GetSkin).Assembly.GetType("fenvania.CommonStringPath").GetField("commonpath");
            object before = path.GetValue(null);
            path.SetValue(null, data);
            try
            {
                string folder = "skin" + Path.DirectorySeparatorChar + "default" + Path.DirectorySeparatorChar;
                DataTable table = GetSkin.GetSpecialSkin(folder);
                Assert.Equal(51, table.Rows.Count);
                Assert.Equal(Path.Combine(data, folder, "blank.png"), table.Rows[0][2]);
                Assert.Equal("", table.Rows[0][0]);
                Assert.True(File.Exists((string)table.Rows[43][1]) && ((string)table.Rows[44][1]).EndsWith(".ico"));
                Assert.Empty(GetSkin.GetSpecialSkin("noskin" + Path.DirectorySeparatorChar).Columns);
            }
            finally
            {
                path.SetValue(null, before);
            }
        }
    }
}
