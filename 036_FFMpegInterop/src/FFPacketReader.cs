/*
 * Wraps a native packet reader and a native packet writer in managed classes, and the inherited
 * _reader pointer holds each native instance. Each MakeNativeSource allocates a fixed-size native
 * block, builds the object in it, and deletes the block only if building throws. The writer needs
 * that pointer before AddStream or Open, and AddStream returns the native stream index and keeps
 * the provider under it. Dispose(bool) sends true to ReleaseManaged and false to ReleaseUnmanaged,
 * and always ends in the base Dispose.
 */
using System;

namespace FFMpegInterop {
  public class FFPacketReader : FFMpegInteropBase {
    /// <summary>
    /// Set by the first ReleaseManaged call, and any later call only logs a warning.
    /// </summary>
    private bool _isDisposed;

    public FFPacketReader() {
      _isDisposed = false;
      bool constructed = false;
      try {
        if (Logging.GetLogger() != null) {
          Logging.GetLogger().PrintDebug("FFPacketReader::FFPacketReader()");
        }
        constructed = true;
      }
      finally {
        // Reached only if the try block throws before constructed is set, so the base object is
        // disposed before the exception leaves the constructor.
        if (!constructed) {
          base.Dispose(true);
        }
      }
    }

    /// <summary>
    /// Runs on the Dispose(true) path. The first call sets the flag and then calls
    /// ReleaseUnmanaged, which sees the flag and only logs at debug level.
    /// </summary>
    private void ReleaseManaged() {
      if (_isDisposed) {
        if (Logging.GetLogger() != null) {
          Logging.GetLogger().PrintWarning("FFPacketReader is disposed twice!");
        }
        return;
      }

      _isDisposed = true;
      ReleaseUnmanaged();
    }

    /// <summary>
    /// Reached with the flag still clear on the Dispose(false) path, it warns that disposal wasn't
    /// explicit and calls the parameterless Dispose. A debug line is logged in both cases.
    /// </summary>
    private void ReleaseUnmanaged() {
      if (!_isDisposed) {
        if (Logging.GetLogger() != null) {
          Logging.GetLogger().PrintWarning("FFPacketReader is not disposed explicitly!");
        }
        // Clean up unmanaged resources here.
        Dispose();
      }
      if (Logging.GetLogger() != null) {
        Logging.GetLogger().PrintDebug("FFPacketReader::ReleaseUnmanagedData()");
      }
    }

    protected override unsafe void MakeNativeSource() {
      // A null allocation skips CreatePacketReader, so created stays null and _reader ends null.
      FFMpegWrapper.URL_Pkt_Reader* r = (FFMpegWrapper.URL_Pkt_Reader*)Module1.AllocateMemory(2464u);
      FFMpegWrapper.URL_Pkt_Reader* created = null;
      bool done = false;
      try {
        if (r != null) {
          created = Module1.CreatePacketReader(r);
        }
        done = true;
      }
      finally {
        // Only an exception from CreatePacketReader leaves done false, and the block is deleted
        // before the exception propagates.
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

  public partial class FFPacketWriter : PacketSource {
    /// <summary>
    /// Maps each stream index from AddPacketWriterStream to its provider. Dictionary.Add throws
    /// ArgumentException if the same index is returned twice.
    /// </summary>
    protected System.Collections.Generic.Dictionary<int, IFFMpegPacketProvider> _providerReferenceStorage;

    public FFPacketWriter() {
      bool constructed = false;
      try {
        _providerReferenceStorage = new System.Collections.Generic.Dictionary<int, IFFMpegPacketProvider>();
        constructed = true;
      }
      finally {
        if (!constructed) {
          base.Dispose(true);
        }
      }
    }

    private void ReleaseManaged() {
      // Finalization is suppressed before unmanaged release, so the finalizer won't run for this
      // writer later.
      System.GC.SuppressFinalize(this);

      ReleaseUnmanaged();
    }

    /// <summary>
    /// Needs the native writer. A negative native result is an error code: the writer's name is
    /// read as an ANSI string for the message, and the code goes into the exception.
    /// allowTimeBaseOverride is passed straight through.
    /// </summary>
    public unsafe int AddStream(FFMpegPacketProvider provider, bool allowTimeBaseOverride) {
      if (_reader == null) {
        throw new FFMpegException("Writer not initialized!", 0x00);
      }
      int idx = Module1.AddPacketWriterStream((FFMpegWrapper.URL_Pkt_Writer*)_reader, provider.NativeProvider, allowTimeBaseOverride);
      if (idx < 0) {
        string s = Module1.PtrToAnsiString(Module1.GetPacketWriterName((FFMpegWrapper.URL_Pkt_Writer*)_reader));
        throw new FFMpegException(string.Format("Can't add stream: {0}", s), idx);
      }

      _providerReferenceStorage.Add(idx, provider);
      return idx;
    }

    /// <summary>
    /// Same steps as the other overload, but it calls the native form without the override flag.
    /// </summary>
    public unsafe int AddStream(FFMpegPacketProvider provider) {
      if (_reader == null) {
        throw new FFMpegException("Writer not initialized!", 0x00);
      }
      int idx = Module1.AddPacketWriterStream((FFMpegWrapper.URL_Pkt_Writer*)_reader, provider.NativeProvider);
      if (idx < 0) {
        string s = Module1.PtrToAnsiString(Module1.GetPacketWriterName((FFMpegWrapper.URL_Pkt_Writer*)_reader));
        throw new FFMpegException(string.Format("Can't add stream: {0}", s), idx);
      }

      _providerReferenceStorage.Add(idx, provider);
      return idx;
    }

    /// <summary>
    /// Calls FlushPacketWriter and throws with the writer's name when it returns a negative value.
    /// </summary>
    public unsafe void Open() {
      if (_reader == null) {
        throw new FFMpegException("Writer not initialized!", 0x00);
      }
      int e = Module1.FlushPacketWriter((FFMpegWrapper.URL_Pkt_Writer*)_reader);
      if (e < 0) {
        string s = Module1.PtrToAnsiString(Module1.GetPacketWriterName((FFMpegWrapper.URL_Pkt_Writer*)_reader));
        throw new FFMpegException(string.Format("Can't open: {0}", s), e);
      }
    }

    /// <summary>
    /// Returns -1 instead of throwing when there is no native writer. Otherwise it returns
    /// ClosePacketWriter's result unchanged.
    /// </summary>
    public unsafe int Proceed() {
      if (_reader == null) {
        return -1;
      }
      return Module1.ClosePacketWriter((FFMpegWrapper.URL_Pkt_Writer*)_reader);
    }

    protected override unsafe void MakeNativeSource() {
      // Uses the same allocate-then-build steps with CreatePacketWriter. The pointer is stored as
      // Pkt_Source* and cast back to URL_Pkt_Writer* in each member.
      FFMpegWrapper.URL_Pkt_Writer* r = (FFMpegWrapper.URL_Pkt_Writer*)Module1.AllocateMemory(1832u);
      FFMpegWrapper.URL_Pkt_Writer* created = null;
      bool done = false;
      try {
        if (r != null) {
          created = Module1.CreatePacketWriter(r);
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
