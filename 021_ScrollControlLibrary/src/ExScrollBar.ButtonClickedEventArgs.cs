/*
 * Carries a mouse button, click count, position and wheel delta as read-only values fixed at
 * construction.
 */
using System;
using System.Windows.Forms;

namespace ScrollControlLibrary
{
    public class ButtonClickedEventArgs : EventArgs
    {
        private readonly MouseButtons button;
        private readonly Int32 clicks;
        private readonly Int32 delta;
        private readonly Int32 x;
        private readonly Int32 y;

        /// <summary>
        /// Arguments come in the order button, clicks, x, y, delta, so delta is last although its
        /// property comes before X and Y.
        /// </summary>
        public ButtonClickedEventArgs(MouseButtons button, Int32 clicks, Int32 x, Int32 y, Int32 delta)
        {
            this.button = button;
            this.clicks = clicks;
            this.x = x;
            this.y = y;
            this.delta = delta;
        }

        public MouseButtons Button
        {
            get { return button; }
        }

        public Int32 Clicks
        {
            get { return clicks; }
        }

        public Int32 Delta
        {
            get { return delta; }
        }

        public Int32 X
        {
            get { return x; }
        }

        public Int32 Y
        {
            get { return y; }
        }
    }
}
