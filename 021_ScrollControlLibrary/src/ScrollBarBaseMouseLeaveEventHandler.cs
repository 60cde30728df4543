/*
 * Leave handler delegate taking a sender and EventArgs, which carry no position.
 */
using System;

namespace ScrollControlLibrary{

public delegate void ScrollBarBaseMouseLeaveEventHandler(object sender, EventArgs e);
}
