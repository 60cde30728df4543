/*
 * Holds the process-wide ILogTool, built lazily from a replaceable factory, plus helpers that
 * create separate log4net-backed loggers and resize Windows event logs. Instance uses
 * double-checked locking on volatile fields. ResetInstance swaps the factory and drops the current
 * instance, so the next Instance read builds a new one. The GetLogger overloads create a new
 * wrapper on each call.
 */
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace RALMEFEN.Utils
{
	public class Log
	{
		public const String DefaultLoggerName = "Logger";

		private static String m_name = null;
		private static volatile ILogTool m_instance = null;
		private static Object m_syncRoot = new Object();
		private static volatile Func<ILogTool> m_factory = () => new LogTool(Log.DefaultLoggerName);

		public static ILogTool Instance
		{
			get
			{
				if (m_instance == null) {
					lock (m_syncRoot) {
						// A null factory leaves Instance returning null.
						if (m_instance == null && m_factory != null) {
							m_instance = m_factory();
						}
					}
				}

				return m_instance;
			}
		}

		public static void ResetInstance(String _name)
		{
			lock (m_syncRoot) {
				// The name is captured by the lambda and used only when Instance is next read.
				m_factory = () => new LogTool(_name);
				m_instance = null;
			}
		}
		#region Factory methods
		public static ILogTool GetLogger(Type _type)
		{
			return GetLogger(_type, x => new LogTool(x));
		}

		public static ILogTool GetLogger(Type _type, Func<ILog, ILogTool> _factory)
		{
			return _factory(LogManager.GetLogger(_type));
		}

		public static ILogTool GetLogger()
		{
			return GetLogger(GetLoggerName(), x => new LogTool(x));
		}

		public static ILogTool GetLogger(String _name)
		{
			return GetLogger(_name, x => new LogTool(x));
		}

		public static ILogTool GetLogger(String _name, Func<ILog, ILogTool> _factory)
		{
			return _factory(LogManager.GetLogger(_name));
		}

		private static String GetLoggerName()
		{
			lock (m_syncRoot) {
				if (m_name == null) {
					try {
						// Uses the file name of the assembly containing this code, lowercased: a
						// CodeBase ending in Utils.DLL gives "utils". The result is cached for
						// later calls.
						String processName = Assembly.GetExecutingAssembly().GetName().CodeBase;
						m_name = Path.GetFileNameWithoutExtension(processName).ToLower();
					} catch (Exception ex) {
						Trace.WriteLine("Failed to get process name for log4net configuration");
						Trace.WriteLine(ex.ToString());
						// The fallback used on failure is cached as well.
						m_name = "Logger";
					}
				}
			}
			return m_name;
		}

		#endregion

		public static void ResetInstance(Func<ILogTool> _factory)
		{
			lock (m_syncRoot) {
				m_factory = _factory;
				m_instance = null;
			}
		}

		#region Journal Actions

		public static void ResizeEventLog(String _journalName, Int64 _journalSizeKb)
		{
			if (String.IsNullOrWhiteSpace(_journalName)) {
				throw new ArgumentNullException("_journalName");
			}

			// Zero passes this check.
			if (_journalSizeKb < 0) {
				throw new ArgumentOutOfRangeException("_journalSizeKb", "Journal size must be non-negative number !");
			}

			try {
				Instance.Debug("[Utils] ResizeEventLog: Resizing event log '{0}' to {1}Kb...", _journalName, _journalSizeKb);

				// Event log size must be % 64, round down:
				if ((_journalSizeKb % 64) != 0) {
					// Rounds down to a multiple of 64, for example 1000 becomes 960 because 1000 %
					// 64 is 40.
					_journalSizeKb = _journalSizeKb - (_journalSizeKb % 64);
					Instance.Debug("[Utils] ResizeEventLog: Event log size must be % 64, closest value - {0}", _journalSizeKb);
				}

				if (!EventLog.Exists(_journalName)) {
					// A missing log is only reported; it is neither created nor treated as an
					// error.
					Instance.Warning("[Utils] ResizeEventLog: Event log '{0}' does not exist !", _journalName);
				} else {
					EventLog el = new EventLog(_journalName);

					if (el.MaximumKilobytes != _journalSizeKb) {
						Int64 prevSize = el.MaximumKilobytes;
						el.MaximumKilobytes = _journalSizeKb;

						Instance.Information("[Utils] ResizeEventLog: Event log '{0}' resized, {1}Kb -> {2}Kb", el.LogDisplayName, prevSize, el.MaximumKilobytes);

					} else {
						Instance.Information("[Utils] ResizeEventLog: Event log '{0}''s size is already exactly {1}Kb", el.LogDisplayName, el.MaximumKilobytes);
					}
				}

			} catch (Exception ex) {
				Instance.Exception(ex).Error("Exception occured");
				// Rethrows after logging, so callers still see the failure.
				throw;
			}
		}

		#endregion
	}
}
