/*
 * Declares a leave handler signature of a sender and EventArgs, holding no mouse state.
 */
using System;

namespace ScrollControlLibrary{
public delegate void StickMouseLeaveEventHandler(object sender, EventArgs e);
}
