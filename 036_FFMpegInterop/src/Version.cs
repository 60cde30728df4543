/*
 * Static accessors that each return a version string, one for the wrapper and one each for the
 * FFmpeg libraries.
 */
using std;
using System;
using System.Collections.Concurrent;
using System.Dynamic;

namespace FFMpegInterop
{
    public unsafe class Version
    {
        public static string GetVersionWrapper()
        {
            // Each getter reads a native string pointer and converts it to a new managed string on
            // every call, with nothing cached.
            return Module1.PtrToAnsiString(Module1.GetStringPointer1());
        }

        public static string GetVersionAvutil()
        {
            // The same conversion is used for each library getter below; only the Module1 pointer
            // source differs.
            return Module1.PtrToAnsiString(Module1.GetStringPointer2());
        }

        public static string GetVersionAvcodec()
        {
            return Module1.PtrToAnsiString(Module1.GetStringPointer3());
        }

        public static string GetVersionAvdevice()
        {
            return Module1.PtrToAnsiString(Module1.GetStringPointer4());
        }

        public static string GetVersionAvfilter()
        {
            return Module1.PtrToAnsiString(Module1.GetStringPointer5());
        }

        public static string GetVersionAvformat()
        {
            return Module1.PtrToAnsiString(Module1.GetStringPointer6());
        }

        public static string GetVersionSwresample()
        {
            return Module1.PtrToAnsiString(Module1.GetStringPointer7());
        }

        public static string GetVersionSwscale()
        {
            return Module1.PtrToAnsiString(Module1.GetStringPointer8());
        }
    }

}
