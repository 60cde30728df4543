/*
 * Renders the whole oscillogram rather than the visible window. It uses the base drawing code but
 * rescales from sample 0 across ScaleInfo.TotalWidth.
 */
using System.Windows.Media;
using System.Threading;
using ThreadingTools;
using System.Windows.Threading;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
	public class MiniOscilloAsyncRenderer : OscilloAsyncRenderer
	{
		public MiniOscilloAsyncRenderer(IDispatcher dispatcher, Dispatcher ui_dispatcher) : base(dispatcher, ui_dispatcher){}

		protected override ImageSource Render()
		{
			var dataSnapShot = RenderedData.RenderDataSnapshot;

			_sampleScaller.Init(dataSnapShot.OrigH / 2.0);

			var _visibleOscillogram = new short[dataSnapShot.VisibleSamplesCount];
			// Both the start and the span cover the full length, so scrolling and zooming leave
			// this image unchanged.
			this._rescaler.RescaleOscillogram(dataSnapShot.Data,
				0, dataSnapShot.ScaleInfo.TotalWidth, _visibleOscillogram);
			var source_img = base.RenderData(dataSnapShot, 0, dataSnapShot.ScaleInfo.TotalWidth,
							  _visibleOscillogram, _sampleScaller);

			Thread.Sleep(10);

			return source_img;
		}
	}
}
