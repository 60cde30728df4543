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
                return NativeMethods.GetLoggerTarget(&_logger->_owner);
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
                return (LogLevels)_logger->_logLevel;

            return LogLevels.E_NONE;
        }

        private static unsafe Logger* _logger = null;


    }
}
