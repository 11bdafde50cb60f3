/*
 * A content tile that shows a ContentData item's name, cover picture and tags. It also shows a
 * flipped, faded copy of main_back as a reflection, plus an optional delete checkbox. The
 * constructor fills the labels, mirror, checkbox and favourite mark from the item and from the
 * owning MainWindow's lists. The Loaded handler then hands the cover address to imageThumnail and
 * creates the name animation helper. A press followed by a release on the tile opens the item
 * through main_win.contentpopup. When a picture fails, the tile falls back to a per-category icon,
 * and the failure handlers raise ImageLoadFailedEvent. Every image choice goes through
 * SetImgBinding with a string key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace fenvania
{
    /// <summary>
    /// ThumbnailWithBack.xaml 的交互逻辑
    /// </summary>
    public partial class ThumbnailWithBack : UserControl
    {
        /// <summary>
        /// The item being shown. Thumbnail_changedata replaces it, and the tag, icon and click code
        /// all read it.
        /// </summary>
        public ContentData m_Data;

        /// <summary>
        /// Only BitDownloadStart_Tick reads this, to see whether a download is still in progress.
        /// </summary>
        private BitmapDecoder m_bitmapimage;

        public delegate void ImageLoadFailedDelegate(ThumbnailWithBack thumbnailwithback);

        /// <summary>
        /// Raised after the tile has already switched to its category icon, and carries this tile
        /// so a listener knows which one failed.
        /// </summary>
        public event ImageLoadFailedDelegate ImageLoadFailedEvent;
        private System.Windows.Threading.DispatcherTimer BitDownload = new System.Windows.Threading.DispatcherTimer();

        MainWindow main_win;
        /// <summary>
        /// Set on press and read on release, so a click counts only when both happen on the tile.
        /// The checkbox handlers clear it.
        /// </summary>
        bool b_click = false;
        bool b_delete;

        /// <summary>
        /// True after img_unchecked is clicked and false after img_checked is clicked, so it
        /// follows the state of the delete tick.
        /// </summary>
        public bool b_checkbox_del = false;

        /// <summary>
        /// Created in Thumbnail_Loaded, so it is null before then; the mouse handlers test for
        /// that.
        /// </summary>
        TextBlockAni lbani;

        /// <summary>
        /// Status shown so far: 1 free, 2 paid, 4 downloaded. LoadTag sets it, and UpdateStatusTag
        /// only raises it.
        /// </summary>
        int m_Status_No = 0;

        /// <summary>
        /// Promotion kind 1 to 6, taken from Tag2; it stays 0 until a listed value matches.
        /// </summary>
        int m_Promotion_No = 0;

        /// <summary>
        /// mainwindow is dereferenced below through fav_id_list, so it must not be null here. b_del
        /// controls the delete checkbox and is later passed on to the popup on click.
        /// </summary>
        public ThumbnailWithBack(ContentData Data,int index,bool b_del,MainWindow mainwindow)
        {
            this.main_win = mainwindow;

            this.b_delete = b_del;

            // Must run before the handlers and the named elements such as lb_name and
            // imageThumnail are used below.
            InitializeComponent();

            MouseLeftButtonDown += new MouseButtonEventHandler(Thumbnail_MouseDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(Thumbnail_MouseUp);

            MouseEnter += new MouseEventHandler(Thumbnail_MouseEnter);
            MouseLeave += new MouseEventHandler(Thumbnail_MouseLeave);

            m_Data = Data;

            lb_name.Text = m_Data.Name;

            lb_name1.Content = m_Data.Name;

            // An empty cover address shows the category icon straight away. A non-empty address is
            // only loaded in Thumbnail_Loaded.
            if (m_Data.CoverPicURI1 == "")
            {
                load_default_icon(m_Data.MainCategoryID, imageThumnail);
            }

            MakeMirror();

            //check 是否打开透视删除选项。
            if (b_delete)
            {
                // Only the empty box is shown here; img_checked is not changed until one of its
                // click handlers runs.
                img_unchecked.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                img_unchecked.Visibility = System.Windows.Visibility.Collapsed;
            }

            //标识fav
            if (main_win.fav_id_list.IndexOf(m_Data.SPContentID) != -1)
            {
                // The favourite mark depends only on whether SPContentID appears in
                // main_win.fav_id_list.
                imageFav.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imageFav.Visibility = System.Windows.Visibility.Collapsed;
            }


            LoadTag();
        }


        private void Thumbnail_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception from setting the cover is caught, so lbani below is still created.
            try
            {
                if (m_Data.CoverPicURI1 != "")
                {
                    loadimage();
                }
                else
                {
                    load_default_icon(m_Data.MainCategoryID, imageThumnail);
                }
            }
            catch (System.Exception ex)
            {
                string strErr = ex.Message;
            }

            lbani = new TextBlockAni(lb_name);
        }



        /// <summary>
        /// Only the favourite mark and the tags are refreshed; the name labels and cover picture
        /// keep the earlier item. If the new item is neither free nor paid, LoadTag keeps the old
        /// m_Status_No.
        /// </summary>
        public void Thumbnail_changedata(ContentData contentdata)
        {
            m_Data = contentdata;

            if (main_win.fav_id_list.IndexOf(m_Data.SPContentID) != -1)
            {
                imageFav.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imageFav.Visibility = System.Windows.Visibility.Collapsed;
            }

            LoadTag();

        }




        private void Thumbnail_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // b_click is cleared first so one press opens the popup at most once. The popup also
            // needs a non-empty name label.
            if (b_click == true)
            {
                b_click = false; 
                if (lb_name.Text.ToString() != "" )
                {
                    main_win.contentpopup.Thumbnail_Click(m_Data, b_delete, false, true);
                }
            }
        }


        private void Thumbnail_MouseDown(object sender, MouseButtonEventArgs e)
        {
            b_click = true;
        }
      


        private void Thumbnail_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering swaps the background key and the name style, and starts lbani with the
            // current name. Thumbnail_MouseLeave restores the style and stops lbani.
            new SetImgBinding("Rows[2][2]", imagebg);

            
            lb_name.SetResourceReference(FrameworkElement.StyleProperty, "textblock_normal");
            
            if (lbani != null)
            {
                lbani.StartAni(lb_name.Text.ToString());
            }
        }

        private void Thumbnail_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[0][2]", imagebg);

            lb_name.SetResourceReference(FrameworkElement.StyleProperty, "textblock_content_name");

            if (lbani != null)
            {
                lbani.StopAni();
            }
        }

        private void img_unchecked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The mouse-up bubbles from the checkbox image up to the tile. Clearing b_click here
            // keeps the same click from also opening the popup in Thumbnail_MouseUp.
            b_click = false;
            img_checked.Visibility = System.Windows.Visibility.Visible;
            b_checkbox_del = true;
        }

        private void img_checked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            b_click = false;
            img_checked.Visibility = System.Windows.Visibility.Collapsed;
            b_checkbox_del = false;
        }

        private void img_unchecked_MouseEnter(object sender, MouseEventArgs e)
        {
            // Each checkbox image switches between a normal key on leave and a hover key on enter.
            new SetImgBinding("Rows[9][2]", img_unchecked);
        }

        private void img_unchecked_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[8][2]", img_unchecked);
        }

        private void img_checked_MouseEnter(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[11][2]", img_checked);
        }

        private void img_checked_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[10][2]", img_checked);
        }

        public void MakeMirror()
        {
            //ScaleTransform scaleand Transform the bitmap  
            main_back.LayoutTransform = new ScaleTransform(1, -1, 0, 0);

            //derive an opacity mask and apply it to the reflection  
            System.Windows.Point start = new System.Windows.Point();
            System.Windows.Point end = new System.Windows.Point();
            start.X = 0;
            start.Y = 0;
            end.X = 0;
            end.Y = 1;

            System.Windows.Media.Color c1 = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
            // The mask runs from alpha 0 at the top edge (0,0) to alpha 50 at the bottom edge
            // (0,1), so the reflection is at most 50/255, about 20%, opaque.
            System.Windows.Media.Color c2 = System.Windows.Media.Color.FromArgb(50, 0, 0, 0);

            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(c1, 0));
            gsc.Add(new GradientStop(c2, 1));

            LinearGradientBrush myBrush = new LinearGradientBrush(gsc, start, end);
            main_back.OpacityMask = myBrush;

            main_back.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The status only moves upward. From 1, a call with 4 switches the image and stores 4. A
        /// later call with 2 is then ignored, and -1 rebuilds everything through LoadTag.
        /// </summary>
        public void UpdateStatusTag(int Status_No)
        {
            if (Status_No > m_Status_No)
            {
                if (Status_No == 4)
                {
                    new SetImgBinding("Rows[15][2]", img_status);
                }
                m_Status_No = Status_No;
            }
            else
            {
                if (Status_No == -1)
                {
                    LoadTag();
                }
            }
        }
        public void LoadTag()
        {
            // Free is tested before paid, so an item with both flags set shows as free with status
            // 1. If neither flag is set, m_Status_No keeps its earlier value.
            if (m_Data.IsFree == "1")
            {
                new SetImgBinding("Rows[12][2]", img_status);
                m_Status_No = 1;
            }
            else if (m_Data.Paid == "1")
            {
                new SetImgBinding("Rows[13][2]", img_status);
                m_Status_No = 2;
            }

            if (main_win != null) //用于生成promotion的实例中无mainwin
            {
                // The download history overrides free or paid and sets status 4.
                if (main_win.downloadhis_id_list.IndexOf(m_Data.SPContentID) != -1)
                {
                    new SetImgBinding("Rows[15][2]", img_status);
                    m_Status_No = 4;
                }
                else
                {
                    if (m_Status_No == 4)
                    {
                        // This is reached only if an earlier call set status 4 and SPContentID is
                        // no longer in downloadhis_id_list; an empty key is then passed.
                        new SetImgBinding("", img_status);
                    }
                }
            }

            // Tag2 values "1" to "6" pick keys Rows[16][2] to Rows[21][2], so "3" gives
            // Rows[18][2] and promotion 3. Any other value leaves img_promotion and m_Promotion_No
            // as they were.
            switch (m_Data.Tag2)
            {
                case "1":
                    new SetImgBinding("Rows[16][2]", img_promotion);
                    m_Promotion_No = 1;
                    break;
                case "2":
                    new SetImgBinding("Rows[17][2]", img_promotion);
                    m_Promotion_No = 2;
                    break;
                case "3":
                    new SetImgBinding("Rows[18][2]", img_promotion);
                    m_Promotion_No = 3;
                    break;
                case "4":
                    new SetImgBinding("Rows[19][2]", img_promotion);
                    m_Promotion_No = 4;
                    break;
                case "5":
                    new SetImgBinding("Rows[20][2]", img_promotion);
                    m_Promotion_No = 5;
                    break;
                case "6":
                    new SetImgBinding("Rows[21][2]", img_promotion);
                    m_Promotion_No = 6;
                    break;
                default:
                    break;
            }

        }
        public void loadimage()
        {
            // Assigning ImageUrl passes the address to imageThumnail. If it reads back empty, the
            // tile falls back to the category icon.
            imageThumnail.ImageUrl = m_Data.CoverPicURI1;

            if (imageThumnail.ImageUrl == "")
            {
                load_default_icon(m_Data.MainCategoryID, imageThumnail);
            }
        }

        internal static void load_default_icon(string maincatename, Image image_name)
        {
            // Upper-casing makes the match case-insensitive, so "Music" and "music" both reach
            // "MUSIC".
            maincatename = maincatename.ToUpper();

            switch (maincatename)
            {
                case "GAME":
                    new SetImgBinding("Rows[0][7]", image_name);
                    break;
                case "KIDS":
                    new SetImgBinding("Rows[1][7]", image_name);
                    break;
                case "LEARNING":
                    new SetImgBinding("Rows[2][7]", image_name);
                    break;
                case "MAGAZINE":
                    new SetImgBinding("Rows[3][7]", image_name);
                    break;
                case "MUSIC":
                    new SetImgBinding("Rows[4][7]", image_name);
                    break;
                case "RADIO":
                    new SetImgBinding("Rows[5][7]", image_name);
                    break;
                // "READING" and "BOOK" share the same key.
                case "READING":
                    new SetImgBinding("Rows[6][7]", image_name);
                    break;
                case "BOOK":
                    new SetImgBinding("Rows[6][7]", image_name);
                    break;
                case "TV":
                    new SetImgBinding("Rows[7][7]", image_name);
                    break;
                case "VIDEO":
                    new SetImgBinding("Rows[8][7]", image_name);
                    break;
                case "NEWS":
                    new SetImgBinding("Rows[9][7]", image_name);
                    break;
                case "AUDIOBOOK":
                    new SetImgBinding("Rows[10][7]", image_name);
                    break;
                case "COMICS":
                    new SetImgBinding("Rows[11][7]", image_name);
                    break;
                // Any category not listed gets the Rows[32][1] key.
                default:
                    new SetImgBinding("Rows[32][1]", image_name);
                    break;
            }
        }

        /// <summary>
        /// Handles an image failure that arrives with ExceptionRoutedEventArgs. The null check
        /// skips raising the event when nothing is subscribed.
        /// </summary>
        private void imageDownloadFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Log.Debug(Log.GetLineNum(), "decode image failed,load local default pictures ");
            load_default_icon(m_Data.MainCategoryID, imageThumnail);

            if (ImageLoadFailedEvent != null)
            {
                ImageLoadFailedEvent(this);
            }
        }

        private void BitDownloadStart_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire only once. A download still running at that
            // moment gets the category icon, but unlike the two failure handlers,
            // ImageLoadFailedEvent is not raised.
            BitDownload.Stop();
            if (m_bitmapimage != null)
            {
                if (m_bitmapimage.IsDownloading)
                {
                    Log.Debug(Log.GetLineNum(), "decode image failed,load local default pictures ");
                    load_default_icon(m_Data.MainCategoryID, imageThumnail);
                }
            }
        }

        private void m_bitmapimage_DownloadFailed<ExceptionEventArgs>(object sender, ExceptionEventArgs e)
        {
            // Does the same as imageDownloadFailed, for the decoder's download-failed signature.
            Log.Debug(Log.GetLineNum(), "decode image failed,load local default pictures ");
            load_default_icon(m_Data.MainCategoryID, imageThumnail);
            if (ImageLoadFailedEvent != null)
            {
                ImageLoadFailedEvent(this);
            }
        }
    }
}
