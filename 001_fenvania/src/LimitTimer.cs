/*
 * Keeps two timestamps in hidden files under CommonStringPath.commonpath, each stored as Base64 of
 * the date's string in the default encoding, and tells whether the current time lies outside the
 * window between them. ReadLastTimer returns the stored last time, creating it as now on first
 * read, and WriteCurTimer overwrites it with now. ReadDeadLineTimer returns a deadline, created as
 * now plus 30 days on first read. CheckTimeOut is true when the clock is before the last time or
 * after the deadline.
 */
using System;
using System.IO;

namespace fenvania
{
    class LimitTimer
    {
        public LimitTimer()
        {

        }
        /// <summary>
        /// Updates the stored time only when its file already exists, and returns false on any
        /// error.
        /// </summary>
        public static bool WriteCurTimer()
        {
            try
            {
                string path = CommonStringPath.commonpath + "vibe1.txt";
                if (!File.Exists(path))
                {
                    return false;
                }
                // Overwriting a hidden file with FileMode.Create, which this StreamWriter uses,
                // throws UnauthorizedAccessException. The Hidden attribute is therefore cleared
                // first and set again after writing.
                File.SetAttributes(path, FileAttributes.Normal);
                
                DateTime dtmp = DateTime.Now;
                // DateTime.ToString uses the current culture, so reading it back with
                // DateTime.Parse needs the same culture's date format.
                byte[] bt = System.Text.Encoding.Default.GetBytes(dtmp.ToString());
                string str = Convert.ToBase64String(bt);
                StreamWriter sw = new StreamWriter(path, false);

                
                sw.Write(str);
                sw.Close();
                File.SetAttributes(path, FileAttributes.Hidden);
                return true;
            } 
            catch
            {
                return false;
            }
        }
        public static DateTime ReadLastTimer()
        {
            try
            {
                string path = CommonStringPath.commonpath + "vibe1.txt";
                if (!File.Exists(path))
                {
                    //创建时间文件
                    DateTime dtmp = DateTime.Now;
                    byte[] bt = System.Text.Encoding.Default.GetBytes(dtmp.ToString());
                    string str = Convert.ToBase64String(bt);
                    // Append mode on a missing file creates it, so this writes a fresh file.
                    StreamWriter sw = new StreamWriter(path, true);
                    sw.Write(str);
                    sw.Close();
                    File.SetAttributes(path, FileAttributes.Hidden);
                    return dtmp;
                }
                else
                {
                    //读取时间文件
                    File.SetAttributes(path, FileAttributes.Hidden);
                    StreamReader sr = new StreamReader(path);

                    String line = sr.ReadToEnd();

                    byte[] bt2 = Convert.FromBase64String(line);
                    string strtmp = System.Text.Encoding.Default.GetString(bt2);
                    sr.Close();
                    DateTime dtmp2 = DateTime.Parse(strtmp);
                    return dtmp2;
                }
 
            }
            catch
            {
                // Any read or parse failure gives DateTime.MinValue.
                DateTime dmin = new DateTime();
                return dmin;
            }
        }
        public static DateTime ReadDeadLineTimer()
        {
            try
            {
                string path = CommonStringPath.commonpath + "vibe2.txt";
                if (!File.Exists(path))
                {
                    DateTime dtmp3 = DateTime.Now;
                    // The first read fixes the deadline at 30 days after that moment. Every later
                    // read returns the stored value.
                    DateTime dtmp = dtmp3.AddDays(30);

                    byte[] bt = System.Text.Encoding.Default.GetBytes(dtmp.ToString());
                    string str = Convert.ToBase64String(bt);
                    StreamWriter sw = new StreamWriter(path, true);
                    sw.Write(str);
                    sw.Close();
                    File.SetAttributes(path, FileAttributes.Hidden);

                    return dtmp;
                }
                else
                {
                    File.SetAttributes(path, FileAttributes.Hidden);
                    StreamReader sr = new StreamReader(path);

                    String line = sr.ReadToEnd();

                    byte[] bt2 = Convert.FromBase64String(line);
                    string strtmp = System.Text.Encoding.Default.GetString(bt2);
                    sr.Close();
                    DateTime dtmp2 = DateTime.Parse(strtmp);

                    return dtmp2;

                }

            }
            catch
            {
                DateTime dmin = new DateTime();
                return dmin;
            }
        }

        public static DateTime ReadCurTimer()
        {
            DateTime dcur = DateTime.Now;
            return dcur;
        }


        public static Boolean CheckTimeOut()
        {
            // If the last time cannot be read, MinValue makes dcur < dmin false. If the deadline
            // cannot be read, MinValue makes dcur > dmax true, so the result is a time-out.
            DateTime dmin = ReadLastTimer();
            DateTime dmax = ReadDeadLineTimer();
            DateTime dcur = DateTime.Now;
            if ((dcur < dmin) || (dcur > dmax))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
    }
}
