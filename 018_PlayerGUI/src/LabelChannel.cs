/*
 * Defines a three-way channel choice and a text label event callback type.
 */
namespace PlayerGUI
{
	public enum LabelChannel
	{
		Both,
		Left,
		Right
	}

	public delegate void TextLabelEventHandler(object sender, TextLabelEventArgs e);
}
