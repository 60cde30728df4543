/*
 * Shows the current picture as one Image sized to the displayed height and to the width derived
 * from the original aspect ratio. The constructor ties Render to PictureChanged only, and Dispose
 * unhooks it.
 */
namespace SignallogramCtrWPF.Layers.BaseLayers
{
    using System.Windows.Controls;

    using SignallogramCtrWPF.Layers;

    internal class VideoLayer : BaseSignallogramLayer
    {
        internal VideoLayer(ISignallogramDataModule signallogramDataModule)
            : base(signallogramDataModule)
        {
            if (signallogramDataModule == null)
                return;
            signallogramDataModule.PictureChanged += Render;
        }
        protected override void Render()
        {
            if (PaintCanvas == null) return;
            PaintCanvas.Children.Clear();
            // Unlike the face layer, this layer adds an Image even when PictureSource is null, and
            // that Image shows nothing.
            if (PaintCanvas == null || SignallogramDataModule == null || SignallogramDataModule.Picture == null) return;
            // Image
            var image = new Image
                            {
                                Source = SignallogramDataModule.Picture.PictureSource,
                                Height = ScaleInfo.CurrentHeight,
                                Width = ScaleInfo.GetCurrentWidth(SignallogramDataModule)
                            };
            PaintCanvas.Children.Add(image);
        }
        public override void Dispose()
        {
            base.Dispose();
            if (SignallogramDataModule == null)
                return;
            SignallogramDataModule.PictureChanged -= Render;
        }
    }
}
