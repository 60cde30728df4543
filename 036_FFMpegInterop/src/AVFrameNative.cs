using System;
using FFMpegWrapper;

namespace FFMpegInterop
{
    public abstract unsafe partial class AVFrame
    {
        /// <summary>
        /// Takes over a native frame: its planes are wrapped as buffers that read the native data,
        /// which stays owned by the frame until Give or Dispose.
        /// </summary>
        internal void Take(AVFrameU* pNativeFrame)
        {
            _pNativeFrame = pNativeFrame;
            BufferRef** buffers = (BufferRef**)&pNativeFrame->buf;
            for (int i = 0; i < kPlanesNumber; i++)
            {
                _frameData[i] = buffers[i] != null ? new UnmanagedBuffer(buffers[i], i == 0 ? 0 : -1) : null;
                _frameLinesizes[i] = pNativeFrame->linesize[i];
            }
            _ptS = pNativeFrame->pts;
            _pktDts = pNativeFrame->pkt_dts;
            _pktPts = pNativeFrame->pkt_pts;
            _bestEffortTimestamp = pNativeFrame->best_effort_timestamp;
            _streamIdx = pNativeFrame->stream_index;
            TakeDetails(pNativeFrame);
        }

        /// <summary>
        /// Copies the timestamps, the line sizes and a managed copy of every plane.
        /// </summary>
        protected void CloneCommons(AVFrame clone)
        {
            for (int i = 0; i < kPlanesNumber; i++)
            {
                clone._frameData[i] = _frameData[i] != null ? new UnmanagedBuffer(_frameData[i].GetBytes()) : null;
                clone._frameLinesizes[i] = _frameLinesizes[i];
            }
            clone._streamIdx = _streamIdx;
            clone._ptS = _ptS;
            clone._pktDts = _pktDts;
            clone._pktPts = _pktPts;
            clone._bestEffortTimestamp = _bestEffortTimestamp;
        }

        /// <summary>
        /// A taken native frame is freed with its buffers; planes of a managed frame are disposed
        /// one by one.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_pNativeFrame != null)
            {
                ReleaseManagedData();
                NativeMethods.FreeFrame(_pNativeFrame);
                _pNativeFrame = null;
            }
            else if (_frameData != null)
            {
                foreach (var buffer in _frameData)
                {
                    if (buffer != null)
                        buffer.Dispose();
                }
                _frameData = null;
                _frameLinesizes = null;
            }
        }
    }
}
