using System.Windows;
using System.Windows.Interop;

namespace SoundPlayer.Helpers
{
    /// <summary>
    /// Field order mirrors the Win32 RECT layout, in screen pixels, and must not change.
    /// </summary>
    public struct RECT
    {
        public int Left;        // x position of upper-left corner
        public int Top;         // y position of upper-left corner
        public int Right;       // x position of lower-right corner
        public int Bottom;      // y position of lower-right corner
    }
}
