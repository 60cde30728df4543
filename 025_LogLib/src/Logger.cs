using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using Microsoft.Win32;
using System.Windows.Forms;
using log4net.Config;

namespace LogLib
{
    /// <summary>
    /// Static facade over log4net: each Configure method returns a bool and writes problems to
    /// Trace instead of throwing, and the GetLogger overloads hand out loggers named after the
    /// executable.
    /// </summary>
    public class Logger
	{
		/// <summary>
		/// The private constructor means the class is used only through its static members.
		/// </summary>
		private Logger ()
		{

		}

        /// <summary>
        /// This shared lock makes ConfigureAspApplication and ConfigureFromFile apply one
        /// configuration at a time when called concurrently.
        /// </summary>
        private static readonly object log4net_configure_locker_ = new object ();

		public static bool ConfigureAspApplication (string config_file)
		{
			Trace.WriteLine (string.Format ("Logger.Configure({0})", config_file));
			try {
                lock (log4net_configure_locker_)
                {
				    // The name is appended directly to the application base directory string, so
				    // config_file is taken relative to that directory.
				    FileInfo applicationConfigInfo = new FileInfo (AppDomain.CurrentDomain.SetupInformation.ApplicationBase + config_file);
				    // ConfigureAndWatch also reloads the configuration whenever the file changes
				    // later.
				    log4net.Config.XmlConfigurator.ConfigureAndWatch (applicationConfigInfo);
				
                    return true;
                }
			} catch (Exception ex) {
				Trace.WriteLine (string.Format ("Failed to read log4net configuration file '{0}'", config_file));
				Trace.WriteLine (ex.ToString ());
				
                return false;
			}
		}

		public static bool ConfigureFromFile(string config_file)
		{
			Trace.WriteLine (string.Format("Logger.Configure({0})", config_file));

			try
			{
                lock (log4net_configure_locker_)
                {
				    // A relative name such as "app.log4net" is resolved against the directory of
				    // the assembly containing this class, not against the working directory.
				    if (!Path.IsPathRooted (config_file))
					    config_file = Path.Combine (ApplicationDirectiory, config_file);

				    FileInfo applicationConfigInfo = new FileInfo(config_file);
				    // A missing file returns false here, before log4net is handed the path.
				    if (!applicationConfigInfo.Exists)
				    {
					    Trace.WriteLine (string.Format ("log4net configuration file '{0}' not found", config_file));
					    return false;

				    }
				
					Trace.WriteLine (string.Format ("Using log4net configuration file '{0}'", config_file));
				    log4net.Config.XmlConfigurator.ConfigureAndWatch (applicationConfigInfo);

					// The startup message is best effort: any exception from it is swallowed, so a
					// configuration that was applied still returns true.
					try
					{
						LogManager.GetLogger (ApplicationName).DebugFormat ("Application '{0}' v.{1} started", ApplicationName, ApplicationVersion);
					}
					catch
					{
					}
				
                    return true;
                }
			}
			catch (Exception ex)
			{
				Trace.WriteLine (string.Format ("Failed to read log4net configuration file '{0}'", config_file));
				Trace.WriteLine (ex.ToString ());
				
                return false;
			}
		}

		/// <summary>
		/// Reads the LogConfigFolder value under the given subkey of HKLM\Software. If the key or
		/// value is absent, or the read throws, it falls back to the single-argument overload with
		/// config_file as given.
		/// </summary>
		public static bool ConfigureFromFile (string application_subkey, string config_file)
		{
			Trace.WriteLine (string.Format ("Logger.Configure({0}, {1})", application_subkey, config_file));

			try {
				RegistryKey key = Registry.LocalMachine.OpenSubKey ("Software\\Speech Technology Center\\" + application_subkey);
				if (key != null) {
					string log_config_folder = key.GetValue ("LogConfigFolder") as string;
					if (log_config_folder != null) {
						// For example, folder "C:\Logs" and "app.log4net" give
						// "C:\Logs\app.log4net". A rooted config_file replaces the folder entirely
						// in Path.Combine.
						string full_config_file = Path.GetFullPath (Path.Combine (log_config_folder, config_file));
						return ConfigureFromFile (full_config_file);
					}
				}
			} catch (Exception e) {
				Trace.WriteLine ("Failed to read path to log4net configuration file from registry");
				Trace.WriteLine (e.ToString ());
			}

			return ConfigureFromFile (config_file);
		}

		public static bool ConfigureFromFolder (string config_folder)
		{
			Trace.WriteLine (string.Format ("Logger.ConfigureFromFolder({0})", config_folder));

			// The file is named after the lowercased executable name, so "MyApp.exe" with folder
			// "C:\Cfg" gives "C:\Cfg\myapp.log4net".
			return ConfigureFromFile (Path.Combine (config_folder, string.Format ("{0}.log4net", ApplicationName)));
		}

