// Stand-in for the AxShockwaveFlashObjects interop assembly (the Flash player ActiveX control). The
// Flash player is a renderer that can't be had here: this plain Forms Control, which a
// WindowsFormsHost can hold, keeps the movie and scale mode it is given and shows nothing.
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Control
    {
        public string Movie { get; set; }
        public int ScaleMode { get; set; }

        public void Stop()
        {
        }
    }
}
