/*
 * Handler signature of a sender and plain EventArgs, so no value travels in the arguments.
 */
using System;

namespace ScrollControlLibrary{

public delegate void ValueChangedEventHandler(object sender, EventArgs e);

}
