using System;

namespace PlayerGUI
{
	/// <summary>
	/// Arguments of a text label event (TextLabelEventHandler).
	/// </summary>
	public class TextLabelEventArgs : EventArgs
	{
	}
}
