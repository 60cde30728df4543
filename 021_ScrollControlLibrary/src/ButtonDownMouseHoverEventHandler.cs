/*
 * Declares a delegate of a sender and EventArgs, so hover handlers get no coordinates.
 */
using System;

namespace ScrollControlLibrary{

public delegate void ButtonDownMouseHoverEventHandler(object sender,EventArgs e);

}
