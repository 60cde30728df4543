/*
 * Extends the packet writer with frame-level video and audio streams. The short AddVideoStream and
 * AddAudioStream overloads pass null for the missing graph or options and forward to the
 * four-argument form. GetStreamQueueSize and FlushAll need the native writer that MakeNativeSource
 * builds through CreateUrlWriter. When it is missing they throw FFMpegException with code 0.
 */
using System;

namespace FFMpegInterop {
  public partial class FFWriter : FFPacketWriter {
    /// <summary>
    /// Managed stub wrappers keyed by int, created empty in the constructor.
    /// </summary>
    protected System.Collections.Generic.Dictionary<int, VideoFrameDataProviderStubManaged> _videoProviders;
    protected System.Collections.Generic.Dictionary<int, AudioFrameDataProviderStubManaged> _audioProviders;

    public FFWriter() {
      bool constructed = false;
      try {
        _videoProviders = new System.Collections.Generic.Dictionary<int, VideoFrameDataProviderStubManaged>();
        _audioProviders = new System.Collections.Generic.Dictionary<int, AudioFrameDataProviderStubManaged>();
        constructed = true;
      }
      finally {
        if (!constructed) {
          base.Dispose(true);
        }
      }
    }

    private void ReleaseManaged() {
      // Finalization is suppressed before unmanaged release, as in the packet writer.
      System.GC.SuppressFinalize(this);

      ReleaseUnmanaged();
    }

    /// <summary>
    /// A graph is given here, so only the options are passed as null.
    /// </summary>
    public int AddVideoStream(IFFMpegVideoFrameProvider provider, FFilterGraphVideo graph, string codec) {
      return AddVideoStream(provider, graph, codec, null);
    }

    public int AddVideoStream(IFFMpegVideoFrameProvider provider, string codec, System.Collections.Generic.IDictionary<string, string> options) {
      return AddVideoStream(provider, null, codec, options);
    }

    public int AddVideoStream(IFFMpegVideoFrameProvider provider, string codec) {
      return AddVideoStream(provider, null, codec, null);
    }

    public int AddAudioStream(IFFMpegAudioFrameProvider provider, FFilterGraphAudio graph, string codec) {
      return AddAudioStream(provider, graph, codec, null);
    }

    public int AddAudioStream(IFFMpegAudioFrameProvider provider, string codec, System.Collections.Generic.IDictionary<string, string> options) {
      return AddAudioStream(provider, null, codec, options);
    }

    public int AddAudioStream(IFFMpegAudioFrameProvider provider, string codec) {
      return AddAudioStream(provider, null, codec, null);
    }

    /// <summary>
    /// Returns whatever int FlushUrlWriter gives for stream idx, without checking its sign.
    /// </summary>
    public unsafe int GetStreamQueueSize(int idx) {
      if (_reader == null) {
        throw new FFMpegException("Can't use not inited Writer.", 0x00);
      }
      return Module1.FlushUrlWriter((FFMpegWrapper.URL_Writer*)_reader, idx);
    }

    /// <summary>
    /// Calls CloseUrlWriter and discards its result.
    /// </summary>
    public unsafe void FlushAll() {
      if (_reader == null) {
        throw new FFMpegException("Can't use not inited Writer.", 0x00);
      }
      Module1.CloseUrlWriter((FFMpegWrapper.URL_Writer*)_reader);
    }

    protected override unsafe void MakeNativeSource() {
      // Uses the same block size as the packet writer but builds a URL_Writer. A null allocation
      // leaves _reader null, so the members above throw.
      FFMpegWrapper.URL_Writer* r = (FFMpegWrapper.URL_Writer*)Module1.AllocateMemory(1832u);
      FFMpegWrapper.URL_Writer* created = null;
      bool done = false;
      try {
        if (r != null) {
          created = Module1.CreateUrlWriter(r);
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
