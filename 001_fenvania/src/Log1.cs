/*
 * Debug helpers: one reports the caller's source line and file, and the other appends a
 * timestamped entry to a text file, dropping any I/O error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;


namespace fenvania
{
    class Log1
    {
        public Log1()
        {

        }

        public static string GetLineNum()
        {
            // Skipping one frame makes frame 0 the caller; without debug symbols the line is 0 and
            // the file name is null.
            StackTrace ss = new StackTrace(1, true);
            return "  line num= " + ss.GetFrame(0).GetFileLineNumber().ToString()
                                        + " filename= " + ss.GetFrame(0).GetFileName();
        }

        public static void WriteLog(string LogStr)
        {

            StreamWriter sw = null;
            try
            {
                // Wraps each entry as an XML comment with a 12-hour time such as 03:04:05:123,
                // with no AM/PM marker.
                LogStr = "<!--" +
                           System.DateTime.Now.ToLocalTime().ToString(@"hh:mm:ss:fff",
                            System.Globalization.DateTimeFormatInfo.InvariantInfo)
                          + "   " + LogStr + "-->";
                sw = new StreamWriter("log1.txt", true);
                sw.WriteLine(LogStr);

                if (sw != null)
                    sw.Close();

            }
            catch
            {
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
        }
    }

}
