/*
 * Implements a small 116 by 42 skinned control strip, parked just above the top edge of the screen
 * near its right side. The constructor applies the main window's current skin and follows its
 * later changes, scales the canvas by the DPI values, adds image buttons, and prepares two 100 ms
 * timers that slide the window down or up. Image sources are bindings into the skin DataTable held
 * in DataContext, and the buttons swap rows to show their hover and pressed states.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.ComponentModel;

namespace fenvania
{
    /// <summary>
    /// playwindowctrl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayWindowCtrl : Window
    {
        private MainWindow main_win;
        BriveriaMediaPlayer m_PlayerWin;

        /// <summary>
        /// Neither timer is started here. Both move Top by 10 / dpi_y per tick in opposite
        /// directions, so running both together would make their steps cancel out.
        /// </summary>
        public DispatcherTimer Timer_ExpandWindow;
        public DispatcherTimer Timer_HideWindow;

        /// <summary>
        /// Only the minimize button's release handler sets this to true.
        /// </summary>
        public bool m_bMin = false;

        //Main Skin
        void main_win_ChangeSkin(string foldername)
        {
            // Runs from the constructor and again on each ChangeSkin event; any folder other than
            // the default string is loaded as a special skin.
            System.Data.DataTable set = new System.Data.DataTable();
            if (foldername == "skin\\default\\")
            {
                set = GetSkin.GetDefaultSkin();
            }
            else
            {
                set = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }
            this.DataContext = set;

            //Change Skin Resource                
            System.String resource_path = CommonStringPath.commonpath + foldername + "\\Dictionary.xaml";
            // With UriKind.Absolute, the Uri constructor throws UriFormatException unless
            // commonpath yields an absolute path.
            Uri resources_uri = new Uri(resource_path, UriKind.Absolute);
            ResourceDictionary resouces_dictionary = new ResourceDictionary();
            resouces_dictionary.Source = resources_uri;
            // Replaces this window's resources outright instead of merging them, and gives the
            // main window a reference to the same dictionary.
            this.Resources = resouces_dictionary;
            main_win.resource = resouces_dictionary;

        }

        public PlayWindowCtrl(MainWindow mainwindow, BriveriaMediaPlayer PlayerWin)
        {
            InitializeComponent();

            main_win = mainwindow;

            //Main Skin
            main_win_ChangeSkin(main_win.skinfolder);

            //registry change skin
            main_win.uifunc.ChangeSkin += new ChangeSkinDelegate(this.main_win_ChangeSkin);

            m_PlayerWin = PlayerWin;

            this.WindowStartupLocation = WindowStartupLocation.Manual;
            Size oRes = common.GetCurrentResolution();
            DPI tempDpi = common.GetCurrentDPI();

            // Set before InitWindow, which sizes the background image from Width and Height.
            this.Width = 116;
            this.Height = 42;
            // Only the height and 151 are divided by the DPI values. With dpi_y 1, Top is -42,
            // fully above the screen; with a 1920-wide screen and dpi_x 1.25, Left is 1920 - 120.8
            // = 1799.2.
            Top = -this.Height / tempDpi.dpi_y;
            Left = (oRes.Width) - 151 / tempDpi.dpi_x;

            //Scale to the current DPI
            MainCanvas.RenderTransform = new ScaleTransform(1.0 / tempDpi.dpi_x, 1.0 / tempDpi.dpi_y, 0, 0);

            InitWindow();

            Timer_ExpandWindow = new DispatcherTimer();
            Timer_ExpandWindow.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_ExpandWindow.Tick += new EventHandler(ExpandWindow);

            Timer_HideWindow = new DispatcherTimer();
            Timer_HideWindow.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_HideWindow.Tick += new EventHandler(HideWindow);
        }

        private void SetImage(Image image, double width, double height, string path)
        {
            image.Width = width;
            image.Height = height;

            new SetImgBinding(path, image);

            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;

        }

        private void InitWindow()
        {
            Image win_background_image = new Image();
            // The background is added first so the buttons added later are drawn over it.
            SetImage(win_background_image, this.Width, this.Height, "Rows[0][21]");
            MainCanvas.Children.Add(win_background_image);

            //Min
            Image win_min_image = new Image();
            // Column 17 of rows 9, 10 and 8 gives the minimize button's normal, hover and pressed
            // images; the close button uses column 1 of rows 19, 20 and 18 the same way.
            SetImage(win_min_image, 21, 21, "Rows[9][17]");

            Canvas.SetLeft(win_min_image, 21);
            Canvas.SetTop(win_min_image, 7);
            MainCanvas.Children.Add(win_min_image);

            //setting event
            win_min_image.MouseEnter += MinButton_MouseEnter;
            win_min_image.MouseLeave += MinButton_MouseLeave;
            win_min_image.MouseLeftButtonDown += MinButton_MouseLeftButtonDown;
            win_min_image.MouseLeftButtonUp += MinButton_MouseLeftButtonUp;
            
            //Close
            Image win_close_image = new Image();
            SetImage(win_close_image, 21, 21, "Rows[19][1]");

            Canvas.SetLeft(win_close_image, 71);
            Canvas.SetTop(win_close_image, 7);
            MainCanvas.Children.Add(win_close_image);

            //setting event
            win_close_image.MouseEnter += CloseButton_MouseEnter;
            win_close_image.MouseLeave += CloseButton_MouseLeave;
            win_close_image.MouseLeftButtonDown += CloseButton_MouseLeftButtonDown;
            win_close_image.MouseLeftButtonUp += CloseButton_MouseLeftButtonUp;

        }

        private void CloseButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            new SetImgBinding("Rows[20][1]", (Image)sender);
            m_PlayerWin.HideAllWindows(false);

        }

        private void CloseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            new SetImgBinding("Rows[18][1]", (Image)sender);

        }

        private void CloseButton_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[19][1]", (Image)sender);

        }

        private void CloseButton_MouseEnter(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[20][1]", (Image)sender);

        }

        private void Win_Closing(object sender, CancelEventArgs e)
        {
            // Cancels every close request that reaches this handler, so the window stays open and
            // can still slide in and out.
            e.Cancel = true;
        }

        private void ExpandWindow(object source, EventArgs e)
        {
            // With dpi_y 1 and Top at -42, ticks give -32, -22, -12 and -2. The next step would
            // reach 8, so Top snaps to 0 and the timer stops after five ticks.
            DPI tempDpi = common.GetCurrentDPI();

            this.Focus();
            if (this.Top + 10 / tempDpi.dpi_y <= 0)
                this.Top += 10 / tempDpi.dpi_y;
            else
            {
                this.Top = 0;
                Timer_ExpandWindow.Stop();
            }


        }

        private void HideWindow(object source, EventArgs e)
        {
            // From Top 0 with Height 42 and dpi_y 1, ticks give -10, -20, -30 and -40. The next
            // step would reach -50, past -42, so Top is set to -42 and the timer stops.
            DPI tempDpi = common.GetCurrentDPI();

            if (this.Top - 10 / tempDpi.dpi_y >= -this.Height / tempDpi.dpi_y)
                this.Top -= 10 / tempDpi.dpi_y;
            else
            {
                this.Top = -this.Height / tempDpi.dpi_y;
                Timer_HideWindow.Stop();
            }
        }

        private void MinButton_MouseEnter(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[10][17]", (Image)sender);
        }
        private void MinButton_MouseLeave(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[9][17]", (Image)sender);

        }
        private void MinButton_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[8][17]", (Image)sender);

        }

        private void MinButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            new SetImgBinding("Rows[10][17]", (Image)sender);

            // Owner must be assigned before this runs, or this line throws NullReferenceException.
            this.Owner.WindowState = WindowState.Minimized;
            this.main_win.MiniMainWin();

            m_bMin = true;
        }
    }
}
