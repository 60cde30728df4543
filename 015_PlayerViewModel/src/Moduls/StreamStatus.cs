/*
 * Initialization state of a stream: empty, initialized or not initialized.
 */
using System.Collections.Concurrent;
using PlayerViewModel.Moduls.FFMpegFilterBuilder;

namespace PlayerViewModel.Moduls
{
    public enum StreamStatus
    {
        Empty,
        Initialized,
        NotInitialized
    }
}
