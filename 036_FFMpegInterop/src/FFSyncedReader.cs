using System;

namespace FFMpegInterop {
  /// <summary>
  /// Reader for synchronized reading and seeking; its local release steps do nothing, so all
  /// cleanup is left to the base class.
  /// </summary>
  public class FFSyncedReader : FFMpegInteropBase {
    private void ReleaseManaged() {
    }

    private void ReleaseUnmanaged() {
    }

    public unsafe void SetNumberOfHW_Buffers(int num) {
      if (_reader == null) {
        throw new System.Exception("Error. Not opened media.");
      }

      Module1.ReleaseSyncReader((FFMpegWrapper.URL_SyncReader*)_reader, num);
    }

    /// <summary>
    /// Returns the native boolean result for the given time as is.
    /// </summary>
    public unsafe bool SeekOnTimeSync(double ts) {
      if (_reader == null) {
        throw new System.Exception("Error. Not opened media.");
      }

      return Module1.IsSyncReaderEof((FFMpegWrapper.URL_SyncReader*)_reader, ts);
    }

    /// <summary>
    /// Copies up to count bytes of the stream's decoded audio, 16-bit interleaved at the rate and
    /// channels of its graph, into buf at off; posSec gets the media time of the first byte. Returns
    /// the bytes copied, 0 when none are decoded yet.
    /// </summary>
    public unsafe int ReadSoundData(int stream, byte[] buf, int off, int count, ref double posSec) {
      if (_reader == null) {
        throw new System.Exception("Error. Not opened media.");
      }
      if (off < 0 || count < 0 || off + count > buf.Length) {
        throw new System.ArgumentOutOfRangeException("count");
      }

      int ret;
      double position = posSec;
      fixed (byte* data = buf) {
        ret = Module1.ReadSyncAudio((FFMpegWrapper.URL_SyncReader*)_reader, stream, data + off, count, &position);
      }
      if (ret < 0) {
        throw new FFMpegException("Can't read sound data", ret);
      }
      posSec = position;
      return ret;
    }

    /// <summary>
    /// The stream's next frame when it is due, else null; delayMs gets the wait before the frame
    /// after it is due.
    /// </summary>
    public unsafe VideoFrame GetVideoFrame(int stream, ref long delayMs) {
      if (_reader == null) {
        throw new System.Exception("Error. Not opened media.");
      }

      long delay = 0;
      FFMpegWrapper.VideoFrameUnmanaged* v = Module1.ReadSyncVideo((FFMpegWrapper.URL_SyncReader*)_reader, stream, &delay);
      delayMs = delay;
      if (v == null) {
        return null;
      }
      return FFMpegInteropBase.CreateVideoFrameManaged(v);
    }

    /// <summary>
    /// If the allocation returns null, _reader stays null and every public call throws "Not opened
    /// media".
    /// </summary>
    protected override unsafe void MakeNativeSource() {
      FFMpegWrapper.URL_SyncReader* r = (FFMpegWrapper.URL_SyncReader*)Module1.AllocateMemory(2744u);
      FFMpegWrapper.URL_SyncReader* created = null;
      bool done = false;
      try {
        if (r != null) {
          created = Module1.CreateSyncReader(r);
        }
        done = true;
      }
      finally {
        if (!done) {
          Module1.delete(r);
        }
      }
      _reader = (FFMpegWrapper.Pkt_Source*)created;
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        try {
          ReleaseManaged();
        }
        finally {
          base.Dispose(true);
        }
      }
      else {
        try {
          ReleaseUnmanaged();
        }
        finally {
          base.Dispose(false);
        }
      }
    }
  }
}
