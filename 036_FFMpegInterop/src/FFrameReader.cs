/*
 * Reads decoded video frames from a native frame reader by frame number, by time in seconds, or
 * one after another. Each call needs _reader from MakeNativeSource and throws a plain Exception
 * when it is null. It returns null when the native read gives no frame, and otherwise wraps the
 * native frame through CreateVideoFrameManaged.
 */
using System;

namespace FFMpegInterop {
  public class FFrameReader : FFMpegInteropBase {
    /// <summary>
    /// idx goes to ReadFrameAtTimestamp as a plain int and isn't converted to a time first.
    /// </summary>
    public unsafe VideoFrame GetFrameByNumber(int streamId, int idx) {
      if (_reader == null) {
        throw new System.Exception("Error. Not opened media.");
      }

      FFMpegWrapper.VideoFrameUnmanaged* v = Module1.ReadFrameAtTimestamp((FFMpegWrapper.URL_Frame_Reader*)_reader, streamId, idx);
      if (v == null) {
        return null;
      }
      return FFMpegInteropBase.CreateVideoFrameManaged(v);
    }

    /// <summary>
    /// time is a double in seconds, passed to ReadFrameAtSeconds.
    /// </summary>
    public unsafe VideoFrame GetFrameByTime(int streamId, double time) {
      if (_reader == null) {
        throw new System.Exception("Error. Not opened media.");
      }

      FFMpegWrapper.VideoFrameUnmanaged* v = Module1.ReadFrameAtSeconds((FFMpegWrapper.URL_Frame_Reader*)_reader, streamId, time);
      if (v == null) {
        return null;
      }
      return FFMpegInteropBase.CreateVideoFrameManaged(v);
    }

    public unsafe VideoFrame GetNextFrame(int streamId) {
      if (_reader == null) {
        throw new System.Exception("Error. Not opened media.");
      }

      FFMpegWrapper.VideoFrameUnmanaged* v = Module1.ReadFrame((FFMpegWrapper.URL_Frame_Reader*)_reader, streamId);
      if (v == null) {
        return null;
      }
      return FFMpegInteropBase.CreateVideoFrameManaged(v);
    }

    protected override unsafe void MakeNativeSource() {
      // Allocates the frame reader's block and deletes it only if CreateFrameReader throws. A null
      // block leaves _reader null.
      FFMpegWrapper.URL_Frame_Reader* r = (FFMpegWrapper.URL_Frame_Reader*)Module1.AllocateMemory(2488u);
      FFMpegWrapper.URL_Frame_Reader* created = null;
      bool done = false;
      try {
        if (r != null) {
          created = Module1.CreateFrameReader(r);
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
  }
}
