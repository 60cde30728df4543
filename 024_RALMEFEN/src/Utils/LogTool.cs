/*
 * Wraps a log4net ILog as the project's ILogTool. LogMessage formats a message, lets LogLevel
 * write any pending block start lines, indents the message by four spaces per open level and
 * attaches an exception set earlier through Exception. ConfigureFromFile configures log4net once
 * per process, from an XML file or with a debug-output default, and then rebinds this instance to
 * a named logger. DumpApplicationInfo writes process, user and environment details.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Util;

namespace RALMEFEN.Utils
{
	public partial class LogTool : ILogTool
	{
		private ILog m_log;
		/// <summary>
		/// Held until the next message is written, then cleared; shared by all threads using this
		/// instance.
		/// </summary>
		private Exception m_exception;
		/// <summary>
		/// Static flag set by the first ConfigureFromFile call on any instance.
		/// </summary>
		private static int m_configured = 0;

		public ILog NativeLogger
		{
			get { return m_log; }
		}

		#region Constructors

		public LogTool(String _name)
			: this(LogManager.GetLogger(_name))
		{
		}

		public LogTool(ILog _log)
		{
			if (_log != null) {
				m_log = _log;
			} else {
				throw new ArgumentNullException("_log");
			}
		}

		#endregion

		#region IMessageLogger interface

		public IMessageLogger Exception(Exception _ex)
		{
			m_exception = _ex;
			return this;
		}

		#endregion

		private void LogMessage(Action<String, Exception> _action, String _format, params Object[] _params)
		{
			String message = _format;

			// Formatting happens only when arguments are given, so text with literal braces and no
			// arguments is logged as is.
			if (_params != null && _params.Length > 0) {
				message = String.Format(_format, _params);
			}
			LogLevel.Instance.Initialize();
			// At level 2 a 10-character message is padded to 18 characters, giving 8 leading
			// spaces.
			_action(message.PadLeft(message.Length + (LogLevel.Instance.CurrentLevel * 4)), m_exception);

			m_exception = null;
		}

		public static ILogTool GetLogger(String _name)
		{
			return new LogTool(LogManager.GetLogger(_name));
		}

		#region Configuring

		public Boolean ConfigureFromFile(String _configFile)
		{
			if (String.IsNullOrWhiteSpace(_configFile)) {
				throw new ArgumentNullException("_configFile");
			}

			return ConfigureFromFile(_configFile, Log.DefaultLoggerName);
		}

		public Boolean ConfigureFromFile(String _configFile, String _loggerName)
		{
			if (String.IsNullOrWhiteSpace(_configFile)) {
				throw new ArgumentNullException("_configFile");
			}

			if (String.IsNullOrWhiteSpace(_loggerName)) {
				throw new ArgumentNullException("_loggerName");
			}

			Boolean result = false;

			// Only the first call on any instance configures; later calls log a warning and return
			// false, even if the first call failed.
			if (Interlocked.Exchange(ref m_configured, 1) != 1) {
				if (!Path.IsPathRooted(_configFile)) {
					// Relative paths resolve against the application base directory.
					_configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _configFile);
				}

				if (File.Exists(_configFile)) {
					// log4net also reconfigures when this file changes later.
					XmlConfigurator.ConfigureAndWatch(new FileInfo(_configFile));
					result = true;
				} else {
					// A missing file is not an error: defaults are applied and true is returned.
					result = ConfigureWithDefaults();
				}

				try {
					// Rebinds this instance only; other LogTool instances keep their own ILog.
					m_log = LogManager.GetLogger(_loggerName);
				} catch (Exception ex) {
					result = false;
					Trace.WriteLine("Failed to configure logger instance.");
					Trace.WriteLine(ex.ToString());
				}
			} else {
				this.Warning("Reconfiguring from file is not allowed. ConfigFile = '{0}', LoggerName = '{1}'", _configFile, _loggerName);
			}

			return result;
		}

		public void DumpApplicationInfo()
		{
			Assembly hostExe = Assembly.GetEntryAssembly();

			this.Debug("Application '{0}' v.{1} started", hostExe.GetName().Name, hostExe.GetName().Version.ToString(4));

			this.Information("CurrentDirectory      : {0}", Environment.CurrentDirectory);
			this.Information("ExecutablePath        : {0}", hostExe.Location);
			this.Information("Assembly              : {0}", hostExe.FullName);
			this.Information("AppDomain             : {0}", AppDomain.CurrentDomain.FriendlyName);

			// Skip(1) drops the executable path that GetCommandLineArgs puts first.
			String[] arguments = Environment.GetCommandLineArgs().Skip(1).ToArray();
			this.Information("Arguments             : {0}", arguments.Any() ? String.Join(", ", arguments) : "None");

			Boolean isAdmin = false;

			try {
				isAdmin = SecurityUtils.IsAdmin();
			} catch (Exception ex) {
				this.Error("Exception occured during user rights check - {0}", ex.Message);
			}

			this.Information("User.Name             : {0}", Environment.UserName);
			this.Information("User.Rights           : {0}", isAdmin ? "Admin" : "User");
			this.Information("Environment.OS        : {0} on {1} OS", (Environment.Is64BitProcess ? "x64" : "x86"), (Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit"));
			this.Information("Environment.Folders   : LocalAppData='{0}'; AppData='{1}'", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
		}

		public static Boolean ConfigureWithDefaults()
		{
			// Writes through OutputDebugString with level, logger name, message and exception.
			OutputDebugStringAppender debugAppender = new OutputDebugStringAppender();
			debugAppender.Layout = new PatternLayout("%-5level %logger - %message%newline%exception");
			BasicConfigurator.Configure(debugAppender);
			return true;
		}

		#endregion
	}
}
