/*
 * Runs a small borderless address-bar window that controls a Windows Forms WebBrowser handed in
 * through SetBrower. The constructor applies the main window's current skin and subscribes to
 * later skin changes. It places the window at the top of the screen, centred for the current
 * resolution and DPI, and lays out the back, forward, refresh buttons and an address box on the
 * canvas. Browser events then keep the back and forward buttons enabled or dimmed, and Enter in
 * the address box navigates. SetThreePicBtnBinding binds a three-state image button's brushes to
 * data paths and gives it a skin style that follows resource changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Data;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Shapes;
using System.Windows.Automation;
using System.Windows.Interop;


namespace fenvania
{
    /// <summary>
    /// AddressDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class AddressDisplay : Window
    {
        MainWindow main_win;

        /// <summary>
        /// Loads the skin's data table as DataContext for the image bindings. It then loads that
        /// skin folder's Dictionary.xaml as this window's resources and shares the dictionary with
        /// the main window.
        /// </summary>
        private void main_win_ChangeSkin(string foldername)
        {
            DataTable dt = new DataTable();

            if (foldername == "skin\\default\\")
            {
                dt = GetSkin.GetDefaultSkin();
            }
            else
            {
                dt = GetSkin.GetSpecialSkin(foldername);
                this.DataContext = null;
            }
            this.DataContext = dt;
            string path = CommonStringPath.commonpath + foldername + "\\Dictionary.xaml";
            System.Uri resourceLocater = new System.Uri(path, System.UriKind.Absolute);
            ResourceDictionary dictionary1 = new ResourceDictionary();
            dictionary1.Source = resourceLocater;
            this.Resources = dictionary1;
            main_win.resource = dictionary1;
        }

        System.Windows.Forms.WebBrowser m_WebBrower;

        TextBox AddressEdit = new TextBox();

        public AddressDisplay(MainWindow mainwindow)
        {
            InitializeComponent();
            main_win = mainwindow;

            // Applying the current skin before subscribing means the window is skinned even if no
            // change event ever fires.
            main_win_ChangeSkin(main_win.skinfolder);
            main_win.uifunc.ChangeSkin += new ChangeSkinDelegate(main_win_ChangeSkin);

            this.WindowStartupLocation = WindowStartupLocation.Manual;
            Size res = common.GetCurrentResolution();
            DPI dpi = common.GetCurrentDPI();
            this.Width = 500;
            this.Height = 54;

            this.Top = 0;
            // Centres the window horizontally using its DPI-scaled width, e.g. screen width 1920
            // with dpi_x 1.25 gives (1920 - 400) / 2 = 760.
            this.Left = (res.Width - this.Width / dpi.dpi_x) / 2;

            // Scaling the canvas by 1/dpi lets the fixed layout coordinates below be written in
            // unscaled units.
            MainCanvas.RenderTransform = new ScaleTransform(1.0 / dpi.dpi_x, 1.0 / dpi.dpi_y, 0, 0);

            InitWindow();
        }

        /// <summary>
        /// Sizes the image, then passes the binding path and image to SetImgBinding; that instance
        /// is not kept here.
        /// </summary>
        private void SetImage(Image image, double width, double height, string path)
        {
            image.Width = width;
            image.Height = height;
            SetImgBinding image_binding = new SetImgBinding(path, image);

            image.Visibility = Visibility.Visible;
            image.Stretch = Stretch.Fill;
        }

        /// <summary>
        /// Positions controls in canvas coordinates before the DPI scale is applied. The address
        /// box is created in code, not in markup, so it is added to MainCanvas here.
        /// </summary>
        private void InitWindow()
        {
            SetImage(BkImage, this.Width, this.Height, "Rows[1][21]");

            BackButton.Width = 39;
            BackButton.Height = 31;
            Canvas.SetLeft(BackButton, 17);
            Canvas.SetTop(BackButton, 10);
            BackButton.Click += new System.Windows.RoutedEventHandler(BackButton_Click);

            GoButton.Width = 39;
            GoButton.Height = 31;
            Canvas.SetLeft(GoButton, 70);
            Canvas.SetTop(GoButton, 10);
            GoButton.Click += new System.Windows.RoutedEventHandler(GoButton_Click);

            Canvas.SetLeft(AddressEdit, 115);
            Canvas.SetTop(AddressEdit, 10);
            AddressEdit.Width = 300;
            AddressEdit.Height = 26;
            MainCanvas.Children.Add(AddressEdit);
            AddressEdit.KeyDown += new System.Windows.Input.KeyEventHandler(AddressEdit_KeyDown);

            RefreshButton.Width = 39;
            RefreshButton.Height = 31;
            Canvas.SetLeft(RefreshButton, 450);
            Canvas.SetTop(RefreshButton, 10);
            RefreshButton.Click += new System.Windows.RoutedEventHandler(RefreshButton_Click);

            // Back and forward start disabled and dimmed until the browser reports history through
            // the CanGo events, so the conditionals below always take the 0.3 branch at this
            // point.
            BackButton.IsEnabled = false;
            GoButton.IsEnabled = false;

            if (!BackButton.IsEnabled)
            {
                BackButton.Opacity = 0.3;
            }
            else
            {
                BackButton.Opacity = 1.0;
            }
            if (!GoButton.IsEnabled)
            {
                GoButton.Opacity = 0.3;
            }
            else
            {
                GoButton.Opacity = 1.0;
            }

            RefreshButton.IsEnabled = true;
            RefreshButton.Opacity = 1.0;
        }

        private void AddressEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Navigates only on Enter and requires SetBrower to have been called first, since
            // m_WebBrower is otherwise null.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string text = AddressEdit.Text;
                m_WebBrower.Navigate(text);
            }
        }

        private void Win_Closing(object sender, CancelEventArgs e)
        {
            // Cancels every close request, so the window stays open while this handler is
            // attached.
            e.Cancel = true;
        }

        /// <summary>
        /// Only shows the URL in the address box; it does not navigate.
        /// </summary>
        public void SetUrl(string url)
        {
            AddressEdit.Text = url;
        }

        /// <summary>
        /// Attaches the history events that drive the back and forward button state; the other
        /// handlers all use this browser.
        /// </summary>
        public void SetBrower(System.Windows.Forms.WebBrowser wb)
        {
            m_WebBrower = wb;
            m_WebBrower.CanGoBackChanged += new EventHandler(wb_CanGoBackChanged);
            m_WebBrower.CanGoForwardChanged += new EventHandler(wb_CanGoForwardChanged);
        }

        private void RefreshButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_WebBrower.Refresh();
        }

        private void wb_CanGoBackChanged(object sender, EventArgs e)
        {
            BackButton.IsEnabled = m_WebBrower.CanGoBack;
            if (!BackButton.IsEnabled)
            {
                BackButton.Opacity = 0.3;
            }
            else
            {
                BackButton.Opacity = 1.0;
            }
        }

        private void wb_CanGoForwardChanged(object sender, EventArgs e)
        {
            GoButton.IsEnabled = m_WebBrower.CanGoForward;
            if (!GoButton.IsEnabled)
            {
                GoButton.Opacity = 0.3;
            }
            else
            {
                GoButton.Opacity = 1.0;
            }
        }

        private void BackButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_WebBrower.GoBack();
        }

        private void GoButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_WebBrower.GoForward();
        }
    }
    /// <summary>
    /// Creates a separate ImageBrush for the normal, mouse-over and pressed states and binds each
    /// brush's ImageSource to the given path. The style is set with SetResourceReference, so it
    /// resolves dynamically and updates when the resource dictionary is swapped by a skin change.
    /// </summary>
    internal class SetThreePicBtnBinding
    {
        public SetThreePicBtnBinding(ThreePicButton threepicbtn, string normal_path, string mouseover_path, string pressed_path)
        {
            ImageBrush normal_background = new ImageBrush();
            threepicbtn.NormalBackground = normal_background;
            Binding img_source_binding1 = new Binding();
            img_source_binding1.Path = new PropertyPath(normal_path);
            BindingOperations.SetBinding(threepicbtn.NormalBackground, ImageBrush.ImageSourceProperty, img_source_binding1);

            ImageBrush mouseover_background = new ImageBrush();
            threepicbtn.MouseOverBackground = mouseover_background;
            Binding img_source_binding2 = new Binding();
            img_source_binding2.Path = new PropertyPath(mouseover_path);
            BindingOperations.SetBinding(threepicbtn.MouseOverBackground, ImageBrush.ImageSourceProperty, img_source_binding2);

            ImageBrush pressed_background = new ImageBrush();
            threepicbtn.PressedBackground = pressed_background;
            Binding img_source_binding3 = new Binding();
            img_source_binding3.Path = new PropertyPath(pressed_path);
            BindingOperations.SetBinding(threepicbtn.PressedBackground, ImageBrush.ImageSourceProperty, img_source_binding3);

            threepicbtn.SetResourceReference(ThreePicButton.StyleProperty, "button_threepic");
        }
    }
}
