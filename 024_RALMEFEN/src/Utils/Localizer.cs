/*
 * Chooses and applies the application culture and keeps the choice in the registry. Initialize
 * reads the stored culture name from the current-user key, falls back to the local-machine key and
 * then to the current culture, and applies it without saving. ChangeCulture sets the culture on
 * the calling thread and in the CultureInfo static fields named by the constants, saving it when
 * asked; SaveCulture only stores it. Registry read and write failures are logged rather than
 * thrown.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Threading;
using RALMEFEN.Utils;

namespace RALMEFEN.Utils
{
	public sealed class Localizer
	{
		private const String CultureField = "s_userDefaultCulture";
		private const String UICultureField = "s_userDefaultUICulture";

		public static void Initialize()
		{
			String culture = InnerLoadCulture();
			InnerChangeCulture(culture, false);
		}

		public static void SaveCulture(CultureInfo _culture)
		{
			if (_culture == null) {
				throw new ArgumentException("_culture");
			}

			InnerSaveCulture(_culture.Name);
		}

		public static void SaveCulture(String _culture)
		{
			if (String.IsNullOrEmpty(_culture)) {
				throw new ArgumentException("_culture");
			}

			InnerSaveCulture(_culture);
		}

		public static void ChangeCulture(CultureInfo _culture, Boolean _save)
		{
			if (_culture == null) {
				throw new ArgumentException("_culture");
			}

			// An invariant culture has an empty Name and is rejected further down with
			// ArgumentNullException.
			InnerChangeCulture(_culture.Name, _save);
		}

		public static void ChangeCulture(String _culture, Boolean _save)
		{
			if (String.IsNullOrEmpty(_culture)) {
				throw new ArgumentException("_culture");
			}

			InnerChangeCulture(_culture, _save);
		}

		private static String InnerLoadCulture()
		{
			String culture = null;

			try {
				using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(RALMEFEN.Utils.Properties.Settings.Default.SmartLoggerRegistryEntry)) {
					if (rk != null) {
						// A value that is not a string reads as null and sends the lookup on to
						// the local-machine key.
						culture = rk.GetValue(RALMEFEN.Utils.Properties.Settings.Default.LocalizationKey) as String;
					}
				}

				if (culture == null) {
					using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(RALMEFEN.Utils.Properties.Settings.Default.SmartLoggerRegistryEntry)) {
						if (rk != null) {
							// Here a missing value falls back to the current culture name
							// directly.
							culture = rk.GetValue(RALMEFEN.Utils.Properties.Settings.Default.LocalizationKey, CultureInfo.CurrentCulture.Name) as String;
						}
					}
				}
			} catch (Exception ex) {
				Log.Instance.Exception(ex).Error("Localizer failed to read Cultute settings from registry.");
			}

			return culture == null ? CultureInfo.CurrentCulture.Name : culture;
		}

		private static void InnerChangeCulture(String _culture, Boolean _save)
		{
			if (String.IsNullOrWhiteSpace(_culture)) {
				throw new ArgumentNullException("_culture");
			}

			// CreateSpecificCulture turns a neutral name into a specific one, for example "de"
			// becomes "de-DE"; an unknown name throws.
			CultureInfo culture = CultureInfo.CreateSpecificCulture(_culture);

			Instance.SetPrivateStaticField(typeof(CultureInfo), CultureField, culture);
			Instance.SetPrivateStaticField(typeof(CultureInfo), UICultureField, culture);

			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;

			if (_save) {
				// Saves the name as given, not the specific culture built from it.
				InnerSaveCulture(_culture);
			}
		}

		private static void InnerSaveCulture(String _culture)
		{
			try {
				// The key is opened, not created, so nothing is saved when the current-user key
				// does not exist.
				using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(RALMEFEN.Utils.Properties.Settings.Default.SmartLoggerRegistryEntry, true)) {
					if (rk != null) {
						rk.SetValue(RALMEFEN.Utils.Properties.Settings.Default.LocalizationKey, _culture, RegistryValueKind.String);
					}
				}

			} catch (Exception ex) {
				Log.Instance.Exception(ex).Error("Localizer failed to write Cultute settings to registry.");
			}
		}
	}
}
