/*
 * Declares a handler signature of a sender and EventArgs, without hover coordinates.
 */
using System;

namespace ScrollControlLibrary{

public delegate void ScrollBarBaseMouseHoverEventHandler(object sender, EventArgs e);
}
