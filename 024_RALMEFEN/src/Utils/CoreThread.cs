namespace RALMEFEN.Utils
{
    using System;

    /// <summary>
    /// Класс для организации циклического или однократного вызова пользовательской функции с заданным интервалом.
    /// </summary>
    public class CoreThread : IDisposable
    {
        /// <summary>
        /// Kinds of step reported to BeforeThreadEvent and AfterThreadEvent; Undefined is never
        /// raised and RaizeBeforeEvent answers false for it.
        /// </summary>
        public enum Event
        {
            Undefined,
            Start,
            Stop,
            Action,
            Sleep,
            Suspend,
            Resume,
            Abort,
            Dispose
        }

        public const int DefaultInterval = 1000; // Миллисекунды.
        public const int DefaultJoinTimeout = 1000; // Миллисекунды.
        public const int DefaultSleepTime = 10000; // Миллисекунды.

        private System.Threading.ThreadPriority m_pPriority = System.Threading.ThreadPriority.Normal;
        /// <summary>
        /// Read by ThreadFunc on every pass without the lock; zero or a negative value means no
        /// pause between calls and no chance to leave the loop through m_stopEvent.
        /// </summary>
        private volatile int m_interval = 1000; // Миллисекунды.
        /// <summary>
        /// Timeout of the next wait on m_suspendEvent: -1 means wait until Resume, any other value
        /// is a timed sleep.
        /// </summary>
        private volatile int m_sleepTime = 10000; // Миллисекунды.
        private volatile int m_joinTimeout = 1000; // Миллисекунды.
        private volatile int m_sleepOnError = 10000; // Миллисекунды.
        private AtomicFlag m_disposed = new AtomicFlag();
        private AtomicFlag m_active = new AtomicFlag();
        private object m_syncRoot = new object();
        private string m_name;
        private Action m_action;
        private System.Threading.Thread m_thread;
        /// <summary>
        /// Starts signalled so the first pass runs at once; Sleep and Suspend reset it, Resume sets
        /// it.
        /// </summary>
        private System.Threading.ManualResetEvent m_suspendEvent = new System.Threading.ManualResetEvent(true);
        /// <summary>
        /// Set by Stop to cut short the wait between calls; Start resets it before the thread is
        /// run again.
        /// </summary>
        private System.Threading.ManualResetEvent m_stopEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>Событие вызывается до выполнения пользовательской функции потока.</summary>
        public event System.EventHandler<BeforeCoreThreadEventArgs> BeforeThreadEvent;
        /// <summary>Событие вызывается после выполнения пользовательской функции потока.</summary>
        public event System.EventHandler<AfterCoreThreadEventArgs> AfterThreadEvent;
        /// <summary>Событие вызывается в случае возникновения исключения в любом месте потока.</summary>
        public event System.EventHandler<CoreThreadExceptionEventArgs> ExceptionEvent;
        /// <summary>Текущее состояние потока.</summary>
        public System.Threading.ThreadState State
        {
            // The lock keeps m_thread from being swapped to null by Stop between the null check
            // and the read.
            get
            {
                System.Threading.ThreadState _state = System.Threading.ThreadState.Unstarted;
                lock (m_syncRoot)
                {
                    if (m_thread != null)
                        _state = m_thread.ThreadState;
                }
                return _state;
            }
        }
        /// <summary>Приоритет потока.</summary>
        public System.Threading.ThreadPriority Priority
        {
            get
            {
                return m_pPriority;
            }
            set
            {
                lock (m_syncRoot)
                {
                    m_pPriority = value;
                    if (m_thread != null)
                        m_thread.Priority = value;
                }
            }
        }
        /// <summary>Интервал с которым вызывается пользовательская функция потока.</summary>
        public int Interval
        {
            get
            {
                return m_interval;
            }
            set
            {
                // Изменение этого параметра делаем без блокировки объекта,
                // чтобы ThreadFunc могла отреагировать на это изменение до активации процедуры изменения.
                m_interval = value; // Volatile.
            }
        }
        /// <summary>Таймаут ожидания объединения основного потока с рабочим потоком.</summary>
        public int JoinTimeout
        {
            get
            {
                return m_joinTimeout;
            }
            set
            {
                // Изменение этого параметра делаем без блокировки объекта,
                // чтобы ThreadFunc могла отреагировать на это изменение до активации процедуры изменения.
                m_joinTimeout = value; // Volatile.
            }
        }
        /// <summary>Таймоут ожидания после выброса искючения в любом месте потока.</summary>
        public int SleepOnError
        {
            get
            {
                return m_sleepOnError;
            }
            set
            {
                // Изменение этого параметра делаем без блокировки объекта,
                // чтобы ThreadFunc могла отреагировать на это изменение до активации процедуры изменения.
                m_sleepOnError = value; // Volatile.
            }
        }
        /// <summary>Идентификатор потока.</summary>
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                lock (m_syncRoot)
                {
                    m_name = value;
                    if (m_thread != null)
                        m_thread.Name = value;
                }
            }
        }
        /// <summary>
        /// Возвращает значение, показывающее, запущен ли сейчас процесс циклического вызова пользовательской функции.
        /// </summary>
        /// <returns><c>true</c>, если текущий объект запущен;<c>false</c> в противном случае.</returns>
        public bool IsAlive
        {
            // Reads m_thread without the lock, so a concurrent Stop can null it between the two
            // checks.
            get
            {
                return m_thread != null && m_thread.IsAlive;
            }
        }

        public CoreThread(Action _action)
        {
            if (_action == null)
                throw new ArgumentNullException("_action");

            m_action = _action;
        }
        
        /// <summary>
        /// Each Start needs a fresh Thread object because a finished Thread cannot be started
        /// again.
        /// </summary>
        private System.Threading.Thread CreateNewThread()
        {
            System.Threading.Thread thread = new System.Threading.Thread(ThreadFunc);
            // Должны присваиваться в этом же логическом блоке во избежания
            // возможного нарушения порядка в котором указанные ниже параметры должны быть присвоены.
            thread.Name = m_name;
            thread.Priority = m_pPriority;
            // Устанавливаем его конструктивно, чтобы при необходимости никто
            // не удалил его и не забыл восстановить в нужное значение.
            thread.IsBackground = true;
            
            return thread;
        }

        /// <summary>
        /// Запускает процесс циклического вызова пользовательской функции.
        /// </summary>
        public void Start()
        {
            bool _lock;
            // Raize returns true only for the caller that changes the flag, so a second Start
            // while running does nothing.
            if (m_active.Raize())
            {
                _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                    m_thread = CreateNewThread();
                    // If a listener vetoes Start, m_active stays raised with an unstarted thread,
                    // and a later Start is ignored until Stop lowers the flag.
                    if (RaizeBeforeEvent(Event.Start))
                    {
                        m_stopEvent.Reset();
                        m_thread.Start();
                        RaizeAfterEvent(Event.Start);
                    }
                } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
            }
        }

        /// <summary>
        /// Переводит поток в спящий режим на указанное количество миллисекунд.
        /// </summary>
        /// <param name="_sleepTime">На какое время поток переходит в спящий режим.</param>
        /// <returns><c>true</c>, вызов завершен. <c>false</c>, если событие <c>BeforeThreadEvent</c> вернуло отказ выполнения процедуры.</returns>
        public bool Sleep(int _sleepTime)
        {
            bool _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                bool _result = false;
                // Stored before the veto check, so a vetoed Sleep still changes the wait time used
                // by a later Suspend/Resume cycle.
                m_sleepTime = _sleepTime;
                if (RaizeBeforeEvent(Event.Sleep))
                {
                    // Only resets the event; the worker notices at the top of its next pass, after
                    // the current action and interval wait finish.
                    _result = m_suspendEvent.Reset();
                    RaizeAfterEvent(Event.Sleep);
                }
                return _result;
            } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
        }

        /// <summary>
        /// Переводит поток в ждущий режим.
        /// </summary>
        /// <returns><c>true</c>, если вызов прошел успешно. <c>false</c>, если событие <c>BeforeThreadEvent</c> вернуло отказ выполнения процедуры.</returns>
        public bool Suspend()
        {
            bool _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                bool _result = false;
                // -1 makes the worker's wait on m_suspendEvent unbounded, so it blocks until
                // Resume sets the event.
                m_sleepTime = -1;
                if (RaizeBeforeEvent(Event.Suspend))
                {
                    _result = m_suspendEvent.Reset();
                    RaizeAfterEvent(Event.Suspend);
                }
                return _result;
            } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
        }

        /// <summary>
        /// Переводит поток в активный режим после блокировки.
        /// </summary>
        /// <returns><c>true</c>, Если вызов прошел успешно. <c>false</c>, если событие <c>BeforeThreadEvent</c> вернуло отказ выполнения процедуры.</returns>
        public bool Resume()
        {
            bool _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                bool _result = false;
                if (RaizeBeforeEvent(Event.Resume))
                {
                    _result = m_suspendEvent.Set();
                    RaizeAfterEvent(Event.Resume);
                }
                return _result;
            } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
        }

        /// <summary>Метод прерывает процесс циклического вызова пользовательской функции.</summary>
        public void Stop()
        {
            bool _lock;
            // Lowering the flag first makes the loop condition false, so the worker leaves even if
            // it is not in the interval wait.
            if (m_active.Lower())
            {
                _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                    if (RaizeBeforeEvent(Event.Stop))
                    {
                        // Wakes the worker out of its interval wait so Join can usually finish
                        // within m_joinTimeout.
                        m_stopEvent.Set();
                        if ((m_thread.ThreadState & System.Threading.ThreadState.Unstarted) == 0 && !m_thread.Join(m_joinTimeout))
                        {
                            // Abort is only tried after Join times out, for example while the
                            // action itself is still running or the thread is suspended.
                            if (RaizeBeforeEvent(Event.Abort))
                            {
                                m_thread.Abort();
                                RaizeAfterEvent(Event.Abort);
                            }
                        }
                        // Cleared even if Abort was vetoed, so a still-running thread is no longer
                        // reachable from this object.
                        m_thread = null;
                        RaizeAfterEvent(Event.Stop);
                    }
                } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
            }
        }

        private void ThreadFunc()
        {
            try
            {
                // Checked once per pass; after Stop lowers the flag the current action and wait
                // still finish before the loop ends.
                while (m_active.Raized)
                {
                    // A timed sleep ends by timeout with WaitOne false, but m_sleepTime != -1
                    // still sets the event so the sleep applies once; with -1 the event is set
                    // only by Resume. Example: Sleep(5000) waits 5 s, then calls run normally
                    // again.
                    if (m_suspendEvent.WaitOne(m_sleepTime) || m_sleepTime != -1)
                        m_suspendEvent.Set();
                    if (RaizeBeforeEvent(Event.Action))
                    {
                        try
                        {
                            try { m_action(); }
                            catch (System.Threading.ThreadAbortException) { throw; }
                            catch (System.Exception exception)
                            {
                                EventTools.Raize<CoreThreadExceptionEventArgs>(ExceptionEvent, this, new CoreThreadExceptionEventArgs(exception, "Exception in thread function of thread '{0}'", Name));
                                // Takes the lock on the worker thread; if Stop holds it while
                                // joining, this blocks until Join times out.
                                if (m_sleepOnError > 0)
                                    Sleep(m_sleepOnError);
                            }
                        }
                        finally { RaizeAfterEvent(Event.Action); }
                    }
                    // A true wait means Stop was requested; a timeout means the interval passed
                    // and the next call is due.
                    if (m_interval > 0 && m_stopEvent.WaitOne(m_interval))
                        break;
                }
            }
            catch (System.Exception exception)
            {
                // Здесь мы можем перехватить только случайное исключение.
                // Оно не должно возникать но на случай ошибки программиста страхуемся здесь.
                // Это снижает риск завершить процесс без объяснения причины,
                // но позволяет вызывать подписчиков события и писать в лог информацию для исследования ошибки.
                EventTools.Raize<CoreThreadExceptionEventArgs>(ExceptionEvent, this, new CoreThreadExceptionEventArgs(exception, "Exception in thread function of thread '{0}'", Name));
            }
        }

        /// <summary>
        /// Освобождает все ресурсы, занятые текущим объектом.
        /// </summary>
        public void Dispose()
        {
            bool _lock;
            if (m_disposed.Raize())
            {
                _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                    if (RaizeBeforeEvent(Event.Dispose))
                    {
                        // Called while holding m_syncRoot; Monitor is reentrant, so Stop can take
                        // it again on the same thread.
                        Stop();
                        RaizeAfterEvent(Event.Dispose);
                    }
                } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
            }
        }

        /// <summary>
        /// Listeners may set Proceed to false to cancel a step; with no listeners the step
        /// proceeds.
        /// </summary>
        private bool RaizeBeforeEvent(Event _event)
        {
            BeforeCoreThreadEventArgs _arguments = new BeforeCoreThreadEventArgs(_event);
            if (_event != Event.Undefined)
            {
                if (BeforeThreadEvent != null) BeforeThreadEvent(this, _arguments);
            }
            else
            {
                _arguments.Proceed = false;
            }
            return _arguments.Proceed;
        }

        private void RaizeAfterEvent(Event _event)
        {
            AfterCoreThreadEventArgs _arguments = new AfterCoreThreadEventArgs(_event);
            if (_event != Event.Undefined)
            {
                if (AfterThreadEvent != null) AfterThreadEvent(this, _arguments);
            }
        }
    }

    public abstract class CoreThreadEventArgs : EventArgs
    {
        public CoreThread.Event Event
        {
            get;
            private set;
        }
        
        public CoreThreadEventArgs(CoreThread.Event _event)
        {
            Event = _event;
        }
    }

    public class AfterCoreThreadEventArgs : CoreThreadEventArgs
    {
        public AfterCoreThreadEventArgs(CoreThread.Event _event) : base(_event) { }
    }

    public class BeforeCoreThreadEventArgs : CoreThreadEventArgs
    {
        /// <summary>
        /// Starts true, so a step is cancelled only when a listener clears it.
        /// </summary>
        public bool Proceed
        {
            get;
            set;
        }

        public BeforeCoreThreadEventArgs(CoreThread.Event _event) : base(_event)
        {
            Proceed = true;
        }
    }

    public class CoreThreadExceptionEventArgs : EventArgs
    {
        public Exception Exception
        {
            get;
            private set;
        }

        public string Message
        {
            get;
            private set;
        }
        
        public CoreThreadExceptionEventArgs(Exception _exception, string _format, params object[] _params) : this(_exception, String.Format(_format, _params)) { }

        public CoreThreadExceptionEventArgs(Exception _exception, string _message)
        {
            Exception = _exception;
            Message = _message;
        }
    }
}
