/*
 * Singleton created by a static field initializer, whose constructor builds a nested cache folder
 * under local application data. On startup the image folder is deleted and recreated when it is
 * older than MaxDay days or its files exceed MaxSize megabytes. FromUrl downloads a URL into a
 * temporary file, then copies it to a name taken from the CRC-32 of the URL text, which
 * CachedImage reads. A failed download leaves an ".err" marker under that name instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;
using System.Net;
using System.Windows.Threading;
using fenvania;

namespace fenvania
{
    public class FileCache
    {
        /// <summary>
        /// Age limit in days, measured from the folder's creation time rather than from any file's
        /// time.
        /// </summary>
        private const int MaxDay = 15;

        /// <summary>
        /// Size limit in megabytes, compared with the summed kilobytes divided by 1024.
        /// </summary>
        private const int MaxSize = 200;

        private static string AppCacheDirectory { get; set; }

        private static Crc32 crc32;

        private static FileCache fileCache = new FileCache();

        private FileCache()
        {
            AppCacheDirectory  = string.Format("{0}/Briveria/", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

            if (Directory.Exists(AppCacheDirectory) == false)
            {
                Directory.CreateDirectory(AppCacheDirectory);
            }

            AppCacheDirectory += "\\Vibe";
            if (Directory.Exists(AppCacheDirectory) == false)
            {
                Directory.CreateDirectory(AppCacheDirectory);
            }


            AppCacheDirectory += "\\UserData";
            if (Directory.Exists(AppCacheDirectory) == false)
            {
                Directory.CreateDirectory(AppCacheDirectory);
            }

            AppCacheDirectory += "\\ImageCache";
            DirectoryInfo Dir_imgcache = new DirectoryInfo(AppCacheDirectory);
            if (Dir_imgcache.Exists)
            {
                TimeSpan Span = DateTime.UtcNow - Dir_imgcache.CreationTimeUtc;
                long filesize = 0;
                foreach (FileInfo File in Dir_imgcache.GetFiles())
                {
                    // Each length is cut to whole kilobytes before adding, so a 900-byte file adds
                    // 0 and a 2,500-byte file adds 2.
                    filesize = filesize + File.Length / 1024;
                    
                }
                // For example, 250 MB of files sums to 256000 KB, and 256000/1024 = 250 > 200, so
                // the folder is wiped.
                if (Span.TotalDays > MaxDay || filesize/1024 > MaxSize)
                {
                    // Deletes recursively; the check below recreates the empty folder.
                    Dir_imgcache.Delete(true);
                }
            }

            if (Directory.Exists(AppCacheDirectory) == false)
            {
                Directory.CreateDirectory(AppCacheDirectory);
            }

            crc32 = new Crc32();
        }

        public static FileCache getFileCache() 
        {
            return fileCache;
        }

        public void FromUrl(object url)
        {
            try
            {

                // A null argument throws here and is swallowed by the outer catch, so nothing is
                // written.
                String Url = url.ToString();

                if (string.IsNullOrEmpty(Url) == false)
                {
                    // A fresh instance per call, so calls do not share CrcValue.
                    Crc32 crc32 = new Crc32();
                    crc32.ComputeHash(System.Text.Encoding.Default.GetBytes(Url));
                    string path = AppCacheDirectory + "\\" + crc32.CrcValue.ToString(CultureInfo.InvariantCulture);
                    try
                    {
                        WebClient client = new WebClient();
                        // Downloading to a temporary name keeps a partial file off the name
                        // CachedImage loads.
                        client.DownloadFile(Url, path + ".vibe");
                        FileInfo tmpFile = new FileInfo(path + ".vibe");

                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                        // An empty download leaves no cache file, since any older copy was already
                        // deleted above.
                        if (tmpFile.Length > 0)
                        {
                            tmpFile.CopyTo(path);
                        }
                        tmpFile.Delete();

                    }
                    catch (System.Exception)
                    {
                        try
                        {
                            // The marker makes CachedImage skip this URL from then on.
                            FileStream s = File.Create(path + ".err");

                        }
                        catch (System.Exception)
                        {
                        }
                        return;
                    }

                    
                }
     
            }
            catch (System.Exception)
            {

            }
        }

    }
}
