/*
 * Declares a delegate whose MouseEventArgs give the pressed button and pointer location.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void StickMouseDownEventHandler(object sender, MouseEventArgs e);
}
