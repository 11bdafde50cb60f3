using System.Windows;

namespace fenvania
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The first command-line argument, set by App at start-up.
        /// </summary>
        public static string command_line = "";

        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
