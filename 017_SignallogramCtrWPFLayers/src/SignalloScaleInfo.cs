/*
 * Holds the displayed height shared by the presenter and its layers.
 */
namespace SignallogramCtrWPF.Layers
{
    public class SignalloScaleInfo
    {
        // Internal properties
        internal double CurrentHeight { get; private set; }

        internal double GetCurrentWidth(ISignallogramDataModule signallogramDataModule)
        {
            // Keeps the original aspect ratio, e.g. 240 shown of a 480x640 original gives 320; an
            // original height below 1 yields 0.
            return signallogramDataModule.OriginalHeight < 1
                       ? 0
                       : CurrentHeight / signallogramDataModule.OriginalHeight * signallogramDataModule.OriginalWidth;
        }

        // Internal methods
        internal void SetHeight(double actualHeight)
        {
            CurrentHeight = actualHeight;
        }
    }
}
