/*
 * Declares a delegate whose MouseEventArgs supply pointer coordinates and held buttons on each
 * move.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ScrollBarBaseMouseMoveEventHandler(object sender, MouseEventArgs e);
}
