/*
 * Works out, once per process, where configuration is read from and where logs go, and reads one
 * registry flag. A lazily created single instance holds these values. CreatePublicFile is static
 * and does not use that instance: it makes an empty file, and its folder when absent, with full
 * control granted to the world group.
 */
using System;
using System.IO;
using LogLib;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace ConfigLib
{
	public class Config
	{
		/// <summary>
		/// The instance is built on first access and reused afterwards, so an exception from the
		/// constructor reaches whoever first reads this property.
		/// </summary>
		public static Config Instance
		{
			get
			{
				if (instance_ == null)
				{
					instance_ = new Config();
                }
				return instance_;
			}
		}

		private Config()
		{
			try
			{
				// With a startup folder of C:\App\bin this gives C:\App\config, because
				// GetFullPath collapses the .. segment.
				config_path_ = Path.GetFullPath(Path.Combine(Application.StartupPath, "..\\config"));

				string allUsersAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string myAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

				public_config_path_ = Path.Combine(allUsersAppData, @"ValdeZo\SmartLogger2\config");
				private_config_path_ = Path.Combine(myAppData, @"ValdeZo\SmartLogger2\config");
                log_path_ = Path.Combine(allUsersAppData, @"ValdeZo\SmartLogger2\log");

				Log.InfoFormat("Config path: {0}\nPublic config path: {1}\nPrivate config path: {2}\nLog path: {3}",
					config_path_, public_config_path_, private_config_path_, log_path_);
				CheckSmartLoggerS();
			}
			catch (Exception ex)
			{
				// The rethrow makes construction fail and leaves instance_ null, so the next
				// access to Instance tries again.
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				throw;
			}
		}

		private void CheckSmartLoggerS()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\ValdeZo\SmartLogger2\Journal"))
			{
				if (key != null)
				{
					object val = key.GetValue("jDc");
					// The flag becomes true only for a value stored as an integer equal to 1. A
					// missing key, a missing value, a string or any other number leaves it false.
					if (val != null && val is int && (int)val == 1)
						is_smartlogger_s_ = true;
				}
			}
		}

		public bool IsSmartLoggerS
		{
			get { return is_smartlogger_s_; }
		}

		public string ConfigPath
		{
			get { return config_path_; }
		}

		public string PrivateConfigPath
		{
			get { return private_config_path_; }
		}

		public string PublicConfigPath
		{
			get { return public_config_path_; }
		}

		public string LogPath
		{
			get { return log_path_; }
		}

		public static void CreatePublicFile(string path)
		{
            var worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            // The world group is found through its well-known identifier and translated to the
            // account name the system reports, and the rule is built from that name.
            var everyone = worldSid.Translate(typeof(NTAccount)) as NTAccount;
            String Identity = everyone.ToString();
            var fileAccessRule = new FileSystemAccessRule(Identity, FileSystemRights.FullControl, AccessControlType.Allow);
			
			string dir = Path.GetDirectoryName( path );
			// Only a newly created folder gets the full-control rule; an existing folder keeps its
			// own permissions.
			if ( !Directory.Exists( dir ) )
			{
				var directorySecurity = new DirectorySecurity();
				directorySecurity.AddAccessRule( new FileSystemAccessRule( Identity,
					FileSystemRights.FullControl, AccessControlType.Allow ) );
				Directory.CreateDirectory( dir, directorySecurity );
			}

			FileSecurity fileSecurity = new FileSecurity();
            fileSecurity.AddAccessRule( new FileSystemAccessRule( Identity,
			    FileSystemRights.FullControl, AccessControlType.Allow ) );

			// The stream is disposed at once, leaving an empty file with the given security;
			// File.Create overwrites any file already at path.
			using ( File.Create( path, 0x00000002, FileOptions.None, fileSecurity ) )
			{
			}
		}

		private static readonly log4net.ILog Log = Logger.GetLogger();
		private static Config instance_;
		private bool is_smartlogger_s_;

		private string config_path_;
		private string private_config_path_;
		private string public_config_path_;
		private string log_path_;
	}
}
