/*
 * Builds the layer stack for one oscillogram and keeps its segmentation rectangles in line with
 * the data. SetOscilloData chooses layers by scale type, and only the Real scale gets the
 * repeat-position and selection layers. It then subscribes to segmentation changes and runs the
 * handler once, so the rectangles are filled straight away. The presenter reads Layers to drive
 * them, and Dispose unsubscribes and disposes every layer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PlayerTranscoder.OscillogramModule;
using OscillogramCtrlWPF.Layers.BaseLayers;
using OscillogramCtrlWPF.Layers.BaseLayers.PlayPositionLayers;
using OscillogramCtrlWPF.Layers.BaseLayers.RectangleData;
using OscillogramCtrlWPF.Layers.BaseLayers.RepeatPositionLayers;
using OscillogramCtrlWPF.Scale;

namespace OscillogramCtrlWPF.Layers
{
    public class OscilloLayersManager : BasePropertyChangeNotifier, ILayerManager
    {
        private readonly IDurationProvider _duration;
        private PlayRepeatPositionLayer _playRepeatLayer;
        private FullOscillogramData _oscillogramData;
        private RectanglesLayer _rectLayer;
        private SelectSegmentationLayer _selectionLayer;

        public OscilloLayersManager(IDurationProvider duration)
        {
            _duration = duration;
            Layers = new ObservableCollection<ILayer>();
        }

        public ObservableCollection<ILayer> Layers { get; private set; }
        public ScaleType ScaleType { get; private set; }

        /// <summary>
        /// Needs SetOscilloData with ScaleType.Real first, since only that case creates
        /// _playRepeatLayer.
        /// </summary>
        internal void RepeatPosition(Tuple<double?, double?> repeatPos)
        {
            _playRepeatLayer.SetRepeatPositions(repeatPos);
        }

        public void SetOscilloData(FullOscillogramData oscillogramData, ScaleType type)
        {
            _oscillogramData = oscillogramData;
            ScaleType = type;
            // Layers is appended to, not cleared, so each call adds another set of layers.
            switch (type)
            {
                case ScaleType.Mini:
                    Layers.Add(new MiniOscilloLayer(_oscillogramData.OscilloData));
                    Layers.Add(new DurationPlayPositionLayer(_duration, false));
                    _rectLayer = new MiniRectanglesLayer(LayerType.Segmentation, _duration);
                    Layers.Add(_rectLayer);
                    break;
                case ScaleType.Real:
                    Layers.Add(new OscilloLayer(_oscillogramData.OscilloData));
                    Layers.Add(new PlayPositionLayer(_duration, true));
                    _rectLayer = new RectanglesLayer(LayerType.Segmentation, _duration);
                    // The selection layer is added last so it sits on top and receives a canvas and
                    // mouse input through the presenter.
                    _selectionLayer = new SelectSegmentationLayer(LayerType.Selection, _duration);
                    _playRepeatLayer = new PlayRepeatPositionLayer(_duration);
                    Layers.Add(_rectLayer);
                    Layers.Add(_playRepeatLayer);
                    Layers.Add(_selectionLayer);
                    break;
            }
            _oscillogramData.SegmentationChanged += OscillogramDataOnSegmentationChanged;
            // Initial fill, because the event only reports later changes.
            OscillogramDataOnSegmentationChanged();
        }

        private void OscillogramDataOnSegmentationChanged()
        {
            if (_oscillogramData.SegmentationData == null)
            {
                // Missing segmentation data gives an empty list rather than null, so the layer
                // always has a list to draw.
                _rectLayer.Rectangles.Rectangles = new List<RectangleEdges>();
            }
            else
            {
                // Replaces the whole list with one rectangle per label, carrying its time range,
                // colour, text and id.
                _rectLayer.Rectangles.Rectangles =
                    _oscillogramData.SegmentationData.Labels.Select(
                        l => new RectangleEdges(l.StartTime, l.EndTime, l.LabelColor, l.LabelText, l.Id)).ToList();
            }
        }

        /// <summary>
        /// Like RepeatPosition, only valid after a Real setup; the selection layer is already in
        /// Layers and is just activated here.
        /// </summary>
        public void AddSelectionLayer()
        {
            _selectionLayer.IsActive = true;
        }
        public void RemoveSelectionLayer()
        {
            // Deactivating also discards any rectangle being drawn.
            _selectionLayer.IsActive = false;
        }

        public void Dispose()
        {
            // Null until SetOscilloData runs, in which case there is nothing to unsubscribe.
            if (_oscillogramData != null)
            {
                _oscillogramData.SegmentationChanged -= OscillogramDataOnSegmentationChanged;
            }
            foreach (var layer in Layers)
            {
                layer.Dispose();
            }
            Layers.Clear();
        }
    }
}
