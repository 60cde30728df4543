using System;
using System.Runtime.InteropServices;

namespace FFMpegInterop
{
    public class Logging
    {
        /// <summary>
        /// Null when no logger is set; callers check for null before each use.
        /// </summary>
        public static unsafe IFFMpegLogger GetLogger()
        {
            if (_logger != null)
                return _logger.GetLogger();
            return null;

        }

        public unsafe static bool HasLogger()
        {
            if (_logger != null)
                return true;
            return false;
        }


        /// <summary>
        /// Returns E_NONE when no logger is set.
        /// </summary>
        public unsafe static LogLevels GetLogLevel()
        {
            if (_logger != null)
                return _logger.GetLogger().GetLogLevel();

            return LogLevels.E_NONE;
        }

        /// <summary>
        /// Makes the logger the target of this library's messages and of FFmpeg's own, down to the
        /// level the logger reports.
        /// </summary>
        public static unsafe void SetLogger(IFFMpegLogger logger)
        {
            _logger = new Logger(logger);
            NativeMethods.SetLogCallback(Marshal.GetFunctionPointerForDelegate(_logCallback), (int)logger.GetLogLevel());
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate void LogCallback(int level, sbyte* message);

        private static readonly unsafe LogCallback _logCallback = Print;

        /// <summary>
        /// Native log lines by FFmpeg level: fatal up to 8, error 16, warning 24, info and verbose up
        /// to 40, debug beyond.
        /// </summary>
        private static unsafe void Print(int level, sbyte* message)
        {
            var logger = _logger;
            if (logger == null)
                return;
            try
            {
                if (level <= 8)
                    logger.PrintFatal(message);
                else if (level <= 16)
                    logger.PrintError(message);
                else if (level <= 24)
                    logger.PrintWarning(message);
                else if (level <= 40)
                    logger.PrintInfo(message);
                else
                    logger.PrintDebug(message);
            }
            catch (Exception)
            {
                // a log line is not worth an exception inside native code
            }
        }

        private static Logger _logger;


    }
}
