/*
 * Declares a click handler of a sender and EventArgs, carrying no mouse details.
 */
using System;

namespace ScrollControlLibrary{
public delegate void ScrollBarBaseClickedEventHandler(object sender, EventArgs e);
}
