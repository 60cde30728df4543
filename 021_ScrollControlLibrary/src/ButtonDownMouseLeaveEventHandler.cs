/*
 * Delegate type taking a sender and EventArgs, which carry no mouse state for leave handlers.
 */
using System;

namespace ScrollControlLibrary{
public delegate void ButtonDownMouseLeaveEventHandler(object sender, EventArgs e);
}
