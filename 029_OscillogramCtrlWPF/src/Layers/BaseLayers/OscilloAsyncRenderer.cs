/*
 * Turns an oscillogram snapshot into a frozen WPF image. Render takes a snapshot from RenderedData
 * and rescales the visible sample window into a fixed-length short array. RenderData then draws
 * that array with GDI+ as an amplitude envelope mirrored about the centre line, converts the
 * bitmap to a BitmapSource and frees the GDI handle.
 */
using System;
using System.Windows;
using System.Threading;
using ThreadingTools;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Drawing;
using System.Diagnostics;
using OscillogramCtrlWPF.Render;
using System.Runtime.InteropServices;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
	public class OscilloAsyncRenderer : AsyncRenderableWPF<OscilloRenderData, ImageSource>
	{
		public OscilloAsyncRenderer(IDispatcher dispatcher, Dispatcher uiDispatcher)
			: base(dispatcher, uiDispatcher)
		{
			
		}

		/// <summary>
		/// Draws one column per sample around the centre line. When offsetWidth is below the array
		/// length, only offsetWidth samples are drawn, each taking OrigW/offsetWidth pixels.
		/// Example: OrigW 2000 with offsetWidth 500 gives 4 pixels, drawn as filled rectangles 5
		/// pixels wide.
		/// </summary>
		public ImageSource RenderData(OscilloRenderDataSnapshot data, 
			int sampleOffset, int offsetWidth, short[] visible, ISampleScaller sampleScaller)
		{
			var sw = new Stopwatch();
			sw.Start();

			int w = (int)data.OrigW;
			int h = (int)data.OrigH;
			
			ImageSource source_img;
			using (Bitmap resImg = new Bitmap(w, h))
			{
				var paintColor = data.PaintColor;
				var color = System.Drawing.Color.FromArgb(paintColor.A, data.PaintColor.R, data.PaintColor.G, data.PaintColor.B);

				using (var gr = Graphics.FromImage(resImg))
				{
					int zeroAmp = (int)(data.OrigH / 2);
					var pen = new System.Drawing.Pen(color);
					var sbrush = new SolidBrush(color);

					gr.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), resImg.Size));

					int drawingSamplesCount = visible.Length;
					double widthUnit = data.WidthUnit;
					var constOffsetWidth = offsetWidth;
					if (constOffsetWidth < visible.Length)
					{
						widthUnit = ((double)data.OrigW) / constOffsetWidth;
						drawingSamplesCount = constOffsetWidth;
					}

					double curWidth = 0.0;
					for (int i = 0; i < drawingSamplesCount; i++)
					{
						double renderAmp = sampleScaller.GetRescaledValue(visible[i]);
						// Top and bottom round differently. With centre 50 and amplitude 10.5, the
						// top is 40 (39.5 rounded away from zero) and the bottom is 60 (60.5
						// rounded to even).
						int origAmpTop = (int)Math.Round(zeroAmp - renderAmp, MidpointRounding.AwayFromZero);
						int origAmpBottom = (int)Math.Round(zeroAmp + renderAmp, MidpointRounding.ToEven);

						// A negative rescaled amplitude draws nothing but still advances the x
						// position.
						if (renderAmp >= 0)
						{
							if (widthUnit <= 1.0)
								gr.DrawLine(pen,
									(int)curWidth, origAmpTop,
									(int)curWidth, origAmpBottom);
							else
								gr.FillRectangle(sbrush,
									(int)curWidth, origAmpTop,
									(int)(widthUnit + 1.0), origAmpBottom - origAmpTop);
						}

						curWidth += widthUnit;
					}
				}

				// GetHbitmap creates a separate GDI bitmap, which is released with DeleteObject
				// once WPF has made its copy.
				IntPtr ip = resImg.GetHbitmap();

				source_img =
					Imaging.CreateBitmapSourceFromHBitmap(
					ip, IntPtr.Zero, Int32Rect.Empty,
					System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(resImg.Width, resImg.Height));

				DeleteObject(ip);
			}

			// Freezing lets the UI thread use an image built on the rendering thread.
			source_img.Freeze();
			sw.Stop();

			// Pads each call to about 200 ms in total.
			Thread.Sleep((int)Math.Max(0, 200 - sw.ElapsedMilliseconds));

			return source_img;
		}

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		protected override ImageSource Render()
		{
			var dataSnapShot = RenderedData.RenderDataSnapshot;

			_sampleScaller.Init(dataSnapShot.OrigH / 2.0);

			var _visibleOscillogram = new short[dataSnapShot.VisibleSamplesCount];
			this._rescaler.RescaleOscillogram(dataSnapShot.Data,
				dataSnapShot.ScaleInfo.OffsetSample, dataSnapShot.ScaleInfo.OffsetWidth, _visibleOscillogram);
			var source_img = RenderData(dataSnapShot, dataSnapShot.ScaleInfo.OffsetSample, dataSnapShot.ScaleInfo.OffsetWidth,
							  _visibleOscillogram, _sampleScaller);
			
			Thread.Sleep(10);

			return source_img;
		}

		protected readonly ISampleScaller _sampleScaller = new LinearSampleScaller();
		protected readonly OscillogramRescaler _rescaler = new OscillogramRescaler();
	}
}
