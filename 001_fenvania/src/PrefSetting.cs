using System;

namespace fenvania
{
    public class PrefSetting
    {
        /// <summary>
        /// The picture cache folder, with its trailing separator: the ImageCache folder FileCache
        /// keeps under the local application data.
        /// </summary>
        public static string sImgDir = string.Format("{0}/Briveria/\\Vibe\\UserData\\ImageCache\\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
    }
}
