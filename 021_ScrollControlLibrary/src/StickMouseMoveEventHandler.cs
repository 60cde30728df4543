/*
 * Handler signature with MouseEventArgs, so move handlers get coordinates and held buttons.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void StickMouseMoveEventHandler(object sender, MouseEventArgs e);
}
