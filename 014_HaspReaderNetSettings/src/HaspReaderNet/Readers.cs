/*
 * Wraps a native key reader pointer in a managed reader: one class per application, plus a generic
 * one that also keeps a data size. Each constructor hands the pointer to the shared Reader base,
 * and ReleaseNative returns it to the native module.
 */
namespace HaspReaderNet
{
	internal abstract partial class Reader
	{
		protected unsafe void ReleaseNative()
		{
			// The null check and the reset to null after release make a second call do nothing, so
			// the native reader is released at most once.
			if (this.m_nativeReader != null)
			{
				NativeModule.ReleaseReader(this.m_nativeReader);
				this.m_nativeReader = null;
			}
		}
	}

	/// <summary>
	/// Reads a feature's extended data area of the given size.
	/// </summary>
	internal class GenericReader : Reader
	{
		/// <summary>
		/// Kept from the constructor as given; the constructor accepts any value, including zero or
		/// a negative one.
		/// </summary>
		private int m_dataSize;

		public unsafe GenericReader(HaspReader.IReader* _reader, int _dataSize) : base(_reader)
		{
			this.m_dataSize = _dataSize;
		}
	}

	internal class TrawlXReader : Reader
	{
		public unsafe TrawlXReader(HaspReader.IReader* _reader) : base(_reader) { }
	}

	internal class SLIIReader : Reader
	{
		public unsafe SLIIReader(HaspReader.IReader* _reader) : base(_reader) { }
	}

	internal partial class FileServerReader
	{
		public unsafe FileServerReader(HaspReader.IReader* _reader) : base(_reader) { }

		/// <summary>
		/// The session on the key ends with its native reader.
		/// </summary>
		private void CloseSession()
		{
			// After this call m_nativeReader is null, so any later ReleaseNative on the same
			// reader does nothing.
			this.ReleaseNative();
		}
	}

	internal class TrawlLabReader : Reader
	{
		public unsafe TrawlLabReader(HaspReader.IReader* _reader) : base(_reader) { }
	}

	internal class DefectologReader : Reader
	{
		public unsafe DefectologReader(HaspReader.IReader* _reader) : base(_reader) { }
	}

	internal partial class AtlasReader
	{
		public unsafe AtlasReader(HaspReader.IReader* _reader) : base(_reader) { }
	}

	internal class VoiceGridSDKReader : Reader
	{
		public unsafe VoiceGridSDKReader(HaspReader.IReader* _reader) : base(_reader) { }
	}
}
