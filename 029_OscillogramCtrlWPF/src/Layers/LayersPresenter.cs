/*
 * Hosts the layer canvases and links the WPF surface to the layers of the ILayerManager set as
 * DataContext. Mouse, wheel, size and leave events from the surface are forwarded to every layer,
 * and each layer decides whether to react. When a canvas loads, its DataContext layer is given the
 * canvas and the layer's events are bridged to this control's public events. Unloading reverses
 * that and clears the layer. A layer that changes its visible window has the change copied to the
 * other layers before VisibleDataChanged is raised, keeping them scrolled together.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OscillogramCtrlWPF.Layers.BaseLayers;
using OscillogramCtrlWPF.Layers.BaseLayers.RepeatPositionLayers;
using OscillogramCtrlWPF.Scale;

namespace OscillogramCtrlWPF.Layers
{
    public partial class LayersPresenter : UserControl, IScaledControl
    {
        /// <summary>
        /// Bound play position; each change is pushed to position layers through
        /// PlayPosition_Changed.
        /// </summary>
        public static readonly DependencyProperty PlayPositionProperty = DependencyProperty.Register(
            "PlayPosition", typeof (Double), typeof (LayersPresenter), new UIPropertyMetadata(PlayPosition_Changed));
        public LayersPresenter()
        {
            InitializeComponent();
        }
        public Double PlayPosition
        {
            get { return (Double) GetValue(PlayPositionProperty); }
            set { SetValue(PlayPositionProperty, value); }
        }
        private static void PlayPosition_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var oscilloPresenter = d as LayersPresenter;
            if (oscilloPresenter == null)
                return;
            // The callback is static, so the instance is recovered from d before forwarding the
            // new value.
            oscilloPresenter.RaisePlayPositionChanged((Double)e.NewValue);
        }
        public event Action<OscilloLayerBase<OscilloAsyncRenderer>.OscillogrammEventArgs> VisibleDataChanged;
        public event Action<SelectionSegmenatationChangedArgs> SelectionChanged;
        public event Action<double> UserPlayPositionChanged;
        public event Action<Tuple<double?, double?>> UserRepeatPositionChanged;

        void RaiseVisibleDataChanged(IScaleInfo scaleInfo)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation; the other Raise methods do the same.
            Action<OscilloLayerBase<OscilloAsyncRenderer>.OscillogrammEventArgs> handler = VisibleDataChanged;
            if (handler != null)
                handler(new OscilloLayerBase<OscilloAsyncRenderer>.OscillogrammEventArgs(this, scaleInfo));
        }
        private void RaiseSelectionChanged(SelectionSegmenatationChangedArgs rectangleEdges)
        {
            Action<SelectionSegmenatationChangedArgs> handler = SelectionChanged;
            if (handler != null)
                handler(rectangleEdges);
        }
        void LayerOnVisibleDataChanged(ILayer changedLayer)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            // Syncs the rest of the stack to the changed layer's window, skipping the sender so
            // its own change is not re-applied. ToList iterates a snapshot, so a handler that adds
            // or removes layers does not break the loop.
            foreach (var layer in layerManager.Layers.ToList())
            {
                if (changedLayer != layer)
                    layer.SetVisiblePosition(changedLayer.ScaleInfo);
            }
            // Raised only after the other layers have been moved, so listeners see them in step.
            RaiseVisibleDataChanged(changedLayer.ScaleInfo);
        }
        private void Canvas_Loaded(object sender, EventArgs eventArgs)
        {
            var canvas = sender as Canvas;
            if (canvas == null) 
                return;
            // Each canvas carries its layer as DataContext; canvases without one are ignored.
            var layer = canvas.DataContext as ILayer;
            if (layer == null)
                return;
            // A layer may implement several of these types, so each check is independent and every
            // matching event gets bridged.
            if (layer is ISelectionLayer)
            {
                (layer as ISelectionLayer).SelectionChanged += RaiseSelectionChanged;
            }
            if (layer is IPositionLayer)
            {
                (layer as IPositionLayer).UserPlayPositionChanged += RaiseUserPlayPositionChanged;
            }
            if (layer is BaseRepeatPositionLayer)
            {
                (layer as BaseRepeatPositionLayer).UserRepeatPositionsChanged += RaiseUserRepeatPositionsChanged;
            }
            layer.VisibleDataChanged += LayerOnVisibleDataChanged;
            // Event wiring is done before the layer receives its canvas.
            layer.SetCanvas(canvas);
        }

        private void Canvas_Unloaded(object sender, RoutedEventArgs e)
        {
            var canvas = sender as Canvas;
            if (canvas == null)
                return;
            var layer = canvas.DataContext as ILayer;
            if (layer == null)
                return;
            // Mirrors Canvas_Loaded so no handler stays attached to a layer whose canvas has gone,
            // then Clear resets the layer.
            if (layer is ISelectionLayer)
            {
                (layer as ISelectionLayer).SelectionChanged -= RaiseSelectionChanged;
            }
            if (layer is IPositionLayer)
            {
                (layer as IPositionLayer).UserPlayPositionChanged -= RaiseUserPlayPositionChanged;
            }
            if (layer is BaseRepeatPositionLayer)
            {
                (layer as BaseRepeatPositionLayer).UserRepeatPositionsChanged -= RaiseUserRepeatPositionsChanged;
            }
            layer.VisibleDataChanged -= LayerOnVisibleDataChanged;
            layer.Clear();
        }

        private void OscilloPresenter_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            foreach (var layer in layerManager.Layers)
            {
                layer.SizeChanged(e);
            }
        }

        private void PaintSurface_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            foreach (var layer in layerManager.Layers.ToList())
            {
                layer.MouseWheel(e);
            }
        }

        private void PaintSurface_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            foreach (var layer in layerManager.Layers.ToList())
            {
                layer.MouseDown(e);
            }
        }

        private void PaintSurface_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            foreach (var layer in layerManager.Layers.ToList())
            {
                layer.MouseUp(e);
            }
        }

        private void PaintSurface_OnMouseMove(object sender, MouseEventArgs e)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            foreach (var layer in layerManager.Layers.ToList())
            {
                // Every layer sees every move; SelectSegmentationLayer, for one, ignores it unless
                // active.
                layer.MouseMove(e);
            }
        }

        private void Oscillogramm_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            foreach (var layer in layerManager.Layers.ToList())
            {
                layer.MouseLeave(e);
            }
        }
        /// <summary>
        /// Entry point for scrolling or zooming from outside: applies the window to all layers
        /// without raising VisibleDataChanged, unlike a change that starts in a layer.
        /// </summary>
        public void SetVisiblePosition(IScaleInfo info)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            foreach (var layer in layerManager.Layers.ToList())
            {
                layer.SetVisiblePosition(info);
            }
        }
        private void RaisePlayPositionChanged(Double position)
        {
            var layerManager = DataContext as ILayerManager;
            if (layerManager == null)
                return;
            // Only layers implementing IPositionLayer take the play position; the others are
            // skipped.
            foreach (var layer in layerManager.Layers.OfType<IPositionLayer>())
            {
                layer.SetPlayPosition(position);
            }
        }
        void RaiseUserPlayPositionChanged(Double position)
        {
            // Reports a position the user picked on a layer, as opposed to PlayPosition, which is
            // set from outside.
            Action<Double> handler = UserPlayPositionChanged;
            if (handler != null)
                handler(position);
        }
        void RaiseUserRepeatPositionsChanged(Tuple<Double?, Double?> obj)
        {
            Action<Tuple<Double?, Double?>> handler = UserRepeatPositionChanged;
            if (handler != null) 
                handler(obj);
        }

        private void OscilloPresenter_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
