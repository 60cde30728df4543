namespace RALMEFEN.Utils
{
	/// <summary>
	/// Implements a common singleton template using double checked locking.
	/// </summary>
	public class CommonSingleton<T> where T : class, new() 
	{
		/// <summary>
		/// Provides access to the singleton instance
		/// </summary>
		public static T Instance
		{
			get
			{
				// The unlocked check skips locking once the instance exists. volatile makes the
				// published reference visible to other threads.
				if (m_instance == null)
				{
					bool lockTaken = false;
					try
					{
						// lockTaken ensures Exit runs only if Enter actually acquired the lock.
						System.Threading.Monitor.Enter(m_syncRoot, ref lockTaken);
						if (m_instance == null)
						{
							m_instance = new T();
						}
					}
					finally
                    {
                        if(lockTaken)
						    System.Threading.Monitor.Exit(m_syncRoot);
					}
				}
				return m_instance;
			}
		}
        private static volatile T m_instance = default(T);
		private static object m_syncRoot = new object();
	}
}
