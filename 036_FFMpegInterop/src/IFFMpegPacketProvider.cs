/*
 * A packet source that exposes its time base and a four-value Status result code.
 */
namespace FFMpegInterop {
  public interface IFFMpegPacketProvider {
    enum Status {
      eOk    = 0x00,
      eAgain = 0x01,
      eEOF   = 0x02,
      eError = 0x03
    }

    AVRational TimeBase {
      get;
    }
  }
}
