using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace fenvania
{
    public partial class CachedImage : Image
    {

        #region 成员变量
        /// <summary>
        /// The callback casts the sender back to CachedImage and passes the old and new values as
        /// strings, so every change to ImageUrl, from code or a binding, runs the lookup in
        /// ImageUrlChanged.
        /// </summary>
        public static readonly DependencyProperty ImageUrlProperty = 
            DependencyProperty.Register(
                        "ImageUrl", 
                        typeof(string), 
                        typeof(CachedImage),
                        new PropertyMetadata(new PropertyChangedCallback(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                        {
                            ((CachedImage)d).ImageUrlChanged(e.OldValue as string, e.NewValue as string);
                        })));
        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { 
                SetValue(ImageUrlProperty, value);
            }
        }
        
        /// <summary>
        /// 用于辨别是图片下载进度
        /// </summary>
        private System.Windows.Threading.DispatcherTimer BitDownload = new System.Windows.Threading.DispatcherTimer();


        private BitmapDecoder m_bitmapimage = null;

        #endregion

        #region 属性改变事件
        public void ImageUrlChanged(string oldValue,string newValue)
        {
            if (newValue != "")
            {
                if (newValue.Contains("http://"))
                {
                    string filename = Path.GetFileName(ImageUrl);
                    
                    if (File.Exists(PrefSetting.sImgDir + filename))
                    {
                        SetImage(PrefSetting.sImgDir + filename);
                    }
                    else
                    {
                        Getimage();
                    }
                }
                else
                {
                    // A local path that does not exist leaves the current Source unchanged.
                    if(File.Exists(ImageUrl))
                       SetImage(ImageUrl);
                }
            }
            else
                this.Source = null;
        }


        /// <summary>
        /// The 16-byte MD5 of the UTF-8 bytes becomes a 24-character Base64 string, which may
        /// contain '+', '/' and '='.
        /// </summary>
        public string GetMD(string input)
        {
            MD5 md5 = MD5.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(input);
            byte[] arrmd5 = md5.ComputeHash(bytes);
            return Convert.ToBase64String(arrmd5);
        }
        #endregion
    }
}
