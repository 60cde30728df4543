using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Configurator
{
	///<summary>
	/// Описывает конфигурацию для демона
	///</summary>
	[Serializable, XmlRoot]
	public class Config
	{
		/// <summary>
		/// Not written to XML. Load sets it to the source path, and Save writes back to that path.
		/// </summary>
		[XmlIgnore]
		public string filename = null;
		
		///<summary>
		/// Состояние и размер окна
		///</summary>
		[XmlElement]
		public Window window = null;
		
		///<summary>
		/// Файлы страниц
		///</summary>
		[XmlArrayItem(ElementName="page", Type=typeof(string))]
		public ArrayList pages = null;
		
		//добавлена опциональная задержка при запуска/остановке демона. Не обязательный параметры для уже приготовленных скрипиов.
		[XmlArrayItem(ElementName = "serviceNeedDelay", Type    = typeof(ServiceNeedDelay))]
		[XmlArrayItem(ElementName = "service", Type    = typeof(string))]
		public ArrayList services = null;
		
		///<summary>
		/// Сохранить в XML файл
		///</summary>
		public void Save()
		{
			try {
				// Overwrites the file in place. Any failure is rethrown as ApplicationException
				// naming the file.
				using (TextWriter textWriter = new StreamWriter(filename)) {
					XmlSerializer ser = new XmlSerializer(typeof (Config));
					ser.Serialize(textWriter, this);
				}
			}
			catch (Exception ex) {
				throw new ApplicationException(String.Format("Can't save config file: '{0}'", filename), ex);
			}
		}

		///<summary>
		/// Загрузка из XML файла
		///</summary>
		///<param name="filename">Файл сохранения</param>
		public static Config Load(string filename)
		{
			Config config = null;
			
			try {
				// ReadWrite sharing lets the file be read while another process has it open for
				// writing.
				using (FileStream fs = new FileStream(filename, FileMode.Open, 
				                                      FileAccess.Read, FileShare.ReadWrite)) {
					XmlTextReader xmlReader = new XmlTextReader(fs);
					// With no resolver, external DTDs and entities referenced by the file are not
					// fetched.
					xmlReader.XmlResolver = null;
					XmlSerializer ser = new XmlSerializer(typeof(Config));
					config = ser.Deserialize(xmlReader) as Config;
					// A null deserialization result throws here, and the catch reports it as a
					// load failure.
					config.filename = filename;
				}
			}
			catch (Exception ex) {
				throw new ApplicationException(String.Format("Can't load config file: '{0}'", filename), ex);
			}

			return config;
		}
	}
	
	//новый класс. Добавлена задержка при запуске и остановке демона
	///<summary>
	/// Описывает задержку при запуске или остановке демонов сервиса
	///</summary>
	[Serializable, XmlRoot]
	public class ServiceNeedDelay {
		[XmlAttribute]
		public string name;							//имя сервиса
		
		[XmlAttribute]
		public ServiceAction action;				//действие при котором необходима задержка (остановка/запуск)
		
		[XmlAttribute]
		public int delay;							//длительность задержки в секундах	
	}
	
	///<summary>
	/// Страница конфигурации
	///</summary>
	[Serializable, XmlRoot]
	public class Page
	{
		[XmlIgnore]
		public string filename = null;

		///<summary>
		/// Уникальный идентификатор страницы
		///</summary>
		[XmlAttribute]
		public string key;

		///<summary>
		/// Группы страницы
		///</summary>
		[XmlArrayItem(ElementName="group", Type=typeof(PageGroup))]
		public ArrayList groups = null;

		///<summary>
		/// Переменные страницы
		///</summary>
		[XmlArrayItem(ElementName="variable", Type=typeof(PageVariable))]
		public ArrayList variables = null;
		
		[XmlIgnore]
		public bool has_groups {
			get { return groups != null && groups.Count > 0; }
		}
		
		[XmlIgnore]
		public Description desc = null;

		///<summary>
		/// Возвращает значение по ключу
		///</summary>
		public object this[string key]
		{
			// Returns the first variable with this key, converted by its type name. Unknown type
			// names return the raw string, and a missing key throws.
			get {
				foreach (PageVariable e in variables) {
					if (e.key == key) {
						switch (e.type) {
							case "System.Boolean":
								return (Boolean.Parse(e.value));
							case "System.Int32":
								return (Int32.Parse(e.value));
							case "System.Char":
								return (Char.Parse(e.value));
							case "System.Double":
								// Both '.' and ',' become the current decimal separator, so "1.5"
								// and "1,5" both parse as 1.5. The normalized text is written back
								// into the variable.
								String nfi = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
								e.value = e.value.Replace(".", nfi);
								e.value = e.value.Replace(",", nfi);
								return (Double.Parse(e.value));
							// Both encrypted kinds come back decrypted as plain strings.
							case "EncryptedString":
								return EncryptedStringConvertor.Decrypt(e.value);
							case "ConnectionString":
								return EncryptedStringConvertor.Decrypt(e.value);
							default:
								return (e.value);
						}
					}
				}
				throw new ApplicationException(String.Format("Variable '{0}' not found!", key));
			}
			// Every variable with this key is set through ToString. An unknown key changes nothing
			// and raises no error.
			set {
				foreach (PageVariable var in variables)
				{
					if (var.key == key)
						var.value = value.ToString();
				}
			}
		}

		/// <summary>
		/// Needs desc to be set first. Variables with no match get a null desc and an empty group
		/// name.
		/// </summary>
		public void SetDescToVariables()
		{
			foreach (PageVariable v in variables) {
				v.desc = GetVarDescription(v.key);
				v.group_name = GetGroupName(v.group_key);
			}
		}

		DescVariable GetVarDescription(string key)
		{
			if (desc != null && desc.variables != null)
			foreach (DescVariable desc_var in desc.variables) {
				if (desc_var.key == key)
					return desc_var;
			}
			return null;
		}

		string GetGroupName(string key)
		{
			if (desc != null && desc.groups != null)
			foreach (DescGroup desc_var in desc.groups) {
				if (desc_var.key == key)
					return desc_var.name;
			}
			return String.Empty;
		}

		///<summary>
		/// Сохранить в XML файл
		///</summary>
		public void Save()
		{
			try {
				// Written back to the path the page was loaded from.
				using (TextWriter textWriter = new StreamWriter(filename)) {
					XmlSerializer ser = new XmlSerializer(typeof (Page));
					ser.Serialize(textWriter, this);
				}
			}
			catch (Exception ex) {
				throw new ApplicationException(String.Format("Can't save page file: '{0}'", filename), ex);
			}
		}

		///<summary>
		/// Загрузка из XML файла
		///</summary>
		///<param name="filename">Файл сохранения</param>
		public static Page Load(string filename)
		{
			Page page = null;

			try {
				using (FileStream fs = new FileStream(filename, FileMode.Open, 
				                                      FileAccess.Read, FileShare.ReadWrite)) {
					XmlTextReader xmlReader = new XmlTextReader(fs);
					xmlReader.XmlResolver = null;
					XmlSerializer ser = new XmlSerializer(typeof (Page));
					page = ser.Deserialize(xmlReader) as Page;
					page.filename = filename;
					foreach (PageVariable i in page.variables)
					{
						// если список загружен, но в нем ничего нет, то сбрасываем его
						if (i.valuelist != null && i.valuelist.Count == 0)
							i.valuelist = null;
					}
				}
			}
			catch (Exception ex) {
				throw new ApplicationException(String.Format("Can't load page file: '{0}'", filename), ex);
			}

			return page;
		}
	}

	///<summary>
	/// Группа страницы
	///</summary>
	[Serializable]
	public class PageGroup
	{
		///<summary>
		/// Уникальный идентификатор группы
		///</summary>
		[XmlAttribute]
		public string key;
	}

	///<summary>
	/// Переменная страницы
	///</summary>
	[Serializable]
	public class PageVariable
	{
		public PageVariable()
		{}
		
		public PageVariable(string key, string value)
		{
			this.key = key;
			this.value = value;
		}
		
		///<summary>
		/// Уникальный идентификатор группы
		///</summary>
		[XmlAttribute]
		public string group_key;

		///<summary>
		/// Идентификатор переменной
		///</summary>
		[XmlAttribute]
		public string key;

		///<summary>
		/// Значение
		///</summary>
		[XmlAttribute]
		public string value;

		///<summary>
		/// Значение по умолчанию
		///</summary>
		[XmlAttribute]
		public string default_value;

		///<summary>
		/// Минимальное значение (для целочисленного типа)
		///</summary>
		[XmlAttribute]
		public string min;

		///<summary>
		/// Максимальное значение (для целочисленного типа)
		///</summary>
		[XmlAttribute]
		public string max;

		///<summary>
		/// Тип переменной
		///</summary>
		[XmlAttribute]
		public string type;
		
		[XmlArrayItem(ElementName="value", Type=typeof(string))]
		public ArrayList valuelist = null;

		[XmlAttribute]
		public bool invisible = false;

		[XmlIgnore]
		public DescVariable desc = null;
		
		[XmlIgnore]
		public string group_name = null;
		
		public override string ToString()
		{
			return value;
		}
		
		/// <summary>
		/// Two variables are equal when both key and value match. Other fields such as type or
		/// group are not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is PageVariable)
				return key.Equals(((PageVariable)obj).key) && value.Equals(((PageVariable)obj).value);
			return false;
		}
		
		public override int GetHashCode()
		{
			// Consistent with Equals. The sum may overflow, which wraps in the default unchecked
			// context.
			return key.GetHashCode() + value.GetHashCode();
		}
	}
	
	///<summary>
	/// Описывает страницы конфигурации
	///</summary>
	[Serializable, XmlRoot]
	public class Description
	{
		[XmlIgnore]
		public string filename = null;

		///<summary>
		/// Заголовок для окна
		///</summary>
		[XmlAttribute]
		public string window_title = null;

		///<summary>
		/// Название
		///</summary>
		[XmlAttribute]
		public string name = null;

		///<summary>
		/// Группы страницы
		///</summary>
		[XmlArrayItem(ElementName="group", Type=typeof(DescGroup))]
		public ArrayList groups = null;

		///<summary>
		/// Переменные страницы
		///</summary>
		[XmlArrayItem(ElementName="variable", Type=typeof(DescVariable))]
		public ArrayList variables = null;

		///<summary>
		/// Сохранить в XML файл
		///</summary>
		public void Save()
		{
			try {
				using (TextWriter textWriter = new StreamWriter(filename)) {
					XmlSerializer ser = new XmlSerializer(typeof (Description));
					ser.Serialize(textWriter, this);
				}
			}
			catch (Exception ex) {
				throw new ApplicationException(string.Format("Can't save description file: '{0}'", filename), ex);
			}
		}

		///<summary>
		/// Загрузка из XML файла
		///</summary>
		///<param name="filename">Файл сохранения</param>
		public static Description Load(string filename)
		{
			Description desc = null;
			
			try {
				using (FileStream fs = new FileStream(filename, FileMode.Open, 
				                                      FileAccess.Read, FileShare.ReadWrite)) {
					XmlTextReader xmlReader = new XmlTextReader(fs);
					xmlReader.XmlResolver = null;
					XmlSerializer ser = new XmlSerializer(typeof (Description));
					desc = ser.Deserialize(xmlReader) as Description;
					desc.filename = filename;
				}
			}
			catch (Exception ex) {
				throw new ApplicationException(String.Format("Can't load description file: '{0}'", filename), ex);
			}
			return desc;
		}

	}

	///<summary>
	/// Параметры окна
	///</summary>
	[Serializable]
	public class Window
	{
		///<summary>
		/// Состояние окна
		///</summary>
		[XmlAttribute]
		public FormWindowState state;

		///<summary>
		/// Положение окна
		///</summary>
		[XmlAttribute]
		public int x;

		///<summary>
		/// Положение окна
		///</summary>
		[XmlAttribute]
		public int y;

		///<summary>
		/// Ширина окна в пикселах
		///</summary>
		[XmlAttribute]
		public int width;

		///<summary>
		/// Высота окна в пикселах
		///</summary>
		[XmlAttribute]
		public int height;
	}
	
	///<summary>
	/// Описывает группу
	///</summary>
	[Serializable]
	public class DescGroup
	{
		///<summary>
		/// Ключ
		///</summary>
		[XmlAttribute]
		public string key = null;

		///<summary>
		/// Название группы
		///</summary>
		[XmlAttribute]
		public string name = null;
	}
	
	///<summary>
	/// Описывает переменную
	///</summary>
	[Serializable]
	public class DescVariable
	{
		///<summary>
		/// Ключ
		///</summary>
		[XmlAttribute]
		public string key = null;

		///<summary>
		/// Название переменной
		///</summary>
		[XmlAttribute]
		public string name = null;

		///<summary>
		/// Описание переменной
		///</summary>
		[XmlAttribute]
		public string desc = null;
	}
}
