/*
 * A thread-safe boolean held as 0 or 1 through Interlocked calls. Set reports whether the flag was
 * clear, and Try clears it and reports whether it was set.
 */
using System.Threading;

namespace OscillogramCtrlWPF
{
	public class AtomicStateFlag
	{
		public AtomicStateFlag(bool isSeted)
		{
			if (isSeted) Set();
			else Clear();
		}

		public bool Set()
		{
			return Interlocked.Exchange(ref _flag, 1) == 0;
		}

		public void Clear()
		{
			Interlocked.Exchange(ref _flag, 0);
		}

		public bool Try()
		{
			return Interlocked.CompareExchange(ref _flag, 0, 1) == 1;
		}

		private volatile int _flag;
	}
}
