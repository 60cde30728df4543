namespace SignallogramCtrWPF.Layers
{
    using System;
    using System.ComponentModel;

    public interface ISignallogramDataModule : INotifyPropertyChanged
    {
        /// <summary>
        /// Original capture frame height
        /// </summary>
        double OriginalHeight { get; }

        /// <summary>
        /// Original capture frame width
        /// </summary>
        double OriginalWidth { get; }

        /// <summary>
        /// Current picture
        /// </summary>
        PictureSignallogramData Picture { get; }
        int ResultsThreshold { get; }

        /// <summary>
        /// Handlers run a full redraw and are used without any dispatcher call.
        /// </summary>
        event Action PictureChanged;
        event Action ResultsThresholdChanged;
        event Action Initialised;
    }
}
