using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALMEFEN.Splash
{
    /// <summary>
    /// Lets the caller of Splash.Show set up the start-up form (image, texts) before it is shown.
    /// </summary>
    public delegate void SetSplashFormHandler(frmSplash _form);

    /// <summary>
    /// Start-up splash: a borderless window with a message line and a version line. It is shown
    /// on Splash's own thread, so the setters marshal to that thread once the handle exists.
    /// </summary>
    public class frmSplash : Form
    {
        public frmSplash()
        {
            InitializeComponent();
        }

        public frmSplash(SetSplashFormHandler _setForm)
            : this()
        {
            if (_setForm != null)
            {
                _setForm(this);
            }
        }

        public void SetMessage(string _message)
        {
            SetText(labelMessage, _message);
        }

        public void SetVersion(string _version)
        {
            SetText(labelVersion, _version);
        }

        private void SetText(Label _label, string _text)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate() { _label.Text = _text; }));
            }
            else
            {
                _label.Text = _text;
            }
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelVersion
            // 
            this.labelVersion.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(360, 20);
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // frmSplash
            // 
            this.ClientSize = new System.Drawing.Size(360, 160);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.labelVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.Label labelVersion;
    }
}
