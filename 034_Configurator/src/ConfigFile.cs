using System;
using System.Windows.Forms;

namespace Configurator
{
	/// <summary>
	/// Конфигурация
	/// </summary>
	public class ConfigFile
	{
		private ConfigCore core;

		private static readonly object m_lock = new object();          // Объект для синхронизации потока
		private static volatile ConfigFile m_ConfigFile;

		public static ConfigFile Instance
		{
			get
			{
				// The volatile field makes the unlocked first check see only a fully constructed
				// instance.
				if (m_ConfigFile == null) {                     // Double-check перед блокировкой для увеличения
					lock (m_lock) {                             // производительности при однократных блокировках
						if (m_ConfigFile == null) {
							m_ConfigFile = new ConfigFile();
						}
					}
				}
				return m_ConfigFile;
			}
		}
		
		ConfigFile()
		{
			// Captures whichever ConfigCore exists now. A later change of ConfigCore.FileName is
			// not seen through this wrapper.
			core = ConfigCore.Instance;
		}
		
		///<summary>
		/// Возвращает страницу по ключу
		///</summary>
		public Page this[string key] {
			get {
				if (core.is_loaded && core.pages != null) {
					foreach (Page page in core.pages)
					{
						if (page.key == key)
							return page;
					}
				}
				return null;
			}
		}
		
		
		public int PagesCount {
			get {
				if (core.is_loaded && core.pages != null) {
					return core.n_pages;
				}
				return 0;
			}
		}

		///<summary>
		/// Сохранение в файлы всех не null страниц
		///</summary>
		public void Flash()
		{
			core.Flash();
		}
	}
}
