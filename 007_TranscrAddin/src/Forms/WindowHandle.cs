/*
 * Presents a stored integer window handle as an IWin32Window for WinForms calls.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TranscrAddin.Forms
{
    [ComVisible(false)]
    class WindowHandle : IWin32Window
    {
        internal int hwndWord;

        public IntPtr Handle
        {
            // Widens the int to IntPtr on each read.
            get { return (IntPtr)hwndWord; }
        }
    }
}
