/*
 * Click handler delegate of a sender and EventArgs, which carry no button or location.
 */
using System;

namespace ScrollControlLibrary{

public delegate void StickClickedEventHandler(object sender, EventArgs e);

}
