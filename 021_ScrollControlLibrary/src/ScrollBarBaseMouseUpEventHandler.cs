/*
 * Handler signature with MouseEventArgs, reporting the released button and the release point.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ScrollBarBaseMouseUpEventHandler(object sender, MouseEventArgs e);
}
