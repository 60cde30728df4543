/*
 * Adds the sample format, sample rate and channel layout that an audio frame source reports.
 */
namespace FFMpegInterop {
  public interface IFFMpegAudioFrameProvider : IFFMpegFrameProvider {
    AudioSampleFormat SampleFmt {
      get;
    }

    int SampleRate {
      get;
    }

    AudioChannelsLayout ChannelsLayout {
      get;
    }
  }
}
