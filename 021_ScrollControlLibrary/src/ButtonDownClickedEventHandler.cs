/*
 * Declares a handler signature taking a sender and plain EventArgs, with no mouse data.
 */
using System;

namespace ScrollControlLibrary{

public delegate void ButtonDownClickedEventHandler(object sender, EventArgs e);
}
