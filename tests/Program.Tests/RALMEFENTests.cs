/*
 * Tests for the RALMEFEN utility types: log formatting and blocks, lock monitoring and cycle
 * detection, the job queue thread, struct marshalling, the cycle buffer and the indexed
 * collection. Log output goes to a log4net memory appender in a repository of its own, so other
 * loggers don't mix in. The lock tests set static hooks on Lock and reset them in a finally block,
 * because those hooks apply to every lock in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Config;
using RALMEFEN.Utils;
using Xunit;

public class RALMEFENTests
{
    public class Item : IIndexed<int>
    {
        public int Index { get; set; }
    }

    [Fact]
    public void LogToolWritesEachLevelAndIndentsStartedBlocks()
    {
        var memory = new MemoryAppender();
        BasicConfigurator.Configure(LogManager.CreateRepository("ralmefen-logtool"), memory);
        // The LogTool writes through a logger from the test's own repository, so the memory
        // appender sees only these events.
        ILogTool log = new LogTool(LogManager.GetLogger("ralmefen-logtool", "tool"));

        log.Debug("debug {0}", 1);
        log.Information("info");
        log.Warning("warn {0}", "x");
        // Exception() attaches the exception only to the next entry written. The entry after it
        // ("after") carries none, as the checks on events 3 and 4 show.
        log.Exception(new InvalidOperationException("boom")).Error("error");
        log.Error("after");
        using (var block = LogBlock.Create(log, "Load", "{0}", 5))
        {
            log.Information("inside");
            block.ReportSuccess();
        }
        using (LogBlock.Create(log, "Idle")) { }

        var events = memory.GetEvents();
        // A block logs a "[+] … Started..." DEBUG line, its format arguments in brackets, lines
        // inside it indented by four spaces, and "[-] … Result - Success" once reported. The block
        // with no arguments and no report yields only "Idle: Result - Void".
        Assert.Equal(new[] { "DEBUG debug 1", "INFO info", "WARN warn x", "ERROR error", "ERROR after",
                "DEBUG [+] Load (5): Started...", "INFO     inside", "INFO [-] Load: Result - Success", "INFO Idle: Result - Void" },
            events.Select(e => e.Level.Name + " " + e.RenderedMessage));
        Assert.Equal("boom", events[3].ExceptionObject.Message);
        Assert.Null(events[4].ExceptionObject);
    }

    [Fact]
    public void LockMonitorRecordsAcquireAndRelease()
    {
        var monitor = new SyncRoot("test");
        var events = new List<LockEventInfo>();
        // Only this monitor's events are kept, since with monitoring enabled other locks report
        // through the same static hook.
        Lock.ProcessLockEvent = e => { if (e.Monitor == monitor) events.Add(e); };
        Lock.MonitoringEnabled = true;
        try
        {
            using (monitor.Lock())
            using (monitor.Lock()) { }
        }
        finally
        {
            Lock.MonitoringEnabled = false;
            Lock.ProcessLockEvent = null;
        }

        // The reentrant second Lock() reports a count of 1, and releases come in reverse order, 1
        // then 0.
        Assert.Equal(new[] { "Aquired 0", "Aquired 1", "Released 1", "Released 0" },
            events.Select(e => e.Event + " " + e.ReentranceCount));
        Assert.All(events, e => Assert.Equal(Thread.CurrentThread.ManagedThreadId, e.ThreadId));
    }

    [Fact]
    public void LockReportsAWaitThatClosesACycle()
    {
        object first = new SyncRoot("first"), second = new SyncRoot("second");
        // The main thread holds second. The other thread takes first and then waits up to 5 s for
        // second.
        Assert.True(Lock.TryEnter(second, 0));
        var other = new Thread(() =>
        {
            Lock.TryEnter(first, 0);
            if (Lock.TryEnter(second, 5000)) Lock.Exit(second);
            Lock.Exit(first);
        });
        other.Start();
        while (other.ThreadState != ThreadState.WaitSleepJoin) Thread.Sleep(10);

        // Even with a zero timeout, asking for first while its holder waits for second (held here)
        // closes a cycle. It throws DeadLockException, and first is among the victims.
        var ex = Assert.Throws<DeadLockException>(() => Lock.TryEnter(first, 0));
        Assert.Contains(ex.Info.Victims, v => v.Monitor == first);
        // Releasing second lets the other thread get it, release both locks and end within the
        // join timeout.
        Lock.Exit(second);
        Assert.True(other.Join(5000));
    }

    [Fact]
    public void JobQueueRunsItsJobsInOrderOnItsOwnThread()
    {
        var jobs = new JobQueue<int>(100, "test jobs");
        var done = new List<string>();
        var last = new ManualResetEvent(false);
        jobs.OnJobArrived += n =>
        {
            // Each job records its value and the name of the thread running it. The queue's worker
            // carries the name passed to the constructor.
            done.Add(n + " " + Thread.CurrentThread.Name);
            if (n == 3) last.Set();
        };
        jobs.Start();
        foreach (var n in new[] { 1, 2, 3 })
            jobs.Enqueue(n);
        // Waits for job 3 because jobs run in order, so when it arrives the first two are done.
        Assert.True(last.WaitOne(5000));
        jobs.Stop();

        Assert.False(jobs.IsStarted);
        Assert.Equal(new[] { "1 test jobs", "2 test jobs", "3 test jobs" }, done);
    }

    public struct Header
    {
        public int Id;
        public short Channels;
        public double Rate;
    }

    [Fact]
    public void StructGoesToBytesAndBack()
    {
        // Leaves 4 leading bytes so the offset argument is exercised.
        var buffer = new byte[4 + System.Runtime.InteropServices.Marshal.SizeOf(typeof(Header))];
        // ArrayFromStruct returns the end position, offset + struct size, which here equals the
        // buffer length. Id, the first field, lands at offset 4.
        Assert.Equal(buffer.Length, BinarySerializator.ArrayFromStruct(new Header { Id = 7, Channels = 2, Rate = 8000.5 }, buffer, 4));
        Assert.Equal(7, BitConverter.ToInt32(buffer, 4));
        var back = BinarySerializator.StructFromArray<Header>(buffer, 4);
        Assert.Equal(new Header { Id = 7, Channels = 2, Rate = 8000.5 }, back);
        // At offset 5 the struct no longer fits by one byte, and the call throws an
        // ArithmeticException.
        Assert.Throws<ArithmeticException>(() => BinarySerializator.ArrayFromStruct(back, buffer, 5));
    }

    [Fact]
    public void CycleBufferWrapsAndTellsFullFromEmpty()
    {
        var buffer = new CycleBuffer(10);
        // Capacity 10: writing 0..7 and then reading 6 leaves 6 and 7 at the end. The next 5 bytes
        // fill slots 8–9 and wrap to 0–2.
        buffer.Write(Enumerable.Range(0, 8).Select(i => (byte)i).ToArray(), 0, 8);
        var read = new byte[10];
        Assert.Equal(6, buffer.Read(read, 6));
        buffer.Write(new byte[] { 8, 9, 10, 11, 12 }, 0, 5);
        Assert.Equal(7, buffer.UsedSize);
        // Asking for 10 returns only the 7 held (2 + 5), in write order across the wrap.
        Assert.Equal(7, buffer.Read(read, 10));
        Assert.Equal(new byte[] { 6, 7, 8, 9, 10, 11, 12 }, read.Take(7));
        Assert.Equal(0, buffer.UsedSize);
        buffer.Write(new byte[10], 0, 10);
        // A full buffer reports 10 used and 0 free, so full is not confused with empty even though
        // read and write positions meet.
        Assert.Equal(10, buffer.UsedSize);
        Assert.Equal(0, buffer.FreeSize);
    }

    [Fact]
    public void IndexedCollectionKeysItemsAndRaisesChanges()
    {
        var collection = new IndexedCollection<Item, int>(true);
        var changes = new List<string>();
        collection.IndexedCollectionChanged += (s, e) => changes.Add(e.Action + ":" + (e.Elements == null ? "" : string.Join(",", e.Elements.Select(x => x.Index))));

        collection.Add(new Item { Index = 1 });
        collection.Add(new Item { Index = 2 });
        // A second item with index 2 is not added: Count stays 2 and no event is raised.
        collection.Add(new Item { Index = 2 });
        Assert.Equal(2, collection.Count);
        Assert.NotNull(collection[2]);
        // Removal matches by index, not by reference, so a new item with index 1 removes the
        // stored one. A second attempt returns false and raises nothing.
        Assert.True(collection.Remove(new Item { Index = 1 }));
        Assert.False(collection.Remove(new Item { Index = 1 }));
        collection.Clear();

        // Clear raises its event with no elements, which shows as an empty list after "Cleared:".
        Assert.Equal(new[] { "Added:1", "Added:2", "Removed:1", "Cleared:" }, changes);
        Assert.Throws<CollectionReadOnlyException>(() => new IndexedCollection<Item, int>(new Item[0], true, false).Add(new Item { Index = 3 }));
    }
}
