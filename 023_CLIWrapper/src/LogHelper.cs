/*
 * Formats text messages, copies each one into unmanaged memory as ANSI, passes it to
 * LogThingy.LogMessage on the logger from GetLogger, then frees the copy. Error, Warn and Info add
 * a level tag, and Log sends the text unchanged. GetRegValue reads an integer from a fixed HKLM
 * subkey and logs whether it is positive. Every message is sent with the same 0x10000000 value.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

public class LogHelper
{
    public static void Init()
    {
        unsafe
        {
            // Calls GetLogger once before any message is logged; the returned logger is not
            // stored, and each logging method fetches it again.
            LogThingy.GetLogger();
        }
    }

    public static void Error(string _message)
    {
        unsafe
        {
            // StringToHGlobalAnsi allocates unmanaged memory, so the buffer has to be released
            // with FreeHGlobal once LogMessage returns.
            sbyte* mcuAnsiMessage = (sbyte*)Marshal.StringToHGlobalAnsi(String.Format("ERROR - {0}", _message)).ToPointer();        
            LogThingy.LogMessage(LogThingy.GetLogger(), 0x10000000, mcuAnsiMessage);
            Marshal.FreeHGlobal(new IntPtr(mcuAnsiMessage));
        }
    }

    public static void Warn(string _message)
    {
        unsafe
        {
            // "WARN" and "INFO" are padded with a trailing space so their dash lines up with the
            // one in "ERROR - ".
            sbyte* mcuAnsiMessage = (sbyte*)Marshal.StringToHGlobalAnsi(String.Format("WARN  - {0}", _message)).ToPointer();
            LogThingy.LogMessage(LogThingy.GetLogger(), 0x10000000, mcuAnsiMessage);
            Marshal.FreeHGlobal(new IntPtr(mcuAnsiMessage));
        }
    }

    public static void Info(string _message)
    {
        unsafe
        {
            sbyte* mcuAnsiMessage = (sbyte*)Marshal.StringToHGlobalAnsi(String.Format("INFO  - {0}", _message)).ToPointer();
            LogThingy.LogMessage(LogThingy.GetLogger(), 0x10000000, mcuAnsiMessage);
            Marshal.FreeHGlobal(new IntPtr(mcuAnsiMessage));
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private static bool GetRegValue(string _key)
    {
        unsafe
        {
            RegistryKey rkey = null;
            bool result = false;
            Exception outerException = null;
            Exception innerException = null;
            try
            {
                // The key is opened read-only, and if the subkey is absent rkey is null, so
                // nothing is read and result stays false.
                rkey = Registry.LocalMachine.OpenSubKey(@"Software\ValdeZo\SAplayer\Journal", RegistryKeyPermissionCheck.ReadSubTree);            
                if (rkey != null)
                {
                    try
                    {
                        // The cast throws if the value is missing or is not an int; a value of 0
                        // or -1 leaves result false, and 1 makes it true.
                        int keyValue = (int)rkey.GetValue(_key, null);
                        rkey.Close();
                        if (keyValue > 0)
                            result = true;
                    }
                    catch (Exception eInternal)
                    {
                        innerException = eInternal;
                        rkey.Close();
                        // The key is closed first, then the exception is rethrown so the outer
                        // catch logs it and the method still returns false.
                        throw innerException;
                    }
                }            
            }
            catch (Exception e)
            {
                outerException = e;
                Log("PlayerCase::GetRegValue: Error");
                Log( outerException.ToString() );                    
            }            
            
            // The outcome is logged on every path, for example "JOURNAL: name = False", because a
            // bool formats as True or False.
            sbyte* mcuAnsiMessage = (sbyte*)Marshal.StringToHGlobalAnsi("JOURNAL: " + _key + " = " + result).ToPointer();
            LogThingy.LogMessage(LogThingy.GetLogger(), 0x10000000, mcuAnsiMessage);
            Marshal.FreeHGlobal(new IntPtr(mcuAnsiMessage));            
            return result;         
        }        
    }

    private static void Log(string _message)
    {
        unsafe
        {
            // Unlike Error, Warn and Info, this adds no level prefix.
            sbyte* mcuAnsiMessage = (sbyte*)Marshal.StringToHGlobalAnsi(_message).ToPointer();
            LogThingy.LogMessage(LogThingy.GetLogger(), 0x10000000, mcuAnsiMessage);
            Marshal.FreeHGlobal(new IntPtr(mcuAnsiMessage));
        }
    }
}
