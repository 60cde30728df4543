/*
 * Severity levels where higher values are more verbose: debug is 48, info 40, warning 24, error
 * 16, fatal 0 and none -10.
 */
namespace FFMpegInterop
{
    public enum LogLevels
    {
        E_DEBUG = 0x30,
        E_INFO = 0x28,
        E_WARNING = 0x18,
        E_ERROR = 0x10,
        E_FATAL = 0x00,
        E_NONE = -0x0A,
        Debug = E_DEBUG,
    };
}
