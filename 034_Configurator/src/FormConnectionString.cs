/*
 * A dialog that edits the parts of a SQL Server connection string. Its ConnectionString property
 * builds a new object from the fields on each read and fills the fields on each write. The radio
 * buttons choose the authentication type, and the SQL Server button enables the user and password
 * boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Configurator
{
	/// <summary>
	/// Диалог строки подключения к SQL Server: сервер, тип аутентификации, пользователь, пароль, база
	/// </summary>
	public class FormConnectionString : Form
	{
		public FormConnectionString()
		{
			InitializeComponent();
		}

		///<summary>
		/// Значения полей диалога
		///</summary>
		public ConnectionString ConnectionString
		{
			get {
				ConnectionString connstr = new ConnectionString();
				connstr.Server = textServer.Text;
				// Windows authentication only when its button is checked; any other state gives
				// SQL.
				connstr.Authentication = radioWindows.Checked ? ConnectionString.AuthenticationType.Windows
				                                              : ConnectionString.AuthenticationType.SQL;
				connstr.User = textUser.Text;
				connstr.Password = textPassword.Text;
				connstr.Database = textDatabase.Text;
				return connstr;
			}
			set {
				// A null value fills the fields with the defaults of a new ConnectionString.
				ConnectionString connstr = value ?? new ConnectionString();
				textServer.Text = connstr.Server;
				radioWindows.Checked = connstr.Authentication == ConnectionString.AuthenticationType.Windows;
				// The opposite button is set explicitly, so radioSql raises CheckedChanged and the
				// user and password boxes follow the chosen type.
				radioSql.Checked = !radioWindows.Checked;
				textUser.Text = connstr.User;
				textPassword.Text = connstr.Password;
				textDatabase.Text = connstr.Database;
			}
		}

		void radioSql_CheckedChanged(object sender, EventArgs e)
		{
			// User and password matter only for SQL authentication, so they are disabled for
			// Windows.
			textUser.Enabled = textPassword.Enabled = radioSql.Checked;
		}

		void InitializeComponent()
		{
			this.textServer = new TextBox();
			this.radioWindows = new RadioButton();
			this.radioSql = new RadioButton();
			this.textUser = new TextBox();
			this.textPassword = new TextBox();
			this.textDatabase = new TextBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();

			AddLabel("Сервер:", 12);
			this.textServer.Location = new Point(130, 12);
			this.textServer.Size = new Size(220, 20);
			AddLabel("Аутентификация:", 40);
			this.radioWindows.Location = new Point(130, 38);
			this.radioWindows.Size = new Size(100, 20);
			this.radioWindows.Text = "Windows";
			this.radioSql.Location = new Point(240, 38);
			this.radioSql.Size = new Size(110, 20);
			this.radioSql.Text = "SQL Server";
			this.radioSql.Checked = true;
			this.radioSql.CheckedChanged += new EventHandler(radioSql_CheckedChanged);
			AddLabel("Пользователь:", 68);
			this.textUser.Location = new Point(130, 68);
			this.textUser.Size = new Size(220, 20);
			AddLabel("Пароль:", 96);
			this.textPassword.Location = new Point(130, 96);
			this.textPassword.Size = new Size(220, 20);
			this.textPassword.UseSystemPasswordChar = true;
			AddLabel("База данных:", 124);
			this.textDatabase.Location = new Point(130, 124);
			this.textDatabase.Size = new Size(220, 20);
			this.btnOk.Location = new Point(194, 160);
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnCancel.Location = new Point(275, 160);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Отмена";
			this.btnCancel.DialogResult = DialogResult.Cancel;

			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(364, 196);
			this.Controls.AddRange(new Control[] { textServer, radioWindows, radioSql, textUser, textPassword, textDatabase, btnOk, btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Строка подключения";
			this.ResumeLayout(false);
		}

		void AddLabel(string text, int y)
		{
			Label label = new Label();
			// The 3-pixel offset lines the label text up with the control placed at the same y.
			label.Location = new Point(12, y + 3);
			label.Size = new Size(115, 16);
			label.Text = text;
			this.Controls.Add(label);
		}

		TextBox textServer;
		RadioButton radioWindows;
		RadioButton radioSql;
		TextBox textUser;
		TextBox textPassword;
		TextBox textDatabase;
		Button btnOk;
		Button btnCancel;
	}
}
