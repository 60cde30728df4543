/*
 * Declares a handler signature whose MouseEventArgs carry button, click count, position and wheel
 * delta.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ButtonDownMouseDownEventHandler(object sender, MouseEventArgs e);
}
