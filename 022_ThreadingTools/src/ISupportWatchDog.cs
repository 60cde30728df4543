/*
 * Exposes a name and timestamp that Watchdog compares against the current time.
 */
using System;

namespace ThreadingTools
{
    public interface ISupportWatchDog
    {
        string Name { get; }

        DateTime WatchdogTime { get; }
    }
}
