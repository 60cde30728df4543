/*
 * Keeps the user profile as one Config object, read lazily from an XML file and written back by
 * Save. Besides typed settings such as options, filter presets and recent filters, it keeps a
 * string hashtable of control layouts. Each layout is serialized text stored under a key built
 * from the control type, name and tag. Each Save overload serializes a control's state into a
 * MemoryStream, and AddToHashtable copies that stream as text. The matching Load overload rebuilds
 * a stream from the text and gives it back to the control. Grid column settings are also written
 * to a separate XML file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.Serialization;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;

namespace UserProfile
{
	// При сериализации сортировки в ней запоминалась только последняя
    // запись enum-а. Добавление строчки ниже исправило ситуацию.
    [XmlInclude(typeof(SortingOrderState))]
    
    public class Config
	{
		private Options m_Options = new Options();
		/// <summary>
		/// The setter raises OnProfileChanged only when the whole Options object is replaced.
		/// Changing properties inside the existing object does not raise it.
		/// </summary>
		public Options _Options
		{
			get { return m_Options; }
			set
			{
				m_Options = value;
				if (OnProfileChanged != null) OnProfileChanged();
			}
		}

		private HotListOptions m_HotListOptions = new HotListOptions();
		public HotListOptions _HotListOptions
		{
			get { return m_HotListOptions; }
			set
			{
				m_HotListOptions = value;
				if (OnProfileChanged != null) OnProfileChanged();
			}
		}
		
		public int _ActiveCallsTabControlIndex = 0;
		public int _ActiveSbTabControlIndex = 0;

		// пресет фильтра
		public CallsFilterState CallsFilterState1 = new CallsFilterState();
		public CallsFilterState CallsFilterState2 = new CallsFilterState();
		
		public Guid SelectedFilterPresetId = Guid.Empty;
		
		[XmlArray("RecentFiltersList")]
		public List<RecentFilter> RecentFilters = new List<RecentFilter>();
		
		/// <summary>
		/// Null until something assigns it; unlike the two presets, it is not created at
		/// construction.
		/// </summary>
		public CallsFilterState ActiveFilter;

		public bool IsFilterActive = false;

		public bool _IgnoreSettings = false;

		public StartPageOptions StartPageOptions = new StartPageOptions();

		/// <summary>
		/// Takes effect only if called before the first Instance access, because Instance reads
		/// _FileName only when it creates the object. It also turns off the registry lookup for the
		/// fax reader path.
		/// </summary>
		public static void SetConfigPathForTranscriber(String path)
		{
			_FileName = path;
			m_loadFaxReader = false;
		}

		public event delegateProfileChanged OnProfileChanged;


		/// <summary>
		/// Maps layout keys to serialized text. Only strings are stored here, which the
		/// ser_Hashtable getter relies on when it casts keys and values.
		/// </summary>
		private Hashtable _Hashtable = new Hashtable();

		[System.ComponentModel.Browsable(false)]
		public HashPair[] ser_Hashtable
		{
			// Builds a new array on every read. Its order follows Hashtable enumeration, which is
			// not insertion order.
			get
			{
				HashPair[] s_Hashtable = new HashPair[_Hashtable.Count];
				int i = 0;

				foreach (DictionaryEntry hashPair in _Hashtable)
				{
					s_Hashtable[i] = new HashPair();
					s_Hashtable[i].Key = (string) hashPair.Key;
					s_Hashtable[i].Value = (string) hashPair.Value;
					i++;
				}

				return s_Hashtable;
			}
			// Clears the existing entries, then adds each pair. A duplicate key in the array makes
			// Hashtable.Add throw.
			set
			{
				_Hashtable.Clear();
				foreach (HashPair entry in value)
				{
					_Hashtable.Add(entry.Key, entry.Value);
				}
			}
		}

		public PlayerSettingsImage _PlayerSettingsImage = new PlayerSettingsImage();

		/// <summary>
		/// The value comes first and the key second, the reverse of SaveBoolean. The string is
		/// SOAP-serialized so Load(string) can deserialize it back.
		/// </summary>
		public void Save(string parameterValue, string parameterKey)
		{
			using (MemoryStream memStream = new MemoryStream())
			{
				SoapFormatter sf = new SoapFormatter();
				sf.Serialize(memStream, parameterValue);
				AddToHashtable(parameterKey, memStream);
			}
		}

		public void SaveBoolean(string key, bool value)
		{
			using (MemoryStream memStream = new MemoryStream())
			{
				SoapFormatter sf = new SoapFormatter();
				sf.Serialize(memStream, value);
				AddToHashtable(key, memStream);
			}
		}

		/// <summary>
		/// Returns String.Empty for a missing key. Otherwise it writes the stored text into a
		/// stream with StreamWriter's default UTF-8 encoding, rewinds it and SOAP-deserializes it.
		/// A key holding a non-string value makes the cast throw.
		/// </summary>
		public string Load(string parameterKey)
		{
			if (!_Hashtable.ContainsKey(parameterKey))
			{
				return String.Empty;
			}

			using (MemoryStream memStream = new MemoryStream())
			{
				string hashtableContent = (string)_Hashtable[parameterKey];
				StreamWriter sw = new StreamWriter(memStream);
				sw.Write(hashtableContent);
				sw.Flush();
				memStream.Position = 0;
				SoapFormatter sf = new SoapFormatter();
				return (string)sf.Deserialize(memStream);
			}
		}

		/// <summary>
		/// A missing key yields false, so an unsaved flag and a saved false look the same.
		/// </summary>
		public bool LoadBoolean(string key)
		{
			if (!_Hashtable.ContainsKey(key))
			{
				return false;
			}
			
			using (MemoryStream memStream = new MemoryStream())
			{
				string hashtableContent = (string)_Hashtable[key];
				StreamWriter sw = new StreamWriter(memStream);
				sw.Write(hashtableContent);
				sw.Flush();
				memStream.Position = 0;
				SoapFormatter sf = new SoapFormatter();
				return (bool)sf.Deserialize(memStream);
			}
		}

		/// <summary>
		/// Stores the window state, location and size together as one SOAP-serialized FormSettings.
		/// </summary>
		public void Save(Form form)
		{
			string key = GetKey(form);

			using (MemoryStream memStream = new MemoryStream())
			{
				// Declared without new, so FormSettings is a struct, and all its fields must be
				// assigned before the value is passed to Serialize.
				FormSettings formSettings;

				formSettings.WindowState = form.WindowState;
				formSettings.Location = form.Location;
				formSettings.Size = form.Size;

				SoapFormatter sf = new SoapFormatter();
				sf.Serialize(memStream, formSettings);
				AddToHashtable(key, memStream);
			}
		}

		public void Save(Splitter splitter)
		{
			string key = GetKey(splitter);

			using (MemoryStream memStream = new MemoryStream())
			{
				SoapFormatter sf = new SoapFormatter();
				sf.Serialize(memStream, splitter.SplitPosition);
				AddToHashtable(key, memStream);
			}
		}
		
		public void Save(UltraDockManager dm, string tag)
		{
			string key = GetKey(dm, tag);

			using (MemoryStream memStream = new MemoryStream())
			{
				dm.SaveAsXML(memStream);
				AddToHashtable(key, memStream);
			}
		}

		public void Save(UltraTabControl tc)
		{
			string key = GetKey(tc);
			
			using (MemoryStream memStream = new MemoryStream())
			{
				tc.SaveTabOrderAsXml(memStream);
				AddToHashtable(key, memStream);
			}
			
		}
		
		/// <summary>
		/// Saves the grid in two places. The full layout goes into the hashtable. A per-band list
		/// of column name, position, width and hidden flag goes into its own XML file named from
		/// the grid key.
		/// </summary>
		public void Save(UltraGrid grid)
		{
			string key = GetKey(grid);
			
			using (MemoryStream memStream = new MemoryStream())
			{
				grid.DisplayLayout.SaveAsXml(memStream);
				AddToHashtable(key, memStream);
			}
			
			List<UltraGridBandColumnSettings[]> columnsSettingsListByBands = new List<UltraGridBandColumnSettings[]>();
			foreach (UltraGridBand band in grid.DisplayLayout.Bands)
			{
				UltraGridBandColumnSettings[] columnsSettings = new UltraGridBandColumnSettings[band.Columns.Count];
				columnsSettingsListByBands.Add(columnsSettings);
				
				foreach (UltraGridColumn column in band.Columns)
				{
					UltraGridBandColumnSettings columnSettings = new UltraGridBandColumnSettings();
					columnSettings.name = column.Key;
					columnSettings.position = column.Header.VisiblePosition;
					columnSettings.width = column.Width;
					columnSettings.hidden = column.Hidden;
					
					// Each column is stored at the index of its visible position, so the saved
					// array is in display order rather than collection order.
					columnsSettings[ columnSettings.position ] = columnSettings;
				}
			}
			
			string key2 = string.Format("UltraGridBandColumnSettings_{0}.xml", key);
			key2 = System.IO.Path.Combine(ConfigLib.Config.Instance.PrivateConfigPath, key2);
			
			// A failed file write is only logged; the layout already stored in the hashtable is
			// kept.
			try
			{
				using (TextWriter writer = new StreamWriter(key2))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(List<UltraGridBandColumnSettings[]>));
					serializer.Serialize(writer, columnsSettingsListByBands);
				}
			}
			catch (Exception ex)
			{
				Log.Debug("Config.Save:", ex);
			}
		}

		public void Save(UltraToolbarsManager tm, string tag)
		{
			string key = GetKey(tm, tag);

			using (MemoryStream memStream = new MemoryStream())
			{
				tm.SaveAsXml(memStream, true);
				AddToHashtable(key, memStream);
			}
		}
		
		/// <summary>
		/// Replaces any earlier value for the key. The stream is rewound before reading because
		/// writing leaves Position at the end. The bytes are decoded by StreamReader and stored as
		/// a string.
		/// </summary>
		private void AddToHashtable(string key, MemoryStream memStream)
		{
			if (_Hashtable.ContainsKey(key))
			{
				_Hashtable.Remove(key);
			}

			StreamReader streamReader = new StreamReader(memStream);
			memStream.Position = 0;
			string hashtableContent = streamReader.ReadToEnd();
			_Hashtable.Add(key, hashtableContent);
		}

		public void Load(Splitter splitter)
		{
			string key = GetKey(splitter);
			Load(splitter, key);
		}
		/// <summary>
		/// Does nothing for a missing key. Grids, dock managers, toolbar managers, tab controls and
		/// splitters are matched by exact runtime type. Forms are matched with is, so any Form
		/// subclass is restored. Any error while restoring is caught and written to Trace with the
		/// key.
		/// </summary>
		public void Load(object obj, string key)
		{

			if (_Hashtable.ContainsKey(key))
			{
				string hashtableContent = (string)_Hashtable[key];

				using (MemoryStream memStream = new MemoryStream())
				{
					// Re-encodes the text with StreamWriter's default UTF-8 encoding and rewinds,
					// so each loader reads from the start.
					StreamWriter sw = new StreamWriter(memStream);
					sw.Write(hashtableContent);
					sw.Flush();
					memStream.Position = 0;

					try
					{
						if (obj.GetType() == typeof(UltraGrid))
						{
							UltraGrid grid = (UltraGrid)obj;
							grid.DisplayLayout.LoadFromXml(memStream);
							// Clears column filters and the band's sorted columns after the layout
							// loads, so a restored grid opens unfiltered and unsorted.
							grid.Rows.ColumnFilters.ClearAllFilters();
							grid.Rows.Band.SortedColumns.Clear();
						}

						if (obj.GetType() == typeof(UltraDockManager))
						{
							UltraDockManager dm = (UltraDockManager)obj;
							dm.LoadFromXML(memStream);
						}

						if (obj.GetType() == typeof(UltraToolbarsManager))
						{
							UltraToolbarsManager tm = (UltraToolbarsManager)obj;
							tm.LoadFromXml(memStream);
						}
						if (obj.GetType() == typeof(UltraTabControl))
						{
							UltraTabControl tc = (UltraTabControl)obj;
							tc.LoadTabOrderFromXml(memStream);
						}

						if (obj.GetType() == typeof(Splitter))
						{
							Splitter splitter = (Splitter)obj;

							SoapFormatter sf = new SoapFormatter();
							splitter.SplitPosition = (int)sf.Deserialize(memStream);
						}

						if (obj is Form)
						{
							Form form = (Form)obj;

							SoapFormatter sf = new SoapFormatter();
							FormSettings savedFormSettings = (FormSettings)sf.Deserialize(memStream);

							// A saved minimized state is not applied; the form then keeps its
							// current state, position and size.
							if (savedFormSettings.WindowState != FormWindowState.Minimized)
							{
								form.WindowState = savedFormSettings.WindowState;
								form.Location = savedFormSettings.Location;
								form.Size = savedFormSettings.Size;
							}
							

						}
					}
					catch (Exception ex)
					{
                        System.Diagnostics.Trace.WriteLine("Cannot load profile " + key + ex.Message);
					}
				}

			}
		}

		public void Load(UltraDockManager dm, string tag)
		{
			string key = GetKey(dm, tag);
			Load((object)dm, key);
		}

		/// <summary>
		/// Restores the hashtable layout first. If the separate column file exists and parses, its
		/// positions, hidden flags and widths then override the layout.
		/// </summary>
		public void Load( UltraGrid grid )
		{
			string key = GetKey(grid);
			Load(grid, key);

			string key2 = string.Format("UltraGridBandColumnSettings_{0}.xml", key);
			key2 = System.IO.Path.Combine(ConfigLib.Config.Instance.PrivateConfigPath, key2);
			
			List<UltraGridBandColumnSettings[]> columnsSettingsListByBands = null;
			
			try
			{
				if (File.Exists(key2))
				{
					using (FileStream fileStream = new FileStream(key2, FileMode.Open))
					{
						XmlTextReader xmlTextReader = new XmlTextReader(fileStream);
						// With XmlResolver set to null, the reader does not fetch external
						// resources referenced in the file.
						xmlTextReader.XmlResolver = null;
						XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<UltraGridBandColumnSettings[]>));
						columnsSettingsListByBands = xmlSerializer.Deserialize(xmlTextReader) as List<UltraGridBandColumnSettings[]>;
					}
				}
			}
			catch (Exception ex)
			{
				Log.Debug("Config.Load:", ex);
			}
			
			if (columnsSettingsListByBands == null)
				return;

			int bandIndex = 0;
			// Saved bands are matched to grid bands by index, not by key.
			foreach (UltraGridBandColumnSettings[] columnsSettings in columnsSettingsListByBands)
			{
				// Saved bands beyond the grid's current band count are skipped.
				if (bandIndex >= grid.DisplayLayout.Bands.Count)
					break;
				UltraGridBand band = grid.DisplayLayout.Bands[bandIndex];
				
				foreach (UltraGridBandColumnSettings columnSettings in columnsSettings)
				{
					// A column that is missing from the band, or a value the grid rejects, is
					// skipped so the remaining columns still apply.
					try
					{
						UltraGridColumn column = band.Columns[columnSettings.name];
						column.Header.VisiblePosition = columnSettings.position;
						column.Hidden = columnSettings.hidden;
						column.Width = columnSettings.width;
					}
					catch 
					{}
				}

				bandIndex++;
			}
		}

		public void Load(UltraToolbarsManager tm, string tag)
		{
			string key = GetKey(tm, tag);
			Load((object)tm, key);
		}

		public void Load(UltraTabControl tc)
		{
			string key = GetKey(tc);
			Load(tc, key);
		}
		public void Load(Form form)
		{
			string key = GetKey(form);
			Load(form, key);
		}

		/// <summary>
		/// For example, a form of type MyApp.MainForm named mainForm whose Tag is not a string
		/// gives the key MyApp.MainForm-mainForm-(notag).
		/// </summary>
		private string GetKey(Form form)
		{
			string tag = "(notag)";
			if (form.Tag != null && form.Tag.GetType() == typeof(string))
			{
				tag = (string)form.Tag;
			}
			return form.GetType().ToString() + "-" + form.Name + "-" + tag;
		}

		private string GetKey(Splitter splitter)
		{
			string tag = "(notag)";
			if (splitter.Tag != null && splitter.Tag.GetType() == typeof(string))
			{
				tag = (string)splitter.Tag;
			}
			return splitter.GetType().ToString() + "-" + splitter.Name + "-" + tag;
		}

		private string GetKey(UltraGrid ultraGrid1)
		{
			string tag = "(notag)";
			if (ultraGrid1.Tag != null && ultraGrid1.Tag.GetType() == typeof(string))
			{
				tag = (string)ultraGrid1.Tag;
			}
			return ultraGrid1.GetType().ToString() + "-" + ultraGrid1.Name + "-" + tag;
		}

		/// <summary>
		/// Toolbar and dock keys use the caller's tag instead of the control name. Two managers of
		/// the same type therefore need different tags to keep separate entries.
		/// </summary>
		private string GetKey(UltraToolbarsManager tm, string tag)
		{
			return tm.GetType().ToString() + "-" + tag;
		}

		private string GetKey(UltraDockManager dm, string tag)
		{
			return dm.GetType().ToString() + "-" + tag;
		}

		private string GetKey(UltraTabControl tc)
		{
			string tag = "(notag)";
			if (tc.Tag != null && tc.Tag.GetType() == typeof(string))
			{
				tag = (string)tc.Tag;
			}
			return tc.GetType().ToString() + "-" + tc.Name + "-" + tag;
		}

		
		[XmlIgnore]
		public static Config Instance
		{
			// Creates the Config on first access under a lock by deserializing _FileName; any read
			// or parse failure falls back to a new Config. A loaded profile is also discarded for
			// a new one when its _ConfigFormatVersion differs from the current assembly version or
			// when _IgnoreSettings is set. Any version change therefore resets the profile.
			get
			{
				lock (lockFlag)
				{
					if (instance == null)
					{
						try
						{
							using (FileStream fs = new FileStream(_FileName, FileMode.Open))
							{
								XmlSerializer deserializer = new XmlSerializer(typeof(Config));
								instance = (Config) deserializer.Deserialize(fs);

								// The registry lookup runs unless SetConfigPathForTranscriber has
								// turned it off.
								if (m_loadFaxReader)
									instance.TryLoadFaxReaderPath();
							}
						}
						catch (Exception)
						{
							instance = new Config();
						}

						if (_CurrentConfigFormatVersion != instance._ConfigFormatVersion || instance._IgnoreSettings)
						{
                            instance = new Config();

							if (m_loadFaxReader)
								instance.TryLoadFaxReaderPath();
						}
						
					}

					return instance;
				}
			}
		}

		/// <summary>
		/// Creates the directory of _FileName if needed, then truncates the file and XML-serializes
		/// the shared instance into it. Only FileNotFoundException is caught and logged.
		/// </summary>
		public void Save()
		{
			string dir = Path.GetDirectoryName(_FileName);
			Directory.CreateDirectory(dir);
			using (FileStream fs = new FileStream(_FileName, FileMode.Create))
			{
				try
				{
					XmlSerializer serializer = new XmlSerializer(typeof(Config));
					serializer.Serialize(fs, instance);
					fs.Flush();
				}
                catch (System.IO.FileNotFoundException ex)
                {
                    Log.Error(ex);
                }
			}
		}

		/// <summary>
		/// Fills FaxReaderPath only when it is empty, using the File value of a registry key under
		/// HKEY_LOCAL_MACHINE. A missing key or value leaves the path unchanged, and other errors
		/// are logged.
		/// </summary>
		internal void TryLoadFaxReaderPath()
		{
			if (string.IsNullOrEmpty(_Options.FaxReaderPath))
			{
				try
				{
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Speech Technology Center\FaxReader"))
					{
						if (key != null && null != key.GetValue("File"))
						{
							string faxReader = (string)key.GetValue("File");
							if (null != faxReader)
								_Options.FaxReaderPath = faxReader;
						}
					}
				}
				catch (Exception ex)
				{
					Log.Info("Cannot load fax reader", ex);
				}
			}
		}

		public delegate void delegateProfileChanged();
		private static readonly log4net.ILog Log = LogLib.Logger.GetLogger();

		/// <summary>
		/// The version string of the executing assembly; Instance compares each loaded profile
		/// against it.
		/// </summary>
		private static string _CurrentConfigFormatVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
		
		/// <summary>
		/// Starts as the current version, so a newly created Config that is saved passes the
		/// version check on the next load.
		/// </summary>
		public string _ConfigFormatVersion = _CurrentConfigFormatVersion;

		private static bool m_loadFaxReader = true;

		private static object lockFlag = new object();
		private static Config instance;
		/// <summary>
		/// Defaults to config.xml under the private config path; SetConfigPathForTranscriber can
		/// replace it.
		/// </summary>
		private static string _FileName = Path.Combine(ConfigLib.Config.Instance.PrivateConfigPath, "config.xml");
	}
	
	/// <summary>
	/// Holds the settings of one grid column; the grid column file stores one array of these per
	/// band.
	/// </summary>
	[Serializable]
	public class UltraGridBandColumnSettings
	{
		public string name;
		public int position;
		public int width;
		public bool hidden;
	}
}
