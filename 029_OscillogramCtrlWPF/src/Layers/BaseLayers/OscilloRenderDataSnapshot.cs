/*
 * Plain value carriers. OscilloRenderDataInitSet feeds OscilloRenderData.Init, and
 * OscilloRenderDataSnapshot holds the values copied under lock for one render pass.
 */
using PlayerTranscoder.OscillogramModule;
using OscillogramCtrlWPF.Render;
using OscillogramCtrlWPF.Scale;
using System.Windows.Media;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
	public class OscilloRenderDataInitSet
	{
		public OscillogramData Data { get; set; }
		public double Height { get; set; }
	}

	public class OscilloRenderDataSnapshot
	{
		public short[] Data { get; set; }
		public int VisibleSamplesCount { get; set; }
		public IScaleInfo ScaleInfo { get; set; }
		public double WidthUnit { get; set; }
		public double OrigW { get; set; }
		public double OrigH { get; set; }
		public Color PaintColor { get; set; }
	}
}
