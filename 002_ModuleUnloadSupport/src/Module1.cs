using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal static class Module1
{
    /// <summary>
    /// std::string::_Tidy of the C++ runtime, for the 32-byte x64 string block.
    /// </summary>
    [DllImport("MSVCP100.dll", EntryPoint = "?_Tidy@?$basic_string@DU?$char_traits@D@std@@V?$allocator@D@2@@std@@IEAAX_N_K@Z", CallingConvention = CallingConvention.ThisCall)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetNativeBlock32(std.NativeBlock32* p0, [MarshalAs(UnmanagedType.U1)] bool p1, ulong p2);
}
