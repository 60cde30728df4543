/*
 * Tracks, per managed thread, the stack of open LogBlocks and how many of them have written their
 * start line. LogBlock pushes and pops itself through Increment and Decrement. LogTool calls
 * Initialize before each message so pending blocks start first, and reads CurrentLevel to indent.
 * The dictionary is locked, while each Element is only reached through its own thread's id.
 * Setting Enabled to false turns every call into a no-op and the level into 0.
 */
using System;
using System.Collections.Generic;

namespace RALMEFEN.Utils
{
	public class LogLevel
	{
		#region Data

		public static LogLevel Instance { get { return m_instance; } }
		public static bool Enabled = true;

		public Int32 CurrentLevel
		{
			get
			{
				int result = 0;
				if (Enabled) {
					Element element = null;
					int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
					lock (m_syncRoot) {
						if (m_levels.TryGetValue(threadId, out element)) {
							result = element.Level;
						}
					}
				}
				return result;
			}
		}

		#endregion

		#region Constructors

		private LogLevel() { }

		#endregion

		#region Public

		public void Initialize()
		{
			if (Enabled) {
				Element level = null;
				int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
				lock (m_syncRoot) {
					m_levels.TryGetValue(threadId, out level);
				}
				if (level != null) {
					level.Initialize();
				}
			}
		}

		public void Increment(LogBlock _block)
		{
			if (Enabled) {
				if (_block == null) {
					throw new ArgumentNullException("_block", "LogBlock cannot be null");
				}

				Element level = null;

				int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

				lock (m_syncRoot) {
					if (!m_levels.TryGetValue(threadId, out level)) {
						// Entries are created on first use and never removed.
						m_levels[threadId] = level = new Element();
					}
				}

				level.Push(_block);
			}
		}

		public void Decrement(LogBlock _block)
		{
			if (Enabled) {
				if (_block == null) {
					throw new ArgumentNullException("_block", "LogBlock cannot be null");
				}

				Element level = null;

				int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

				lock (m_syncRoot) {
					m_levels.TryGetValue(threadId, out level);
				}

				if (level != null) {
					LogBlock block = level.Pop();

					// Blocks must close in reverse order; a mismatch restores the popped block and
					// throws. Popping an empty stack throws InvalidOperationException from Stack.
					if (!Object.ReferenceEquals(block, _block)) {
						level.Push(block);
						throw new Exception("LogBlock on the top of threads log stack does not correspont to parameter.");
					}
				}
			}
		}

		#endregion

		private object m_syncRoot = new object();
		private static LogLevel m_instance = new LogLevel();
		private Dictionary<int, Element> m_levels = new Dictionary<int, Element>();

		#region Element definition

		private class Element
		{
			public int Level { get { return m_level; } }

			private int m_level = 0;
			private bool m_busy = false;
			private System.Collections.Generic.Stack<LogBlock> m_blocks = new Stack<LogBlock>();

			public void Push(LogBlock _block)
			{
				// Blocks arrive Idle from LogBlock's constructor, so the level is normally raised
				// later by Initialize.
				if (_block.State == LogBlockState.Initialized) {
					m_level++;
				}

				m_blocks.Push(_block);
			}

			public LogBlock Pop()
			{
				LogBlock block = m_blocks.Pop();

				if (block.State == LogBlockState.Initialized) {
					m_level--;
				}

				return block;
			}

			public void Initialize()
			{
				// Guards against re-entry, since block.Initialize logs its start line and that
				// call comes back here.
				if (!m_busy) {
					m_busy = true;
					Stack<LogBlock> blocks = new Stack<LogBlock>();

					// Stack enumeration runs from top to bottom, collecting unstarted blocks down
					// to the first started one; pushing them onto a second stack reverses them so
					// the outermost starts first. With C and B on top of a started A, B's line is
					// indented at level 1 and C's at level 2.
					foreach (LogBlock block in m_blocks) {
						if (block.State == LogBlockState.Initialized) {
							break;
						}
						blocks.Push(block);
					}

					foreach (LogBlock block in blocks) {
						block.Initialize();
						m_level++;
					}

					m_busy = false;
				}
			}
		}
		#endregion
	}
}
