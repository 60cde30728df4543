/*
 * Leave handler signature taking a sender and EventArgs, which hold no mouse details.
 */
using System;

namespace ScrollControlLibrary{
public delegate void ButtonUpMouseLeaveEventHandler(object sender, EventArgs e);
}
