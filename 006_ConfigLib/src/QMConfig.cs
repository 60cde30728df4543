/*
 * Reads and writes settings kept under one local-machine registry key: the master location, which
 * is cached in a static field, and a synchronisation timeout, which is read on every access. When
 * the registry value is empty, the master location falls back to this machine's first IPv4
 * address. RefreshConfiguration clears the cache so that the next read goes back to the registry.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.Win32;


namespace ConfigLib
{
	public class QMConfig
	{
		private static readonly String mRegKey = @"SOFTWARE\ValdeZo\SmartLogger2";
		
		private static String ms_MasterHostNameIp = null;
		
		// Configuration info retrieval and setting
		
		private static string ThisLocationName
		{
			get { return Dns.GetHostName(); }
		}
		
		private static string ThisLocationIP
		{
			get
			{
				IPAddress[] addrs = Dns.GetHostAddresses( Dns.GetHostName() );

				if ( addrs != null )
				{
                    foreach ( IPAddress addr in addrs )
                    {
                        if ( addr.AddressFamily == AddressFamily.InterNetwork )
                            return addr.ToString();
                    }
				}

				return "127.0.0.1";
			}
		}
		
		private static void UpdateMasterLocation()
		{
			try
			{
				using ( RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( mRegKey ) )
				{
					// A missing key leaves the cache unchanged, and exceptions are swallowed, so
					// the getter can still return null.
					if ( key != null)
					{
						string loc = (string) key.GetValue( "MasterLocation" );

						if ( loc == null || loc == "" )
						{
							ms_MasterHostNameIp = ThisLocationIP;
						}
						else
						{
							ms_MasterHostNameIp = loc;
						}
					}
				}
			}
			catch
			{
			}
		}		
		
		public static string MasterHostNameIp
		{
			get
			{
				// While the cache is null or empty, every read goes back to the registry.
				if ( ms_MasterHostNameIp == null || ms_MasterHostNameIp == "" )
				{
					UpdateMasterLocation();
				}

				return ms_MasterHostNameIp;
			}
			set
			{
				try
				{
					// A blank or whitespace-only value removes the entry; any other value is
					// stored, in a newly created key if needed. Errors are ignored, and the cache
					// is reloaded afterwards either way.
					using (RegistryKey key = Registry.LocalMachine.OpenSubKey(mRegKey, true))
					{
						if (key == null)
						{
							using (RegistryKey newKey = Registry.LocalMachine.CreateSubKey(mRegKey))
							{
								if (newKey != null)
								{
									if (value == null || value.Trim().Length == 0)
									{
										newKey.DeleteValue("MasterLocation");
									}
									else
									{
										newKey.SetValue("MasterLocation", value);
									}
								}
							}
						}
						else
						{
							if (key != null)
							{
								if (value == null || value.Trim().Length == 0)
								{
									key.DeleteValue("MasterLocation");
								}
								else
								{
									key.SetValue("MasterLocation", value);
								}
							}
						}
					}
				}
				catch
				{
				}

				UpdateMasterLocation();
			}
		}
		

		public static string ThisHostNameIp
		{
			get
			{
				return ThisLocationIP;
			}
		}

		public static void RefreshConfiguration()
		{
			ms_MasterHostNameIp = null;
		}

		public static Int32 QMSynchTimeout
		{
			get
			{
				using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( mRegKey ) )
				{
					// A missing key or value gives 2, and a stored zero or negative number, say
					// -5, is also replaced by 2.
					Int32 ret = key == null ? 2 : (Int32) key.GetValue( "QMSynchTimeout", 2 );

					if ( ret <= 0 )
					{
						 ret = 2;
					}

					return ret;
				}
			}
			set
			{
				using ( RegistryKey key = Registry.LocalMachine.CreateSubKey( mRegKey ) )
				{
					key.SetValue( "QMSynchTimeout", value ) ;
				}
			}
		}
		
	}
}
