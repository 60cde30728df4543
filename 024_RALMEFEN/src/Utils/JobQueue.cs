/*
 * Runs queued jobs one at a time on a single worker thread. Enqueue adds a job under a lock on the
 * queue and wakes the thread, and the thread loop takes one job per pass and raises OnJobArrived
 * with it outside the lock. When a pass finds no job, the loop calls m_Thread.Sleep with the idle
 * timeout and raises OnJobIdle when that call returns false. Start must be called before any job
 * is handled, and the loop runs only while m_Thread.NeedWork holds.
 */
using System;
using System.Collections.Generic;

namespace RALMEFEN.Utils
{
    #region JobQueue

    public class JobQueue<T>
    {
		private System.Collections.Generic.Queue<T> m_Queue = new Queue<T>();
		private ThreadClass m_Thread;
		/// <summary>
		/// Passed to m_Thread.Sleep on each pass that has no job; the parameterless constructor
		/// sets it to -1.
		/// </summary>
		private int m_JobIdleTimeout;
        private int m_MaxQueueCount;

        #region Delegates

        public delegate void JobArrivedDelegate(T job);

        public delegate void JobIdleDelegate();

        #endregion

        #region Events

        public event JobArrivedDelegate OnJobArrived;

        public event JobIdleDelegate OnJobIdle;

        #endregion

        #region Properties

        public int Count
        {
            get
            {
                lock (m_Queue)
                {
                    return m_Queue.Count;
                }
            }
        }

		public System.Threading.ThreadPriority Priority 
		{
			get 
			{
				return m_Thread.Priority;
			}
			set 
			{
				m_Thread.Priority = value;
			}
		}

        public int MaxQueueCount
        {
            get
            {
                return m_MaxQueueCount;
            }
            set
            {
                m_MaxQueueCount = value;
            }
        }

        public bool IsStarted
        {
            get
            {
                return m_Thread.IsActive;
            }
        }

        #endregion

        #region Constructor

        public JobQueue()
        {
			m_JobIdleTimeout = -1;
            m_Thread = new ThreadClass(ThreadFunc);
        }

        public JobQueue(int jobIdleTimeout)
        {
			m_JobIdleTimeout = jobIdleTimeout;
            m_Thread = new ThreadClass(ThreadFunc);
        }

        public JobQueue(int jobIdleTimeout, string threadName)
        {
            m_Thread = new ThreadClass(ThreadFunc);
            m_Thread.Name = threadName;

            m_JobIdleTimeout = jobIdleTimeout;
        }

        #endregion

        #region Methods

        /// <summary>
        /// добавление задания при условии, что не было превышения по длине очереди. Если длина задана 0, то лимита по длине нет.
        /// Для реадьной рабти также необходимо обарабатывать событие - получения задания из очереди.
        /// </summary>
        /// <param name="job"></param>
        public void Enqueue(T job)
        {
            lock (m_Queue)
            {
                // A job that arrives when the queue already holds MaxQueueCount items is dropped
                // without notice, and the thread is not woken.
                if (m_MaxQueueCount == 0 || m_Queue.Count < m_MaxQueueCount)
                {
                    m_Queue.Enqueue(job);

                    m_Thread.Awake();
                }
            }
        }

        public void Start()
        {
            m_Thread.Start();
        }

        public void Start(string threadName)
        {
            m_Thread.Name = threadName;
            m_Thread.Start();
        }

        public void Stop()
        {
            m_Thread.Stop();
        }

        /// <summary>
        /// Removes pending jobs only; a job already taken by the worker still runs.
        /// </summary>
        public void Clear()
        {
            lock (m_Queue)
            {
                m_Queue.Clear();
            }
        }

        private void ThreadFunc()
        {
            T job = default(T);
            while (m_Thread.NeedWork)
            {
                bool hasJob = false;
                lock (m_Queue)
                {
                    // Only one job is taken per pass, and the lock is released before the handler
                    // runs, so handlers can call Enqueue or Clear without blocking on this lock.
                    if (m_Queue.Count > 0)
                    {
                        job = m_Queue.Dequeue();
                        hasJob = true;
                    }
                }

                // If a job was taken but no OnJobArrived handler is attached, the job is not
                // passed anywhere and the pass falls through to Sleep.
                if (hasJob && this.OnJobArrived != null)
                {
                    this.OnJobArrived(job);
                }
                else if (!m_Thread.Sleep(m_JobIdleTimeout) && this.OnJobIdle != null)
                {
                    this.OnJobIdle();
                }
            }
        }

        #endregion
    }
    #endregion
}
