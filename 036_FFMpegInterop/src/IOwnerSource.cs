/*
 * An internal callback pair through which decoded audio and video frames reach their owner.
 */
namespace FFMpegInterop {
  internal interface IOwnerSource {
    void OnAudioFrame(AudioFrame f);

    void OnVideoFrame(VideoFrame f);
  }
}
