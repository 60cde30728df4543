/*
 * Handler signature whose MouseEventArgs tell which button was released and at what point.
 */
using System.Windows.Forms;

namespace ScrollControlLibrary{
public delegate void ButtonUpMouseUpEventHandler(object sender, MouseEventArgs e);

}
