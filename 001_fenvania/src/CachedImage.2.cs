/*
 * An Image control whose ImageUrl setter shows a picture for a URL, preferring a local copy kept
 * in a cache folder. The cache file is named by the CRC-32 of the URL text, the same naming
 * FileCache.FromUrl uses when it downloads, so a file written there is found here. Cached bytes
 * are read fully into memory, decoded and frozen. If no cached file exists, or it fails to decode,
 * the image is decoded straight from the URL and its first frame shown. A sibling ".err" marker,
 * which FromUrl writes when a download fails, stops loading and clears the stored value.
 */
using System;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace fenvania
{
    public class CachedImage : Image
    {
        /// <summary>
        /// Holds the cache file path after a cache hit, the URL after a direct decode, or empty
        /// after a failure or error marker, so after a cache hit the same URL no longer compares
        /// equal and is loaded again.
        /// </summary>
        private string _imageUrl;

        private static string AppCacheDirectory { get; set; }

        /// <summary>
        /// Shared by all instances; ComputeHash sets CrcValue, which is read on the next statement.
        /// </summary>
        private static Crc32 crc32;

        static CachedImage()
        {
            // Builds the same root path as FileCache; this class does not create the folder.
            AppCacheDirectory = string.Format("{0}/Briveria/", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

            // Makes the control look up its default style by the CachedImage type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CachedImage),
                                                    new FrameworkPropertyMetadata(typeof(CachedImage)));

            AppCacheDirectory += "\\Vibe\\UserData\\ImageCache";
            crc32 = new Crc32();

              
        }

        public string ImageUrl
        {

            get { return _imageUrl; }
            set
            {
                if (value != _imageUrl)
                {
                    try
                    {
                        
                        if (!string.IsNullOrEmpty(value))
                        {

                            // A relative or malformed string throws here, and the outer catch sets
                            // ImageUrl to empty while leaving Source as it was.
                            Uri uri = new Uri(value);
                   
                            // The bytes use the system default encoding; FromUrl hashes the same
                            // way, which keeps the two file names equal.
                            crc32.ComputeHash(System.Text.Encoding.Default.GetBytes(value));

                            // The name is the decimal text of the CRC value with no extension.
                            string filename = AppCacheDirectory + "\\" + crc32.CrcValue.ToString(CultureInfo.InvariantCulture);
                          
                            if (File.Exists(filename))
                            {
                                try
                                {
                                  
                                    var image = new BitmapImage();

                                    image.BeginInit();
                                    // Releases the file stream after loading.
                                    image.CacheOption = BitmapCacheOption.OnLoad;
                                    // Reading all bytes first means the cache file is not held
                                    // open by the bitmap.
                                    image.StreamSource = new MemoryStream(File.ReadAllBytes(filename));
                                    image.EndInit();

                                    // A frozen bitmap cannot change and can be shared across
                                    // threads.
                                    image.Freeze();
                                
                                    Source = image;
                                    _imageUrl = filename;
                                    
                                }
                                catch (System.Exception)
                                {
                                    
                                    // A corrupt or unreadable cache file falls back to decoding
                                    // from the URL itself.
                                    var temp = BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.None);
                                    // Only the first frame is shown; with zero frames Source keeps
                                    // its previous image.
                                    if (temp.Frames.Count > 0)
                                    {
                                        var source = temp.Frames[0];
                                        Source = source;
                                    }

                                    _imageUrl = value;
                                }
                            }
                            else
                            {
                                // The marker means the last download failed, so no network decode
                                // is tried and Source is left untouched.
                                if (File.Exists(filename + ".err"))
                                {
                                    _imageUrl = "";
                                    return;
                                    
                                }

                                var temp = BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.None);
                                if (temp.Frames.Count > 0)
                                {
                                    var source = temp.Frames[0];
                                    Source = source;
                                }

                                _imageUrl = value;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        _imageUrl = "";
                    }

                }
            }
        }

    }
}
