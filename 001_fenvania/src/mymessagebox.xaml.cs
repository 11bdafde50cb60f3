using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace fenvania
{
    public partial class MyMessageBox : Window
    {
        /// <summary>
        /// Backing delegate behind clickEvent. It is called with 1 after the left button and with 0
        /// after the right button, and it stays null while nobody subscribes.
        /// </summary>
        private WarningclickDelegate ad;

        private MainWindow main_win;

        /// <summary>
        /// A private event over ad. The public clickEvent forwards its add and remove calls here,
        /// so every subscriber ends up in ad.
        /// </summary>
        private event WarningclickDelegate _clickEvent
        {
            add
            {
                ad += value;
            }
            remove
            {
                ad -= value;
            }
        }

        public event WarningclickDelegate clickEvent
        {
            add
            {
                this._clickEvent += value;
            }
            remove
            {
                this._clickEvent -= value;
            }
        }

        /// <summary>
        /// Two-button form. The title always comes from CommonString.strWarning, and only the body
        /// text and the two button captions come from the arguments.
        /// </summary>
        public MyMessageBox(string strwarning, string strleftbutton, string strrightbutton, MainWindow mainwindow)
        {
            InitializeComponent();
            errstr.Text = CommonString.strWarning;
            tp_cancel.Content = strrightbutton;
            tp_tryA.Content = strleftbutton;
            main_win = mainwindow;
            // The current skin is applied once here, and the subscription on the next line applies
            // every later skin change to this window too.
            main_win_ChangeSkin(main_win.skinfolder);
            main_win.uifunc.ChangeSkin += main_win_ChangeSkin;
            warstr.Text = strwarning;
            // The window covers the main window's current resolution from the top-left corner and
            // is owned by it, while the visible dialog is the 416 by 308 viewbox inside it.
            Width = main_win.cur_resolution.Width;
            Height = main_win.cur_resolution.Height;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Top = 0.0;
            Left = 0.0;
            Owner = main_win;
            var currentDpi = common.GetCurrentDPI();
            if (main_win.bOpenAni)
            {
                viewbox.Stretch = Stretch.Fill;
                // When animation is on, the popup animation sizes the viewbox and the constructor
                // returns early, so the static sizing and centring below are skipped.
                new Popup_Animation(viewbox, 416.0/currentDpi.dpi_x, 308.0/currentDpi.dpi_y, Width/currentDpi.dpi_x, Height/currentDpi.dpi_y, true).sb.Begin(viewbox, true);
                return;
            }
            viewbox.Stretch = Stretch.Fill;
            viewbox.Width = 416.0/currentDpi.dpi_x;
            viewbox.Height = 308.0/currentDpi.dpi_y;
            // Centres the viewbox with the DPI values applied. For example, at 1920 by 1080 with
            // dpi_x and dpi_y of 1.0, Left is (1920-416)/2 = 752 and Top is (1080-308)/2 = 386.
            Canvas.SetLeft(viewbox, ((Width - 416.0)/2.0)/currentDpi.dpi_x);
            Canvas.SetTop(viewbox, ((Height - 308.0)/2.0)/currentDpi.dpi_y);
        }

        /// <summary>
        /// One-button form. It hides tp_cancel and moves tp_tryA to x 155.5; everything else
        /// matches the two-button constructor.
        /// </summary>
        public MyMessageBox(string strwarning, string strbutton, MainWindow mainwindow)
        {
            InitializeComponent();
            errstr.Text = CommonString.strWarning;
            tp_cancel.Visibility = Visibility.Hidden;
            Canvas.SetLeft(tp_tryA, 155.5);
            tp_tryA.Content = strbutton;
            main_win = mainwindow;
            main_win_ChangeSkin(main_win.skinfolder);
            main_win.uifunc.ChangeSkin += main_win_ChangeSkin;
            warstr.Text = strwarning;
            Width = main_win.cur_resolution.Width;
            Height = main_win.cur_resolution.Height;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Top = 0.0;
            Left = 0.0;
            Owner = main_win;
            var currentDpi = common.GetCurrentDPI();
            if (main_win.bOpenAni)
            {
                viewbox.Stretch = Stretch.Fill;
                new Popup_Animation(viewbox, 416.0/currentDpi.dpi_x, 308.0/currentDpi.dpi_y, Width/currentDpi.dpi_x, Height/currentDpi.dpi_y, true).sb.Begin(viewbox, true);
                return;
            }
            viewbox.Stretch = Stretch.Fill;
            viewbox.Width = 416.0/currentDpi.dpi_x;
            viewbox.Height = 308.0/currentDpi.dpi_y;
            Canvas.SetLeft(viewbox, ((Width - 416.0)/2.0)/currentDpi.dpi_x);
            Canvas.SetTop(viewbox, ((Height - 308.0)/2.0)/currentDpi.dpi_y);
        }

        /// <summary>
        /// The default folder loads the default skin table, and any other folder loads that
        /// folder's table. The folder's Dictionary.xaml then becomes this window's resources and is
        /// also stored on main_win.resource.
        /// </summary>
        private void main_win_ChangeSkin(string foldername)
        {
            var dataTable = new DataTable();
            if (foldername == "skin\\default\\")
                dataTable = GetSkin.GetDefaultSkin();
            else
            {
                dataTable = GetSkin.GetSpecialSkin(foldername);
                DataContext = null;
            }
            DataContext = dataTable;
            var uriString = CommonStringPath.commonpath + foldername + "\\Dictionary.xaml";
            // UriKind.Absolute requires CommonStringPath.commonpath to produce an absolute path,
            // or the Uri constructor throws.
            var source = new Uri(uriString, UriKind.Absolute);
            var resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = source;
            Resources = resourceDictionary;
            main_win.resource = resourceDictionary;
        }

        /// <summary>
        /// Replaces the body text and both captions on an existing box, leaving the title
        /// unchanged, so a hidden instance can be reused.
        /// </summary>
        public void ChangeData(string strwarning, string strleftbutton, string strrightbutton)
        {
            warstr.Text = strwarning;
            tp_cancel.Content = strrightbutton;
            tp_tryA.Content = strleftbutton;
        }

        /// <summary>
        /// With animation on, hiding the window and calling the callback wait for the closing
        /// storyboard to finish in sb_Completed_TryAgain. Without animation, both happen at once.
        /// Either way subscribers receive 1.
        /// </summary>
        private void OnWarningTryAgainClicked(object sender, RoutedEventArgs e)
        {
            var currentDpi = common.GetCurrentDPI();
            if (main_win.bOpenAni)
            {
                var popup_Animation = new Popup_Animation(viewbox, 416.0/currentDpi.dpi_x, 308.0/currentDpi.dpi_y, Width/currentDpi.dpi_x, Height/currentDpi.dpi_y, false);
                popup_Animation.sb.Completed += sb_Completed_TryAgain;
                popup_Animation.sb.Begin(viewbox, true);
                return;
            }
            // The window is hidden, not closed, so the instance can be shown again later.
            Hide();
            if (ad != null)
                ad(1);
        }

        /// <summary>
        /// Storyboard completion for the left button: hides the window, then reports 1.
        /// </summary>
        private void sb_Completed_TryAgain(object sender, EventArgs e)
        {
            Hide();
            if (ad != null)
                ad(1);
        }

        /// <summary>
        /// Same flow as the left button, but subscribers receive 0.
        /// </summary>
        private void OnWarningCancelClicked(object sender, RoutedEventArgs e)
        {
            var currentDpi = common.GetCurrentDPI();
            if (main_win.bOpenAni)
            {
                var popup_Animation = new Popup_Animation(viewbox, 416.0/currentDpi.dpi_x, 308.0/currentDpi.dpi_y, Width/currentDpi.dpi_x, Height/currentDpi.dpi_y, false);
                popup_Animation.sb.Completed += sb_Completed_Cancel;
                popup_Animation.sb.Begin(viewbox, true);
                return;
            }
            Hide();
            if (ad != null)
                ad(0);
        }

        /// <summary>
        /// Storyboard completion for the right button: hides the window, then reports 0.
        /// </summary>
        private void sb_Completed_Cancel(object sender, EventArgs e)
        {
            Hide();
            if (ad != null)
                ad(0);
        }
    }
}
