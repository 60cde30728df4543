/*
 * A timeline control driven by its Duration property. Each change of Duration builds a new
 * TimeLayersManager holding a duration timeline layer and a play-position layer, and both layers
 * read this control as their duration source. The control then announces TimeLayerManager so that
 * bindings pick up the new manager. PlayPosition and the command are plain dependency properties
 * meant for binding, and a play position the user picks on the inner timeline is passed on to the
 * command. SetVisiblePosition forwards scale changes to that timeline, and Dispose disposes
 * whichever manager is current.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using OscillogramCtrlWPF.Layers;
using OscillogramCtrlWPF.Scale;
using OscillogramCtrlWPF.Layers.BaseLayers.TimeLineLayers;
using OscillogramCtrlWPF.Layers.BaseLayers.PlayPositionLayers;

namespace OscillogramCtrlWPF
{
	/// <summary>
	/// Логика взаимодействия для DurationTimeLineControl.xaml
	/// </summary>
	public partial class DurationTimeLineControl : UserControl, IScaledControl, IDurationProvider, INotifyPropertyChanged, IDisposable
	{
		public static readonly DependencyProperty PlayPositionProperty =
			DependencyProperty.Register("PlayPosition",
			typeof(double), typeof(DurationTimeLineControl));

		/// <summary>
		/// The callback fires only when the value actually changes, and the default is 0. So
		/// TimeLayerManager stays null until Duration is set to something other than 0.
		/// </summary>
		public static readonly DependencyProperty DurationProperty =
			DependencyProperty.Register("Duration", 
			typeof (double), typeof(DurationTimeLineControl), 
				new UIPropertyMetadata(DurationPropertyChanged));

		public static readonly DependencyProperty UserPlayPositionChangedCommandProperty =
			DependencyProperty.Register("UserPlayPositionChangedCommand",
			typeof(ICommand), typeof(DurationTimeLineControl));

		public DurationTimeLineControl()
		{
			InitializeComponent();
		}

		public double PlayPosition
		{
			get { return (double) GetValue(PlayPositionProperty); }
			set { SetValue(PlayPositionProperty, value); }
		}

		public ICommand UserPlayPositionChangedCommand
		{
			get { return (ICommand) GetValue(UserPlayPositionChangedCommandProperty); }
			set { SetValue(UserPlayPositionChangedCommandProperty, value); }
		}

		public double Duration 
		{ 
			get { return (double)GetValue(DurationProperty); }
			set { SetValue(DurationProperty, value); }
		}

		private static void DurationPropertyChanged(
			DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			var owner = d as DurationTimeLineControl;
			if (owner == null) return;
			owner.ApplyDuration();
		}

		public TimeLayersManager TimeLayerManager { get; private set; }

		private void ApplyDuration()
		{
			var manager = new TimeLayersManager(ScaleType.Real);
			manager.AddLayer(new DurationTimeLineLayer(this));
			manager.AddLayer(new DurationPlayPositionLayer(this, true));
			TimeLayerManager = manager;
			this.OnPropertyChanged("TimeLayerManager");
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		public void SetVisiblePosition(IScaleInfo info)
		{
			OscilloTimeLine.SetVisiblePosition(info);
		}

		/// <summary>
		/// If no command is bound, the position the user picked is dropped.
		/// </summary>
		private void OscilloTimeLine_OnUserPlayPositionChanged(double position)
		{
			if (UserPlayPositionChangedCommand != null)
				UserPlayPositionChangedCommand.Execute(position);
		}

		public void Dispose()
		{
			if (TimeLayerManager != null) TimeLayerManager.Dispose();
		}
	}
}
