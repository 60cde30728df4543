/*
 * Holds SQL Server connection settings (server, database, authentication mode and login) and
 * converts them to and from the connection text, which is kept only in encrypted form through
 * EncryptedStringConvertor. Parse decrypts the text and picks out the known fields.
 * GetConnectionString builds Windows- or SQL-authentication text and encrypts it. Both directions
 * therefore work only with the encrypted hex string.
 */
using System;
using System.Text.RegularExpressions;

namespace Configurator
{
	/// <summary>
	/// Принимает строки подключения вида
	/// Integrated Security=SSPI; Persist Security Info=False; Data Source=SERVER; Initial Catalog=TestBase;
	/// или
	/// Persist Security Info=True; User ID=sa; Data Source=SERVER; Initial Catalog=TestBase; Password=sa;
	/// Возвращает части строки в виде свойств
	/// </summary>
	public class ConnectionString
	{
		public enum AuthenticationType
		{
			Windows = 0,
			SQL = 1
		}
		
		private string m_Server;
		
		public AuthenticationType Authentication;
		public string User;
		public string Password;
		public string Database;
		
		/// <summary>
		/// Any field that Parse does not find keeps these defaults: SQL authentication, an empty
		/// server and database, and the built-in login.
		/// </summary>
		public ConnectionString()
		{
			m_Server = "";
			Authentication = AuthenticationType.SQL;
			User = "sa";
			Password = "sa";
			Database = "";
		}

		public string FriendlyServerName
		{
			get {
				if (m_Server == null || m_Server.Trim().Length == 0)
					return "(local)";
				return m_Server;
			}
		}

		public string Server
		{
			get { return m_Server; }
			set { m_Server = value; }
		}
		
		public string GetConnectionString()
		{
			return GetConnectionString(Database);
		}

		public string GetConnectionString(string database)
		{
			string connstr;
			// Windows authentication leaves User and Password out of the text entirely.
			if (Authentication == AuthenticationType.Windows)
				connstr = String.Format("Integrated Security=SSPI;Persist Security Info=False;Data Source={0};Initial Catalog={1};",
				                        Server, database);
			else
				connstr = String.Format("Persist Security Info=True;User ID={0};Password={1};Data Source={2};" +
				                        "Initial Catalog={3};", User, Password, Server, database);
			return EncryptedStringConvertor.Encrypt(connstr);
		}
		
		///<summary>
		/// Создаёт ConnectionString из зашифрованной строки
		///</summary>
		public static ConnectionString Parse(string encrypted_string)
		{
			ConnectionString res = new ConnectionString();
			// Decrypt returns an empty string for empty input, which yields no matching segments,
			// so the result keeps the constructor defaults.
			string conn_str = EncryptedStringConvertor.Decrypt(encrypted_string);
			if (conn_str != null)
			{
				// [^=]* stops at the first '=', so in Password=a=b the name is Password and the
				// value is a=b. A segment with no '=' does not match and is skipped.
				Regex r = new Regex(@"([^=]*)=(.*)");
				foreach (string i in Regex.Split(conn_str, ";"))
				{
					Match m = r.Match(i);
					if (m.Success)
					{
						// Names are trimmed and compared in lower case, so " Data Source" matches.
						// Values are kept untrimmed.
						string name = m.Groups[1].Value.Trim();
						string val = m.Groups[2].Value;
					
						switch (name.ToLower()) {
							case "integrated security":
								// Only the exact value SSPI switches to Windows authentication.
								// Any other value leaves the mode unchanged.
								if (val == "SSPI")
									res.Authentication = AuthenticationType.Windows;
								break;
							case "user id":
								res.User = val;
								break;
							case "password":
								res.Password = val;
								break;
							case "data source":
							case "server":
								res.m_Server = val;
								break;
							case "initial catalog":
							case "database":
								res.Database = val;
								break;
						}
					}
				}
			}
			return res;
		}
		
		public override string ToString()
		{
			if (Authentication == AuthenticationType.SQL)
				return String.Format("Authentication=SQL, Server={0}, User={1}, Password=******, Database={2}",
				                     m_Server, User, Database);
			else
				return String.Format("Authentication=Windows, Server={0}, Database={1}", 
				                     m_Server, Database);
		}
	}
}
