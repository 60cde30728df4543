using System.Diagnostics;

/// <summary>
/// The wrapper's logger. Nothing opens a native journal (the journal settings LogHelper could read
/// are read by no caller), so the logger is null and messages go to the trace listeners.
/// </summary>
internal static class LogThingy
{
    internal static unsafe JOURNAL* GetLogger()
    {
        return null;
    }

    internal static unsafe void LogMessage(JOURNAL* _journal, uint _flags, sbyte* _message)
    {
        Trace.WriteLine(new string(_message), "CLIWrapper");
    }
}
