/*
 * Holds a frame's plane buffers, line sizes and timestamps on the managed side and turns them into
 * a native frame when Give is called. If a native frame is already attached in _pNativeFrame, Give
 * hands that pointer out and discards the managed planes. Otherwise it asks the derived class to
 * allocate a frame through BuildNativeFrame, attaches each non-null plane as a new buffer
 * reference, and copies the line sizes, timestamps and stream index into it. Derived classes
 * supply Clone and BuildNativeFrame, and may override TakeDetails to read their own size fields
 * from a native frame.
 */
using System;
using FFMpegWrapper;

namespace FFMpegInterop
{
    /// <summary>
    /// An abstract class which stores references to unmanaged C++ AVFrame 
    /// </summary>
	public abstract unsafe partial class AVFrame: IDisposable
    {
        /// <summary>
        /// Give and ReleaseManagedData both walk exactly this many slots, so arrays assigned
        /// through Data or Linesize must have at least kPlanesNumber entries.
        /// </summary>
        internal static int kPlanesNumber = 8; // see AV_NUM_DATA_POINTERS at libavutil/frame.h

        public AVFrame()
        {
            _pNativeFrame = null;
            // Both arrays start with every slot null or zero, and Give attaches only the slots
            // that are non-null.
            _frameData = new UnmanagedBuffer[kPlanesNumber];
            _frameLinesizes = new int[kPlanesNumber];
        }


		/// <summary>
		/// The setter stores the caller's array reference as is; when Give hands out an attached
		/// native frame, the buffers found here are forgotten and disposed.
		/// </summary>
		public UnmanagedBuffer[] Data
		{
			get
            {
                return _frameData;
            }
            set
			{
				_frameData = value;
			}
		}
		public int[] Linesize
		{
			get
            {
                return _frameLinesizes;
            }
            set
			{
				_frameLinesizes = value;
			}
		}
		public int StreamIdx
		{
			get
            {
                return _streamIdx;
            }
            set
			{
				_streamIdx = value;
			}
		}
		/// <summary>
		/// PTS and the timestamp properties below are written verbatim into pts, pkt_dts, pkt_pts
		/// and best_effort_timestamp of a frame built by Give, with no unit conversion.
		/// </summary>
		public long PTS
		{
			get
            {
                return _ptS;
            }
            set
			{
				_ptS = value;
			}
		}
		public long PKT_DTS
		{
			get
            {
                return _pktDts;
            }
            set
			{
				_pktDts = value;
			}
		}
		public long PKT_PTS
		{
			get
            {
                return _pktPts;
            }
            set
			{
				_pktPts = value;
			}
		}
		public long BestEffortTimestamp
		{
			get
            {
                return _bestEffortTimestamp;
            }
            set
			{
				_bestEffortTimestamp = value;
			}
		}

		/// <summary>
		/// Method for cloning frame for derived classes
		/// </summary>
		/// <returns></returns>
		public abstract AVFrame Clone();

        /// <summary>
        /// The base version leaves the object unchanged; overrides read their own fields from the
        /// native frame.
        /// </summary>
        internal virtual void TakeDetails(AVFrameU* pSrcNativeFrame)
        {
            // base implementation: doing nothing
        }

        /// <summary>
        /// Building native C FF-frame structure
        /// </summary>
		internal abstract AVFrameU* BuildNativeFrame();
        /// <summary>
        /// If native frame is not yet given, extract all references to native buffer from this class.
        /// Give the reference to native buffer, release managed (internal) data.
        /// </summary>
		internal AVFrameU* Give()
        {
            // A native frame is already attached, so its ownership moves to the caller. Clearing
            // the field and dropping both arrays means a second Give call reaches the final return
            // and yields null rather than the same pointer again.
            if (_pNativeFrame != null)
            {
                // Each buffer is told to Forget before it is disposed, so disposing it does not
                // release the native memory that the returned frame still references.
                ReleaseManagedData();

                AVFrameU* _ptr = _pNativeFrame;
                _pNativeFrame = null;
                return _ptr;
            }

            // else: building a new native frame;
            if (null != _frameData && null != _frameLinesizes)
            {
                AVFrameU* pAVFrameU = BuildNativeFrame();
                // A null from BuildNativeFrame stops the build before any plane is attached.
                if (pAVFrameU == null)
                {
                    return null;
                }

                int i = 0;
                // The plane pointers and line sizes of the native frame.
                int* linesize = pAVFrameU->linesize;
                // The data field is viewed as an array of byte pointers so each plane slot can be
                // written by index.
                byte** pAVFrameData = (byte**)&pAVFrameU->data;
                // The loop visits indices 0 to kPlanesNumber-1; a null slot leaves that plane's
                // linesize and data pointer as BuildNativeFrame set them.
                do
                {
                    if (_frameData[i] != null)
                    {
                        // Each plane gets its own newly allocated BufferRef, initialised from the
                        // buffer's pointer; if the initialiser throws, the allocation is deleted
                        // and the exception rethrown.
                        BufferRef* ref_out = (BufferRef*)NativeMethods.AllocateMemory((uint)sizeof(BufferRef));
                        try
                        {
                            if (ref_out != null)
                            {
                                ref_out = NativeMethods.InitBufferRef(ref_out, _frameData[i].GetBufferPtr());
                            }
                            else
                                ref_out = null;
                        }
                        catch
                        {
                            NativeMethods.delete(ref_out);
                            throw;
                        }

                        // The reference is stored in the frame first, and the plane's data pointer
                        // is then read back from it, so the data pointer and the buffer reference
                        // address the same memory.
                        NativeMethods.SetFrameBuffer(pAVFrameU, i, ref_out);
                        {
                            linesize[i] = _frameLinesizes[i];
                            pAVFrameData[i] = NativeMethods.GetBufferData(ref_out);
                        }
                    }
                }
                while (++i < AVFrame.kPlanesNumber);
                
                ((AVFrameU*)pAVFrameU)->pts = _ptS;
                ((AVFrameU*)pAVFrameU)->pkt_dts = _pktDts;
                ((AVFrameU*)pAVFrameU)->pkt_pts = _pktPts;
                ((AVFrameU*)pAVFrameU)->best_effort_timestamp = _bestEffortTimestamp;
                ((AVFrameU*)pAVFrameU)->stream_index = _streamIdx;

                // In this branch _pNativeFrame stays null and the managed planes are kept; the
                // caller owns the returned frame.
                return pAVFrameU;
            }

            // Reached when Data or Linesize is null, which is the state ReleaseManagedData leaves
            // behind.
            return null;
        }

        /// <summary>
        /// Detaches and disposes every non-null plane buffer, then drops both arrays; after this,
        /// Give has nothing to build from.
        /// </summary>
        private void ReleaseManagedData()
        {
            int i = 0;
            if (_frameData != null)
            {
                do
                {
                    if (_frameData[i] != null)
                    {
                        _frameData[i].Forget();

                        IDisposable condisposable = _frameData[i];
                        if (condisposable != null)
                        {
                            condisposable.Dispose();
                        }

                    }
                }
                while (++i < kPlanesNumber);
            }
            _frameData = null;
            _frameLinesizes = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // hidden variables
        private UnmanagedBuffer[] _frameData;
        private int[] _frameLinesizes;
        private int _streamIdx;
        private long _ptS;
        private long _pktDts;
        private long _pktPts;
        private long _bestEffortTimestamp;
        /// <summary>
        /// Set from elsewhere in the assembly when a native frame is attached; Give hands it out
        /// once and then clears it.
        /// </summary>
        internal AVFrameU* _pNativeFrame;

    }
}
