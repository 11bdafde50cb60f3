using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace fenvania
{
    /// <summary>
    /// A WebBrowser that raises BeforeNewWindow (with WebBrowserExtendedNavigatingEventArgs) when a
    /// page asks for a new window; a handler that sets Cancel keeps the browser from opening one.
    /// The browser's NewWindow3 event is taken from its DWebBrowserEvents2 connection point.
    /// </summary>
    public class ExtendWebBrowser : WebBrowser
    {
        public event EventHandler BeforeNewWindow;

        private AxHost.ConnectionPointCookie cookie;

        protected override void CreateSink()
        {
            base.CreateSink();
            cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, new WebBrowserEventSink(this), typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (cookie != null)
            {
                cookie.Disconnect();
                cookie = null;
            }
            base.DetachSink();
        }

        private void OnBeforeNewWindow(WebBrowserExtendedNavigatingEventArgs e)
        {
            if (BeforeNewWindow != null)
            {
                BeforeNewWindow(this, e);
            }
        }

        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        public interface DWebBrowserEvents2
        {
            [DispId(273)]
            void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel,
                [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        }

        [ClassInterface(ClassInterfaceType.None)]
        private class WebBrowserEventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly ExtendWebBrowser browser;

            public WebBrowserEventSink(ExtendWebBrowser browser)
            {
                this.browser = browser;
            }

            public void NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
            {
                WebBrowserExtendedNavigatingEventArgs args = new WebBrowserExtendedNavigatingEventArgs(bstrUrl, null);
                browser.OnBeforeNewWindow(args);
                Cancel = args.Cancel;
            }
        }
    }
}
