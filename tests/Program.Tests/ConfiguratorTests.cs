/*
 * Tests the configurator's model and editors: a page read from XML files in a temp directory with
 * typed values and display names, DES hex encryption of stored strings with masked display, and
 * the connection-string editor driven through its dialog. ConfigCore.FileName is pointed at the
 * test config before ConfigFile.Instance is used, and both singletons then serve the page and
 * service entries. The editor test hosts UITypeEditor.EditValue in EditorHost and closes the modal
 * dialog from a WinForms timer.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Configurator;
using Xunit;

public class ConfiguratorTests
{
    /// <summary>
    /// GetService hands back this object as the editor service, so the editor's dialog is shown
    /// modally through ShowDialog here; the drop-down members do nothing.
    /// </summary>
    class EditorHost : ITypeDescriptorContext, IWindowsFormsEditorService
    {
        public IContainer Container => null;
        public object Instance => this;
        public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(typeof(Form))["Text"];
        public bool OnComponentChanging() => true;
        public void OnComponentChanged() { }
        public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        public void CloseDropDown() { }
        public void DropDownControl(Control control) { }
        public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();
    }

    [Fact]
    public void ReadsTypedValuesOfAPageWithItsDescription()
    {
        // The same directory is reused across runs, and WriteAllText overwrites its files.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "configurator-test")).FullName;
        File.WriteAllText(Path.Combine(dir, "config.xml"),
            "<Config><pages><page>server.xml</page></pages>" +
            "<services><service>Recorder</service><serviceNeedDelay name=\"Recorder\" action=\"Start\" delay=\"5\" /></services></Config>");
        // Each variable's type attribute decides its converted value: ratio is written with a
        // comma and read back as 1.5, and secret is stored encrypted and read back as plain text.
        File.WriteAllText(Path.Combine(dir, "server.xml"),
            "<Page key=\"server\"><groups><group key=\"net\" /></groups><variables>" +
            "<variable group_key=\"net\" key=\"port\" value=\"8080\" type=\"System.Int32\" />" +
            "<variable group_key=\"net\" key=\"ratio\" value=\"1,5\" type=\"System.Double\" />" +
            "<variable key=\"enabled\" value=\"True\" type=\"System.Boolean\" />" +
            "<variable key=\"secret\" value=\"" + EncryptedStringConvertor.Encrypt("пароль") + "\" type=\"EncryptedString\" />" +
            "</variables></Page>");
        // Display names come from a file named after the page file with _desc appended.
        File.WriteAllText(Path.Combine(dir, "server_desc.xml"),
            "<Description name=\"Сервер\"><groups><group key=\"net\" name=\"Сеть\" /></groups>" +
            "<variables><variable key=\"port\" name=\"Порт\" /></variables></Description>");

        ConfigCore.FileName = Path.Combine(dir, "config.xml");
        var page = ConfigFile.Instance["server"];

        Assert.Equal(1, ConfigFile.Instance.PagesCount);
        Assert.Equal(8080, page["port"]);
        Assert.Equal(1.5, page["ratio"]);
        Assert.Equal(true, page["enabled"]);
        Assert.Equal("пароль", page["secret"]);
        // An unknown key throws ApplicationException rather than returning null.
        Assert.Throws<ApplicationException>(() => page["missing"]);
        var port = (PageVariable)page.variables[0];
        Assert.Equal("Порт", port.desc.name);
        // The group name is resolved through the variable's group_key and the description file.
        Assert.Equal("Сеть", port.group_name);
        // Entry 0 is the plain Recorder service, and the delay entry follows it.
        var delay = (ServiceNeedDelay)ConfigCore.Instance.config.services[1];
        Assert.Equal(ServiceAction.Start, delay.action);
        Assert.Equal(5, delay.delay);
    }

    [Fact]
    public void EncryptsStoredStringsAsDesHexAndMasksThem()
    {
        var encrypted = EncryptedStringConvertor.Encrypt("secret");
        Assert.Matches("^([0-9A-F]{16})+$", encrypted);
        // Thirty-two hex digits are two 8-byte blocks.
        Assert.Equal(32, encrypted.Length);
        Assert.Equal("secret", EncryptedStringConvertor.Decrypt(encrypted));
        Assert.Equal("", EncryptedStringConvertor.Encrypt(""));
        // For display, the encrypted value becomes asterisks, six of them here.
        Assert.Equal("******", new EncryptedStringConvertor().ConvertTo(null, null, encrypted, typeof(string)));
        Assert.Equal("Да", new BoolConverter().ConvertTo(true, typeof(string)));
    }

    [Fact]
    public void EditorBuildsAConnectionStringThroughTheDialog()
    {
        var stored = EncryptedStringConvertor.Encrypt("Integrated Security=SSPI;Persist Security Info=False;Data Source=db1;Initial Catalog=Calls;");
        // The display form is [server].[database], whether or not spaces follow the semicolons.
        Assert.Equal("[db1].[Calls]", new ConnectionStringConverter().ConvertTo(stored, typeof(string)));
        Assert.Equal("[db1].[Calls]", new ConnectionStringConverter().ConvertTo(EncryptedStringConvertor.Encrypt("Integrated Security=SSPI; Data Source=db1; Initial Catalog=Calls;"), typeof(string)));

        var host = new EditorHost();
        object edited;
        using (var timer = new Timer { Interval = 200 })
        {
            // The WinForms timer ticks on the UI thread inside the dialog's modal loop; ToList
            // copies OpenForms because clicking the accept button closes the form.
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.OfType<FormConnectionString>().ToList())
                    form.AcceptButton.PerformClick();
            };
            timer.Start();
            edited = new ConnectionStringEditor().EditValue(host, host, stored);
        }

        var result = ConnectionString.Parse((string)edited);
        Assert.Equal(ConnectionString.AuthenticationType.Windows, result.Authentication);
        Assert.Equal("db1", result.Server);
        Assert.Equal("Calls", result.Database);

        // Switching to SQL authentication sets Persist Security Info=True and adds User ID and
        // Password sa; GetConnectionString returns the text encrypted, hence the Decrypt.
        result.Authentication = ConnectionString.AuthenticationType.SQL;
        Assert.Equal("Persist Security Info=True;User ID=sa;Password=sa;Data Source=db1;Initial Catalog=Calls;",
            EncryptedStringConvertor.Decrypt(result.GetConnectionString()));
    }
}
