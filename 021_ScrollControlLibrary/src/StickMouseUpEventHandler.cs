/*
 * Delegate type whose MouseEventArgs report the released button and where it happened.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void StickMouseUpEventHandler(object sender, MouseEventArgs e);
}
