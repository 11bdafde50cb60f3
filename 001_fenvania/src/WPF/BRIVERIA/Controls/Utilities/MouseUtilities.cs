/*
 * Reads the cursor position in screen pixels with the Win32 GetCursorPos call, then returns it
 * either converted into a visual's coordinate space or unchanged as a screen point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace WPF.BRIVERIA.Controls.Utilities
{
    public class MouseUtilities
    {
      
        /// <summary>
        /// Sequential layout makes the two fields match the point structure that GetCursorPos
        /// fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public Int32 X;
            public Int32 Y;
        };
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hwnd, ref Win32Point pt);
       
        public static Point GetMousePosition(Visual relativeTo)
        {
            Win32Point mouse = new Win32Point();
            GetCursorPos(ref mouse);
            // PointFromScreen throws InvalidOperationException when the visual is not connected to
            // a presentation source.
            return relativeTo.PointFromScreen(new Point((double)mouse.X, (double)mouse.Y));
        }

        public static Point GetGlobeMousePosition(Visual relativeTo)
        {
            Win32Point mouse = new Win32Point();
            GetCursorPos(ref mouse);
            // Returns raw screen pixels with no conversion against relativeTo.
            return new Point((double)mouse.X, (double)mouse.Y);
        }
    }
}
