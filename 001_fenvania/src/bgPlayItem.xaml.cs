/*
 * Draws one row of the background playlist, themed from the default skin. The row is a canvas
 * holding an icon, the item name and a bottom line. A left click on any of these sets the owning
 * window's display to this item's index and raises ItemSelectChange. Select and UnSelect swap the
 * icon size and show or hide a mask.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using Microsoft.Win32;
using System.Windows.Media.Animation;


namespace fenvania
{
    /// <summary>
    /// bgPlayItem.xaml 的交互逻辑
    /// </summary>
    public partial class bgPlayItem : UserControl
    {
        const int itemHeight = 27;

        /// <summary>
        /// Set on mouse down and checked on mouse up, so a click counts only when the press also
        /// started on this row. It is cleared after each completed click.
        /// </summary>
        private bool bDown = false;
        readonly private BgPlayWindow MainWin;
        readonly private PlayItem CurrentItem;

        public delegate void SelectChange();    //用来通知上层这个项目被选中了
        private event SelectChange _selectChange;

        public event SelectChange ItemSelectChange   //如果有加减,请保持一一对应
        {
            add
            {
                _selectChange += value;
            }
            remove
            {
                _selectChange -= value;
            }
        }
        /// <summary>
        /// The default folder uses GetDefaultSkin; any other folder clears DataContext before the
        /// special skin is set. The dictionary path built from CommonStringPath.commonpath must be
        /// absolute, because the Uri uses UriKind.Absolute.
        /// </summary>
        private void main_win_ChangeSkin(String foldername)
        {
            DataTable dttemp = new DataTable();
            if (foldername == "skin\\default\\")
                dttemp = GetSkin.GetDefaultSkin();
            else
            {
                dttemp = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }

            this.DataContext = dttemp;
            String str = CommonStringPath.commonpath + foldername + "\\Dictionary.xaml";

            Uri uri = new Uri(str, UriKind.Absolute);
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = uri;
            this.Resources = dict;
        }

        private void SetImage(Image image, double width, double height, String path)
        {
            image.Width = width;
            image.Height = height;
            // The binding object is not kept; its constructor receives the path and the image.
            SetImgBinding tt = new SetImgBinding(path, image);
            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;
        }

        readonly Image ImgMusic = new Image();
        readonly Image ImgMask = new Image();   ///毛玻璃效果

        public bgPlayItem(BgPlayWindow win, PlayItem item, bool bScrollBar)
        {
            InitializeComponent();
            main_win_ChangeSkin("skin\\default\\");

            this.MainWin = win;
            this.CurrentItem = item;
            // With a scrollbar the row is 26 pixels narrower (275 instead of 301). The text, mask
            // and line widths below all derive from this value.
            if (bScrollBar)
                this.Width = 275;
            else
                this.Width = 301;
            this.Height = itemHeight;

            // Icon
            SetImage(ImgMusic, 22, 22, "Rows[0][20]");
            MainCanvas.Children.Add(ImgMusic);
            Canvas.SetLeft(ImgMusic, 8);
            Canvas.SetTop(ImgMusic, 2);
            ImgMusic.MouseLeftButtonDown += Item_MouseLeftButtonDown;
            ImgMusic.MouseLeftButtonUp += Item_MouseLeftButtonUp;

            // Text
            TextBlock textName = new TextBlock();
            Canvas.SetLeft(textName, 35);
            Canvas.SetTop(textName, 4);
            // For the 301-wide row, the text gets 301 - 35 = 266 pixels of width and 27 - 4 = 23
            // of height.
            textName.Width = this.Width - Canvas.GetLeft(textName);
            textName.Height = this.Height - Canvas.GetTop(textName);
            textName.Foreground = Brushes.White;
            textName.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            textName.FontSize = 12;
            textName.TextTrimming = TextTrimming.WordEllipsis;
            textName.Text = item.data.Name;
            MainCanvas.Children.Add(textName);
            textName.MouseLeftButtonDown += Item_MouseLeftButtonDown;
            textName.MouseLeftButtonUp += Item_MouseLeftButtonUp;

            // 毛玻璃效果
            SetImage(ImgMask, Width - 16, 25, "Rows[1][20]");
            MainCanvas.Children.Add(ImgMask);
            Canvas.SetLeft(ImgMask, 8);
            ImgMask.Visibility = Visibility.Hidden;

            // 底部白线
            Image ImgLine = new Image();
            SetImage(ImgLine, this.Width - 16, 2, "Rows[26][1]");
            MainCanvas.Children.Add(ImgLine);
            Canvas.SetLeft(ImgLine, 8);
            // Placed at 25 with height 2, so the line sits on the last two pixels of the 27-pixel
            // row.
            Canvas.SetTop(ImgLine, itemHeight - 2);
            ImgLine.MouseLeftButtonDown += Item_MouseLeftButtonDown;
            ImgLine.MouseLeftButtonUp += Item_MouseLeftButtonUp;

            // Items whose PremiumURI is the marker FileNotExist are dimmed to 30% opacity but keep
            // their click handlers.
            if (item.data.PremiumURI == "FileNotExist")
            {
                ImgMusic.Opacity = 0.3;
                textName.Opacity = 0.3;
            }
        }

        public void Select()
        {
            SetImage(ImgMusic, 25, 25, "Rows[6][20]");
            Canvas.SetTop(ImgMusic, 0);
            ImgMask.Visibility = Visibility.Visible;
        }

        public void UnSelect()
        {
            SetImage(ImgMusic, 22, 22, "Rows[0][20]");
            Canvas.SetTop(ImgMusic, 2);
            ImgMask.Visibility = Visibility.Hidden;
        }

        private void Item_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            bDown = true;
        }

        private void Item_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (bDown)
            {
                // The display's index is changed before listeners are told, so handlers already
                // see the new current item.
                MainWin.UC_Display.SetCurrentIndex(CurrentItem.index);
                _selectChange();
                bDown = false;
            }
        }
    }
}
