using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace OscillogramBuilder.CalcModule
{
	public class WorkTaskPool
	{
		static volatile WorkTaskPool m_instance;
		object m_allocTaskLocker = new object();
		/// <summary>
		/// At most two tasks run at once; every Alloc must be paired with Free or other callers
		/// block forever.
		/// </summary>
		Semaphore m_taskSignals = new Semaphore(2, 2);

		public static WorkTaskPool Instance
		{
			get
			{
				// Double-checked locking; the volatile field makes the published instance visible
				// to other threads.
				if (m_instance == null)
				{
					bool gotLock = false;
					Type type = typeof(WorkTaskPool);
					try {
						Monitor.Enter(type, ref gotLock);
						if (m_instance == null)
							m_instance = new WorkTaskPool();
					}
					finally {
						if (gotLock) Monitor.Exit(type);
					}
				}
				return m_instance;
			}
		}

		/// <summary>
		/// Код, которому нужен ресурс выполнения задачи, вызывает данный метод
		/// </summary>
		public void AllocTaskExecResource()
		{
			m_taskSignals.WaitOne();
		}

		/// <summary>
		/// Код после выполнения задачи обязан вызвать данный метод, иначе возможен дэд-лок
		/// </summary>
		public void FreeTaskExecResource()
		{
			m_taskSignals.Release();
		}

	} // end of OscillogramBuilder.CalcModule.WorkTaskPool
}
