/*
 * A user control that shows the add-playlist label and passes a left-button release on its image
 * to the handlers added through clickEvent, which are kept in the delegate field w.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace fenvania
{
    /// <summary>
    /// newplaylist2.xaml 的交互逻辑
    /// </summary>
    public partial class newplaylist2 : UserControl
    {
        public event NewPlyDelegate2 clickEvent
        {
            add { w += value; }
            remove { w -= value; }
        }
        private event NewPlyDelegate2 _clickEvent
        {
            add { w += value; }
            remove { w -= value; }
        }
        /// <summary>
        /// Both event accessors add to and remove from this one delegate, so handlers from either
        /// are invoked together.
        /// </summary>
        NewPlyDelegate2 w;
        public newplaylist2(double width)
        {
            InitializeComponent();
            lb_1.Content = CommonString.strAddNewPly;
            this.Width = width;
            // The line image is given the same width as the control.
            img_line.Width = width;
        }
        private void img_addlist_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            w();
        }
    }
}
