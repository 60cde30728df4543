/*
 * Delegate type of a sender and EventArgs, which give enter handlers no pointer data.
 */
using System;

namespace ScrollControlLibrary{
public delegate void ScrollBarBaseMouseEnterEventHandler(object sender, EventArgs e);
}