		/// <summary>
		/// This uses the same registry lookup as the two-string ConfigureFromFile, but passes the
		/// folder it finds to ConfigureFromFolder. The subkey is the second argument here, not the
		/// first.
		/// </summary>
		public static bool ConfigureFromFolder (string config_folder, string application_subkey)
		{
			Trace.WriteLine (string.Format ("Logger.ConfigureFromFolder({0}, {1})", config_folder, application_subkey));

			try {
				RegistryKey key = Registry.LocalMachine.OpenSubKey ("Software\\Speech Technology Center\\" + application_subkey);
				if (key != null) {
					string log_config_folder = key.GetValue ("LogConfigFolder") as string;
					if (log_config_folder != null) {
						return ConfigureFromFolder (log_config_folder);
					}
				}
			} catch (Exception e) {
				Trace.WriteLine ("Failed to read path to log4net configuration file from registry");
				Trace.WriteLine (e.ToString ());
			}

			return ConfigureFromFolder (config_folder);
		}

		public static bool ConfigureWithDefaults ()
		{
			Trace.WriteLine ("Configuring log4net with defaults");

			// This needs no file: BasicConfigurator attaches the appender to the root logger, so
			// every message goes to the debugger output.
			var appender = new log4net.Appender.OutputDebugStringAppender ();
			appender.Layout = new log4net.Layout.PatternLayout ("%-5level %logger - %message%newline%exception");
			log4net.Config.BasicConfigurator.Configure (appender);
			
			return true;
		}

		public static bool ConfigureFromApplicationConfig()
		{
			Trace.WriteLine("Logger.ConfigureFromApplicationConfig()");
			// Uses the executable's own .config file, for example "app.exe.config".
			string config_file = Application.ExecutablePath + ".config";
			return ConfigureFromFile(config_file);
		}

		public static ILog GetLogger (Type type)
		{
			return LogManager.GetLogger(type);
		}

		/// <summary>
		/// Returns the logger named after the application. The suffix overload returns a child
		/// logger such as "myapp.db", which inherits its settings from "myapp" in log4net's
		/// hierarchy.
		/// </summary>
		public static ILog GetLogger()
		{
			return LogManager.GetLogger(GetLogName ());
		}

		public static  ILog GetLogger(string suffix)
		{
			return LogManager.GetLogger (GetLogName () + "." + suffix);
		}

		/// <summary>
		/// Caches the application name after the first call. If the name cannot be read, "default"
		/// is stored and reused instead.
		/// </summary>
		private static  string log_name_;
		private static string GetLogName ()
		{
			if (log_name_ == null) {
				try {
					log_name_ = ApplicationName;
				} catch (Exception e) {
					Trace.WriteLine ("Failed to get process name for log4net configuration");
					Trace.WriteLine (e.ToString());
					log_name_ = "default";
				}
			}
			return log_name_;
		}

		private static string ApplicationVersion {
			get {
				return Assembly.GetEntryAssembly().GetName().Version.ToString(4);
			}
		}

		private static string ApplicationName{
			get{
				// The name is lowercased, so logger names do not depend on how the executable's
				// file name is cased.
				return Path.GetFileNameWithoutExtension(Application.ExecutablePath).ToLower();
			}
		}

		private static string ApplicationDirectiory{
			get {
				return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			}
		}

		/// <summary>
		/// Swaps the connection string of the appender named "AdoNetAppender" on the
		/// application-named logger. It returns false for empty input, for a repository that is not
		/// a Hierarchy, or when that appender is not found.
		/// </summary>
		public static bool SetConnectionString (string  _connectionString){
			if (string.IsNullOrEmpty (_connectionString)) {
				LogLib.Logger.GetLogger ().Debug ("SetConnectionString: _connectionString is null or empty");
				return false;
			}
			
			log4net.Repository.Hierarchy.Hierarchy LogHiera = log4net.LogManager.GetRepository () as log4net.Repository.Hierarchy.Hierarchy;
			if (LogHiera == null) {
				LogLib.Logger.GetLogger ().Debug ("SetConnectionString: LogManager.GetRepository() is not Hierarchy class");
				return false;
			}
			
			// The appender must be attached directly to the logger named by ApplicationName, and
			// the cast requires it to be an AdoNetAppender.
			log4net.Appender.AdoNetAppender Appender = (log4net.Appender.AdoNetAppender)LogHiera.GetLogger (ApplicationName, LogHiera.LoggerFactory).GetAppender ("AdoNetAppender");
			if (Appender == null) {
				LogLib.Logger.GetLogger ().Debug ("SetConnectionString: AdoNetAppender not found in configuration");
				return false;
			}
			
			Appender.ConnectionString = _connectionString;
			// ActivateOptions applies the new connection string; without it the appender keeps its
			// earlier settings.
			Appender.ActivateOptions ();

			return true;
		}
		
		public static void SetContextParameter(string _key, string _parameter){
			// Stores the pair in log4net's per-thread mapped diagnostic context, where layouts on
			// the calling thread can read it, for example with %X{key}.
			log4net.MDC.Set (_key, _parameter);
		}
	}
}
