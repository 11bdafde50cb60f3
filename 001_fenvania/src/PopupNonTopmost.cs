using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace fenvania
{
    /// <summary>
    /// A Popup that, once open, is taken out of the topmost band, so it does not float above
    /// other programs' windows as a plain Popup does.
    /// </summary>
    public class PopupNonTopmost : Popup
    {
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;

        protected override void OnOpened(EventArgs e)
        {
            HwndSource source = PresentationSource.FromVisual(Child) as HwndSource;
            if (source != null)
            {
                OneInstance.OneInstance.SetWindowPos(source.Handle, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
            }
            base.OnOpened(e);
        }
    }
}
