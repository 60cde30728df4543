/*
 * Handler signature with MouseEventArgs, so press handlers get the button, clicks and location.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ScrollBarBaseMouseDownEventHandler(object sender, MouseEventArgs e);
}
