/*
 * Declares a delegate with MouseEventArgs, so release handlers learn which button and where.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ButtonDownMouseUpEventHandler(object sender, MouseEventArgs e);

}
