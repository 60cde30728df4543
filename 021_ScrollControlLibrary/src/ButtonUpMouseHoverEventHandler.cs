/*
 * Declares a delegate of a sender and EventArgs, carrying no pointer coordinates.
 */
using System;

namespace ScrollControlLibrary{

public delegate void ButtonUpMouseHoverEventHandler(object sender, EventArgs e);
}
