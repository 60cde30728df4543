/*
 * Declares opaque value types for native C++ data. Each has one private int or long field, and
 * StructLayout Size fixes its total byte count, so managed code sees only a block of the right
 * size and none of its contents. NativeCppClass marks each one as an unmanaged type.
 * UnsafeValueType, where present, has the runtime treat the block as a buffer that can overflow.
 * None of the types has methods, and their only role is size and layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// Size = 130 makes this block 130 bytes, although its long field covers only the first 8. The
/// remaining bytes are reserved space with no managed name.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 130)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock130
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 134)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock134
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 35)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock35
{
    private long storage;
}

/// <summary>
/// NativeBlock36A, NativeBlock36B and NativeBlock36C share the 36-byte size but differ: A holds a
/// long and carries UnsafeValueType, while B and C hold an int, so all three are distinct types.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock36A
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 37)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock37
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 38)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock38
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 39)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock39
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock40
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 41)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock41
{
    private long storage;
}

/// <summary>
/// Attribute order differs between these declarations but has no effect on layout.
/// </summary>
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 42)]
internal struct NativeBlock42
{
    private long storage;
}

[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 43)]
internal struct NativeBlock43
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 47)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock47
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 49)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock49
{
    private long storage;
}

[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 50)]
internal struct NativeBlock50
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 51)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock51
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 55)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock55
{
    private long storage;
}

[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 62)]
internal struct NativeBlock62
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 66)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock66
{
    private long storage;
}

[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 68)]
internal struct NativeBlock68
{
    private long storage;
}

/// <summary>
/// An int field gives this block 4-byte alignment, where the blocks above with a long field get 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeBlock20A
{
    private int storage;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct NativeBlock36B
{
    private int storage;
}

/// <summary>
/// Same size and field as NativeBlock20A, yet a separate type, so a pointer to one is not a pointer
/// to the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeBlock20B
{
    private int storage;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct NativeBlock28
{
    private int storage;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct NativeBlock36C
{
    private int storage;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct NativeBlock44
{
    private int storage;
}

[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
internal struct NativeBlock12
{
    private int storage;
}

/// <summary>
/// The 64-byte block also scopes the nested EHParameters type, which is sized on its own and adds
/// no bytes to the outer struct.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct EHExceptionRecord
{
    private long storage;

    /// <summary>
    /// CLSCompliant(false) marks this public nested type as outside the Common Language
    /// Specification, and its enclosing type is internal.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32), CLSCompliant(false), NativeCppClass]
    public struct EHParameters
    {
        private long storage;
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HDC__
{
    private int storage;
}

/// <summary>
/// Unlike most blocks here this one is public, as are _EXCEPTION_POINTERS, _GUID and _s__ThrowInfo,
/// so other assemblies can name them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
public struct HINSTANCE__
{
    private int storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HWND__
{
    private int storage;
}

/// <summary>
/// These 8-byte blocks hold exactly one long, so here the field spans the whole declared size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICLRRuntimeHost
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICorRuntimeHost
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IUnknown
{
    private long storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _Collvec
{
    private long storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct _Ctypevec
{
    private long storage;
}

/// <summary>
/// This block is 44 bytes with only an int field, so the 40 bytes past the field are padding
/// reserved by Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44), NativeCppClass, UnsafeValueType]
internal struct _Cvtvec
{
    private int storage;
}

/// <summary>
/// Explicit layout pins the long at offset 0 of a 16-byte block, and the other 8 bytes have no
/// field.
/// </summary>
[UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct _Dconst
{
    [FieldOffset(0)]
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
public struct _EXCEPTION_POINTERS
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
public struct _GUID
{
    private int storage;
}

[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct _SECURITY_ATTRIBUTES
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass]
internal struct _TP_CALLBACK_ENVIRON_V1
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 72), NativeCppClass]
internal struct _TP_CALLBACK_ENVIRON_V3
{
    private long storage;
}

/// <summary>
/// Follows the same explicit 16-byte pattern as _Dconst but is kept as a distinct type.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Explicit, Size = 16), UnsafeValueType]
internal struct __m128
{
    [FieldOffset(0)]
    private long storage;
}

/// <summary>
/// At 8 bytes, the long at offset 0 fills the block completely.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8), NativeCppClass, UnsafeValueType]
internal struct __m64
{
    [FieldOffset(0)]
    private long storage;
}

/// <summary>
/// This block is 16 bytes over an int field and is laid out sequentially, unlike the explicit
/// 16-byte blocks above.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), UnsafeValueType, NativeCppClass]
internal struct __s_GUID
{
    private int storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct __type_info_node
{
    private long storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct _iobuf
{
    private long storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _ldiv_t
{
    private int storage;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
internal struct _lldiv_t
{
    private long storage;
}

[UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct _s__CatchableType
{
    private int storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 36), UnsafeValueType]
internal struct _s__RTTIBaseClassDescriptor2
{
    private int storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct _s__RTTIClassHierarchyDescriptor
{
    private int storage;
}

[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private int storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 28)]
public struct _s__ThrowInfo
{
    private int storage;
}

/// <summary>
/// Three 8-byte blocks with identical layout, kept apart only by type identity.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeBlock8A
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeBlock8B
{
    private long storage;
}

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeBlock8C
{
    private long storage;
}

/// <summary>
/// At 152 bytes this is the largest block here, and its single long field covers 8 of them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 152), NativeCppClass]
internal struct lconv
{
    private long storage;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct localeinfo_struct
{
    private long storage;
}

/// <summary>
/// This block is 48 bytes, the same size as _iobuf, but it is a separate type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48), NativeCppClass]
internal struct tagMSG
{
    private long storage;
}
