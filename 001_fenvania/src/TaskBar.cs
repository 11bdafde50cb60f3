/*
 * Shows, hides or sets the auto-hide state of the window whose class is Shell_TrayWnd, using
 * user32 and shell32 calls. Each member looks up the handle again with FindWindowA, so no handle
 * is kept between calls.
 */
using System;
using System.Runtime.InteropServices;

namespace fenvania
{
    public class TaskBar
    {
        /// <summary>
        /// These two are bit flags, combined with OR into APPBARDATA.lParam.
        /// </summary>
        private const int ABS_AUTOHIDE = 1;
        private const int ABS_ONTOP = 2;
        /// <summary>
        /// Message code passed to SHAppBarMessage.
        /// </summary>
        private const int ABM_SETSTATE = 10;

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindowA(string lp1, string lp2);

        [DllImport("user32.dll")]
        private static extern IntPtr ShowWindow(IntPtr hWnd, int _value);

        [DllImport("shell32.dll")]
        private static extern int SHAppBarMessage(int dwMessage, ref APPBARDATA pData);


        /// <summary>
        /// 使窗口进入前台
        /// </summary>
        /// <param name="hWnd">标识将被激活的窗口的句柄。</param>
        /// <returns>如果窗口将被激活则为非零。如果窗口不激活，则为零。</returns>
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// 显示任务栏
        /// </summary>
        public static void Show()
        {
            // Show makes the tray window visible again and brings it to the foreground.
            IntPtr handle = FindWindowA("Shell_TrayWnd", string.Empty);
            ShowWindow(handle, 5);
            // The result of SetForegroundWindow is ignored.
            SetForegroundWindow(handle);
        }

        /// <summary>
        /// 隐藏任务栏
        /// </summary>
        public static void Hide()
        {
            IntPtr handle = FindWindowA("Shell_TrayWnd", string.Empty);
            ShowWindow(handle, 0);
        }

        /// <summary>
        /// 自动隐藏
        /// </summary>
        public static bool AutoHide
        {
            // The property has a setter only, so the current state cannot be read back through it.
            set
            {
                // cbSize is set to the structure size before the call.
                APPBARDATA abd = new APPBARDATA();
                abd.cbSize = Marshal.SizeOf(typeof(APPBARDATA));
                abd.hwnd = FindWindowA("Shell_TrayWnd", string.Empty);

                if (value)
                {
                    // With both flags set, lParam is 2 | 1 = 3.
                    abd.lParam = ABS_ONTOP | ABS_AUTOHIDE;
                    SHAppBarMessage(ABM_SETSTATE, ref abd);
                }
                else
                {
                    // Only the on-top bit is set, so auto-hide is turned off while on-top is kept.
                    abd.lParam = ABS_ONTOP;
                    SHAppBarMessage(ABM_SETSTATE, ref abd);
                }
            }
        }

        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Passed by ref to native code, so the field order and types set the layout, and
        /// reordering them would break it.
        /// </summary>
        private struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hwnd;
            public int uCallbackMessage;
            public int uEdge;
            public RECT rc;
            public int lParam;
        }
    }

}
