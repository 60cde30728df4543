namespace Mixer
{
    partial class UCChannel
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UCChannel));
            this.ultraCheckEditorSolo = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraCheckEditorMute = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.trackBar2 = new System.Windows.Forms.TrackBar();
            this.ultraProgressBar1 = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ultraLabelLeft = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelRight = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraCheckEditorSolo
            // 
            this.ultraCheckEditorSolo.AccessibleDescription = resources.GetString("ultraCheckEditorSolo.AccessibleDescription");
            this.ultraCheckEditorSolo.AccessibleName = resources.GetString("ultraCheckEditorSolo.AccessibleName");
            this.ultraCheckEditorSolo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraCheckEditorSolo.Anchor")));
            this.ultraCheckEditorSolo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraCheckEditorSolo.BackgroundImage")));
            this.ultraCheckEditorSolo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraCheckEditorSolo.Dock")));
            this.ultraCheckEditorSolo.Enabled = ((bool)(resources.GetObject("ultraCheckEditorSolo.Enabled")));
            this.ultraCheckEditorSolo.Font = ((System.Drawing.Font)(resources.GetObject("ultraCheckEditorSolo.Font")));
            this.ultraCheckEditorSolo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraCheckEditorSolo.ImeMode")));
            this.ultraCheckEditorSolo.Location = ((System.Drawing.Point)(resources.GetObject("ultraCheckEditorSolo.Location")));
            this.ultraCheckEditorSolo.Name = "ultraCheckEditorSolo";
            this.ultraCheckEditorSolo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraCheckEditorSolo.RightToLeft")));
            this.ultraCheckEditorSolo.Size = ((System.Drawing.Size)(resources.GetObject("ultraCheckEditorSolo.Size")));
            this.ultraCheckEditorSolo.Style = Infragistics.Win.EditCheckStyle.Switch;
            this.ultraCheckEditorSolo.TabIndex = ((int)(resources.GetObject("ultraCheckEditorSolo.TabIndex")));
            this.ultraCheckEditorSolo.Text = resources.GetString("ultraCheckEditorSolo.Text");
            this.toolTip1.SetToolTip(this.ultraCheckEditorSolo, resources.GetString("ultraCheckEditorSolo.ToolTip"));
            this.ultraCheckEditorSolo.Visible = ((bool)(resources.GetObject("ultraCheckEditorSolo.Visible")));
            this.ultraCheckEditorSolo.CheckedChanged += new System.EventHandler(this.ultraCheckEditorSolo_CheckedChanged);
            // 
            // ultraCheckEditorMute
            // 
            this.ultraCheckEditorMute.AccessibleDescription = resources.GetString("ultraCheckEditorMute.AccessibleDescription");
            this.ultraCheckEditorMute.AccessibleName = resources.GetString("ultraCheckEditorMute.AccessibleName");
            this.ultraCheckEditorMute.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraCheckEditorMute.Anchor")));
            this.ultraCheckEditorMute.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraCheckEditorMute.BackgroundImage")));
            this.ultraCheckEditorMute.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraCheckEditorMute.Dock")));
            this.ultraCheckEditorMute.Enabled = ((bool)(resources.GetObject("ultraCheckEditorMute.Enabled")));
            this.ultraCheckEditorMute.Font = ((System.Drawing.Font)(resources.GetObject("ultraCheckEditorMute.Font")));
            this.ultraCheckEditorMute.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraCheckEditorMute.ImeMode")));
            this.ultraCheckEditorMute.Location = ((System.Drawing.Point)(resources.GetObject("ultraCheckEditorMute.Location")));
            this.ultraCheckEditorMute.Name = "ultraCheckEditorMute";
            this.ultraCheckEditorMute.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraCheckEditorMute.RightToLeft")));
            this.ultraCheckEditorMute.Size = ((System.Drawing.Size)(resources.GetObject("ultraCheckEditorMute.Size")));
            this.ultraCheckEditorMute.Style = Infragistics.Win.EditCheckStyle.Switch;
            this.ultraCheckEditorMute.TabIndex = ((int)(resources.GetObject("ultraCheckEditorMute.TabIndex")));
            this.ultraCheckEditorMute.Text = resources.GetString("ultraCheckEditorMute.Text");
            this.toolTip1.SetToolTip(this.ultraCheckEditorMute, resources.GetString("ultraCheckEditorMute.ToolTip"));
            this.ultraCheckEditorMute.Visible = ((bool)(resources.GetObject("ultraCheckEditorMute.Visible")));
            this.ultraCheckEditorMute.CheckedChanged += new System.EventHandler(this.ultraCheckEditorMute_CheckedChanged);
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.AccessibleDescription = resources.GetString("ultraLabel1.AccessibleDescription");
            this.ultraLabel1.AccessibleName = resources.GetString("ultraLabel1.AccessibleName");
            this.ultraLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraLabel1.Anchor")));
            this.ultraLabel1.AutoSize = ((bool)(resources.GetObject("ultraLabel1.AutoSize")));
            this.ultraLabel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraLabel1.BackgroundImage")));
            this.ultraLabel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraLabel1.Dock")));
            this.ultraLabel1.Enabled = ((bool)(resources.GetObject("ultraLabel1.Enabled")));
            this.ultraLabel1.Font = ((System.Drawing.Font)(resources.GetObject("ultraLabel1.Font")));
            this.ultraLabel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraLabel1.ImeMode")));
            this.ultraLabel1.Location = ((System.Drawing.Point)(resources.GetObject("ultraLabel1.Location")));
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraLabel1.RightToLeft")));
            this.ultraLabel1.Size = ((System.Drawing.Size)(resources.GetObject("ultraLabel1.Size")));
            this.ultraLabel1.TabIndex = ((int)(resources.GetObject("ultraLabel1.TabIndex")));
            this.ultraLabel1.Text = resources.GetString("ultraLabel1.Text");
            this.toolTip1.SetToolTip(this.ultraLabel1, resources.GetString("ultraLabel1.ToolTip"));
            this.ultraLabel1.Visible = ((bool)(resources.GetObject("ultraLabel1.Visible")));
            // 
            // ultraLabel2
            // 
            this.ultraLabel2.AccessibleDescription = resources.GetString("ultraLabel2.AccessibleDescription");
            this.ultraLabel2.AccessibleName = resources.GetString("ultraLabel2.AccessibleName");
            this.ultraLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraLabel2.Anchor")));
            this.ultraLabel2.AutoSize = ((bool)(resources.GetObject("ultraLabel2.AutoSize")));
            this.ultraLabel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraLabel2.BackgroundImage")));
            this.ultraLabel2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraLabel2.Dock")));
            this.ultraLabel2.Enabled = ((bool)(resources.GetObject("ultraLabel2.Enabled")));
            this.ultraLabel2.Font = ((System.Drawing.Font)(resources.GetObject("ultraLabel2.Font")));
            this.ultraLabel2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraLabel2.ImeMode")));
            this.ultraLabel2.Location = ((System.Drawing.Point)(resources.GetObject("ultraLabel2.Location")));
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraLabel2.RightToLeft")));
            this.ultraLabel2.Size = ((System.Drawing.Size)(resources.GetObject("ultraLabel2.Size")));
            this.ultraLabel2.TabIndex = ((int)(resources.GetObject("ultraLabel2.TabIndex")));
            this.ultraLabel2.Text = resources.GetString("ultraLabel2.Text");
            this.toolTip1.SetToolTip(this.ultraLabel2, resources.GetString("ultraLabel2.ToolTip"));
            this.ultraLabel2.Visible = ((bool)(resources.GetObject("ultraLabel2.Visible")));
            // 
            // trackBar1
            // 
            this.trackBar1.AccessibleDescription = resources.GetString("trackBar1.AccessibleDescription");
            this.trackBar1.AccessibleName = resources.GetString("trackBar1.AccessibleName");
            this.trackBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("trackBar1.Anchor")));
            this.trackBar1.AutoSize = false;
            this.trackBar1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("trackBar1.BackgroundImage")));
            this.trackBar1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("trackBar1.Dock")));
            this.trackBar1.Enabled = ((bool)(resources.GetObject("trackBar1.Enabled")));
            this.trackBar1.Font = ((System.Drawing.Font)(resources.GetObject("trackBar1.Font")));
            this.trackBar1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("trackBar1.ImeMode")));
            this.trackBar1.Location = ((System.Drawing.Point)(resources.GetObject("trackBar1.Location")));
            this.trackBar1.Maximum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Orientation = ((System.Windows.Forms.Orientation)(resources.GetObject("trackBar1.Orientation")));
            this.trackBar1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("trackBar1.RightToLeft")));
            this.trackBar1.Size = ((System.Drawing.Size)(resources.GetObject("trackBar1.Size")));
            this.trackBar1.TabIndex = ((int)(resources.GetObject("trackBar1.TabIndex")));
            this.trackBar1.Text = resources.GetString("trackBar1.Text");
            this.trackBar1.TickFrequency = 10;
            this.toolTip1.SetToolTip(this.trackBar1, resources.GetString("trackBar1.ToolTip"));
            this.trackBar1.Visible = ((bool)(resources.GetObject("trackBar1.Visible")));
            this.trackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            this.trackBar1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseDown);
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // trackBar2
            // 
            this.trackBar2.AccessibleDescription = resources.GetString("trackBar2.AccessibleDescription");
            this.trackBar2.AccessibleName = resources.GetString("trackBar2.AccessibleName");
            this.trackBar2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("trackBar2.Anchor")));
            this.trackBar2.AutoSize = false;
            this.trackBar2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("trackBar2.BackgroundImage")));
            this.trackBar2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("trackBar2.Dock")));
            this.trackBar2.Enabled = ((bool)(resources.GetObject("trackBar2.Enabled")));
            this.trackBar2.Font = ((System.Drawing.Font)(resources.GetObject("trackBar2.Font")));
            this.trackBar2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("trackBar2.ImeMode")));
            this.trackBar2.Location = ((System.Drawing.Point)(resources.GetObject("trackBar2.Location")));
            this.trackBar2.Maximum = 100;
            this.trackBar2.Name = "trackBar2";
            this.trackBar2.Orientation = ((System.Windows.Forms.Orientation)(resources.GetObject("trackBar2.Orientation")));
            this.trackBar2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("trackBar2.RightToLeft")));
            this.trackBar2.Size = ((System.Drawing.Size)(resources.GetObject("trackBar2.Size")));
            this.trackBar2.TabIndex = ((int)(resources.GetObject("trackBar2.TabIndex")));
            this.trackBar2.Text = resources.GetString("trackBar2.Text");
            this.trackBar2.TickFrequency = 10;
            this.toolTip1.SetToolTip(this.trackBar2, resources.GetString("trackBar2.ToolTip"));
            this.trackBar2.Visible = ((bool)(resources.GetObject("trackBar2.Visible")));
            this.trackBar2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
            this.trackBar2.ValueChanged += new System.EventHandler(this.trackBar2_ValueChanged);
            this.trackBar2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseDown);
            this.trackBar2.Scroll += new System.EventHandler(this.trackBar2_Scroll);
            // 
            // ultraProgressBar1
            // 
            this.ultraProgressBar1.AccessibleDescription = resources.GetString("ultraProgressBar1.AccessibleDescription");
            this.ultraProgressBar1.AccessibleName = resources.GetString("ultraProgressBar1.AccessibleName");
            this.ultraProgressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraProgressBar1.Anchor")));
            this.ultraProgressBar1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraProgressBar1.BackgroundImage")));
            this.ultraProgressBar1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraProgressBar1.Dock")));
            this.ultraProgressBar1.Enabled = ((bool)(resources.GetObject("ultraProgressBar1.Enabled")));
            this.ultraProgressBar1.Font = ((System.Drawing.Font)(resources.GetObject("ultraProgressBar1.Font")));
            this.ultraProgressBar1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraProgressBar1.ImeMode")));
            this.ultraProgressBar1.Location = ((System.Drawing.Point)(resources.GetObject("ultraProgressBar1.Location")));
            this.ultraProgressBar1.Name = "ultraProgressBar1";
            this.ultraProgressBar1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.ultraProgressBar1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraProgressBar1.RightToLeft")));
            this.ultraProgressBar1.Size = ((System.Drawing.Size)(resources.GetObject("ultraProgressBar1.Size")));
            this.ultraProgressBar1.TabIndex = ((int)(resources.GetObject("ultraProgressBar1.TabIndex")));
            this.ultraProgressBar1.Text = resources.GetString("ultraProgressBar1.Text");
            this.ultraProgressBar1.TextVisible = false;
            this.toolTip1.SetToolTip(this.ultraProgressBar1, resources.GetString("ultraProgressBar1.ToolTip"));
            this.ultraProgressBar1.Value = 50;
            this.ultraProgressBar1.Visible = ((bool)(resources.GetObject("ultraProgressBar1.Visible")));
            // 
            // ultraLabelLeft
            // 
            this.ultraLabelLeft.AccessibleDescription = resources.GetString("ultraLabelLeft.AccessibleDescription");
            this.ultraLabelLeft.AccessibleName = resources.GetString("ultraLabelLeft.AccessibleName");
            this.ultraLabelLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraLabelLeft.Anchor")));
            this.ultraLabelLeft.AutoSize = ((bool)(resources.GetObject("ultraLabelLeft.AutoSize")));
            this.ultraLabelLeft.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraLabelLeft.BackgroundImage")));
            this.ultraLabelLeft.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraLabelLeft.Dock")));
            this.ultraLabelLeft.Enabled = ((bool)(resources.GetObject("ultraLabelLeft.Enabled")));
            this.ultraLabelLeft.Font = ((System.Drawing.Font)(resources.GetObject("ultraLabelLeft.Font")));
            this.ultraLabelLeft.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraLabelLeft.ImeMode")));
            this.ultraLabelLeft.Location = ((System.Drawing.Point)(resources.GetObject("ultraLabelLeft.Location")));
            this.ultraLabelLeft.Name = "ultraLabelLeft";
            this.ultraLabelLeft.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraLabelLeft.RightToLeft")));
            this.ultraLabelLeft.Size = ((System.Drawing.Size)(resources.GetObject("ultraLabelLeft.Size")));
            this.ultraLabelLeft.TabIndex = ((int)(resources.GetObject("ultraLabelLeft.TabIndex")));
            this.ultraLabelLeft.Text = resources.GetString("ultraLabelLeft.Text");
            this.toolTip1.SetToolTip(this.ultraLabelLeft, resources.GetString("ultraLabelLeft.ToolTip"));
            this.ultraLabelLeft.Visible = ((bool)(resources.GetObject("ultraLabelLeft.Visible")));
            // 
            // ultraLabelRight
            // 
            this.ultraLabelRight.AccessibleDescription = resources.GetString("ultraLabelRight.AccessibleDescription");
            this.ultraLabelRight.AccessibleName = resources.GetString("ultraLabelRight.AccessibleName");
            this.ultraLabelRight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraLabelRight.Anchor")));
            this.ultraLabelRight.AutoSize = ((bool)(resources.GetObject("ultraLabelRight.AutoSize")));
            this.ultraLabelRight.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraLabelRight.BackgroundImage")));
            this.ultraLabelRight.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraLabelRight.Dock")));
            this.ultraLabelRight.Enabled = ((bool)(resources.GetObject("ultraLabelRight.Enabled")));
            this.ultraLabelRight.Font = ((System.Drawing.Font)(resources.GetObject("ultraLabelRight.Font")));
            this.ultraLabelRight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraLabelRight.ImeMode")));
            this.ultraLabelRight.Location = ((System.Drawing.Point)(resources.GetObject("ultraLabelRight.Location")));
            this.ultraLabelRight.Name = "ultraLabelRight";
            this.ultraLabelRight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraLabelRight.RightToLeft")));
            this.ultraLabelRight.Size = ((System.Drawing.Size)(resources.GetObject("ultraLabelRight.Size")));
            this.ultraLabelRight.TabIndex = ((int)(resources.GetObject("ultraLabelRight.TabIndex")));
            this.ultraLabelRight.Text = resources.GetString("ultraLabelRight.Text");
            this.toolTip1.SetToolTip(this.ultraLabelRight, resources.GetString("ultraLabelRight.ToolTip"));
            this.ultraLabelRight.Visible = ((bool)(resources.GetObject("ultraLabelRight.Visible")));
            // 
            // UCChannel
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.ultraLabelRight);
            this.Controls.Add(this.ultraLabelLeft);
            this.Controls.Add(this.ultraProgressBar1);
            this.Controls.Add(this.trackBar2);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.ultraCheckEditorMute);
            this.Controls.Add(this.ultraCheckEditorSolo);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "UCChannel";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorSolo;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorMute;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.TrackBar trackBar2;
        private Infragistics.Win.UltraWinProgressBar.UltraProgressBar ultraProgressBar1;
        private System.Windows.Forms.ToolTip toolTip1;
        private Infragistics.Win.Misc.UltraLabel ultraLabelLeft;
        private Infragistics.Win.Misc.UltraLabel ultraLabelRight;
    }
}
