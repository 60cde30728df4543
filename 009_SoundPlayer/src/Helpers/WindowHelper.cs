using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SoundPlayer.Helpers
{
    /// <summary>
    /// Win32 window calls the player's windows need (user32).
    /// </summary>
    internal static class WindowHelper
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x08000000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// Showing or clicking the window no longer takes the focus from the window that has it.
        /// </summary>
        public static void NoActivate(Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            SetWindowLong(handle, GWL_EXSTYLE, GetWindowLong(handle, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
        }

        /// <summary>
        /// The window's screen rectangle; all zero for a handle that names no window.
        /// </summary>
        public static RECT GetWindowSize(IntPtr handle)
        {
            RECT rect;
            GetWindowRect(handle, out rect);
            return rect;
        }
    }
}
