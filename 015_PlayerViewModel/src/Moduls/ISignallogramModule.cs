/*
 * Contract for a module that keeps original dimensions and receives numbered bitmap frames.
 */
using System.Windows.Media.Imaging;

namespace PlayerViewModel.Moduls
{
    public interface ISignallogramModule
    {
        double OriginalHeight { get; set; }

        double OriginalWidth { get; set; }


        void SetFrame(long frameNumber, BitmapSource picture);
    }
}
