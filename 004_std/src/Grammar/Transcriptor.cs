/*
 * Wraps a native transcriptor object in a managed class. The constructors allocate and construct
 * it, the Enable methods, RulesCount and Close forward to it, and Dispose destructs and frees it.
 * Every forwarding method checks NativeHandle first, so after a failed allocation or a Dispose its
 * calls do nothing.
 */
using System;

namespace Grammar
{
    /// <summary>
    /// Values are distinct bits, so they combine with OR; for example oAbbr | oNum is 10.
    /// </summary>
    public enum Options
    {
        oVariation = 1,
        oAbbr = 2,
        oAcr = 4,
        oNum = 8,
        oDate = 16,
        oErrorCheck = 32,
        oErrorCorr = 64,
        oOOV = 128
    }

    public partial class Transcriptor : IDisposable
    {
        unsafe public Transcriptor(Params _params)
        {
            // Sixteen bytes matches the size of NativeTranscriptor.
            NativeTranscriptor* memory = (NativeTranscriptor*)NativeMethods.New(16UL);
            bool constructed = false;
            try
            {
                this.NativeHandle = memory != null ? NativeMethods.Construct(memory) : null;
                constructed = true;
            }
            finally
            {
                // Frees the raw memory only if Construct threw; the exception still propagates.
                if (!constructed)
                    NativeMethods.Delete(memory);
            }
            // A null _params leaves the object constructed but not opened.
            if (_params != null)
                this.Open(_params);
        }
        unsafe public Transcriptor()
        {
            NativeTranscriptor* memory = (NativeTranscriptor*)NativeMethods.New(16UL);
            bool constructed = false;
            try
            {
                this.NativeHandle = memory != null ? NativeMethods.Construct(memory) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    NativeMethods.Delete(memory);
            }
        }

        /// <summary>
        /// Close leaves NativeHandle set; only Dispose frees the native memory.
        /// </summary>
        unsafe public void Close()
        {
            if (this.NativeHandle != null)
                NativeMethods.Close(this.NativeHandle);
        }

        unsafe public void EnableVariator(bool _Enable)
        {
            if (this.NativeHandle != null)
                NativeMethods.EnableVariator(this.NativeHandle, _Enable);
        }
        unsafe public void EnableRule(byte _id, bool _Enable)
        {
            if (this.NativeHandle != null)
                NativeMethods.EnableRule(this.NativeHandle, _id, _Enable);
        }
        unsafe public void EnableAll(bool _Enable)
        {
            if (this.NativeHandle != null)
                NativeMethods.EnableAll(this.NativeHandle, _Enable);
        }

        unsafe public int RulesCount()
        {
            // -1 marks a missing native object, as distinct from zero rules.
            if (this.NativeHandle == null)
                return -1;
            return (int)NativeMethods.RulesCount(this.NativeHandle);
        }
        unsafe private void DestroyNative()
        {
            NativeTranscriptor* pTr = this.NativeHandle;
            if (pTr != null)
            {
                NativeMethods.Destruct(pTr);
                NativeMethods.Delete(pTr);
                // Clearing the handle makes a second Dispose and any later call do nothing.
                this.NativeHandle = null;
            }
        }

        /// <summary>
        /// disposing is ignored; the native memory is released either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            DestroyNative();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected unsafe NativeTranscriptor* NativeHandle;

    }
}
