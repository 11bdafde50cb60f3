using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace fenvania
{
    /// <summary>
    /// A global low-level mouse hook (WH_MOUSE_LL): between Start and Stop it raises MouseDown,
    /// MouseMove and MouseUp for every mouse action on the desktop, even outside the program's
    /// windows, with X and Y in screen pixels.
    /// </summary>
    public class MouseHook
    {
        private const int WH_MOUSE_LL = 14;
        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_RBUTTONUP = 0x205;
        private const int WM_MBUTTONDOWN = 0x207;
        private const int WM_MBUTTONUP = 0x208;

        private delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct MSLLHOOKSTRUCT
        {
            public int x;
            public int y;
            public int mouseData;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;

        private IntPtr hookHandle = IntPtr.Zero;
        // Kept in a field so the collector does not free the callback while Windows still calls it.
        private LowLevelMouseProc hookProc;

        public MouseHook()
        {
            hookProc = new LowLevelMouseProc(HookCallback);
        }

        /// <summary>
        /// Installs the hook; a second Start while it runs keeps the one hook.
        /// </summary>
        public void Start()
        {
            if (hookHandle != IntPtr.Zero)
            {
                return;
            }
            using (ProcessModule module = Process.GetCurrentProcess().MainModule)
            {
                hookHandle = SetWindowsHookEx(WH_MOUSE_LL, hookProc, GetModuleHandle(module.ModuleName), 0);
            }
        }

        public void Stop()
        {
            if (hookHandle != IntPtr.Zero)
            {
                UnhookWindowsHookEx(hookHandle);
                hookHandle = IntPtr.Zero;
            }
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                MSLLHOOKSTRUCT info = (MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MSLLHOOKSTRUCT));
                int message = wParam.ToInt32();
                MouseButtons button = MouseButtons.None;
                if (message == WM_LBUTTONDOWN || message == WM_LBUTTONUP) button = MouseButtons.Left;
                else if (message == WM_RBUTTONDOWN || message == WM_RBUTTONUP) button = MouseButtons.Right;
                else if (message == WM_MBUTTONDOWN || message == WM_MBUTTONUP) button = MouseButtons.Middle;
                MouseEventArgs e = new MouseEventArgs(button, button == MouseButtons.None ? 0 : 1, info.x, info.y, 0);
                if ((message == WM_LBUTTONDOWN || message == WM_RBUTTONDOWN || message == WM_MBUTTONDOWN) && MouseDown != null)
                {
                    MouseDown(this, e);
                }
                else if (message == WM_MOUSEMOVE && MouseMove != null)
                {
                    MouseMove(this, e);
                }
                else if ((message == WM_LBUTTONUP || message == WM_RBUTTONUP || message == WM_MBUTTONUP) && MouseUp != null)
                {
                    MouseUp(this, e);
                }
            }
            return CallNextHookEx(hookHandle, nCode, wParam, lParam);
        }
    }
}
