/*
 * Handler signature with only a sender and EventArgs, so no pointer position is passed.
 */
using System;

namespace ScrollControlLibrary{
public delegate void ButtonDownMouseEnterEventHandler(object sender, EventArgs e);
}
