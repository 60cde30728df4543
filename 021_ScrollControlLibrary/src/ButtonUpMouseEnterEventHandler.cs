/*
 * Handler signature of a sender and plain EventArgs, which give enter handlers no position.
 */
using System;

namespace ScrollControlLibrary{
public delegate void ButtonUpMouseEnterEventHandler(object sender, EventArgs e);
}
