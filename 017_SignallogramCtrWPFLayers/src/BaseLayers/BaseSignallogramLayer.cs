namespace SignallogramCtrWPF.Layers.BaseLayers
{
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Base picture layers.
    /// </summary>
    internal abstract class BaseSignallogramLayer : ILayer
    {
        // Protected properties
        protected Canvas PaintCanvas { get; private set; }
        /// <summary>
        /// Shared by every layer of one presenter; the layers read its current height and never
        /// change it.
        /// </summary>
        protected SignalloScaleInfo ScaleInfo { get; private set; }
        protected ISignallogramDataModule SignallogramDataModule { get; private set; }

        /// <summary>
        /// Initializes a new instance of the BaseSignallogramLayer class.
        /// </summary>
        protected BaseSignallogramLayer(ISignallogramDataModule signallogramDataModule)
        {
            SignallogramDataModule = signallogramDataModule;
        }

        // Public methods
        public virtual void SetCanvas(Canvas canvas, SignalloScaleInfo scaleInfo)
        {
            // Set once the canvas has loaded; until then Render in every layer returns without
            // drawing.
            PaintCanvas = canvas;
            //transparent canvas background for hit testing
            PaintCanvas.Background = Brushes.Transparent;
            
            ScaleInfo = scaleInfo;
            Render();
        }

        /// <summary>
        /// Width and height are ignored; the layer redraws from the shared scale info, which the
        /// presenter updates first.
        /// </summary>
        public void SizeChanged(double width, double height)
        {
            Render();
        }

        public void SetVisiblePosition()
        {
            Render();
        }

        // protected method
        protected abstract void Render();

        public virtual void Dispose()
        {
        }
    }
}
