/*
 * Sizes this user control and its wrap panel, canvas and stack panel from the main window's
 * current resolution. Each element is inset from the full width and height by a fixed number of
 * pixels.
 */
using System.Windows;
using System.Windows.Controls;

namespace fenvania {
    /// <summary>
    /// content_list_sub
    /// </summary>
    public partial class content_list_sub : System.Windows.Controls.UserControl {

        public content_list_sub(MainWindow mainwindow)
        {
            InitializeComponent();
            this.Width = mainwindow.cur_resolution.Width;
            this.Height = mainwindow.cur_resolution.Height - 180;
            // With a 1920x1080 resolution, the wrap panel gets 1811 by 900, the canvas 1811 by 865
            // and the stack panel 1795 by 833.
            sub_wrappanel.Width = mainwindow.cur_resolution.Width - 109;
            sub_wrappanel.Height = mainwindow.cur_resolution.Height - 180;
            sub_canvas.Width = mainwindow.cur_resolution.Width - 109;
            sub_canvas.Height = mainwindow.cur_resolution.Height - 215;
            sub_stackpanel.Width = mainwindow.cur_resolution.Width - 125;
            sub_stackpanel.Height = mainwindow.cur_resolution.Height - 247;
        }
    }
}
