/*
 * A logging sink with a level query and one print method per severity, each taking any object.
 */
namespace FFMpegInterop
{
    public interface IFFMpegLogger
    {
        LogLevels GetLogLevel();
        void PrintDebug(object message);
        void PrintInfo(object message);
        void PrintWarning(object message);
        void PrintError(object message);
        void PrintFatal(object message);
    }
}
