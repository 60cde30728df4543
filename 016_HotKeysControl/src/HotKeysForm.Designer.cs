namespace HotKeysControl
{
    partial class HotKeysForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.Misc.UltraButton btnOk;
        private Infragistics.Win.Misc.UltraButton btnCancel;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.Label labelRewindBackward;
        private System.Windows.Forms.TextBox textBoxStop;
        private System.Windows.Forms.Label labelStop;
        private System.Windows.Forms.TextBox textBoxPlayPause;
        private System.Windows.Forms.Label labelPlayPause;
        private System.Windows.Forms.TextBox textBoxRewindForward;
        private System.Windows.Forms.TextBox textBoxRewindBackward;
        private System.Windows.Forms.Label labelRewindForward;
        private Infragistics.Win.Misc.UltraButton btnDefault;
        private HotKeys m_current_hotkeys;
        private System.Windows.Forms.TextBox textBoxDeaccelerate;
        private System.Windows.Forms.TextBox textBoxAccelerate;
        private System.Windows.Forms.Label labelDeaccelerate;
        private System.Windows.Forms.Label labelAccelerate;
        private System.Windows.Forms.TextBox textBoxRing;
        private System.Windows.Forms.Label labelRing;
        private System.Windows.Forms.TextBox textBoxGoToText;
        private System.Windows.Forms.Label labelGoToText;
        private System.Windows.Forms.TextBox textBoxPlayFromRightBm;
        private System.Windows.Forms.Label labelPlayFromRightBm;
        private System.Windows.Forms.TextBox textBoxPlayFromLeftBm;
        private System.Windows.Forms.Label labelPlayFromLeftBm;
        private System.Windows.Forms.ToolTip toolTip1;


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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HotKeysForm));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.btnOk = new Infragistics.Win.Misc.UltraButton();
            this.btnCancel = new Infragistics.Win.Misc.UltraButton();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.textBoxRing = new System.Windows.Forms.TextBox();
            this.labelRing = new System.Windows.Forms.Label();
            this.textBoxGoToText = new System.Windows.Forms.TextBox();
            this.labelGoToText = new System.Windows.Forms.Label();
            this.textBoxPlayFromRightBm = new System.Windows.Forms.TextBox();
            this.labelPlayFromRightBm = new System.Windows.Forms.Label();
            this.textBoxPlayFromLeftBm = new System.Windows.Forms.TextBox();
            this.labelPlayFromLeftBm = new System.Windows.Forms.Label();
            this.textBoxDeaccelerate = new System.Windows.Forms.TextBox();
            this.textBoxAccelerate = new System.Windows.Forms.TextBox();
            this.labelDeaccelerate = new System.Windows.Forms.Label();
            this.labelAccelerate = new System.Windows.Forms.Label();
            this.textBoxRewindForward = new System.Windows.Forms.TextBox();
            this.textBoxRewindBackward = new System.Windows.Forms.TextBox();
            this.labelRewindForward = new System.Windows.Forms.Label();
            this.labelRewindBackward = new System.Windows.Forms.Label();
            this.textBoxStop = new System.Windows.Forms.TextBox();
            this.labelStop = new System.Windows.Forms.Label();
            this.textBoxPlayPause = new System.Windows.Forms.TextBox();
            this.labelPlayPause = new System.Windows.Forms.Label();
            this.btnDefault = new Infragistics.Win.Misc.UltraButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            appearance1.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnOk.Appearance = appearance1;
            this.btnOk.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonButton;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            appearance2.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnCancel.Appearance = appearance2;
            this.btnCancel.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonButton;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.textBoxRing);
            this.groupBox.Controls.Add(this.labelRing);
            this.groupBox.Controls.Add(this.textBoxGoToText);
            this.groupBox.Controls.Add(this.labelGoToText);
            this.groupBox.Controls.Add(this.textBoxPlayFromRightBm);
            this.groupBox.Controls.Add(this.labelPlayFromRightBm);
            this.groupBox.Controls.Add(this.textBoxPlayFromLeftBm);
            this.groupBox.Controls.Add(this.labelPlayFromLeftBm);
            this.groupBox.Controls.Add(this.textBoxDeaccelerate);
            this.groupBox.Controls.Add(this.textBoxAccelerate);
            this.groupBox.Controls.Add(this.labelDeaccelerate);
            this.groupBox.Controls.Add(this.labelAccelerate);
            this.groupBox.Controls.Add(this.textBoxRewindForward);
            this.groupBox.Controls.Add(this.textBoxRewindBackward);
            this.groupBox.Controls.Add(this.labelRewindForward);
            this.groupBox.Controls.Add(this.labelRewindBackward);
            this.groupBox.Controls.Add(this.textBoxStop);
            this.groupBox.Controls.Add(this.labelStop);
            this.groupBox.Controls.Add(this.textBoxPlayPause);
            this.groupBox.Controls.Add(this.labelPlayPause);
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // textBoxRing
            // 
            this.textBoxRing.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxRing.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxRing.CausesValidation = false;
            this.textBoxRing.HideSelection = false;
            resources.ApplyResources(this.textBoxRing, "textBoxRing");
            this.textBoxRing.Name = "textBoxRing";
            this.textBoxRing.TabStop = false;
            this.textBoxRing.Tag = "5";
            this.toolTip1.SetToolTip(this.textBoxRing, resources.GetString("textBoxRing.ToolTip"));
            this.textBoxRing.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxRing.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxRing.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelRing
            // 
            resources.ApplyResources(this.labelRing, "labelRing");
            this.labelRing.Name = "labelRing";
            this.toolTip1.SetToolTip(this.labelRing, resources.GetString("labelRing.ToolTip"));
            // 
            // textBoxGoToText
            // 
            this.textBoxGoToText.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxGoToText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxGoToText.CausesValidation = false;
            this.textBoxGoToText.HideSelection = false;
            resources.ApplyResources(this.textBoxGoToText, "textBoxGoToText");
            this.textBoxGoToText.Name = "textBoxGoToText";
            this.textBoxGoToText.TabStop = false;
            this.textBoxGoToText.Tag = "5";
            this.toolTip1.SetToolTip(this.textBoxGoToText, resources.GetString("textBoxGoToText.ToolTip"));
            this.textBoxGoToText.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxGoToText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxGoToText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelGoToText
            // 
            resources.ApplyResources(this.labelGoToText, "labelGoToText");
            this.labelGoToText.Name = "labelGoToText";
            this.toolTip1.SetToolTip(this.labelGoToText, resources.GetString("labelGoToText.ToolTip"));
            // 
            // textBoxPlayFromRightBm
            // 
            this.textBoxPlayFromRightBm.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPlayFromRightBm.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxPlayFromRightBm.CausesValidation = false;
            this.textBoxPlayFromRightBm.HideSelection = false;
            resources.ApplyResources(this.textBoxPlayFromRightBm, "textBoxPlayFromRightBm");
            this.textBoxPlayFromRightBm.Name = "textBoxPlayFromRightBm";
            this.textBoxPlayFromRightBm.TabStop = false;
            this.textBoxPlayFromRightBm.Tag = "5";
            this.toolTip1.SetToolTip(this.textBoxPlayFromRightBm, resources.GetString("textBoxPlayFromRightBm.ToolTip"));
            this.textBoxPlayFromRightBm.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxPlayFromRightBm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxPlayFromRightBm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelPlayFromRightBm
            // 
            resources.ApplyResources(this.labelPlayFromRightBm, "labelPlayFromRightBm");
            this.labelPlayFromRightBm.Name = "labelPlayFromRightBm";
            this.toolTip1.SetToolTip(this.labelPlayFromRightBm, resources.GetString("labelPlayFromRightBm.ToolTip"));
            // 
            // textBoxPlayFromLeftBm
            // 
            this.textBoxPlayFromLeftBm.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPlayFromLeftBm.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxPlayFromLeftBm.CausesValidation = false;
            this.textBoxPlayFromLeftBm.HideSelection = false;
            resources.ApplyResources(this.textBoxPlayFromLeftBm, "textBoxPlayFromLeftBm");
            this.textBoxPlayFromLeftBm.Name = "textBoxPlayFromLeftBm";
            this.textBoxPlayFromLeftBm.TabStop = false;
            this.textBoxPlayFromLeftBm.Tag = "5";
            this.toolTip1.SetToolTip(this.textBoxPlayFromLeftBm, resources.GetString("textBoxPlayFromLeftBm.ToolTip"));
            this.textBoxPlayFromLeftBm.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxPlayFromLeftBm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxPlayFromLeftBm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelPlayFromLeftBm
            // 
            resources.ApplyResources(this.labelPlayFromLeftBm, "labelPlayFromLeftBm");
            this.labelPlayFromLeftBm.Name = "labelPlayFromLeftBm";
            this.toolTip1.SetToolTip(this.labelPlayFromLeftBm, resources.GetString("labelPlayFromLeftBm.ToolTip"));
            // 
            // textBoxDeaccelerate
            // 
            this.textBoxDeaccelerate.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxDeaccelerate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxDeaccelerate.CausesValidation = false;
            this.textBoxDeaccelerate.HideSelection = false;
            resources.ApplyResources(this.textBoxDeaccelerate, "textBoxDeaccelerate");
            this.textBoxDeaccelerate.Name = "textBoxDeaccelerate";
            this.textBoxDeaccelerate.TabStop = false;
            this.textBoxDeaccelerate.Tag = "6";
            this.toolTip1.SetToolTip(this.textBoxDeaccelerate, resources.GetString("textBoxDeaccelerate.ToolTip"));
            this.textBoxDeaccelerate.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxDeaccelerate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxDeaccelerate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // textBoxAccelerate
            // 
            this.textBoxAccelerate.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxAccelerate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxAccelerate.CausesValidation = false;
            this.textBoxAccelerate.HideSelection = false;
            resources.ApplyResources(this.textBoxAccelerate, "textBoxAccelerate");
            this.textBoxAccelerate.Name = "textBoxAccelerate";
            this.textBoxAccelerate.TabStop = false;
            this.textBoxAccelerate.Tag = "5";
            this.toolTip1.SetToolTip(this.textBoxAccelerate, resources.GetString("textBoxAccelerate.ToolTip"));
            this.textBoxAccelerate.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxAccelerate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxAccelerate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelDeaccelerate
            // 
            resources.ApplyResources(this.labelDeaccelerate, "labelDeaccelerate");
            this.labelDeaccelerate.Name = "labelDeaccelerate";
            this.toolTip1.SetToolTip(this.labelDeaccelerate, resources.GetString("labelDeaccelerate.ToolTip"));
            // 
            // labelAccelerate
            // 
            resources.ApplyResources(this.labelAccelerate, "labelAccelerate");
            this.labelAccelerate.Name = "labelAccelerate";
            this.toolTip1.SetToolTip(this.labelAccelerate, resources.GetString("labelAccelerate.ToolTip"));
            // 
            // textBoxRewindForward
            // 
            this.textBoxRewindForward.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxRewindForward.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxRewindForward.CausesValidation = false;
            this.textBoxRewindForward.HideSelection = false;
            resources.ApplyResources(this.textBoxRewindForward, "textBoxRewindForward");
            this.textBoxRewindForward.Name = "textBoxRewindForward";
            this.textBoxRewindForward.TabStop = false;
            this.textBoxRewindForward.Tag = "6";
            this.toolTip1.SetToolTip(this.textBoxRewindForward, resources.GetString("textBoxRewindForward.ToolTip"));
            this.textBoxRewindForward.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxRewindForward.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxRewindForward.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // textBoxRewindBackward
            // 
            this.textBoxRewindBackward.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxRewindBackward.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxRewindBackward.CausesValidation = false;
            this.textBoxRewindBackward.HideSelection = false;
            resources.ApplyResources(this.textBoxRewindBackward, "textBoxRewindBackward");
            this.textBoxRewindBackward.Name = "textBoxRewindBackward";
            this.textBoxRewindBackward.TabStop = false;
            this.textBoxRewindBackward.Tag = "5";
            this.toolTip1.SetToolTip(this.textBoxRewindBackward, resources.GetString("textBoxRewindBackward.ToolTip"));
            this.textBoxRewindBackward.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxRewindBackward.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxRewindBackward.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelRewindForward
            // 
            resources.ApplyResources(this.labelRewindForward, "labelRewindForward");
            this.labelRewindForward.Name = "labelRewindForward";
            this.toolTip1.SetToolTip(this.labelRewindForward, resources.GetString("labelRewindForward.ToolTip"));
            // 
            // labelRewindBackward
            // 
            resources.ApplyResources(this.labelRewindBackward, "labelRewindBackward");
            this.labelRewindBackward.Name = "labelRewindBackward";
            this.toolTip1.SetToolTip(this.labelRewindBackward, resources.GetString("labelRewindBackward.ToolTip"));
            // 
            // textBoxStop
            // 
            this.textBoxStop.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxStop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxStop.CausesValidation = false;
            this.textBoxStop.HideSelection = false;
            resources.ApplyResources(this.textBoxStop, "textBoxStop");
            this.textBoxStop.Name = "textBoxStop";
            this.textBoxStop.TabStop = false;
            this.textBoxStop.Tag = "1";
            this.toolTip1.SetToolTip(this.textBoxStop, resources.GetString("textBoxStop.ToolTip"));
            this.textBoxStop.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxStop.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxStop.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelStop
            // 
            resources.ApplyResources(this.labelStop, "labelStop");
            this.labelStop.Name = "labelStop";
            this.toolTip1.SetToolTip(this.labelStop, resources.GetString("labelStop.ToolTip"));
            // 
            // textBoxPlayPause
            // 
            this.textBoxPlayPause.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPlayPause.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxPlayPause.CausesValidation = false;
            this.textBoxPlayPause.HideSelection = false;
            resources.ApplyResources(this.textBoxPlayPause, "textBoxPlayPause");
            this.textBoxPlayPause.Name = "textBoxPlayPause";
            this.textBoxPlayPause.TabStop = false;
            this.textBoxPlayPause.Tag = "0";
            this.toolTip1.SetToolTip(this.textBoxPlayPause, resources.GetString("textBoxPlayPause.ToolTip"));
            this.textBoxPlayPause.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            this.textBoxPlayPause.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxPlayPause.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelPlayPause
            // 
            resources.ApplyResources(this.labelPlayPause, "labelPlayPause");
            this.labelPlayPause.Name = "labelPlayPause";
            this.toolTip1.SetToolTip(this.labelPlayPause, resources.GetString("labelPlayPause.ToolTip"));
            // 
            // btnDefault
            // 
            resources.ApplyResources(this.btnDefault, "btnDefault");
            appearance3.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnDefault.Appearance = appearance3;
            this.btnDefault.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonButton;
            this.btnDefault.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // HotKeysForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HotKeysForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
