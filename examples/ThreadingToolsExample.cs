/*
 * Exercises the ThreadingTools dispatchers. By default it posts count commands (5, or the first
 * argument) to a SingleThreadingDispatcher, waits until each has run, then runs ForEach over four
 * numbers on a MultiThreadingDisptacher and prints the items that threw. With "watchdog", a
 * command blocks its worker forever while the watchdog runs with the given period.
 */
using System;
using System.Threading;
using ThreadingTools;

namespace Examples
{
    /// <summary>
    /// ThreadingTools: dispatchers run posted commands on their workers. With "watchdog [seconds]"
    /// a command stalls its worker and the watchdog ends the process.
    /// </summary>
    public static class ThreadingToolsExample
    {
        public static void Run(string[] args)
        {
            int count = 5;
            if (args.Length > 0 && args[0] == "watchdog")
            {
                // The period comes from the second argument in seconds, 2 by default. The main
                // thread then sleeps 10 s, and the line after prints only if the process is still
                // alive by then.
                Settings.Default.WatchdogPeriod = TimeSpan.FromSeconds(args.Length > 1 ? int.Parse(args[1]) : 2);
                Watchdog.Instance.Start();
                var stalled = new SingleThreadingDispatcher("Stalled");
                stalled.Start();
                stalled.Dispatch(() => { Console.WriteLine("command stalls its worker"); Thread.Sleep(Timeout.Infinite); });
                Thread.Sleep(10000);
                Console.WriteLine("watchdog did not fire");
                return;
            }
            if (args.Length > 0)
                count = int.Parse(args[0]);
            using (var single = new SingleThreadingDispatcher("Single"))
            using (var done = new CountdownEvent(count))
            {
                single.Start();
                // Dispatch hands i to the command as its argument, so each command prints its own
                // number rather than a shared loop variable.
                for (int i = 0; i < count; i++)
                    single.Dispatch(n => { Console.WriteLine("command {0} on {1}", n, Thread.CurrentThread.Name); done.Signal(); }, i);
                done.Wait();
                single.Stop();
            }
            using (var multi = new MultiThreadingDisptacher("Multi", 3, -1))
            {
                multi.Start();
                // 100 / 0 throws DivideByZeroException for the third item. ForEach returns the
                // failures, and each one's Item1 and exception type are printed.
                var failures = multi.ForEach(new[] { 1, 2, 0, 4 }, n => Console.WriteLine("100 / {0} = {1}", n, 100 / n));
                foreach (var failure in failures)
                    Console.WriteLine("item {0} failed: {1}", failure.Item1, failure.Item2.GetType().Name);
                multi.Stop();
            }
        }
    }
}
