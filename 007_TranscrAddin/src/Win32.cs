/*
 * Declares P/Invoke signatures for user32 and kernel32 functions. They are used to find, inspect,
 * reparent and restyle windows, to install a keyboard hook and to set the thread locale. Most
 * window handles are passed as int. The class holds no state, and callers own every handle and
 * hook they obtain.
 */
using System;
using System.Runtime.InteropServices;  // for unmanaged code
using System.Text;  // Для чтения из нативного кода
using System.Drawing;
using System.Windows;
using System.Windows.Interop;

namespace TranscrAddin.Forms
{
    [ComVisible(false)]
    public class Win32
    {
        #region FindWindow
        /// <summary>
        /// Returns 0 when no window matches; a null argument matches any class or any title.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(
            string lpClassName,
            string lpWindowName);
        #endregion
        #region GetForegroundWindow
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        public static extern int GetForegroundWindow();
        #endregion
        #region SetForegroundWindow
        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern int SetForegroundWindow(int hWnd);
        #endregion
        #region EnumChildWindows
        /// <summary>
        /// The callback returns true to continue the enumeration or false to stop it.
        /// </summary>
        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("User32.dll", EntryPoint = "EnumChildWindows")]
        public static extern bool EnumChildWindows(int hWndParent, EnumWindowsProc lpEnumFunc, int lParam);
        #endregion
        #region SetWindowTextW
        [DllImport("User32.dll", EntryPoint = "SetWindowText")]
        public static extern int SetWindowText(int hWnd, string s);
        #endregion
        #region GetWindowTextW
        /// <summary>
        /// nMaxCount counts the terminating null, so size the StringBuilder as GetWindowTextLength
        /// + 1; a 5-character title needs capacity 6. The return value is the number of characters
        /// copied, not counting the null.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetWindowText")]
        public static extern int GetWindowText(int hWnd, StringBuilder s, int nMaxCount);
        #endregion
        #region GetWindowText
        [DllImport("User32.dll", EntryPoint = "GetWindowTextLength")]
        public static extern int GetWindowTextLength(int hwnd);
        #endregion
        #region GetDesktopWindow
        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        public static extern int GetDesktopWindow();
        #endregion
        #region SetParent
        [DllImport("User32.dll", EntryPoint = "SetParent")]
        public static extern int SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        #endregion
        #region GetWindowRect
        /// <summary>
        /// The native RECT is four ints in the order left, top, right, bottom, so through this
        /// overload the Rectangle's X, Y, Width and Height receive those four values.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        public static extern bool GetWindowRect(int hWnd, ref Rectangle lpRect);

        /// <summary>
        /// Field order matches the native RECT: left, top, right, bottom.
        /// </summary>
        [ComVisible(false)]
        public struct myRECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        public static extern bool GetWindowRect(int hWnd, ref myRECT lpRect);
        #endregion
        #region GetClientRect
        [DllImport("user32.dll", EntryPoint = "GetClientRect")]
        public static extern bool GetClientRect(int hWnd, ref Rectangle lpRect);
        #endregion
        #region GetWindow
        [DllImport("user32.dll", EntryPoint = "GetWindow")]
        public static extern int GetWindow(int hWnd, uint wCmd);
        #endregion
        #region IsWindowVisible
        [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
        public static extern bool IsWindowVisible(int hWnd);
        #endregion
        #region SetWindowLongPtr
        /// <summary>
        /// user32 exports SetWindowLongPtr only on 64-bit Windows; a 32-bit process uses the
        /// GetWindowLong/SetWindowLong pair below.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        public static extern IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        #endregion
        #region SetWindowLong
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int GetWindowLong(IntPtr _hwnd, int _index);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int SetWindowLong(IntPtr _hwnd, int _index, int _newStyle);
        #endregion
        #region SetWindowsHookEx
        /// <summary>
        /// Standard Win32 values: the hook type for keyboard messages, and the nCode a hook
        /// procedure must process rather than just pass on.
        /// </summary>
        public const int WH_KEYBOARD = 2;
        public const int HC_ACTION = 0;

        /// <summary>
        /// The caller must keep the delegate given to SetWindowsHookEx referenced for as long as
        /// the hook is installed; otherwise the garbage collector can free it while native code
        /// still calls it.
        /// </summary>
        public delegate IntPtr HookHandlerDelegate(int _nCode, IntPtr _wParam, ref KbHookStruct _lParam);

        /// <summary>
        /// Field order follows the native KBDLLHOOKSTRUCT.
        /// </summary>
        public struct KbHookStruct
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }

        /// <summary>
        /// Returns IntPtr.Zero on failure; SetLastError lets the caller read the error code through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(int _idHook, HookHandlerDelegate callbackPtr, IntPtr _hInstance, uint _dwThreadId);
        #endregion
        #region CallNextHookEx
        /// <summary>
        /// A hook procedure calls this to pass the event to the next hook in the chain.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr CallNextHookEx(IntPtr _hhk, int _nCode, IntPtr _wParam, ref KbHookStruct _lParam);
        #endregion
        #region GetModuleHandle
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetModuleHandle(string lpModuleName);
        #endregion
        #region GetWindowThreadProcessId
        /// <summary>
        /// Returns the ID of the thread that created the window and writes that thread's process ID
        /// into the out parameter.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(int hWnd, out int lpdwProcessId);
        #endregion
        #region GetAncestor
        /// <summary>
        /// The flags value chooses whether the parent, the root or the root owner is returned.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetAncestor")]
        public static extern IntPtr GetAncestor(IntPtr _hWndChild, uint flags);
        #endregion
        #region GetCurrentThreadId
        [DllImport("Kernel32.dll")]
        public static extern IntPtr GetCurrentThreadId();
        #endregion
        #region SetThreadLocale
        /// <summary>
        /// nLocale is a Windows locale identifier (LCID).
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetThreadLocale(uint nLocale);
        #endregion
    }
}
