/*
 * Sends and receives string messages between windows through WM_COPYDATA: SendWindowsStringMessage
 * encodes the text as UTF-8 and passes it with an integer id, and GetMessage turns the lParam a
 * receiver gets back into that id and text. GetWindowId looks the target window up by class and
 * title.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Provides message sending functionality between windows.
	/// </summary>
	/// <remarks>
	/// http://www.extanz.com/support/programming_examples/windows_interprocess_sendmessage.aspx
	/// </remarks>
	public class WindowMessenger
    {
        /// <summary>
        /// Copydata flag.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
        struct COPYDATASTRUCT1
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)] 
			public string lpData;
        } 

        /// <summary>
        /// Matches the Win32 COPYDATASTRUCT layout with the payload as a raw pointer, so any bytes
        /// can be sent, not only an ANSI string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
        public struct COPYDATASTRUCT2
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        } 

        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
        public struct Message
        {
            public int id;
            public string message;
        } 

        [DllImport("User32.dll")]
        internal static extern IntPtr FindWindow(string lpClassName,string lpWindowName);

        [DllImport("User32.dll")]
        static extern int SendMessage (int hWnd, int Msg, 
                                       int wParam, ref COPYDATASTRUCT1 lParam);

        [DllImport("User32.dll")]
        static extern int SendMessage (int hWnd, int Msg, 
                                       int wParam, ref COPYDATASTRUCT2 lParam);

        [DllImport("User32.dll")]
        static extern int PostMessage (int hWnd, int Msg, 
                                       int wParam, ref COPYDATASTRUCT1 lParam);

        public static Message GetMessage(IntPtr message)
        {
			Message result;
			result = new Message();

            COPYDATASTRUCT2 CD1 = (COPYDATASTRUCT2)System.Runtime.InteropServices.Marshal.PtrToStructure(message, typeof(COPYDATASTRUCT2));
            // With no payload the returned Message keeps id 0 and a null message, even when dwData
            // was set.
            if (CD1.cbData > 0)
            {
                byte[] bytMsg = new byte[CD1.cbData];
                System.Runtime.InteropServices.Marshal.Copy(CD1.lpData, bytMsg, 0, CD1.cbData);
                result.id = (int)CD1.dwData;
                unsafe
                {
                    fixed (byte* bpMsg = bytMsg)
                    {
                        // Exactly cbData bytes are decoded, so the text needs no terminating zero;
                        // lengths count bytes, so "é" takes 2.
                        result.message = new string((sbyte*)bpMsg, 0, CD1.cbData, Encoding.UTF8);
                    }
                }
            }

            return result;
        }

        //SEND THE MESSAGE - HWND TargetHandle IS THE HANDLE OF THE WINDOW WE SEND THE MESSAGE TO
        public static int SendWindowsStringMessage(int hWnd, int id, string msg)
        {
			int result = 0;
            // A zero or negative handle sends nothing and returns 0.
            if (hWnd > 0)
            {
                byte[] sarr = System.Text.Encoding.UTF8.GetBytes(msg);
                int len = sarr.Length;
                IntPtr buf = Marshal.AllocHGlobal(len);
                try
                {
                    Marshal.Copy(sarr, 0, buf, len);
                    COPYDATASTRUCT2 cds;
                    cds.dwData = (IntPtr)id;
                    cds.lpData = buf;
                    cds.cbData = len;
                    // SendMessage returns only after the target window has handled WM_COPYDATA, so
                    // the buffer can be freed right after in the finally block. The target's own
                    // handle is also passed as wParam.
                    result = SendMessage(hWnd, WM_COPYDATA, hWnd, ref cds);
                }
                finally
                {
                    Marshal.FreeHGlobal(buf);
                }
            }
			return result;
        }

        public static IntPtr GetWindowId(string className, string windowName)
        {
            // FindWindow returns IntPtr.Zero when no window matches.
            return FindWindow(className, windowName);
		}
    }
}
