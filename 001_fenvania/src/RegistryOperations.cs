/*
 * Stores and reads the application's settings and counters as string values under a subkey of
 * HKEY_CURRENT_USER. Public getters read through GetKeyVauleFromReg, which creates or opens the
 * subkey before reading, and turns any registry error into an empty string. Writes go through
 * SetKeyVauleToReg, which also ignores failures. An empty string counts as "not set": a getter
 * then falls back to a built-in default, writes that default back, or starts a counter at 1. The
 * counter getters read, increment and write back on every call, and the login password is kept
 * encoded by StringEncrypt and read back through StringDecrypt.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Text;

namespace fenvania
{
    public class RegistryOperations
    {

        /// <summary>
        /// Subkey path, relative to HKEY_CURRENT_USER, that every named getter and setter below
        /// reads and writes.
        /// </summary>
        public const string VibeSubKey = @"software\BRIVERIA\Vibe";

        /// <summary>
        /// Serializes the read-increment-write sequences in GetidxO and GetSequenceID within this
        /// process, so two threads cannot hand out the same number; GetSessionID does not take it.
        /// </summary>
        private static object privateObjectLock = new object();

        /// <summary>
        /// Ensures the subkey exists, then writes the string value; any failure is swallowed and
        /// the caller is not told.
        /// </summary>
        public static void SetKeyVauleToReg(String strItem, String strkey, String value)
        {

            try
            {
                CreateRegKey(strItem);
                SetKeyValue(strItem, strkey, value);
            }
            catch { }
        }

        /// <summary>
        /// Returns the stored value as a string, or "" when the value is absent or any registry
        /// call throws, so callers cannot tell a missing value from one that holds an empty string.
        /// </summary>
        public static String GetKeyVauleFromReg(String strItem, String strkey)
        {
            string value = "";
            try
            {
                // Creating the subkey first keeps OpenSubKey in IsRegeditKeyExist and GetKeyValue
                // from returning null for a missing key.
                CreateRegKey(strItem);
                if (IsRegeditKeyExist(strItem, strkey))
                {
                    value = GetKeyValue(strItem, strkey);
                }
                return value;
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// CreateSubKey opens the subkey if it already exists and creates it otherwise, so calling
        /// this repeatedly is harmless.
        /// </summary>
        public static void CreateRegKey(String strItem)
        {
            RegistryKey hk = Registry.CurrentUser;
            RegistryKey Software = hk.CreateSubKey(strItem);
        }

        /// <summary>
        /// Non-string registry data is turned into text by ToString. A missing value throws here,
        /// and GetKeyVauleFromReg catches that.
        /// </summary>
        private static String GetKeyValue(String strItem, String strkey)
        {
            string value = "";
            RegistryKey hk = Registry.CurrentUser;
            RegistryKey software = hk.OpenSubKey(strItem);
            value = software.GetValue(strkey).ToString();
            software.Close();
            return value;

        }

        /// <summary>
        /// Opens the subkey for writing, so the subkey must already exist; returns false instead of
        /// throwing when the open or write fails.
        /// </summary>
        private static bool SetKeyValue(String strItem, String strkey, String strValue)
        {
            try
            {
                RegistryKey hk = Registry.CurrentUser;
                RegistryKey software = hk.OpenSubKey(strItem, true);
                software.SetValue(strkey, strValue);
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Scans all value names for an exact string match with == and returns on the first hit.
        /// </summary>
        private static Boolean IsRegeditKeyExist(String strItem, String strkey)
        {
            RegistryKey hk = Registry.CurrentUser;
            RegistryKey software = hk.OpenSubKey(strItem);
            String[] valuekeys = software.GetValueNames();
            foreach (String strValue in valuekeys)
            {
                if (strValue == strkey)
                {
                    hk.Close();
                    return true;
                }

            }
            hk.Close();
            return false;
        }


        /// <summary>
        /// A stored path is used only if it is non-empty and the folder exists. Otherwise the fixed
        /// default folder on drive C is saved and returned, but the folder is not created here.
        /// </summary>
        public static string GetDataPath()
        {
            string _path = GetKeyVauleFromReg(VibeSubKey, "Datapath");
            if ((_path != "") && (Directory.Exists(_path) == true))
            {
                return _path;
            }
            else
            {
                _path = "C:\\FenvaNiaData\\";
                SetKeyVauleToReg(VibeSubKey, "Datapath", _path);
                return _path;
            }
        }

        public static string GetGamePathToReg()
        {
            {
                string _path = GetKeyVauleFromReg(VibeSubKey, "GameDatapath");
                if ((_path != "") && (Directory.Exists(_path) == true))
                {
                    return _path;
                }
                else
                {
                    // The systemdrive variable supplies the drive, e.g. "C:" gives
                    // C:\FenvaNiaData\tempgame\; if the variable is unset, null concatenates as
                    // empty and the path starts at the root of the current drive.
                    _path = Environment.GetEnvironmentVariable("systemdrive") + "\\FenvaNiaData\\tempgame\\";
                    SetKeyVauleToReg(VibeSubKey, "GameDatapath", _path);
                    return _path;
                }
            }
        }

        /// <summary>
        /// The testlocale value overrides locale, and "en_US" is returned when both are empty;
        /// nothing is written back.
        /// </summary>
        public static string GetLocale()
        {
            string locale = GetKeyVauleFromReg(VibeSubKey, "testlocale");
            if (locale != "")
            {
                return locale;
            }
            locale = GetKeyVauleFromReg(VibeSubKey, "locale");
            if (locale != "")
            {
                return locale;
            }
            return "en_US";
        }

        /// <summary>
        /// Each call bumps the stored session number and saves it, e.g. stored "41" returns and
        /// stores "42". A missing, non-numeric or Int32-overflowing value restarts at "1".
        /// </summary>
        public static string GetSessionID()
        {
            string SessionID = GetKeyVauleFromReg(VibeSubKey, "LogSession ID");
            if (SessionID != "")
            {
                try
                {
                    SessionID = (Convert.ToInt32(SessionID) + 1).ToString();
                }
                catch
                {
                    SessionID = "1";
                }
            }
            else
            {
                SessionID = "1";
            }
            SetKeyVauleToReg(VibeSubKey, "LogSession ID", SessionID);

            return SessionID;
        }
        /// <summary>
        /// Same increment-and-save scheme as GetSessionID, but run under privateObjectLock so
        /// concurrent callers in this process get distinct values.
        /// </summary>
        public static string GetidxO()
        {
            lock (privateObjectLock)
            {
                string idxO = "";
                idxO = GetKeyVauleFromReg(VibeSubKey, "idxO");
                if (idxO != "")
                {
                    try
                    {
                        idxO = (Convert.ToInt32(idxO) + 1).ToString();
                    }
                    catch
                    {
                        idxO = "1";
                    }
                }
                else
                {
                    idxO = "1";
                }
                SetKeyVauleToReg(VibeSubKey, "idxO", idxO);
                return idxO;
            }
        }

        /// <summary>
        /// Produces a 14-digit id: the current UTC date as yyyyMMdd followed by a six-digit daily
        /// counter. If the stored id starts with today's date, the whole number is incremented, so
        /// a stored id ending in 000007 becomes one ending in 000008. Otherwise, or if the stored
        /// text is shorter than 8 characters or not numeric, the id resets to today's date plus
        /// 000001.
        /// </summary>
        public static string GetSequenceID()
        {
            lock (privateObjectLock)
            {
                string SequenceID = "";
                SequenceID = GetKeyVauleFromReg(VibeSubKey, "SequenceID");
                if (SequenceID != "")
                {
                    try
                    {
                        if (SequenceID.Substring(0, 8) == (string.Format("{0:yyyyMMdd}", System.DateTime.UtcNow)))
                        {
                            SequenceID = (Convert.ToDouble(SequenceID) + 1).ToString();
                        }
                        else
                        {
                            SequenceID = string.Format("{0:yyyyMMdd}", System.DateTime.UtcNow) + "000001";
                        }
                    }
                    catch
                    {
                        SequenceID = string.Format("{0:yyyyMMdd}", System.DateTime.UtcNow) + "000001";
                    }
                }
                else
                {
                    SequenceID = string.Format("{0:yyyyMMdd}", System.DateTime.UtcNow) + "000001";
                }
                SetKeyVauleToReg(VibeSubKey, "SequenceID", SequenceID);
                return SequenceID;
            }
        }

        /// <summary>
        /// The testhost value overrides host, and a built-in service address is the final fallback;
        /// nothing is written back.
        /// </summary>
        public static string GetHost()
        {
            string host = GetKeyVauleFromReg(VibeSubKey, "testhost");
            if (host != "")
            {
                return host;
            }
            host = GetKeyVauleFromReg(VibeSubKey, "host");
            if (host != "")
            {
                return host;
            }
            return "http://vibe-service.example";
        }
        /// <summary>
        /// A missing login method defaults to "0" and is saved. Empty ID and password values are
        /// written back as empty, so the values exist on later reads. The password is decoded, and
        /// a value that does not decode yields "".
        /// </summary>
        public static LoginInfo_Dradefen GetLoginInfo()
        {
            LoginInfo_Dradefen _LoginInfoTemp = new LoginInfo_Dradefen();

            _LoginInfoTemp.Method = GetKeyVauleFromReg(VibeSubKey, "LoginMethod");
            if (_LoginInfoTemp.Method == "")
            {
                _LoginInfoTemp.Method = "0";
                SetKeyVauleToReg(VibeSubKey, "LoginMethod", _LoginInfoTemp.Method);
            }

            _LoginInfoTemp.Id = GetKeyVauleFromReg(VibeSubKey, "LoginID");
            if (_LoginInfoTemp.Id == "")
            {
                SetKeyVauleToReg(VibeSubKey, "LoginID", _LoginInfoTemp.Id);
            }

            _LoginInfoTemp.Pwd = StringDecrypt(GetKeyVauleFromReg(VibeSubKey, "LoginPWD"));
            if (_LoginInfoTemp.Pwd == "")
            {
                SetKeyVauleToReg(VibeSubKey, "LoginPWD", _LoginInfoTemp.Pwd);
            }

            return _LoginInfoTemp;
        }

        /// <summary>
        /// Writes all three login values; the password is stored in the StringEncrypt form that
        /// GetLoginInfo decodes.
        /// </summary>
        public static void SetLoginInfo(LoginInfo_Dradefen LoginInfoTempIn)
        {
            SetKeyVauleToReg(VibeSubKey, "LoginMethod", LoginInfoTempIn.Method);
            SetKeyVauleToReg(VibeSubKey, "LoginID", LoginInfoTempIn.Id);
            SetKeyVauleToReg(VibeSubKey, "LoginPWD", StringEncrypt(LoginInfoTempIn.Pwd));
        }

        /// <summary>
        /// Substitutes the given default when the stored value is empty and saves it, so later
        /// reads return it directly.
        /// </summary>
        public static string GetKeyValueFromReg_WithDefaultValue(string strItem, string strkey, String strdefaultvalue)
        {
            string _value = GetKeyVauleFromReg(strItem, strkey);
            if (_value == "")
            {
                _value = strdefaultvalue;
                SetKeyVauleToReg(strItem, strkey, _value);
            }
            return _value;
        }

        /// <summary>
        /// Reverses the text, Base64-encodes its Encoding.Default bytes, reverses that result and
        /// Base64-encodes it again. For example, "ab" becomes "ba", then "YmE=", then "=EmY", then
        /// "PUVtWQ==". Returns "" on any exception.
        /// </summary>
        private static string StringEncrypt(string strIn)
        {
            try
            {
                strIn = Reverse(strIn);
                Byte[] Base64bytes = Encoding.Default.GetBytes(strIn);
                String Base64Result = Convert.ToBase64String(Base64bytes);
                Base64Result = Reverse(Base64Result);
                Byte[] Base64bytes2 = Encoding.Default.GetBytes(Base64Result);
                String Base64Result2 = Convert.ToBase64String(Base64bytes2);
                return Base64Result2;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Undoes StringEncrypt in the opposite order: Base64-decode, reverse, Base64-decode,
        /// reverse. An empty input passes through as "", and text that is not valid Base64 at
        /// either stage yields "".
        /// </summary>
        private static string StringDecrypt(string strIn)
        {
            try
            {
                Byte[] Base64bytes = Convert.FromBase64String(strIn);
                String Base64Result = Encoding.Default.GetString(Base64bytes);
                Base64Result = Reverse(Base64Result);
                Byte[] Base64bytes2 = Convert.FromBase64String(Base64Result);
                String Base64Result2 = Encoding.Default.GetString(Base64bytes2);
                Base64Result2 = Reverse(Base64Result2);
                return Base64Result2;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 字符串反转
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>反转后的字符串</returns>
        private static string Reverse(string str)
        {
            // Null and empty both come back as "", so StringEncrypt never receives null from this
            // helper.
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder(str.Length);
            for (int i = str.Length - 1; i >= 0; i--)
            {
                sb.Append(str[i]);
            }
            return sb.ToString();
        }

    }
}
