/*
 * Draws translucent WPF rectangles on a canvas for the entries of RectangleLayerData that fall
 * inside the visible sample window. Rectangle positions are kept in duration units and converted
 * with a single duration-per-sample factor, Duration divided by ScaleInfo.TotalWidth. Nothing is
 * drawn until SetCanvas is called. After that, each data change, Duration change, resize or new
 * visible position clears the canvas and redraws it. The mouse methods and Clear are empty hooks
 * for subclasses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OscillogramCtrlWPF.Scale;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using OscillogramCtrlWPF.Layers.BaseLayers.RectangleData;
using System.Windows.Input;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
	public class RectanglesLayer : ILayer, IDisposable
	{
		public RectangleLayerData Rectangles { get; private set; }

		public IScaleInfo ScaleInfo { get; private set; }
		protected Canvas PaintCanvas { get; private set; }
		protected Style LabelStyle { get; private set; }
		protected IDurationProvider Duration;

		/// <summary>
		/// duration must not be null, because its event is subscribed at once.
		/// </summary>
		public RectanglesLayer(LayerType type, IDurationProvider duration)
		{
			Rectangles = new RectangleLayerData(new System.Collections.Generic.List<RectangleEdges>());
			Rectangles.PropertyChanged += RectanglesPropertyChanged;

			Duration = duration;
			Duration.PropertyChanged += DurationPropertyChanged;

			LayerType = type;
			ScaleInfo = new ScaleInfo();
		}

		private void DurationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change of Duration moves the rectangles, so other properties are ignored.
			if (e.PropertyName != "Duration") return;
			Render();
		}

		private void RectanglesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Render();
		}

		#region ILayer Members

		public LayerType LayerType
		{
			get;
			private set;
		}

		private Action<ILayer> visibleDataChanged;

		public event Action<ILayer> VisibleDataChanged
		{
			add { visibleDataChanged = (Action<ILayer>)Delegate.Combine(visibleDataChanged, value); }
			remove { visibleDataChanged = (Action<ILayer>)Delegate.Remove(visibleDataChanged, value); }
		}

		public virtual void SetCanvas(Canvas canvas)
		{
			// Only the first canvas is taken, and later calls are ignored. Labelled rectangles use
			// the PopupTargetStyle resource when it is found.
			if (PaintCanvas != null) return;
			LabelStyle = canvas.TryFindResource("PopupTargetStyle") as Style;
			PaintCanvas = canvas;
			Redraw();
		}

		protected virtual void Redraw()
		{
			Render();
		}

		public double CurrentWidth { get; private set; }
		public double CurrentHeight { get; private set; }

		public virtual void SizeChanged(SizeChangedEventArgs e)
		{
			CurrentHeight = e.NewSize.Height;
			CurrentWidth = e.NewSize.Width;
			Render();
		}

		public virtual void SetVisiblePosition(IScaleInfo info)
		{
			ScaleInfo.Apply(info);
			Render();
		}

		public void UpdateRectData(RectangleLayerData data)
		{
			Rectangles = data;
			Render();
		}

		public virtual void MouseWheel(MouseWheelEventArgs mouseWheelEventArgs){}

		public virtual void MouseDown(MouseButtonEventArgs mouseButtonEventArgs){}

		public virtual void MouseUp(MouseButtonEventArgs mouseButtonEventArgs){}

		public virtual void MouseMove(MouseEventArgs mouseEventArgs){}

		public virtual void MouseLeave(MouseEventArgs mouseEventArgs){}

		public virtual void Clear(){}

		#endregion

		/// <summary>
		/// Clamps the offset so the window stays within TotalWidth. Example: total 1000, width 200
		/// and offset 900 give offset 800.
		/// </summary>
		protected void CheckScaleInfo()
		{
			if (ScaleInfo.OffsetSample < 0) ScaleInfo.SetSampleOffset(0);

			if (ScaleInfo.OffsetSample + ScaleInfo.OffsetWidth > ScaleInfo.TotalWidth)
				ScaleInfo.SetSampleOffset(ScaleInfo.TotalWidth - ScaleInfo.OffsetWidth);
		}

		/// <summary>
		/// The window is clamped before subscribers are told.
		/// </summary>
		protected void RaiseVisibleDataChanged()
		{
			CheckScaleInfo();
			if (visibleDataChanged != null) visibleDataChanged(this);
		}

		protected void RenderImpl(int from, int width)
		{
			// A zero TotalWidth would make the duration-per-sample factor infinite or NaN, so
			// nothing is drawn.
			if (this.ScaleInfo.TotalWidth == 0) return;
			// Example: duration 120 and TotalWidth 60000 give 0.002 per sample. The window
			// starting at sample 6000 and spanning 3000 then asks for rectangles from 12 over a
			// length of 6.
			double origWidthUnit = this.Duration.Duration / this.ScaleInfo.TotalWidth;

			foreach (var rect in this.Rectangles.GetVisibleRectangles(from * origWidthUnit, width * origWidthUnit))
			{
				var origRect = new Rectangle();
				origRect.Fill = new SolidColorBrush(rect.RectangleColor);
				origRect.Fill.Opacity = 0.3;
				origRect.Stroke = new SolidColorBrush(rect.RectangleColor);
				origRect.Stroke.Opacity = 0.8;
				origRect.StrokeThickness = 1;
				if (!string.IsNullOrEmpty(rect.RectangleText))
				{
					// When the style is found, the rectangle carries its data in Tag and takes
					// that style. Otherwise the text becomes a plain tooltip.
					if (LabelStyle != null)
					{
						origRect.Tag = rect;
						origRect.Style = LabelStyle;
					}
					else origRect.ToolTip = rect.RectangleText;
				}
			
				PaintCanvas.Children.Add(origRect);
				Canvas.SetTop(origRect, 0);
				// Pixels per sample. Canvas width 600 over 3000 samples gives 0.2, so a rectangle
				// starting at sample 7000 is placed 200 pixels in.
				double cvs2orig = CurrentWidth / width;
				
				double rectLeft = (rect.StartSample(origWidthUnit) - from) * cvs2orig;
				rectLeft = Math.Abs(rectLeft);

				var rectWidth = rect.Width(origWidthUnit) * cvs2orig;
				rectWidth = Math.Abs(rectWidth);

				Canvas.SetLeft(origRect, rectLeft);
				origRect.Height = CurrentHeight;
				origRect.Width = rectWidth;
			}
		}

		virtual protected void Render()
		{
			if (PaintCanvas == null) return;
			PaintCanvas.Children.Clear();
			RenderImpl(this.ScaleInfo.OffsetSample, this.ScaleInfo.OffsetWidth);
		}

		public virtual void Dispose()
		{
			if(Rectangles != null) Rectangles.PropertyChanged -= RectanglesPropertyChanged;
			if (Duration != null) Duration.PropertyChanged -= DurationPropertyChanged;
		}
	}
}
