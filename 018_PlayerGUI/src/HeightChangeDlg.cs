/*
 * Declares a callback type that receives a single integer height.
 */
namespace PlayerGUI
{
	public delegate void HeightChangeDlg(int _height);
}
