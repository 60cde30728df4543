/*
 * Holds the label list for one channel's segmentation; the list is stored as passed in, not
 * copied.
 */
using System.Collections.Generic;

namespace PlayerTranscoder.OscillogramModule
{
    public class SegmentationData
    {
        public IList<LabelData> Labels { get; private set; }

        public SegmentationData(IList<LabelData> labelsList)
        {
            Labels = labelsList;
        }
    }
}
