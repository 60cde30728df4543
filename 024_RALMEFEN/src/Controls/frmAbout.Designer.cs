namespace RALMEFEN.Controls
{
    partial class frmAbout
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
            this.splitContainerTop = new System.Windows.Forms.SplitContainer();
            this.panelLeftCornerHyperlink = new System.Windows.Forms.Panel();
            this.pictureBoxProductImage = new System.Windows.Forms.PictureBox();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelOooRALMEFEN = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.lSubsystem = new System.Windows.Forms.Label();
            this.linkLabelValtanor = new System.Windows.Forms.LinkLabel();
            this.lVersion = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainerTop.Panel1.SuspendLayout();
            this.splitContainerTop.Panel2.SuspendLayout();
            this.splitContainerTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProductImage)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerTop
            // 
            this.splitContainerTop.AccessibleDescription = null;
            this.splitContainerTop.AccessibleName = null;
            resources.ApplyResources(this.splitContainerTop, "splitContainerTop");
            this.splitContainerTop.BackgroundImage = null;
            this.splitContainerTop.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerTop.Font = null;
            this.splitContainerTop.Name = "splitContainerTop";
            // 
            // splitContainerTop.Panel1
            // 
            this.splitContainerTop.Panel1.AccessibleDescription = null;
            this.splitContainerTop.Panel1.AccessibleName = null;
            resources.ApplyResources(this.splitContainerTop.Panel1, "splitContainerTop.Panel1");
            this.splitContainerTop.Panel1.BackgroundImage = null;
            this.splitContainerTop.Panel1.Controls.Add(this.panelLeftCornerHyperlink);
            this.splitContainerTop.Panel1.Font = null;
            this.toolTip.SetToolTip(this.splitContainerTop.Panel1, resources.GetString("splitContainerTop.Panel1.ToolTip"));
            // 
            // splitContainerTop.Panel2
            // 
            this.splitContainerTop.Panel2.AccessibleDescription = null;
            this.splitContainerTop.Panel2.AccessibleName = null;
            resources.ApplyResources(this.splitContainerTop.Panel2, "splitContainerTop.Panel2");
            this.splitContainerTop.Panel2.BackgroundImage = null;
            this.splitContainerTop.Panel2.Controls.Add(this.pictureBoxProductImage);
            this.splitContainerTop.Panel2.Font = null;
            this.toolTip.SetToolTip(this.splitContainerTop.Panel2, resources.GetString("splitContainerTop.Panel2.ToolTip"));
            this.toolTip.SetToolTip(this.splitContainerTop, resources.GetString("splitContainerTop.ToolTip"));
            // 
            // panelLeftCornerHyperlink
            // 
            this.panelLeftCornerHyperlink.AccessibleDescription = null;
            this.panelLeftCornerHyperlink.AccessibleName = null;
            resources.ApplyResources(this.panelLeftCornerHyperlink, "panelLeftCornerHyperlink");
            this.panelLeftCornerHyperlink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelLeftCornerHyperlink.Font = null;
            this.panelLeftCornerHyperlink.MinimumSize = new System.Drawing.Size(80, 68);
            this.panelLeftCornerHyperlink.Name = "panelLeftCornerHyperlink";
            this.toolTip.SetToolTip(this.panelLeftCornerHyperlink, resources.GetString("panelLeftCornerHyperlink.ToolTip"));
            this.panelLeftCornerHyperlink.Click += new System.EventHandler(this.panel2_Click);
            // 
            // pictureBoxProductImage
            // 
            this.pictureBoxProductImage.AccessibleDescription = null;
            this.pictureBoxProductImage.AccessibleName = null;
            resources.ApplyResources(this.pictureBoxProductImage, "pictureBoxProductImage");
            this.pictureBoxProductImage.BackgroundImage = null;
            this.pictureBoxProductImage.Font = null;
            this.pictureBoxProductImage.ImageLocation = null;
            this.pictureBoxProductImage.Name = "pictureBoxProductImage";
            this.pictureBoxProductImage.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBoxProductImage, resources.GetString("pictureBoxProductImage.ToolTip"));
            // 
            // labelCopyright
            // 
            this.labelCopyright.AccessibleDescription = null;
            this.labelCopyright.AccessibleName = null;
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.Font = null;
            this.labelCopyright.Name = "labelCopyright";
            this.toolTip.SetToolTip(this.labelCopyright, resources.GetString("labelCopyright.ToolTip"));
            // 
            // labelOooRALMEFEN
            // 
            this.labelOooRALMEFEN.AccessibleDescription = null;
            this.labelOooRALMEFEN.AccessibleName = null;
            resources.ApplyResources(this.labelOooRALMEFEN, "labelOooRALMEFEN");
            this.labelOooRALMEFEN.Font = null;
            this.labelOooRALMEFEN.Name = "labelOooRALMEFEN";
            this.toolTip.SetToolTip(this.labelOooRALMEFEN, resources.GetString("labelOooRALMEFEN.ToolTip"));
            // 
            // btnOk
            // 
            this.btnOk.AccessibleDescription = null;
            this.btnOk.AccessibleName = null;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.BackgroundImage = null;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Font = null;
            this.btnOk.Name = "btnOk";
            this.toolTip.SetToolTip(this.btnOk, resources.GetString("btnOk.ToolTip"));
            // 
            // lSubsystem
            // 
            this.lSubsystem.AccessibleDescription = null;
            this.lSubsystem.AccessibleName = null;
            resources.ApplyResources(this.lSubsystem, "lSubsystem");
            this.lSubsystem.Name = "lSubsystem";
            this.toolTip.SetToolTip(this.lSubsystem, resources.GetString("lSubsystem.ToolTip"));
            // 
            // linkLabelValtanor
            // 
            this.linkLabelValtanor.AccessibleDescription = null;
            this.linkLabelValtanor.AccessibleName = null;
            resources.ApplyResources(this.linkLabelValtanor, "linkLabelValtanor");
            this.linkLabelValtanor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabelValtanor.Font = null;
            this.linkLabelValtanor.Name = "linkLabelValtanor";
            this.linkLabelValtanor.TabStop = true;
            this.toolTip.SetToolTip(this.linkLabelValtanor, resources.GetString("linkLabelValtanor.ToolTip"));
            this.linkLabelValtanor.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabelValtanor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // lVersion
            // 
            this.lVersion.AccessibleDescription = null;
            this.lVersion.AccessibleName = null;
            resources.ApplyResources(this.lVersion, "lVersion");
            this.lVersion.Font = null;
            this.lVersion.Name = "lVersion";
            this.toolTip.SetToolTip(this.lVersion, resources.GetString("lVersion.ToolTip"));
            // 
            // labelVersion
            // 
            this.labelVersion.AccessibleDescription = null;
            this.labelVersion.AccessibleName = null;
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Font = null;
            this.labelVersion.Name = "labelVersion";
            this.toolTip.SetToolTip(this.labelVersion, resources.GetString("labelVersion.ToolTip"));
            // 
            // frmAbout
            // 
            this.AcceptButton = this.btnOk;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.splitContainerTop);
            this.Controls.Add(this.linkLabelValtanor);
            this.Controls.Add(this.lSubsystem);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lVersion);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelOooRALMEFEN);
            this.Controls.Add(this.labelCopyright);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.frmAbout_Load);
            this.splitContainerTop.Panel1.ResumeLayout(false);
            this.splitContainerTop.Panel2.ResumeLayout(false);
            this.splitContainerTop.Panel2.PerformLayout();
            this.splitContainerTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProductImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Label labelOooRALMEFEN;
        private System.Windows.Forms.LinkLabel linkLabelValtanor;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Panel panelLeftCornerHyperlink;
        private System.Windows.Forms.Label lSubsystem;
        private System.Windows.Forms.Label lVersion;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.PictureBox pictureBoxProductImage;
        private System.Windows.Forms.SplitContainer splitContainerTop;
    }
}
