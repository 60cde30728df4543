/*
 * Bit flags naming which option groups changed; values combine with | and are tested with &.
 */
using System;

namespace TranscrAddin.Forms
{
    /// <summary>
    /// Each value is a distinct power of two (1, 4, 8, 32), so no combination of values can equal
    /// another single flag.
    /// </summary>
    [Flags]
    public enum ModificationFlags
    {
        SpeakersModified            = 1,
        PedalModified               = 1 << 2,
        HotKeysModified             = 1 << 3,
        VNWebSettingsModified       = 1 << 5
    }
}
