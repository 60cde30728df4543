/*
 * A disposable layer that is given a canvas and scale data and redraws on size or position
 * changes.
 */
namespace SignallogramCtrWPF.Layers
{
    using System;
    using System.Windows.Controls;

    public interface ILayer : IDisposable
    {
        void SetCanvas(Canvas canvas, SignalloScaleInfo scaleInfo);
        void SizeChanged(double width, double height);
        void SetVisiblePosition();
    }
}
