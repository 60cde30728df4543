/*
 * Delegate type with MouseEventArgs, so move handlers receive current coordinates and held
 * buttons.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ButtonUpMouseMoveEventHandler(object sender, MouseEventArgs e);
}
