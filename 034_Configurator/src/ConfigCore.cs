/*
 * Holds one process-wide configuration: a main XML file that lists page files, and for each page a
 * matching description file. The static Instance property creates and loads it lazily, under a
 * shared lock, from the static FileName. Setting FileName drops the cached instance, so the next
 * Instance call loads again. Load throws ApplicationException when the main file, a page file or a
 * description file is missing, and is_loaded becomes true only after every page has loaded. Flash
 * writes the pages back to their files.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Configurator
{
	/// <summary>
	/// Конфигурация
	/// </summary>
	public class ConfigCore
	{
		Config _config = null;
		Page[] _pages = null;
		bool _is_loaded = false;
		
		static ConfigCore ConfigFile_;
		static object lock_ = new object();
		static string m_fileName;
		
		///<summary>
		/// Количество страниц конфигурации
		///</summary>
		public int n_pages {
			get {
				if (_config != null && _config.pages != null && _config.pages.Count > 0) {
					return _config.pages.Count;
				}
				return 0;
			}
		}

		///<summary>
		///Флаг успешной загрузки. Устанавливается в true лишь вконце процесса загрузки
		///</summary>
		public bool is_loaded {
			get { return _is_loaded; }
		}
		
		///<summary>
		/// Описание файла
		///</summary>
		public Config config {
			get { return _config; }
		}
		
		///<summary>
		/// Страницы конфигурации
		///</summary>
		public Page[] pages {
			get { return _pages; }
		}

		/// <summary>
		/// Setting the name reloads nothing by itself. It only clears the cached instance, under
		/// the same lock that Instance uses.
		/// </summary>
		public static string FileName
		{
			get
			{
				lock (lock_)
					return m_fileName;
			}
			set
			{
				lock (lock_) {
					if (ConfigFile_ != null)
						ConfigFile_ = null;
					m_fileName = value;
				}
			}
		}

		public static ConfigCore Instance
		{
			get
			{
				lock (lock_) {
					if (ConfigFile_ == null) {
						ConfigFile_ = new ConfigCore();
						ConfigFile_.Load(m_fileName);
					}
					return ConfigFile_;
				}
			}
		}
		
		ConfigCore()
		{
		}
		
		/// <summary>
		/// ConfigFile Loader
		/// </summary>
		void Load(string _fileName)
		{
			_is_loaded = false;
			
			string confefile, app_dir;
			// The path comes from the static m_fileName. When that is null or empty, config.xml
			// beside the executing assembly is used. Relative page paths are resolved against the
			// directory of whichever file was chosen.
			if (!String.IsNullOrEmpty(m_fileName)) {
				confefile = m_fileName;
				app_dir = Path.GetDirectoryName(confefile);
			} else {
				app_dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				confefile = Path.Combine(app_dir, "config.xml");
			}
			
			
			if (File.Exists(confefile))
				_config = Config.Load(confefile);
			else
				throw new ApplicationException(String.Format("Can't find config file {0}", confefile));

			if (n_pages > 0)
			{
				_pages = new Page[n_pages];
				string cult2 = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
				for (int i=0; i<n_pages; i++) {
					string page_file = _config.pages[i] as string;
					// An entry that starts with % has its environment variables expanded, as in
					// %TEMP%\pages\main.xml, and is not joined to app_dir. Any other entry is
					// taken as relative to the config file's directory.
					if (page_file.StartsWith("%"))
						page_file = Environment.ExpandEnvironmentVariables(page_file);
					else
						page_file = Path.Combine(app_dir, _config.pages[i] as string);
					
					if (File.Exists(page_file)) {
						_pages[i] = Page.Load(page_file);
					} else {
						throw new ApplicationException(String.Format("Can't find page file {0}", page_file));
					}
					
					string path = Path.GetDirectoryName(page_file);
					string name = Path.GetFileNameWithoutExtension(page_file);
					string desc_file = Path.Combine(path, String.Format("{0}_desc.xml", name));
					// For page main.xml under a culture whose two-letter code is ru,
					// main_desc.ru.xml is tried first and main_desc.xml second.
					string desc_file2 = Path.Combine(path, String.Format("{0}_desc.{1}.xml", name, cult2));
					
					if (File.Exists(desc_file2))
						_pages[i].desc = Description.Load(desc_file2);
					else if (File.Exists(desc_file))
						_pages[i].desc = Description.Load(desc_file);
					else
						throw new ApplicationException(String.Format("Can't find description file {0}", desc_file));

					// Runs only after desc has been assigned, so each variable can look up its
					// description and group name in it.
					_pages[i].SetDescToVariables();
				}
			}
			_is_loaded = true;
		}

		///<summary>
		/// Сохранение в файлы всех не null страниц
		///</summary>
		public void Flash()
		{
			// Does nothing until loading has finished. Page.Save throws ApplicationException on a
			// write failure, and that exception stops the loop before the remaining pages are
			// saved.
			if (_is_loaded && _pages != null) {
				// сохранить страницы
				foreach (Page page in _pages)
				{
					if (page != null)
						page.Save();
				}
			}
		}

	}
}
