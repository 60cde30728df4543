/*
 * Declares a delegate whose MouseEventArgs report the pressed button and pointer location.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ButtonUpMouseDownEventHandler(object sender, MouseEventArgs e);

}
