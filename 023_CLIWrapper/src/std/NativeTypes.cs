/*
 * Reads and writes a 28-byte native string directly by byte offset: a size field at 16, a capacity
 * field at 20, and either inline characters or a heap pointer at offset 0. A capacity of 7 or less
 * means no heap buffer is owned. The marker structs that follow only provide empty CopyConstruct
 * bodies.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	/// <summary>
	/// Managed view of a native narrow string with a small inline buffer.
	/// </summary>
	[StructLayout( LayoutKind.Sequential, Size = 28 )]
	[NativeCppClass]
	[UnsafeValueType]
	internal struct NativeString2
	{
		/// <summary>
		/// A capacity of InlineCapacity or less tells Release that offset 0 holds inline
		/// characters, not a pointer.
		/// </summary>
		const int SizeOffset = 16;
		const int CapacityOffset = 20;
		const uint InlineCapacity = 7;

		/// <summary>
		/// Initializes the target as empty and copies the source into it.
		/// </summary>
		public static unsafe void CopyConstruct( NativeString2* target, NativeString2* source )
		{
			*(uint*)( (byte*)target + CapacityOffset ) = InlineCapacity;
			*(int*)( (byte*)target + SizeOffset ) = 0;
			*(short*)target = 0;
			// The target is set to empty inline state first, then filled from source start 0 with
			// count uint.MaxValue, so the count never limits the copy.
			Module1.NativeString2AssignRange( target, source, 0u, uint.MaxValue );
		}

		/// <summary>
		/// Frees the heap buffer, if any, and leaves the string empty.
		/// </summary>
		public static unsafe void Release( NativeString2* target )
		{
			// A larger capacity means the first four bytes hold a heap pointer, read as a 32-bit
			// int, which must be freed.
			if ( *(uint*)( (byte*)target + CapacityOffset ) > InlineCapacity )
			{
				Module1.delete( (void*)*(int*)target );
			}
			*(uint*)( (byte*)target + CapacityOffset ) = InlineCapacity;
			*(int*)( (byte*)target + SizeOffset ) = 0;
			*(short*)target = 0;
		}
	}

	/// <summary>
	/// This and every marker below has an empty CopyConstruct, so copying one writes nothing into
	/// the target.
	/// </summary>
	[NativeCppClass]
	internal struct NativeMarker
	{
		public static unsafe void CopyConstruct( NativeMarker* target, NativeMarker* source )
		{
		}
	}

	[NativeCppClass]
	internal struct NativeCopyOnly
	{
		public static unsafe void CopyConstruct( NativeCopyOnly* target, NativeCopyOnly* source )
		{
		}
	}

	[NativeCppClass]
	internal struct NativeAssignable
	{
		public static unsafe void CopyConstruct( NativeAssignable* target, NativeAssignable* source )
		{
		}
	}

	[NativeCppClass]
	internal struct NativeRelocatable
	{
		public static unsafe void CopyConstruct( NativeRelocatable* target, NativeRelocatable* source )
		{
		}
	}

	[NativeCppClass]
	internal struct NativeTrivialCopy
	{
		public static unsafe void CopyConstruct( NativeTrivialCopy* target, NativeTrivialCopy* source )
		{
		}
	}

	[NativeCppClass]
	internal struct NativeBitwiseCopy
	{
		public static unsafe void CopyConstruct( NativeBitwiseCopy* target, NativeBitwiseCopy* source )
		{
		}
	}
}
