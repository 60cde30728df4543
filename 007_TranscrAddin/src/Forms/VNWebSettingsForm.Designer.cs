namespace TranscrAddin.Forms
{
    partial class VNWebSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VNWebSettingsForm));
            this.labelServer = new System.Windows.Forms.Label();
            this.labelProxy = new System.Windows.Forms.Label();
            this.buttonOK = new Infragistics.Win.Misc.UltraButton();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.label1 = new System.Windows.Forms.Label();
            this.labelProxyPort = new System.Windows.Forms.Label();
            this.textBoxServerPort = new System.Windows.Forms.MaskedTextBox();
            this.textBoxProxyPort = new System.Windows.Forms.MaskedTextBox();
            this.checkBoxUseProxy = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxServerName = new System.Windows.Forms.TextBox();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.textBoxProxy = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelServer
            // 
            resources.ApplyResources(this.labelServer, "labelServer");
            this.labelServer.Name = "labelServer";
            // 
            // labelProxy
            // 
            resources.ApplyResources(this.labelProxy, "labelProxy");
            this.labelProxy.Name = "labelProxy";
            // 
            // buttonOK
            // 
            this.buttonOK.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio6Button;
            this.buttonOK.CausesValidation = false;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.HotTracking = true;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio6Button;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.HotTracking = true;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelProxyPort
            // 
            resources.ApplyResources(this.labelProxyPort, "labelProxyPort");
            this.labelProxyPort.Name = "labelProxyPort";
            // 
            // textBoxServerPort
            // 
            resources.ApplyResources(this.textBoxServerPort, "textBoxServerPort");
            this.textBoxServerPort.Name = "textBoxServerPort";
            // 
            // textBoxProxyPort
            // 
            resources.ApplyResources(this.textBoxProxyPort, "textBoxProxyPort");
            this.textBoxProxyPort.Name = "textBoxProxyPort";
            // 
            // checkBoxUseProxy
            // 
            resources.ApplyResources(this.checkBoxUseProxy, "checkBoxUseProxy");
            this.checkBoxUseProxy.Name = "checkBoxUseProxy";
            this.checkBoxUseProxy.UseVisualStyleBackColor = true;
            this.checkBoxUseProxy.CheckedChanged += new System.EventHandler(this.checkBoxUseProxy_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // textBoxServerName
            // 
            resources.ApplyResources(this.textBoxServerName, "textBoxServerName");
            this.textBoxServerName.Name = "textBoxServerName";
            // 
            // textBoxServer
            // 
            resources.ApplyResources(this.textBoxServer, "textBoxServer");
            this.textBoxServer.Name = "textBoxServer";
            // 
            // textBoxProxy
            // 
            resources.ApplyResources(this.textBoxProxy, "textBoxProxy");
            this.textBoxProxy.Name = "textBoxProxy";
            // 
            // VNWebSettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.textBoxProxy);
            this.Controls.Add(this.textBoxServer);
            this.Controls.Add(this.textBoxServerName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxUseProxy);
            this.Controls.Add(this.textBoxProxyPort);
            this.Controls.Add(this.textBoxServerPort);
            this.Controls.Add(this.labelProxyPort);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelProxy);
            this.Controls.Add(this.labelServer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "VNWebSettingsForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelServer;
        private System.Windows.Forms.Label labelProxy;
        private Infragistics.Win.Misc.UltraButton buttonOK;
        private Infragistics.Win.Misc.UltraButton buttonCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelProxyPort;
        private System.Windows.Forms.MaskedTextBox textBoxServerPort;
        private System.Windows.Forms.MaskedTextBox textBoxProxyPort;
        private System.Windows.Forms.CheckBox checkBoxUseProxy;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxServerName;
        private System.Windows.Forms.TextBox textBoxServer;
        private System.Windows.Forms.TextBox textBoxProxy;
    }
}
