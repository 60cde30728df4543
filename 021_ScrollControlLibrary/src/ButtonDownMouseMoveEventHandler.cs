/*
 * Handler signature with MouseEventArgs, giving move handlers the pointer position and pressed
 * buttons.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ButtonDownMouseMoveEventHandler(object sender, MouseEventArgs e);
}
