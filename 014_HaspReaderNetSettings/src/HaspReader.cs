using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HaspReader
{
	/// <summary>
	/// The native key reader; opaque, held by pointer only.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct IReader
	{
		private long storage;
	}
}

namespace HaspReader.Constants
{
	/// <summary>
	/// The native access mode; its values are those of HaspReaderNet.Mode.
	/// </summary>
	internal enum Mode
	{
		Local,
		Remote,
		Any
	}
}
