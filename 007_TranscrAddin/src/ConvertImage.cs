using System.Drawing;
using System.Windows.Forms;
using stdole;

namespace TranscrAddin
{
	/// <summary>
	/// Утилиты для конвертирования картинок.
	/// </summary>
	internal sealed class ConvertImage : AxHost
	{
		// Parameterless constructor is required
		internal ConvertImage() : base(@"59EE46BA-677D-4d20-BF10-8D8067CB8B33")
		{
		}

		/// <summary>
		/// Преобразовать Image в IPictureDisp.
		/// </summary>
		internal static IPictureDisp ImageToIPicture(Image _image)
		{
			// Get an IPictureDisp object from an Image object 
			object picture = GetIPictureFromPicture(_image);
			// The AxHost helpers convert between Windows Forms images and OLE pictures used by
			// Office; the class is never instantiated for that.
			return (IPictureDisp) picture;
		}

		/// <summary>
		/// Преобразовать Icon в IPictureDisp.
		/// </summary>
		internal static IPictureDisp ImageToIPicture(Icon _icon)
		{
			// Get an Image from an Icon:
			var image = _icon.ToBitmap();

			// Get an IPictureDisp object from an Image object 
			return (IPictureDisp) GetIPictureFromPicture(image);
		}

		/// <summary>
		/// Преобразовать IPictureDisp в Image.
		/// </summary>
		internal static Image IPictureToImage(IPictureDisp _image)
		{
			// Get an Image object from an IPictureDisp object 
			var image = GetPictureFromIPicture(_image);

			return image;
		}
	}
}
