/*
 * Click handler signature of a sender and EventArgs, without the clicked button or location.
 */
using System;

namespace ScrollControlLibrary{

public delegate void ButtonUpClickedEventHandler(object sender, EventArgs e);

}
