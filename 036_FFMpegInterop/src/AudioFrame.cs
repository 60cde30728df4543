/*
 * Audio variant of the frame wrapper. It adds a sample count, which TakeDetails reads from a
 * native audio frame, BuildNativeFrame writes into a newly allocated one, and Clone carries over.
 */
using FFMpegWrapper;

namespace FFMpegInterop
{
    /// <summary>
    /// Internal cover-class, raw data for audioframe
    /// </summary>
    public sealed unsafe class AudioFrame :AVFrame
    {
        // hidden variable
        private int _numberOfSamples;

        /// <summary>
        /// Number of sampels for current audioframe
        /// </summary>
        public int NumberOfSamples { get => _numberOfSamples; set => _numberOfSamples = value; }
        public override AVFrame Clone()
        {
            AudioFrame clone = new AudioFrame();
            base.CloneCommons(clone);
            clone.NumberOfSamples = NumberOfSamples;

            return clone;
        }

        internal override void TakeDetails(AVFrameU* pSrcNativeFrame)
        {
            // The generic native frame is reinterpreted with the audio layout to read nb_samples,
            // so the pointer must refer to an audio frame.
            _numberOfSamples = ((AudioFrameUnmanaged*)pSrcNativeFrame)->frame.nb_samples;
        }
        internal sealed override AVFrameU* BuildNativeFrame()
        {
            // Raw memory sized for the audio layout is passed to the native initialiser; if that
            // call throws, the memory is deleted before the exception is rethrown.
            AudioFrameUnmanaged* pMemory = (AudioFrameUnmanaged*)NativeMethods.AllocateMemory((uint)sizeof(AudioFrameUnmanaged));
            AudioFrameUnmanaged* pNativeFrame;
            try
            {
                if (pMemory != null)
                    pNativeFrame = NativeMethods.ReleaseAudioFrame(pMemory);
                else
                    pNativeFrame = null;
            }
            catch
            {
                NativeMethods.delete(pMemory);
                throw;
            }
            pNativeFrame->frame.nb_samples = _numberOfSamples;
            return ((AVFrameU*)pNativeFrame);
        }
    };
}
