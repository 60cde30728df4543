/// <summary>
/// Constructor and destructor of PlayerEvents, the notification table the player core calls:
/// a vtable word, then per event the GC handle of the managed callback and its function pointer,
/// in the order of the offsets PlayerEventsSet* write (45 pointers).
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Prepares a table in memory the caller supplies and returns the same pointer. It clears all
    /// 45 words first, then allocates the 22 GC handle slots at the odd offsets. The even slots 2
    /// to 44 stay null until PlayerEventsSet* writes the function pointers into them.
    /// </summary>
    internal static unsafe PlayerEvents* PlayerEventsConstruct(PlayerEvents* self)
    {
        // No callback is set until PlayerEventsSet*; the core skips a null function pointer.
        for (int i = 0; i < 45; i++)
        {
            ((void**)self)[i] = null;
        }
        // The byte offset is the slot index times the pointer size, so on x86 slot 1 is byte 4 and
        // slot 43 is byte 172. These calls must come after the clearing loop, because the loop
        // would otherwise overwrite the handles they write.
        DlAllocHandle((GcHandleRefNative*)((nint)self + 1 * sizeof(void*)));
        DmAllocHandle((GcHandleRefClose*)((nint)self + 3 * sizeof(void*)));
        DnAllocHandle((GcHandleRefMonitor*)((nint)self + 5 * sizeof(void*)));
        DpAllocHandle((GcHandleRefState*)((nint)self + 7 * sizeof(void*)));
        DqAllocHandle((GcHandleRefFileSize*)((nint)self + 9 * sizeof(void*)));
        DrAllocHandle((GcHandleRefPosition*)((nint)self + 11 * sizeof(void*)));
        DsAllocHandle((GcHandleRefVolume*)((nint)self + 13 * sizeof(void*)));
        DtAllocHandle((GcHandleRefRing*)((nint)self + 15 * sizeof(void*)));
        DuAllocHandle((GcHandleRefBeginGroup*)((nint)self + 17 * sizeof(void*)));
        DvAllocHandle((GcHandleRefEndGroup*)((nint)self + 19 * sizeof(void*)));
        DwAllocHandle((GcHandleRefRingSize*)((nint)self + 21 * sizeof(void*)));
        DxAllocHandle((GcHandleRefGainBalance*)((nint)self + 23 * sizeof(void*)));
        DyAllocHandle((GcHandleRefObject*)((nint)self + 25 * sizeof(void*)));
        DzAllocHandle((GcHandleRefChannels*)((nint)self + 27 * sizeof(void*)));
        EaAllocHandle((GcHandleRefChannelState*)((nint)self + 29 * sizeof(void*)));
        EbAllocHandle((GcHandleRefLevel*)((nint)self + 31 * sizeof(void*)));
        EcAllocHandle((GcHandleRefAgc*)((nint)self + 33 * sizeof(void*)));
        EdAllocHandle((GcHandleRefSpeechSearch*)((nint)self + 35 * sizeof(void*)));
        EeAllocHandle((GcHandleRefStretcher*)((nint)self + 37 * sizeof(void*)));
        EfAllocHandle((GcHandleRefDenoiser*)((nint)self + 39 * sizeof(void*)));
        EgAllocHandle((GcHandleRefHLFilter*)((nint)self + 41 * sizeof(void*)));
        // Slot 43 holds the last handle; its function pointer in slot 44 fills the 45th word.
        EhAllocHandle((GcHandleRefEndOfFile*)((nint)self + 43 * sizeof(void*)));
        return self;
    }

    /// <summary>
    /// Releases the GC handles in the same slots and order that PlayerEventsConstruct allocated
    /// them. Any offset changed in one method must change in the other and in PlayerEventsSet*, or
    /// a handle is freed twice or leaked.
    /// </summary>
    internal static unsafe void PlayerEventsDestruct(PlayerEvents* self)
    {
        // Only the handle slots are touched here. The vtable word and the function-pointer slots
        // keep their values, and the table's memory stays with the caller.
        DlFreeHandle((GcHandleRefNative*)((nint)self + 1 * sizeof(void*)));
        DmFreeHandle((GcHandleRefClose*)((nint)self + 3 * sizeof(void*)));
        DnFreeHandle((GcHandleRefMonitor*)((nint)self + 5 * sizeof(void*)));
        DpFreeHandle((GcHandleRefState*)((nint)self + 7 * sizeof(void*)));
        DqFreeHandle((GcHandleRefFileSize*)((nint)self + 9 * sizeof(void*)));
        DrFreeHandle((GcHandleRefPosition*)((nint)self + 11 * sizeof(void*)));
        DsFreeHandle((GcHandleRefVolume*)((nint)self + 13 * sizeof(void*)));
        DtFreeHandle((GcHandleRefRing*)((nint)self + 15 * sizeof(void*)));
        DuFreeHandle((GcHandleRefBeginGroup*)((nint)self + 17 * sizeof(void*)));
        DvFreeHandle((GcHandleRefEndGroup*)((nint)self + 19 * sizeof(void*)));
        DwFreeHandle((GcHandleRefRingSize*)((nint)self + 21 * sizeof(void*)));
        DxFreeHandle((GcHandleRefGainBalance*)((nint)self + 23 * sizeof(void*)));
        DyFreeHandle((GcHandleRefObject*)((nint)self + 25 * sizeof(void*)));
        DzFreeHandle((GcHandleRefChannels*)((nint)self + 27 * sizeof(void*)));
        EaFreeHandle((GcHandleRefChannelState*)((nint)self + 29 * sizeof(void*)));
        EbFreeHandle((GcHandleRefLevel*)((nint)self + 31 * sizeof(void*)));
        EcFreeHandle((GcHandleRefAgc*)((nint)self + 33 * sizeof(void*)));
        EdFreeHandle((GcHandleRefSpeechSearch*)((nint)self + 35 * sizeof(void*)));
        EeFreeHandle((GcHandleRefStretcher*)((nint)self + 37 * sizeof(void*)));
        EfFreeHandle((GcHandleRefDenoiser*)((nint)self + 39 * sizeof(void*)));
        EgFreeHandle((GcHandleRefHLFilter*)((nint)self + 41 * sizeof(void*)));
        EhFreeHandle((GcHandleRefEndOfFile*)((nint)self + 43 * sizeof(void*)));
    }
}
