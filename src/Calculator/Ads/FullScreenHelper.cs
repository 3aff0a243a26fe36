/*
 * Tells whether the foreground window fills its whole screen by asking user32 for that window and
 * its rectangle, then comparing the rectangle with the bounds Windows Forms reports for the screen
 * the window is on.
 */
using System;
using System.Runtime.InteropServices;

namespace Calculator.Ads
{
    /// <summary>
    /// 检查是否有全屏程序
    /// </summary>
    public static class FullScreenHelper
    {
        /// <summary>
        /// Laid out as the Win32 RECT that GetWindowRect fills, in screen coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetShellWindow();

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        /// <summary>
        /// Whether the foreground window, other than the desktop and shell, covers its whole
        /// screen.
        /// </summary>
        public static bool IsFullScreenApplication()
        {
            var hwnd = GetForegroundWindow();
            // Zero means there is no foreground window; the desktop and shell windows are left
            // out, as they are not taken for a full-screen application.
            if (hwnd == IntPtr.Zero || hwnd == GetDesktopWindow() || hwnd == GetShellWindow())
            {
                return false;
            }
            // When the call fails, rect holds nothing usable, so the answer is false.
            if (!GetWindowRect(hwnd, out var rect))
            {
                return false;
            }
            var bounds = System.Windows.Forms.Screen.FromHandle(hwnd).Bounds;
            // The window must reach or pass every edge: on a 1920×1080 screen at (0,0), a rect
            // from (0,0) to (1920,1080) matches, but one whose bottom is 1040 does not.
            return rect.Left <= bounds.Left && rect.Top <= bounds.Top
                && rect.Right >= bounds.Right && rect.Bottom >= bounds.Bottom;
        }
    }
}
