/*
 * Wraps a managed video or audio frame provider in a native stub. Each constructor allocates a
 * small fixed block and builds the stub in it with the provider and the flag 1, deleting the block
 * only if building throws. Dispose() runs Dispose(true), which calls ReleaseManaged, and then
 * suppresses finalization. Dispose(false) calls ReleaseUnmanaged instead.
 */
using System;

namespace FFMpegInterop {
  public partial class VideoFrameDataProviderStubManaged : IDisposable {
    /// <summary>
    /// Null when allocation failed, since the constructor then skips building the stub.
    /// </summary>
    private unsafe VideoFrameDataProviderStub* _stub;

    public unsafe VideoFrameDataProviderStubManaged(IFFMpegVideoFrameProvider provider) {
      VideoFrameDataProviderStub* r = (VideoFrameDataProviderStub*)Module1.AllocateMemory(20u);
      VideoFrameDataProviderStub* created = null;
      bool done = false;
      try {
        if (r != null) {
          created = Module1.CreateVideoFrameDataProviderStub(r, provider, 1);
        }
        done = true;
      }
      finally {
        if (!done) {
          Module1.delete(r);
        }
      }
      _stub = created;
    }

    /// <summary>
    /// Returns the raw pointer without checking for null or disposal.
    /// </summary>
    internal unsafe VideoFrameDataProviderStub* NativeProvider {
      get {
        return _stub;
      }
    }

    protected virtual void Dispose(bool disposing) {
      if (disposing) {
        ReleaseManaged();
      }
      else {
        ReleaseUnmanaged();
      }
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }

  public partial class AudioFrameDataProviderStubManaged : IDisposable {
    private unsafe AudioFrameDataProviderStub* _stub;

    /// <summary>
    /// Audio counterpart that follows the same steps, with CreateAudioFrameDataProviderStub.
    /// </summary>
    public unsafe AudioFrameDataProviderStubManaged(IFFMpegAudioFrameProvider provider) {
      AudioFrameDataProviderStub* r = (AudioFrameDataProviderStub*)Module1.AllocateMemory(20u);
      AudioFrameDataProviderStub* created = null;
      bool done = false;
      try {
        if (r != null) {
          created = Module1.CreateAudioFrameDataProviderStub(r, provider, 1);
        }
        done = true;
      }
      finally {
        if (!done) {
          Module1.delete(r);
        }
      }
      _stub = created;
    }

    /// <summary>
    /// Like the video accessor, this returns the raw pointer unchecked.
    /// </summary>
    internal unsafe AudioFrameDataProviderStub* NativeProvider {
      get {
        return _stub;
      }
    }

    protected virtual void Dispose(bool disposing) {
      if (disposing) {
        ReleaseManaged();
      }
      else {
        ReleaseUnmanaged();
      }
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
