using System;
using System.Drawing;
using System.Windows.Forms;

namespace UserProfile
{
    /// <summary>
    /// Contains common window settings
    /// </summary>
    [Serializable()]
    public struct FormSettings
    {
        /// <summary>
        /// Window state, location and size are saved together so the window can be restored to the
        /// same placement.
        /// </summary>
        public FormWindowState WindowState;
        public Point Location;
        public Size Size;
    }
}
