/*
 * Edits a VNWebConnectionSettings object in place. The constructor splits the stored server URL
 * and proxy string into separate text boxes. The OK handler joins them back into the same object,
 * which the caller reads through VNWebSettings. Only buttonOK_Click writes to the settings, so
 * cancelling leaves them as they were.
 */
using System;
using System.Windows.Forms;

namespace TranscrAddin.Forms
{
    public partial class VNWebSettingsForm : System.Windows.Forms.Form
    {
        public VNWebConnectionSettings VNWebSettings { get; private set; }

        public VNWebSettingsForm(VNWebConnectionSettings settings)
        {
            InitializeComponent();
            VNWebSettings = settings;
            if(!String.IsNullOrEmpty(settings.ProxyUrl))
            {
                checkBoxUseProxy.Checked = true;
                try
                {
                    // The proxy is kept as "host:port". Example: "proxy:8080" gives host "proxy"
                    // and port "8080". A value with no colon fills only the host box.
                    String[] tmpProxyUrl = settings.ProxyUrl.Split(':');
                    textBoxProxy.Text = tmpProxyUrl[0];
                    if (tmpProxyUrl.Length > 1)
                    {
                        textBoxProxyPort.Text = tmpProxyUrl[1];
                    }
                }
                catch (Exception ex)
                {
                    Logic.TranscriberLogic.Logger.Error(ex);
                }                
            }
            else
            {
                checkBoxUseProxy.Checked = false;
            }
            if (!String.IsNullOrEmpty(settings.ServerUrl))
            {
                try
                {
                    Uri tmpServerLocation = new Uri(settings.ServerUrl);
                    textBoxServer.Text = tmpServerLocation.Host;
                    textBoxServerPort.Text = tmpServerLocation.Port.ToString();
                    textBoxServerName.Text = tmpServerLocation.LocalPath.Trim('/', ' ');
                }
                catch (Exception ex)
                {
                    Logic.TranscriberLogic.Logger.Error(ex);
                }
            }
        }

        private void checkBoxUseProxy_CheckedChanged(object sender, EventArgs e)
        {
            // Shows or hides the four proxy fields together, following the checkbox.
            this.textBoxProxy.Visible =
                this.textBoxProxyPort.Visible =
                this.labelProxy.Visible =
                this.labelProxyPort.Visible = checkBoxUseProxy.Checked;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Uri tmpCurrentServerUrl;
            // The scheme is not editable here, so it is taken from the current ServerUrl, or is
            // "http" if that URL is not a valid absolute URI.
            String tmpScheme = Uri.TryCreate(VNWebSettings.ServerUrl, UriKind.Absolute, out tmpCurrentServerUrl) ? tmpCurrentServerUrl.Scheme : "http";
            VNWebSettings.ServerUrl = String.Format("{0}://{1}:{2}/{3}/", tmpScheme, textBoxServer.Text, textBoxServerPort.Text, textBoxServerName.Text);            
            // An empty ProxyUrl is what the constructor reads as no proxy, so clearing the
            // checkbox or the host clears the proxy.
            if (checkBoxUseProxy.Checked && !String.IsNullOrEmpty(textBoxProxy.Text))
            {
                VNWebSettings.ProxyUrl = String.Format("{0}:{1}", textBoxProxy.Text, textBoxProxyPort.Text);
            }
            else
            {
                VNWebSettings.ProxyUrl = String.Empty;
            }
        }
    }
}
