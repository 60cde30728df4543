/*
 * Pairs one channel's OscillogramData with an optional SegmentationData and tells listeners
 * through SegmentationChanged whenever that segmentation is set or cleared.
 */
using System;
using OscilloBuilder;

namespace PlayerTranscoder.OscillogramModule
{
    public class FullOscillogramData
    {
        private SegmentationData _segmentationData;
        public OscillogramData OscilloData { get; private set; }
        public SegmentationData SegmentationData
        {
            get { return _segmentationData; }
            // SegmentationChanged fires on every assignment, even when the same instance or null
            // is set again.
            private set
            {
                _segmentationData = value;
                var handler = SegmentationChanged;
                if (handler != null)
                {
                    handler();
                }
            }
        }

        public FullOscillogramData(OscillogramData oscillogramData)
        {
            OscilloData = oscillogramData;
        }

        public event Action SegmentationChanged;

        public void SetSegmentation(SegmentationData segmentationData)
        {
            SegmentationData = segmentationData;
        }

        /// <summary>
        /// Clearing assigns null, so SegmentationChanged handlers see a null SegmentationData.
        /// </summary>
        public void ClearSegmenation()
        {
            SegmentationData = null;
        }
    }
}
