/*
 * Adapts the FFmpeg interop logging interface to a log4net logger obtained from LogLib under the
 * name "ffmpeg". GetLogLevel always asks for Debug, and every Print method, whatever its severity,
 * writes through that logger's Debug call, so all FFmpeg output arrives at Debug level.
 */
using log4net;



namespace PlayerViewModel
{       
    public class FFMpegLogger : FFMpegInterop.IFFMpegLogger
    {
        readonly ILog _log;

        public FFMpegLogger()
        {
            this._log = LogLib.Logger.GetLogger("ffmpeg");
        }

        public FFMpegInterop.LogLevels GetLogLevel()
        {
            return FFMpegInterop.LogLevels.Debug;
        }
        public void PrintDebug(object message)
        {
            this._log.Debug(message);
        }

        public void PrintError(object message)
        {
                this._log.Debug(message);
        }

        public void PrintFatal(object message)
        {
                this._log.Debug(message);
        }

        public void PrintInfo(object message)
        {
                this._log.Debug(message);
        }

        public void PrintWarning(object message)
        {
                this._log.Debug(message);
        }
    }
}
