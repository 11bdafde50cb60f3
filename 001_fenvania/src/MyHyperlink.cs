using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Diagnostics;

namespace fenvania
{
	/// <summary>
	/// A hyperlink that opens its target outside the app through the system's default handler.
	/// </summary>
	public class MyHyperlink : Hyperlink
    {
        public MyHyperlink()
        {
            this.ToolTip = "Ctrl Click to Open";
            this.RequestNavigate += new RequestNavigateEventHandler(MyHyperlink_RequestNavigate);
        }
        void MyHyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Runs whatever the URI resolves to through the shell.
            Process.Start(e.Uri.ToString());
        }
    }
}
