/*
 * Draws every rectangle across the full TotalWidth on each redraw, ignoring the current scroll
 * offset and zoom.
 */
using OscillogramCtrlWPF.Layers.BaseLayers.RectangleData;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
	public class MiniRectanglesLayer : RectanglesLayer
	{
		public MiniRectanglesLayer(LayerType type, IDurationProvider duration) : base(type, duration){}

		override protected void Render()
		{
			if (PaintCanvas == null) return;
			PaintCanvas.Children.Clear();

			base.RenderImpl(0, ScaleInfo.TotalWidth);
		}
	}
}
