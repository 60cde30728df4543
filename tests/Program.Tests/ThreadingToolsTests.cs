/*
 * Tests for the ThreadingTools dispatchers and watchdog. The single dispatcher must run commands
 * in order on one named worker thread. The multi-thread dispatcher's ForEach must return one
 * failure for each item that threw. The watchdog test runs the example program as a separate
 * process, because the watchdog ends the whole process of a stalled worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ThreadingTools;
using Xunit;

public class ThreadingToolsTests
{
    [Fact]
    public void SingleDispatcherRunsPostedCommandsInOrderOnItsWorker()
    {
        var seen = new List<string>();
        using (var dispatcher = new SingleThreadingDispatcher("Ordered"))
        using (var done = new CountdownEvent(200))
        {
            dispatcher.Start();
            for (int i = 0; i < 200; i++)
                Assert.True(dispatcher.Dispatch(n => { lock (seen) seen.Add(n + " " + Thread.CurrentThread.Name); done.Signal(); }, i));
            Assert.True(done.Wait(5000));
        }
        for (int i = 0; i < 200; i++)
            Assert.Equal(i + " Ordered WorkThread", seen[i]);
    }

    [Fact]
    public void MultiDispatcherReportsFailedItems()
    {
        using (var dispatcher = new MultiThreadingDisptacher("Pool", 3, -1))
        {
            dispatcher.Start();
            // Each zero divides by zero. The returned failures pair each item with its exception,
            // so two zeros give two DivideByZeroException entries.
            var failures = dispatcher.ForEach(new[] { 1, 0, 2, 0 }, n => Console.WriteLine(10 / n));
            Assert.Equal(2, failures.Count);
            Assert.All(failures, f => Assert.IsType<DivideByZeroException>(f.Item2));
        }
    }

    [Fact]
    public void WatchdogEndsTheProcessOfAStalledWorker()
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Examples.exe");
        // Runs the watchdog example under mono with its arguments and captures both output streams
        // for the text checks.
        var start = new ProcessStartInfo("mono", "\"" + exe + "\" threadingtools watchdog 2") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        using (var process = Process.Start(start))
        {
            var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            Assert.True(process.WaitForExit(30000));
            Assert.Contains("command stalls its worker", output);
            Assert.DoesNotContain("watchdog did not fire", output);
            // A non-zero exit code shows the process was ended and not left to finish normally.
            Assert.NotEqual(0, process.ExitCode);
        }
    }
}
