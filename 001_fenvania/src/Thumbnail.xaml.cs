using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace fenvania
{
    /// <summary>
    /// One tile of the thumbnail grid (and of the player's playlist strip): cover, name, favourite
    /// mark, status and promotion badges and, in delete mode, a checkbox. ThumbnailWithBack is the
    /// same tile with a reflection under it.
    /// </summary>
    public partial class Thumbnail : UserControl
    {
        public ContentData m_Data;

        public delegate void ImageLoadFailedDelegate(Thumbnail thumbnail);

        public event ImageLoadFailedDelegate ImageLoadFailedEvent;

        MainWindow main_win;
        bool b_click = false;
        bool b_delete;

        public bool b_checkbox_del = false;

        /// <summary>
        /// Set on the playlist strip's tile of the item playing now; its highlight background then
        /// stays when the mouse leaves.
        /// </summary>
        public bool b_highlight = false;

        TextBlockAni lbani;

        int m_Status_No = 0;

        public Thumbnail(ContentData Data, int index, bool b_del, MainWindow mainwindow)
            : this(Data, mainwindow)
        {
            this.b_delete = b_del;

            MouseLeftButtonDown += new MouseButtonEventHandler(Thumbnail_MouseDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(Thumbnail_MouseUp);

            //check 是否打开透视删除选项。
            if (b_delete)
            {
                img_unchecked.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// The playlist strip's tile: it shows the item but opens no popup and has no checkbox.
        /// </summary>
        public Thumbnail(ContentData Data, MainWindow mainwindow)
        {
            this.main_win = mainwindow;

            InitializeComponent();

            MouseEnter += new MouseEventHandler(Thumbnail_MouseEnter);
            MouseLeave += new MouseEventHandler(Thumbnail_MouseLeave);

            m_Data = Data;

            lb_name.Text = m_Data.Name;

            if (m_Data.CoverPicURI1 == "")
            {
                ThumbnailWithBack.load_default_icon(m_Data.MainCategoryID, imageThumnail);
            }

            img_unchecked.Visibility = System.Windows.Visibility.Collapsed;

            //标识fav
            Thumbnail_changedata(Data);
        }

        private void Thumbnail_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_Data.CoverPicURI1 != "")
                {
                    loadimage();
                }
                else
                {
                    ThumbnailWithBack.load_default_icon(m_Data.MainCategoryID, imageThumnail);
                }
            }
            catch (System.Exception ex)
            {
                string strErr = ex.Message;
            }

            lbani = new TextBlockAni(lb_name);
        }

        /// <summary>
        /// Reuses the tile for another item. Only the fav and status badges are refreshed.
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
            if (b_click == true)
            {
                b_click = false;
                if (lb_name.Text.ToString() != "")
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
            new SetImgBinding("Rows[2][2]", imagebg);

            lb_name.SetResourceReference(FrameworkElement.StyleProperty, "textblock_normal");

            if (lbani != null)
            {
                lbani.StartAni(lb_name.Text.ToString());
            }
        }

        private void Thumbnail_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding(b_highlight ? "Rows[17][2]" : "Rows[0][2]", imagebg);

            lb_name.SetResourceReference(FrameworkElement.StyleProperty, "textblock_content_name");

            if (lbani != null)
            {
                lbani.StopAni();
            }
        }

        private void img_unchecked_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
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

        /// <summary>
        /// Same rule as ThumbnailWithBack.UpdateStatusTag: the badge only moves upward, -1 rebuilds
        /// the badges.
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

        /// <summary>
        /// Same badges as ThumbnailWithBack.LoadTag: free, paid, downloaded, then the promotion
        /// badge of Tag2 "1" to "6" (rows 16 to 21).
        /// </summary>
        public void LoadTag()
        {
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

            if (main_win.downloadhis_id_list.IndexOf(m_Data.SPContentID) != -1)
            {
                new SetImgBinding("Rows[15][2]", img_status);
                m_Status_No = 4;
            }
            else if (m_Status_No == 4)
            {
                new SetImgBinding("", img_status);
            }

            int promotion;
            if (int.TryParse(m_Data.Tag2, out promotion) && promotion >= 1 && promotion <= 6)
            {
                new SetImgBinding("Rows[" + (15 + promotion) + "][2]", img_promotion);
            }
        }

        public void loadimage()
        {
            imageThumnail.ImageUrl = m_Data.CoverPicURI1;

            if (imageThumnail.ImageUrl == "")
            {
                ThumbnailWithBack.load_default_icon(m_Data.MainCategoryID, imageThumnail);
            }
        }

        private void imageDownloadFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Log.Debug(Log.GetLineNum(), "decode image failed,load local default pictures ");
            ThumbnailWithBack.load_default_icon(m_Data.MainCategoryID, imageThumnail);

            if (ImageLoadFailedEvent != null)
            {
                ImageLoadFailedEvent(this);
            }
        }
    }
}
