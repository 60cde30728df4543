/*
 * A small centered wait dialog with no control box: the constructor shows one message, and
 * AppClose closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALMEFEN.Splash
{
    /// <summary>
    /// "Please wait" window shown as a dialog on Splash's operation thread; AppClose ends it.
    /// </summary>
    public class frmOperationSplash : Form
    {
        public frmOperationSplash(string _message)
        {
            InitializeComponent();
            // InitializeComponent must run first, because it creates the label.
            labelMessage.Text = _message;
        }

        public void AppClose()
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmOperationSplash
            // 
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.ControlBox = false;
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmOperationSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Пожалуйста, подождите";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelMessage;
    }
}
