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
