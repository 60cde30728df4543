/*
 * Scopes a logged operation inside a using block. The constructor pushes the block onto the
 * calling thread's stack in LogLevel and Dispose pops it, so blocks must be disposed on the same
 * thread in reverse order of creation. The start line is written only when Initialize runs, which
 * LogLevel triggers when something is logged inside the block. Dispose then writes a closing line,
 * or a single combined line if the block was never started. The Report methods choose the level
 * and text of that final line.
 */
using System;

namespace RALMEFEN.Utils
{
	public class LogBlock : IDisposable
	{
		public String Name { get; private set; }
		public String Result { get; private set; }
		public String Parameters { get; private set; }
		public LogBlockState State { get; private set; }

		private Boolean m_skipped = false;
		private ILogTool m_log = null;
		private Action<String> DisposeAction;

		#region Constructors

		private LogBlock(String _name, String _parameters, params Object[] _values)
		{
			this.Initialize(null, _name, _parameters, _values);
		}

		private LogBlock(ILogTool _log, String _name, String _parameters, params Object[] _values)
		{
			this.Initialize(_log, _name, _parameters, _values);
		}

		private void Initialize(ILogTool _log, String _name, String _parameters, params Object[] _values)
		{
			m_log = _log ?? Log.Instance;
			this.Name = _name;
			// Parameters arrives already wrapped by Create, for example Create("Load", "{0}", 5)
			// gives " (5)"; the bare Create overloads pass an empty string with no values.
			this.Parameters = String.Format(_parameters, _values);
			this.State = LogBlockState.Idle;
			// The closing line is written at Information level until a Report method replaces this
			// action.
			this.DisposeAction = x => { m_log.Information(x); };

			LogLevel.Instance.Increment(this);
		}

		#endregion

		#region IDispoable interface

		public void Dispose()
		{
			LogLevel.Instance.Decrement(this);

			// A started block closes with a "[-]" line. An unstarted one writes name, parameters
			// and result in one line unless Skip was called. An empty Result prints as Void.
			if (this.State == LogBlockState.Initialized) {
				DisposeAction(String.Format("[-] {0}: Result - {1}", this.Name, String.IsNullOrEmpty(Result) ? "Void" : Result));
			} else {
				if (!m_skipped) {
					DisposeAction(String.Format("{0}{1}: Result - {2}", this.Name, this.Parameters, String.IsNullOrEmpty(Result) ? "Void" : Result));
				}
			}
		}

		#endregion

		#region Initialization

		public void Initialize()
		{
			// Runs once: a block already initializing or initialized is left alone.
			if (this.State == LogBlockState.Idle) {
				this.State = LogBlockState.Initializing;

				// Logged through m_log, which calls back into LogLevel.Initialize; LogLevel's busy
				// guard keeps that nested call from restarting blocks.
				m_log.Debug(String.Format("[+] {0}{1}: Started...", this.Name, this.Parameters));

				this.State = LogBlockState.Initialized;
			}
		}

		#endregion

		#region Logger shortcuts

		public void Skip()
		{
			m_skipped = true;
		}

		public void ReportSuccess()
		{
			ReportSuccess("Success", null);
		}

		public void ReportSuccess(String _format, params Object[] _params)
		{
			ReportResult(x => m_log.Information(x), _format, _params);
		}

		public void ReportWarning()
		{
			ReportWarning("Warning", null);
		}

		public void ReportWarning(String _format, params Object[] _params)
		{
			ReportResult(x => m_log.Warning(x), _format, _params);
		}

		public void ReportFailure()
		{
			ReportFailure("Failed", null);
		}

		public void ReportFailure(String _format, params Object[] _params)
		{
			ReportResult(x => m_log.Error(x), _format, _params);
		}

		public void ReportException(Exception _ex)
		{
			ReportResult(x => m_log.Error(x), "Exception occured: {0}{1}", Environment.NewLine, _ex);
		}

		private void ReportResult(Action<String> _action, String _format, params Object[] _params)
		{
			// The last Report call decides both the log level and the text of the closing line.
			DisposeAction = _action;

			// A null argument array, as passed by the parameterless overloads, stores the text
			// unformatted.
			if (_params != null) {
				this.Result = String.Format(_format, _params);
			} else {
				this.Result = _format;
			}
		}

		#endregion

		#region Factory methods

		public static LogBlock Create(String _name, String _params, params Object[] _values)
		{
			// The parameter text is formatted twice: once into the parentheses here and again with
			// _values in Initialize.
			return new LogBlock(_name, String.Format(" ({0})", _params), _values);
		}

		public static LogBlock Create(String _name)
		{
			return new LogBlock(_name, String.Empty);
		}

		public static LogBlock Create(ILogTool _logger, String _name, String _params, params Object[] _values)
		{
			return new LogBlock(_logger, _name, String.Format(" ({0})", _params), _values);
		}

		public static LogBlock Create(ILogTool _logger, String _name)
		{
			return new LogBlock(_logger, _name, String.Empty);
		}

		#endregion
	}
}
