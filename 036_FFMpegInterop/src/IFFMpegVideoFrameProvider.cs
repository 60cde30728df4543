/*
 * Adds the frame width, height and pixel format that a video frame source reports.
 */
namespace FFMpegInterop {
  public interface IFFMpegVideoFrameProvider : IFFMpegFrameProvider {
    int Width {
      get;
    }

    int Height {
      get;
    }

    PixFmts PixFmt {
      get;
    }
  }
}
