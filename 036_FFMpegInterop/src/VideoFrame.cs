/*
 * Video variant of the frame wrapper. It adds width and height, which TakeDetails reads from a
 * native video frame, BuildNativeFrame writes into a newly allocated one, and Clone copies.
 */
using FFMpegWrapper;

namespace FFMpegInterop
{
    /// <summary>
    /// Internal класс для работы с сырыми данными видео фрейма
    /// </summary>
	public sealed unsafe class VideoFrame : AVFrame
    {
        private int _frameHeight;
        private int _frameWidth;

        /// <summary>
        /// Height of video frame
        /// </summary>
		public int Height { get => _frameHeight; set => _frameHeight = value; }

        /// <summary>
        /// Width of video frame
        /// </summary>
		public int Width { get => _frameWidth; set => _frameWidth = value; }

		public override AVFrame Clone()
        {
            VideoFrame clone = new VideoFrame();
            base.CloneCommons(clone);
            clone.Width = Width;
            clone.Height = Height;

            return clone;
        }

        internal override void TakeDetails(AVFrameU* pSrcNativeFrame)
        {
            // The generic frame is cast to the video layout, so the pointer must reference a video
            // frame.
            _frameWidth = ((VideoFrameUnmanaged*)pSrcNativeFrame)->width;
            _frameHeight = ((VideoFrameUnmanaged*)pSrcNativeFrame)->height;
        }

		internal sealed override AVFrameU* BuildNativeFrame()
        {
            // Raw memory sized for the video layout goes through ReleaseVideoFrame and is deleted
            // if that call throws; the size fields are written afterwards, before Give attaches
            // the planes.
            VideoFrameUnmanaged* pMemory = (VideoFrameUnmanaged*)NativeMethods.AllocateMemory((uint)sizeof(VideoFrameUnmanaged));
            VideoFrameUnmanaged* pNativeFrame;
            try
            {
                if (pMemory != null)
                    pNativeFrame = NativeMethods.ReleaseVideoFrame(pMemory);
                else
                    pNativeFrame = null;
            }
            catch
            {
                NativeMethods.delete(pMemory);
                throw;
            }

            pNativeFrame->height = Height;
            pNativeFrame->width = Width;
            return ((AVFrameU*)pNativeFrame);
        }
    }
}
