/*
 * Event arguments for a browser navigation that carry the read-only target url and frame, and
 * inherit a Cancel flag from CancelEventArgs.
 */
using System.ComponentModel;

namespace fenvania
{
    public class WebBrowserExtendedNavigatingEventArgs : CancelEventArgs
    {
        private string _Url;
        private string _Frame;
        public string Url
        {
            get { return _Url; }
        }
        public string Frame
        {
            get { return _Frame; }
        }

        public WebBrowserExtendedNavigatingEventArgs(string url, string frame)
        {
            _Url = url;
            _Frame = frame;
        }
    }
}
