/*
 * Delegate type taking a sender and EventArgs, with no hover position included.
 */
using System;

namespace ScrollControlLibrary{

public delegate void StickMouseHoverEventHandler(object sender, EventArgs e);
}
