/*
 * Loads the configuration pages named by a config.xml and prints each variable with its group,
 * description name and value. It then round-trips an encrypted connection string through the
 * connection-string dialog. With no argument, WriteSample creates a config, one page and its
 * description in a temp folder. A timer clicks the dialog's accept button one second after it is
 * shown, so the example runs without input.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Configurator;

namespace Examples
{
    /// <summary>Configurator: read the pages of a config.xml (one is written when none is given), decrypt a stored string, build a connection string in the dialog.</summary>
    public static class ConfiguratorExample
    {
        public static void Run(string[] args)
        {
            string config = args.Length > 0 ? Path.GetFullPath(args[0]) : WriteSample();
            // Set before Instance is first read here, so the instance is built from this file.
            ConfigCore.FileName = config;
            var core = ConfigCore.Instance;
            foreach (Page page in core.pages)
            {
                Console.WriteLine("page '{0}' ({1}):", page.key, page.desc.name);
                foreach (PageVariable v in page.variables)
                    Console.WriteLine("  [{0}] {1} = {2} ({3})", v.group_name, v.desc != null ? v.desc.name : v.key, page[v.key], v.type);
            }

            using (var form = new FormConnectionString())
            using (var timer = new Timer { Interval = 1000 })
            {
                // The dialog is given encrypted text, the same form the page file stores for a
                // ConnectionString variable.
                form.ConnectionString = ConnectionString.Parse(EncryptedStringConvertor.Encrypt("Data Source=db1;Initial Catalog=Calls;User ID=operator;Password=secret;"));
                // The timer stops before clicking so the click is not repeated. It starts on
                // Shown, so the form exists when the click happens.
                timer.Tick += (s, e) => { timer.Stop(); form.AcceptButton.PerformClick(); };
                form.Shown += (s, e) => timer.Start();
                Console.WriteLine("dialog: " + form.ShowDialog());
                var built = form.ConnectionString.GetConnectionString();
                Console.WriteLine("stored:    " + built);
                // built comes back encrypted: Decrypt gives the plain string, and the converter
                // gives the text shown for it.
                Console.WriteLine("decrypted: " + EncryptedStringConvertor.Decrypt(built));
                Console.WriteLine("shown as:  " + new ConnectionStringConverter().ConvertTo(built, typeof(string)));
            }
        }

        static string WriteSample()
        {
            // CreateDirectory returns the existing folder if there is one, and each run overwrites
            // the three files.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "configurator-example")).FullName;
            File.WriteAllText(Path.Combine(dir, "config.xml"),
                "<Config><window state=\"Normal\" x=\"10\" y=\"10\" width=\"640\" height=\"480\" />" +
                "<pages><page>recorder.xml</page></pages><services><service>Recorder</service></services></Config>");
            // The page file is named as config.xml's pages entry lists it. Its description is
            // written as recorder_desc.xml with matching group and variable keys.
            File.WriteAllText(Path.Combine(dir, "recorder.xml"),
                "<Page key=\"recorder\"><groups><group key=\"db\" /><group key=\"audio\" /></groups><variables>" +
                "<variable group_key=\"db\" key=\"connection\" value=\"" +
                EncryptedStringConvertor.Encrypt("Integrated Security=SSPI;Persist Security Info=False;Data Source=db1;Initial Catalog=Calls;") +
                "\" type=\"ConnectionString\" />" +
                "<variable group_key=\"audio\" key=\"rate\" value=\"8000\" type=\"System.Int32\" />" +
                "<variable group_key=\"audio\" key=\"gain\" value=\"1.5\" type=\"System.Double\" />" +
                "<variable group_key=\"audio\" key=\"agc\" value=\"False\" type=\"System.Boolean\" />" +
                "</variables></Page>");
            File.WriteAllText(Path.Combine(dir, "recorder_desc.xml"),
                "<Description name=\"Запись\" window_title=\"Настройка записи\"><groups>" +
                "<group key=\"db\" name=\"База данных\" /><group key=\"audio\" name=\"Звук\" /></groups><variables>" +
                "<variable key=\"connection\" name=\"Строка подключения\" /><variable key=\"rate\" name=\"Частота\" />" +
                "<variable key=\"gain\" name=\"Усиление\" /><variable key=\"agc\" name=\"АРУ\" /></variables></Description>");
            return Path.Combine(dir, "config.xml");
        }
    }
}
