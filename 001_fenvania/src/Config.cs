using System.Configuration;

namespace fenvania
{
    /// <summary>
    /// The program's settings: the appSettings of its App.config (DaldaTec.0.exe.config).
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// The value of the key, null when the key is not set.
        /// </summary>
        public static string getValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
