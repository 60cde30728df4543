/*
 * Kills the whole process when any registered object's reported time lags the current time by more
 * than the configured watchdog period. Objects register by name through Add and Remove, which
 * share one dictionary guarded by a lock. Start creates a timer that fires once per period, and a
 * zero period disables checking. Each tick copies the registrations under the lock, then reads
 * each WatchdogTime outside it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using LogLib;

namespace ThreadingTools
{
    public class Watchdog
    {
        public static readonly Watchdog Instance = new Watchdog();

        private Watchdog()
        {
        }

        private Timer _timer;
        private readonly Dictionary<string, ISupportWatchDog> _threads = new Dictionary<string, ISupportWatchDog>();

        public void Start()
        {
            if (Settings.Default.WatchdogPeriod != TimeSpan.Zero)
            {
                _timer = new Timer(OnTimer, null, Settings.Default.WatchdogPeriod, Settings.Default.WatchdogPeriod);
            }
        }

        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        public void Add(ISupportWatchDog thread)
        {
            lock (_threads)
            {
                Logger.InfoFormat("Adding watchdog {0}", thread.Name);
                // A duplicate name is logged as an error and ignored, so the first registration
                // stays.
                if (_threads.ContainsKey(thread.Name))
                {
                    Logger.ErrorFormat("Watchdog {0} already exists", thread.Name);
                    return;
                }
                _threads.Add(thread.Name, thread);
            }
        }

        public void Remove(ISupportWatchDog thread)
        {
            lock(_threads)
            {
                Logger.InfoFormat("Removing watchdog {0}", thread.Name);
                // Removal is by name, so it drops whichever object currently holds that name.
                _threads.Remove(thread.Name);
            }
        }

        private void OnTimer(object obj)
        {
            var now = DateTime.Now;
            Logger.Info("Watchdog timer");
            IEnumerable<ISupportWatchDog> threads;
            lock (_threads)
            {
                // Working on a copy lets Add and Remove proceed while the loop calls WatchdogTime.
                threads = _threads.Values.ToList();
            }

            foreach (var thread in threads)
            {
                var time = thread.WatchdogTime;
                Logger.InfoFormat("Watchdog time for {0} is {1}", thread.Name, time);
                // With a 30-second period, a time 31 seconds old triggers the kill, while exactly
                // 30 does not.
                if (now - time > Settings.Default.WatchdogPeriod)
                {
                    Logger.FatalFormat("Watchdog limit exceed for {0}!!!", thread.Name);
                    Process.GetCurrentProcess().Kill();
                }
            }
        }

        private static readonly log4net.ILog Logger = LogLib.Logger.GetLogger("AbstractServer");
    }
}
