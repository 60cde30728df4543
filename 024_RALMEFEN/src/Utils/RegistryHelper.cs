using System;
using Microsoft.Win32;

namespace RALMEFEN.Utils
{
	public static class RegistryHelper
	{
		/// <summary>
		/// Reads a value under HKLM\{SmartLoggerRegistryEntry}\{_subKey}; an absent key or value
		/// gives _default.
		/// </summary>
		public static Object ReadRegistryValue(String _subKey, String _name, Object _default)
		{
			String path = RALMEFEN.Utils.Properties.Settings.Default.SmartLoggerRegistryEntry + "\\" + _subKey;

			using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(path)) {
				return rk != null ? rk.GetValue(_name, _default) : _default;
			}
		}
	}
}
