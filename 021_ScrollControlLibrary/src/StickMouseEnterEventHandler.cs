/*
 * Handler signature of a sender and EventArgs, which give enter handlers no coordinates.
 */
using System;

namespace ScrollControlLibrary{

public delegate void StickMouseEnterEventHandler(object sender,EventArgs e);
}
