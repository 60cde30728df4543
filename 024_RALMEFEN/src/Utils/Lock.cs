/*
 * Wraps Monitor locking with bookkeeping that records, per managed thread, which monitors it owns
 * (with a reentrance stack of captured stack traces) and which it waits for, so a wait that would
 * close a cycle of owners and waiters is reported before Monitor.TryEnter blocks. Records live in
 * two static maps, monitor to LockPoint and thread id to ThreadInfo, both guarded by one static
 * m_syncRoot. TryEnter records the wait, searches for a cycle, enters the real monitor, then turns
 * the wait into ownership; Exit must run on the owning thread and drops records once fully
 * released. An optional cleaner discards records of dead threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
namespace RALMEFEN.Utils
{
    public class Lock
    {
        #region Constants

        /// <summary>
        /// Floor for the cleaner's Interval setter; DefaultInterval is ten times it, 10000.
        /// </summary>
        private static int MininumInterval = 1000;
        private static int DefaultInterval = 10 * MininumInterval;

        #endregion

        #region Events

        /// <summary>
        /// When set, a detected deadlock is passed here and TryEnter goes on to wait; when null,
        /// TryEnter throws DeadLockException instead.
        /// </summary>
        public static Action<DeadLockInfo> ProcessDeadLock = null;
        /// <summary>
        /// Called on every recorded acquire and release while m_syncRoot is held, so a handler that
        /// blocks stalls every TryEnter and Exit.
        /// </summary>
        public static Action<LockEventInfo> ProcessLockEvent = null;

        #endregion

        #region Nested Types

        /// <summary>
        /// Carries the managed id of a thread the cleaner found dead.
        /// </summary>
        public class ThreadDisposedEventArgs : EventArgs
        {
            public int ThreadId { get; private set; }

            public ThreadDisposedEventArgs(int _threadId)
            {
                ThreadId = _threadId;
            }
        }

        /// <summary>
        /// Scope returned by Enter: enters the monitor with an infinite timeout on construction and
        /// exits it on Dispose.
        /// </summary>
        internal class LockRegion : IDisposable
        {
            #region Members

            private object m_monitor = null;
            private bool m_monitoringEnabled;

            #endregion

            #region .Ctor

            public LockRegion(object _monitor)
            {
                if (_monitor != null)
                {
                    // The flag is captured so Dispose calls the Exit matching the enter even if
                    // MonitoringEnabled changes meanwhile; Lock.Exit on a plain Monitor enter
                    // finds no owner and throws SynchronizationLockException.
                    m_monitoringEnabled = MonitoringEnabled;

                    if (m_monitoringEnabled == true)
                    { Lock.TryEnter(m_monitor = _monitor, -1); }
                    else
                    { Monitor.TryEnter(m_monitor = _monitor, -1); }
                }
                else
                { throw new ArgumentNullException("_monitor"); }
            }

            #endregion

            #region Interface Imlementation

            #region IDisposable

            public void Dispose()
            {
                if (m_monitoringEnabled == true)
                { Lock.Exit(m_monitor); }
                else
                { Monitor.Exit(m_monitor); }
            }

            #endregion

            #endregion            
        }

        /// <summary>
        /// Per-monitor ownership record: the owning thread and one DebugPoint per nested acquire.
        /// Depth and Stacks dereference Owner, so they are valid only after the first Aquire.
        /// </summary>
        internal class LockPoint
        {
            #region Properties

            public OwnerThreadInfo Owner { get; private set; }
            public Object Monitor { get; private set; }
            public int Depth { get { return Owner.Stacks.Count; } }
            public IEnumerable<DebugPoint> Stacks { get { return Owner.Stacks; } }

            #endregion

            #region .Ctor

            public LockPoint(object _monitor)
            {
                if (_monitor != null)
                { Monitor = _monitor; }
                else
                { throw new ArgumentNullException("_monitor"); }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Returns false instead of throwing when another thread owns the point; a failing
            /// event handler does not undo the recorded acquire.
            /// </summary>
            public bool TryAquire(ThreadInfo _info, string _stack)
            {
                // A free point and a reentrant acquire by the current owner both qualify.
                var result = Owner == null || Owner.Thread == _info;

                if (result == true)
                {
                    try { Aquire(_info, _stack); }
                    catch { }
                }

                return result;
            }

            /// <summary>
            /// The first acquire creates the owner and lists this point in the thread's acquired
            /// map; later acquires by the same thread only push another DebugPoint.
            /// </summary>
            public void Aquire(ThreadInfo _info, string _stack)
            {
                if (Owner == null)
                {
                    Owner = new OwnerThreadInfo(_info);
                    Owner.Thread.AddAquired(this);
                }
                else if (Owner.Thread != _info)
                { throw new SynchronizationLockException(); }

                // ReentranceCount is read before the push, so a first acquire reports 0 and a
                // nested second one reports 1.
                LockEventInfo info = new LockEventInfo()
                {
                    Time = DateTime.Now,
                    Event = LockEvent.Aquired,
                    Monitor = Monitor,
                    ThreadId = Owner.Thread.Id,
                    ThreadName = Owner.Thread.Name,
                    ReentranceCount = Depth
                };
                Owner.Stacks.Push(new DebugPoint(_stack));

                FireLockEvent(info);
            }

            /// <summary>
            /// Pops one nesting level; at depth 0 the point leaves the thread's acquired map but
            /// keeps its Owner, and Exit then drops it from the monitor map. Example: after two
            /// acquires, the first Release reports ReentranceCount 1 and returns false, the second
            /// reports 0 and returns true.
            /// </summary>
            public bool Release(ThreadInfo _info)
            {
                if (Owner != null && Owner.Thread == _info && Depth > 0)
                {
                    Owner.Stacks.Pop();

                    if (Depth == 0) { Owner.Thread.RemoveAquired(this); }
                }
                else
                { throw new SynchronizationLockException(); }

                LockEventInfo info = new LockEventInfo()
                {
                    Time = DateTime.Now,
                    Event = LockEvent.Released,
                    Monitor = Monitor,
                    ThreadId = Owner.Thread.Id,
                    ThreadName = Owner.Thread.Name,
                    ReentranceCount = Depth
                };
                // Swallowing handler errors lets Exit go on to Monitor.Exit.
                try { FireLockEvent(info); }
                catch { }

                return Depth == 0;
            }            

            #endregion            
        }

        /// <summary>
        /// Owner of a LockPoint; the stack holds one DebugPoint per outstanding nested acquire.
        /// </summary>
        internal class OwnerThreadInfo
        {
            #region Members

            private Stack<DebugPoint> m_stacks = new Stack<DebugPoint>();

            #endregion

            #region Properties

            public ThreadInfo Thread { get; private set; }
            public Stack<DebugPoint> Stacks { get { return m_stacks; } }

            #endregion

            #region .Ctor

            public OwnerThreadInfo(ThreadInfo _thread)
            {
                if (_thread != null)
                { Thread = _thread; }
                else
                { throw new ArgumentNullException("_thread"); }
            }

            #endregion
        }

        /// <summary>
        /// Bookkeeping for one managed thread: monitors it owns and monitors it waits for, both
        /// keyed by the monitor object. IsDeadlyLocked is set when the thread appears in a reported
        /// cycle and cleared on its next new acquire.
        /// </summary>
        internal class ThreadInfo
        {
            #region Members
            private Dictionary<object, LockPoint> m_aquired;
            private Dictionary<object, PendingPoint> m_pending;
            #endregion

            #region Properties

            public int Id { get; private set; }
            public string Name { get; private set; }
            public bool IsDeadlyLocked { get; set; }
            /// <summary>
            /// True when the thread neither owns nor waits on anything; Exit then drops its record.
            /// </summary>
            public bool IsStanding { get { return m_pending.Count == 0 && m_aquired.Count == 0; } }
            public IEnumerable<PendingPoint> Pending { get { return m_pending.Values; } }
            public IEnumerable<LockPoint> Aquired { get { return m_aquired.Values; } }

            #endregion

            #region .Ctor

            /// <summary>
            /// Used by the m_threads factory, so the record describes the thread that triggers the
            /// factory, not the key passed to it.
            /// </summary>
            public ThreadInfo() : this(Thread.CurrentThread) { }
            public ThreadInfo(Thread _thread)
            {
                if (_thread != null)
                {
                    Id = _thread.ManagedThreadId;
                    IsDeadlyLocked = false;

                    if (string.IsNullOrEmpty(_thread.Name) == false)
                    { Name = _thread.Name; }
                    else
                    { Name = "No Name"; }

                    m_aquired = new Dictionary<object, LockPoint>();
                    m_pending = new Dictionary<object, PendingPoint>();

                    // m_cleaner exists whenever m_cleanerEnabled is true, because
                    // SetCleanerEnabled creates it in the same locked step.
                    if (m_cleanerEnabled == true)
                    { m_cleaner.Register(_thread); }
                }
                else
                { throw new ArgumentNullException("_thread"); }
            }


            #endregion

            #region Public Methods

            public void AddPending(object _monitor, string _stack)
            {
                if (_monitor != null)
                {
                    if (_stack != null)
                    {
                        // A thread re-entering a monitor it already owns is not waiting, so no
                        // pending entry is made; a repeated wait overwrites the earlier entry.
                        if (m_aquired.ContainsKey(_monitor) == false)
                        { m_pending[_monitor] = new PendingPoint(_monitor, _stack); }
                    }
                    else
                    { throw new ArgumentNullException("_stack"); }
                }
                else
                { throw new ArgumentNullException("_monitor"); }
            }

            internal bool IsPendingFor(object _monitor, out PendingPoint _pending)
            {
                if (_monitor != null)
                { return m_pending.TryGetValue(_monitor, out _pending); }
                else
                { throw new ArgumentNullException("_monitor"); }
            }

            public void RemovePending(object _monitor)
            {
                if (_monitor != null)
                { m_pending.Remove(_monitor); }
                else
                { throw new ArgumentNullException("_monitor"); }
            }

            public void AddAquired(LockPoint _point)
            {
                if (_point != null)
                {
                    if (_point.Owner.Thread == this)
                    {
                        m_aquired[_point.Monitor] = _point;
                        // Owning something new clears the thread's deadlock flag.
                        IsDeadlyLocked = false;
                    }
                    else
                    { throw new SynchronizationLockException(); }
                }
                else
                { throw new ArgumentNullException("_point"); }
            }

            public void RemoveAquired(LockPoint _point)
            {
                if (_point != null)
                {
                    if (_point.Owner.Thread == this)
                    { m_aquired.Remove(_point.Monitor); }
                    else
                    { throw new SynchronizationLockException(); }
                }
                else
                { throw new ArgumentNullException("_point"); }
            }

            public override string ToString()
            {
                return string.Format("(ThreadInfo) Id: {0}, Name: '{1}'", Id, Name);
            }

            #endregion
        }

        /// <summary>
        /// A stack trace string stamped with the local time it was taken.
        /// </summary>
        internal class DebugPoint
        {
            #region Properties

            public string Stack { get; private set; }
            public DateTime Time { get; private set; }

            #endregion

            #region .Ctor

            public DebugPoint(string _stack)
            {
                Stack = _stack;
                Time = DateTime.Now;
            }

            #endregion
        }

        /// <summary>
        /// A wait record: the monitor waited for plus where and when the wait began.
        /// </summary>
        internal class PendingPoint : DebugPoint
        {
            #region Properties

            public Object Monitor { get; private set; }

            #endregion

            #region .Ctor

            public PendingPoint(object _monitor, string _stack) : base(_stack)
            {
                if (_monitor != null)
                { Monitor = _monitor; }
                else
                { throw new ArgumentNullException("_monitor"); }
            }

            #endregion
        }

        /// <summary>
        /// Cleaner: holds weak references to registered threads and raises ThreadDisposed for each
        /// id whose thread object has been collected.
        /// </summary>
        private class ThreadMonitor : IDisposable
        {
            #region Events

            public event EventHandler<ThreadDisposedEventArgs> ThreadDisposed = null;

            #endregion

            #region Members

            private object m_syncRoot = new object();
            private CoreThread m_thread;
            /// <summary>
            /// Keyed by ManagedThreadId; a second registration under an id already present is
            /// ignored.
            /// </summary>
            private Dictionary<int, ThreadWeakRegference> m_references = new Dictionary<int, ThreadWeakRegference>();

            #endregion

            #region Properties

            public int Interval
            {
                get { return m_thread.Interval; }

                // Values below 1000 are raised to 1000.
                set { m_thread.Interval = Math.Max(MininumInterval, value); }
            }

            #endregion

            #region .Ctor

            public ThreadMonitor()
            {
                m_thread = new CoreThread(ThreadFunc);
                m_thread.Interval = DefaultInterval;
                m_thread.Name = "Thread Cleaner";
            }

            #endregion

            #region Public Methods

            public void Register(Thread _thread)
            {
                lock (m_syncRoot)
                {
                    var info = new ThreadWeakRegference(_thread);

                    if (m_references.ContainsKey(info.Id) == false)
                    { m_references.Add(info.Id, info); }
                }
            }

            public void Start()
            {
                m_thread.Start();
            }

            public void Stop()
            {
                m_thread.Stop();
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Dead ids are collected and removed under m_syncRoot so a concurrent Register cannot
            /// change the dictionary during the scan.
            /// </summary>
            private void ThreadFunc()
            {
                List<int> collection;

                lock (m_syncRoot)
                {
                    collection = new List<int>(m_references.Count);

                    foreach (var  reference in m_references.Values)
                    {
                        if (reference.IsAlive == false)
                        { collection.Add(reference.Id); }
                    }

                    foreach (var id in collection)
                    { m_references.Remove(id); }
                }

                // Raised after m_syncRoot is released; the handler takes the global Lock root,
                // which a thread calling Register may already hold.
                foreach (var id in collection)
                { ThreadDisposed.Raize(this, new ThreadDisposedEventArgs(id)); }
            }

            #endregion

            #region IDisposable

            /// <summary>
            /// Registered references are discarded without raising ThreadDisposed for them.
            /// </summary>
            public void Dispose()
            {
                Stop();

                lock (m_syncRoot)
                {
                    m_references.Clear();
                }
            }

            #endregion
        }

        /// <summary>
        /// Weak reference to a thread plus its id, which stays readable after the thread object is
        /// collected.
        /// </summary>
        private class ThreadWeakRegference
        {
            #region Properties

            public int Id { get; private set; }
            private WeakReference Reference { get; set; }
            public bool IsAlive { get { return Reference.IsAlive; } }

            #endregion

            #region .Ctor

            public ThreadWeakRegference(Thread _thread)
            {
                if (_thread != null)
                {
                    Id = _thread.ManagedThreadId;
                    Reference = new WeakReference(_thread);
                }
                else
                { throw new ArgumentNullException("_thread"); }
            }

            #endregion
        }

        #endregion

        #region Members

        private static bool m_cleanerEnabled = false;
        private static bool m_monitoringEnabled = false;
        /// <summary>
        /// Guards m_monitors, m_threads and the cleaner's lifecycle; every bookkeeping step of
        /// TryEnter and Exit runs under it.
        /// </summary>
        private static object m_syncRoot = new object();
        private static ThreadMonitor m_cleaner = null;
        /// <summary>
        /// Monitor object to LockPoint; an entry goes away once fully released or when its owner
        /// thread is found dead.
        /// </summary>
        private static AutoDictionary<object, LockPoint> m_monitors = null;
        /// <summary>
        /// Managed thread id to ThreadInfo; an entry goes away once the thread is standing or found
        /// dead.
        /// </summary>
        private static AutoDictionary<int, ThreadInfo> m_threads = null;

        #endregion

        #region Properties

        /// <summary>
        /// Read only by Enter's LockRegion at construction; TryEnter and Exit keep records
        /// regardless of this flag.
        /// </summary>
        public static bool MonitoringEnabled
        {
            get { return m_monitoringEnabled; }

            set { m_monitoringEnabled = value; }
        }

        public static bool CleanerEnabled
        {
            get { return m_cleanerEnabled; }

            set { SetCleanerEnabled(value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The factories let lookups create records on demand: a LockPoint for the monitor key, and
        /// a ThreadInfo for the calling thread, with the int key unused.
        /// </summary>
        static Lock()
        {
            m_monitors = new AutoDictionary<object, LockPoint>();
            m_threads = new AutoDictionary<int, ThreadInfo>();

            m_monitors.ValueFactory = x =>  { return new LockPoint(x); };
            m_threads.ValueFactory = x  =>  { return new ThreadInfo(); };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// First enable creates and subscribes the cleaner before starting it; disabling stops it
        /// but keeps the instance for a later enable.
        /// </summary>
        private static void SetCleanerEnabled(bool _value)
        {
            lock(m_syncRoot)
            {
                if (_value != m_cleanerEnabled)
                {
                    m_cleanerEnabled = _value;

                    if (m_cleanerEnabled == true)
                    {
                        if (m_cleaner == null)
                        {
                            m_cleaner = new ThreadMonitor();
                            m_cleaner.ThreadDisposed += Cleaner_ThreadDisposed;
                        }

                        m_cleaner.Start();
                    }
                    else { m_cleaner.Stop(); }
                }
            }
        }
        
        /// <summary>
        /// Drops the dead thread's record and the LockPoints of monitors it still owned, so
        /// deadlock search no longer sees them as owned; the managed monitors themselves are
        /// untouched.
        /// </summary>
        private static void Cleaner_ThreadDisposed(object sender, ThreadDisposedEventArgs e)
        {
            lock (m_syncRoot)
            {
                ThreadInfo info = null;

                if(m_threads.TryGetValue(e.ThreadId, out info) == true)
                {
                    foreach( var x in info.Aquired )
                    { m_monitors.Remove(x.Monitor); }

                    m_threads.Remove(e.ThreadId);
                }
            }
        }

        #endregion

        #region Public Methods

        #region BCL Synchronized ( C-style )

        /// <summary>
        /// Meant for a using block: the returned region enters now and exits on Dispose.
        /// </summary>
        public static IDisposable Enter(object _monitor)
        {
            return new LockRegion( _monitor );
        }

        #endregion

        #region Enhanced Version of BCL Monitor ( Advanced Version )

        public static bool TryEnter(object _monitor, int _timeout)
        {
            if (_monitor == null)
            { throw new ArgumentNullException("_monitor"); }

            // Among negative values only Timeout.Infinite (-1) is accepted, as Monitor.TryEnter
            // does.
            if (_timeout < 0 && _timeout != System.Threading.Timeout.Infinite)
            { throw new ArgumentOutOfRangeException("_timeout"); }

            var result = false;
            // Captured before taking m_syncRoot so the costly trace is not built while other
            // threads wait on that lock.
            var stack = Environment.StackTrace;

            LockPoint point = null;
            ThreadInfo info = null;

            DeadLockInfo deadLock = null;

            try
            {
                lock (m_syncRoot)
                {
                    info = m_threads.GetValue(Thread.CurrentThread.ManagedThreadId);
                    point = m_monitors.GetValue(_monitor);

                    // The wait is recorded before the check because DeadLockDetected begins by
                    // looking up this thread's pending entry for the monitor.
                    info.AddPending(_monitor, stack);

                    // if lock is aquired and none of the threads are the current, then check DL....
                    if (point.Owner != null && point.Owner.Thread != info)
                    { deadLock = DeadLockDetected(info, point); }
                }

                // Handled outside m_syncRoot so neither the handler nor the exception holds the
                // global lock.
                if (deadLock != null)
                {
                    if (ProcessDeadLock != null)
                    { ProcessDeadLock(deadLock); }
                    else
                    { throw new DeadLockException(deadLock); }
                }

                // The real wait happens without m_syncRoot, so other threads can still record and
                // release while this one blocks.
                result = Monitor.TryEnter(_monitor, _timeout);
            }
            finally
            {
                // Runs even when a DeadLockException is thrown, so the pending entry never
                // outlives the attempt.
                lock (m_syncRoot)
                {
                    if (info != null)
                    {
                        info.RemovePending(_monitor);

                        if (result == true)
                        {
                            // Looked up again because another thread's Exit may have removed the
                            // earlier LockPoint while this thread waited.
                            point = m_monitors.GetValue(_monitor);
                            result = point.TryAquire(info, stack);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Must run on the thread that acquired through TryEnter; otherwise
        /// SynchronizationLockException is thrown and Monitor.Exit is not reached.
        /// </summary>
        public static void Exit(object _monitor)
        {
            if (_monitor == null)
            { throw new ArgumentNullException("_monitor"); }

            LockPoint point = null;
            ThreadInfo info = null;

            lock (m_syncRoot)
            {
                info = m_threads.GetValue(Thread.CurrentThread.ManagedThreadId);
                point = m_monitors.GetValue(_monitor);

                if (point.Owner != null && point.Owner.Thread == info)
                {
                    // True only when the last nesting level is gone.
                    if (point.Release(info) == true)
                    {
                        m_monitors.Remove(_monitor);

                        if (info.IsStanding == true)
                        { m_threads.Remove(info.Id); }
                    }
                }
                else
                { throw new SynchronizationLockException(); }

                // Exits the managed monitor once per call, matching one TryEnter, after the
                // records are updated.
                Monitor.Exit(_monitor);
            }
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// The delegate is copied once so a concurrent unsubscribe between the test and the call
        /// cannot null it.
        /// </summary>
        private static void FireLockEvent(LockEventInfo _info)
        {
            var handler = ProcessLockEvent;

            if (handler != null)
            { handler(_info); }
        }

        #region Dead Lock Detection Tools

        /// <summary>
        /// Entry of cycle search: once the recursive walk finds a path back to this thread, adds
        /// the closing edge, the monitor this thread waits on with its owner's stacks.
        /// </summary>
        private static DeadLockInfo DeadLockDetected(ThreadInfo _thread, LockPoint _point)
        {
            PendingPoint pending = null;
            DeadLockInfo result = null;

            if (_thread.IsPendingFor(_point.Monitor, out pending))
            {
                if(DeadLockDetected(_thread, _point, ref result))
                {
                    var victim = new DeadLockVictim()
                    {
                        Monitor = _point.Monitor,
                        Aquired = new DeadLockEntry(_point.Owner.Thread, _point.Stacks.Select(x => new CodeEntry() { Stack = x.Stack, Time = x.Time })),
                        Pending = new DeadLockEntry(_thread, new CodeEntry() { Stack = pending.Stack, Time = pending.Time })
                    };

                    result.AddVictim(victim);
                }
            }

            return result;
        }

        /// <summary>
        /// Depth-first walk along wait edges: for each monitor the owner of _point waits on, looks
        /// at that monitor's owner. A cycle is found when that owner is _root, is already flagged
        /// IsDeadlyLocked, or recursion from its point finds one; each hit adds one victim on the
        /// way back and stops scanning that thread's other waits. Example: A owns M1 and waits on
        /// M2, B owns M2 and waits on M1. From A's TryEnter(M2) the walk scans B's waits, finds M1
        /// owned by A and adds a victim for M1; the caller adds one for M2, giving graph size 2.
        /// </summary>
        private static bool DeadLockDetected(ThreadInfo _root, LockPoint _point, ref DeadLockInfo _deadLock)
        {
            LockPoint point = null;
            DeadLockVictim victim = null;

            foreach (var pending in _point.Owner.Thread.Pending)
            {
                point = m_monitors.GetValue(pending.Monitor);

                if (point.Owner != null)
                {
                    // ThreadInfo.IsDeadlyLocked curse is expired, because DeadLock has been already detected
                    if (point.Owner.Thread.IsDeadlyLocked == true)
                    {
                        victim = new DeadLockVictim()
                        {
                            Monitor = pending.Monitor,
                            Aquired = new DeadLockEntry(point.Owner.Thread, _point.Stacks.Select(x => new CodeEntry() { Stack = x.Stack, Time = x.Time })),
                            Pending = new DeadLockEntry(_point.Owner.Thread, new CodeEntry() { Stack = pending.Stack, Time = pending.Time })
                        };
                    }
                    else if (point.Owner.Thread == _root)
                    {
                        victim = new DeadLockVictim()
                        {
                            Monitor = pending.Monitor,
                            Aquired = new DeadLockEntry(_root, point.Stacks.Select(x => new CodeEntry() { Stack = x.Stack, Time = x.Time })),                            
                            Pending = new DeadLockEntry(_point.Owner.Thread, new CodeEntry() { Stack = pending.Stack, Time = pending.Time })
                        };
                    }
                    else if (DeadLockDetected(_root, point, ref _deadLock))
                    {
                        victim = new DeadLockVictim()
                        {
                            Monitor = pending.Monitor,
                            Aquired = new DeadLockEntry(point.Owner.Thread, _point.Stacks.Select(x => new CodeEntry() { Stack = x.Stack, Time = x.Time })),
                            Pending = new DeadLockEntry(_point.Owner.Thread, new CodeEntry() { Stack = pending.Stack, Time = pending.Time })
                        };
                    }

                    if (victim != null)
                    {
                        // Created lazily so the result stays null, meaning no cycle, until a
                        // victim exists.
                        if (_deadLock == null)
                        { _deadLock = new DeadLockInfo(); }

                        _deadLock.AddVictim(victim);

                        break;
                    }
                }
            }

            return _deadLock != null;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Cycle report; victims are kept in the order found, deepest edge first and the waiting
    /// thread's own edge last.
    /// </summary>
    public class DeadLockInfo
    {
        #region Members

        private LinkedList<DeadLockVictim> m_victims = new LinkedList<DeadLockVictim>();

        #endregion

        #region Properties

        public bool DeadLockDetected { get { return m_victims.Count > 0; } }

        public IEnumerable<DeadLockVictim> Victims { get { return m_victims; } }

        #endregion

        #region Public Methods

        public void AddVictim(DeadLockVictim _victim)
        {
            if(_victim != null)
            { m_victims.AddLast(_victim); }
            else
            { throw new ArgumentNullException("_victim"); }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.AppendLine("|==================================================================================================");
            builder.AppendLine("|                               !!! Dead lock has been detected !!!");
            builder.AppendLine("|--------------------------------------------------------------------------------| Deadlock Info  |-");
            // Date is the time of formatting, not of detection.
            builder.AppendLine("| Date       : {0}", DateTime.Now);
            builder.AppendLine("| Graph size : {0}", m_victims.Count);
            builder.AppendLine("|--------------------------------------------------------------------------------| Locks snapshot |-");

            foreach (var x in m_victims)
            { builder.AppendLine(x.ToString()); }

            builder.AppendLine("|==================================================================================================");

            return builder.ToString();
        }

        #endregion
    }

    /// <summary>
    /// One wait edge: Monitor is owned by the Aquired thread and waited on by the Pending thread.
    /// </summary>
    public class DeadLockVictim
    {
        #region Properties

        public object Monitor { get; set; }
        public DeadLockEntry Pending { get; set; }
        public DeadLockEntry Aquired { get; set; }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.AppendLine(string.Format("Monitor: {0}", Monitor));
            builder.AppendLine(string.Format("Is owned by {0}", Aquired));
            builder.AppendLine(string.Format("Is waited by {0}", Pending));

            return builder.ToString();
        }

        #endregion
    }

    /// <summary>
    /// A thread's identity and its captured code points.
    /// </summary>
    public class DeadLockEntry
    {
        #region Properties

        public int ThreadId { get; set; }
        public string ThreadName { get; set; }
        public List<CodeEntry> Entries { get; set; }

        #endregion

        #region .Ctor

        internal DeadLockEntry(Lock.ThreadInfo _thread, CodeEntry _entry) : this(_thread, _entry.ToEnumerable()) { }
        internal DeadLockEntry(Lock.ThreadInfo _thread, IEnumerable<CodeEntry> _entries)
        {
            if (_thread != null)
            {
                ThreadId = _thread.Id;
                ThreadName = _thread.Name;

                if (_entries != null)
                { Entries = _entries.ToList(); }

                // DeadLockDetected's IsDeadlyLocked branch reads this flag; AddAquired clears it.
                _thread.IsDeadlyLocked = true;
            }
            else
            { throw new ArgumentNullException("_thread"); }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            var builder = new StringBuilder();
            int n = 0;

            builder.AppendFormat("(Thread) Id: {0}, Name: '{1}'{2}", ThreadId, ThreadName, Environment.NewLine);

            // Entries are numbered from 1.
            foreach (var x in Entries)
            { builder.AppendLine(string.Format("{0}. {1}", ++n, x)); }

            return builder.ToString();
        }

        #endregion
    }

    public class CodeEntry
    {
        #region Properties

        public string Stack { get; set; }
        public DateTime Time { get; set; }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // FFF drops trailing zeros, so half a second past 12:00:01 shows as 12:00:01.5.
            return string.Format("Time: {0:HH:mm:ss.FFF}, StackTrace:{1}{2}", Time, Environment.NewLine, Stack);
        }

        #endregion
    }

    #region Aid Stuff

    /// <summary>
    /// Allows using (obj.Lock()) { ... } as a scoped lock over any object.
    /// </summary>
    public static class LockHelpers
    {
        public static IDisposable Lock(this Object _monitor)
        {
            // Fully qualified because inside LockHelpers the name Lock refers to this method.
            return RALMEFEN.Utils.Lock.Enter(_monitor);
        }
    }

    /// <summary>
    /// A lock object whose ToString shows a tag, so deadlock reports print the monitor readably.
    /// </summary>
    public class SyncRoot
    {
        #region Properties

        public string Tag { get; private set; }

        #endregion

        #region Construtor

        public SyncRoot() : this("No tag") { }
        public SyncRoot(string _tag)
        {
            Tag = _tag;
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return string.Format("(SyncRoot) Tag: '{0}'", Tag);
        }

        #endregion
    }

    /// <summary>
    /// Thrown by TryEnter when a cycle is found and ProcessDeadLock is null; Info holds the
    /// victims.
    /// </summary>
    public class DeadLockException : Exception
    {
        #region Properties

        public DeadLockInfo Info { get; private set; }

        #endregion

        #region .Ctor

        public DeadLockException(DeadLockInfo _info)
        {
            if (_info != null)
            { Info = _info; }
            else
            { throw new ArgumentNullException("_info"); }
        }

        #endregion
    }

    #endregion
}
