using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using std;

/// <summary>
/// The C++ library code that Module1's string and vector helpers call and no file holds: the
/// runtime's basic_string::assign (an import, x86 as the rest of those helpers) and the vector
/// templates the module instantiated (written out here, x86 layout).
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// std::wstring::assign(const wstring&amp;, pos, count).
    /// </summary>
    [DllImport("MSVCP100.dll", EntryPoint = "?assign@?$basic_string@_WU?$char_traits@_W@std@@V?$allocator@_W@2@@std@@QAEAAV12@ABV12@II@Z", CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeString2* NativeString2AssignRange(NativeString2* self, NativeString2* _Right, uint _Roff, uint _Count);

    /// <summary>
    /// std::wstring::assign(const wchar_t*, count).
    /// </summary>
    [DllImport("MSVCP100.dll", EntryPoint = "?assign@?$basic_string@_WU?$char_traits@_W@std@@V?$allocator@_W@2@@std@@QAEAAV12@PB_WI@Z", CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeString2* NativeString2AssignRange(NativeString2* self, char* _Ptr, uint _Count);

    /// <summary>
    /// std::string::assign(const string&amp;, pos, count).
    /// </summary>
    [DllImport("MSVCP100.dll", EntryPoint = "?assign@?$basic_string@DU?$char_traits@D@std@@V?$allocator@D@2@@std@@QAEAAV12@ABV12@II@Z", CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe NativeString* NativeStringAssignRange(NativeString* self, NativeString* _Right, uint _Roff, uint _Count);

    /// <summary>
    /// vector&lt;wstring&gt;::_Reserve: room for _Count more entries; a full list moves to a block grown
    /// by half.
    /// </summary>
    internal static unsafe void FileListReserve(NativeFileList* self, uint _Count)
    {
        uint size = FileListSize(self);
        if (MaxCollectionSize(self) - _Count < size)
        {
            throw new OverflowException("vector<T> too long");
        }
        if (size + _Count <= FileListCapacity(self))
        {
            return;
        }
        uint capacity = FileListGrowTo(self, size + _Count);
        NativeBitwiseCopy* allocator = (NativeBitwiseCopy*)((nint)self + 12);
        NativeString2* block = BitwiseCopyAllocate(allocator, capacity);
        NativeString2* first = (NativeString2*)*(int*)self;
        NativeString2* last = (NativeString2*)*((int*)self + 1);
        FileListUninitMove(self, first, last, block);
        if (first != null)
        {
            FileListDestroyRange(self, first, last);
            BitwiseCopyDeallocate(allocator, first, FileListCapacity(self));
        }
        *(int*)self = (int)block;
        *((int*)self + 1) = (int)block + (int)size * 28;
        *((int*)self + 2) = (int)block + (int)capacity * 28;
    }

    /// <summary>
    /// std::_Allocate for 28-byte strings, wide strings and wide characters.
    /// </summary>
    internal static unsafe NativeString* AllocateStrings(uint _Count, int __unnamed001)
    {
        return (NativeString*)Allocate(_Count, 28);
    }

    internal static unsafe NativeString2* AllocateStrings2(uint _Count, int __unnamed001)
    {
        return (NativeString2*)Allocate(_Count, 28);
    }

    internal static unsafe char* AllocateChars(uint _Count, int __unnamed001)
    {
        return (char*)Allocate(_Count, 2);
    }

    private static unsafe void* Allocate(uint _Count, uint size)
    {
        if (uint.MaxValue / size < _Count)
        {
            throw new OutOfMemoryException();
        }
        return @new(_Count * size);
    }

    /// <summary>
    /// std::_Uninitialized_copy of strings, of characters and of bytes, and _Uninitialized_move
    /// of wide strings; each returns the end of the copies.
    /// </summary>
    internal static unsafe NativeString* UninitCopyStringsCore(NativeStringIterator _First, NativeStringIterator _Last, NativeString* _Dest, NativeAssignable* _Al, _Nonscalar_ptr_iterator_tag __unnamed004)
    {
        for (; StringIteratorNotEqual(&_First, &_Last); StringIteratorIncrement(&_First), _Dest = (NativeString*)((nint)_Dest + 28))
        {
            ConstructAssignable(_Al, _Dest, StringIteratorDeref(&_First));
        }
        return _Dest;
    }

    internal static unsafe sbyte* UninitCopyCharsCore(NativeSByteIterator _First, NativeSByteIterator _Last, sbyte* _Dest, NativeMarker* _Al, _Nonscalar_ptr_iterator_tag __unnamed004)
    {
        for (; SByteIteratorNotEqual(&_First, &_Last); SByteIteratorIncrement(&_First), _Dest++)
        {
            ConstructMarker(_Al, _Dest, SByteIteratorDeref(&_First));
        }
        return _Dest;
    }

    internal static unsafe sbyte* UninitCopyBytesCore(NativeSByteIterator2 _First, NativeSByteIterator2 _Last, sbyte* _Dest, NativeRelocatable* _Al, _Nonscalar_ptr_iterator_tag __unnamed004)
    {
        for (; SByteIterator2NotEqual(&_First, &_Last); SByteIterator2Increment(&_First), _Dest++)
        {
            ConstructRelocatable(_Al, _Dest, SByteIterator2Deref(&_First));
        }
        return _Dest;
    }

    internal static unsafe NativeString2* UninitMoveStrings2Core(NativeString2* _First, NativeString2* _Last, NativeString2* _Dest, NativeBitwiseCopy* _Al, int __unnamed004, _Nonscalar_ptr_iterator_tag __unnamed005)
    {
        for (; _First != _Last; _First = (NativeString2*)((nint)_First + 28), _Dest = (NativeString2*)((nint)_Dest + 28))
        {
            ConstructBitwiseMove(_Al, _Dest, _First);
        }
        return _Dest;
    }

    /// <summary>
    /// _Iterator_base12::operator=: the iterator joins the container of _Right.
    /// </summary>
    internal static unsafe _Iterator_base12* IteratorBase12Assign(_Iterator_base12* self, _Iterator_base12* _Right)
    {
        *(int*)self = *(int*)_Right;
        return self;
    }
}
