/*
 * Handles application startup: when the process gets command-line arguments, the first one is
 * stored in MainWindow.command_line. It also declares the shell32 call for setting an explicit app
 * user model ID.
 */
using System.Windows;
using System.Runtime.InteropServices; 

namespace fenvania
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        [DllImport("shell32.dll")]
        public static extern void SetCurrentProcessExplicitAppUserModelID([MarshalAs(UnmanagedType.LPWStr)] string AppID);

        private void app_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length != 0)
            {
                fenvania.MainWindow.command_line = e.Args[0];//獲取命令行參數賦給command_line
            }
        }
    }
}
