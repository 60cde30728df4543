/*
 * Extends the packet provider with frame reads. Its nested Status hides the inherited enum but
 * uses the same four values.
 */
namespace FFMpegInterop
{
    public interface IFFMpegFrameProvider : IFFMpegPacketProvider
    {
        new enum Status
        {
            eOk = 0x00,
            eAgain = 0x01,
            eEOF = 0x02,
            eError = 0x03
        }

        Status ReadFrame(ref AVFrame frame, int nb_samples);
    }
}
