namespace TranscrAddin.Forms
{
    partial class OptionsForm
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            this.buttonOK = new Infragistics.Win.Misc.UltraButton();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonDown = new Infragistics.Win.Misc.UltraButton();
            this.buttonUp = new Infragistics.Win.Misc.UltraButton();
            this.buttonDelete = new Infragistics.Win.Misc.UltraButton();
            this.buttonAdd = new Infragistics.Win.Misc.UltraButton();
            this.listBoxSpeakers = new Infragistics.Win.IGControls.IGListBox();
            this.textBoxName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraButtonPedalSettings = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonHotkeysSettings = new Infragistics.Win.Misc.UltraButton();
            this.groupBoxSpeakers = new Infragistics.Win.Misc.UltraGroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panelPedalSettings = new System.Windows.Forms.Panel();
            this.panelVNSettings = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxSpeakers)).BeginInit();
            this.groupBoxSpeakers.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsVistaButton;
            this.buttonOK.CausesValidation = false;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.HotTracking = true;
            this.buttonOK.Name = "buttonOK";
            this.toolTip1.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsVistaButton;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.HotTracking = true;
            this.buttonCancel.Name = "buttonCancel";
            this.toolTip1.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
            // 
            // buttonDown
            // 
            appearance11.Cursor = System.Windows.Forms.Cursors.Default;
            this.buttonDown.Appearance = appearance11;
            this.buttonDown.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            this.buttonDown.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.HotTracking = true;
            this.buttonDown.Name = "buttonDown";
            this.toolTip1.SetToolTip(this.buttonDown, resources.GetString("buttonDown.ToolTip"));
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonUp
            // 
            appearance12.Cursor = System.Windows.Forms.Cursors.Default;
            this.buttonUp.Appearance = appearance12;
            this.buttonUp.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            this.buttonUp.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.HotTracking = true;
            this.buttonUp.Name = "buttonUp";
            this.toolTip1.SetToolTip(this.buttonUp, resources.GetString("buttonUp.ToolTip"));
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.HotTracking = true;
            this.buttonDelete.Name = "buttonDelete";
            this.toolTip1.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.HotTracking = true;
            this.buttonAdd.Name = "buttonAdd";
            this.toolTip1.SetToolTip(this.buttonAdd, resources.GetString("buttonAdd.ToolTip"));
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // listBoxSpeakers
            // 
            this.listBoxSpeakers.AllowDrop = true;
            this.listBoxSpeakers.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.listBoxSpeakers, "listBoxSpeakers");
            this.listBoxSpeakers.Name = "listBoxSpeakers";
            this.listBoxSpeakers.TabStop = false;
            this.toolTip1.SetToolTip(this.listBoxSpeakers, resources.GetString("listBoxSpeakers.ToolTip"));
            // 
            // textBoxName
            // 
            this.textBoxName.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Standard;
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.MaxLength = 15;
            this.textBoxName.Name = "textBoxName";
            this.toolTip1.SetToolTip(this.textBoxName, resources.GetString("textBoxName.ToolTip"));
            // 
            // ultraButtonPedalSettings
            // 
            appearance13.Cursor = System.Windows.Forms.Cursors.Default;
            this.ultraButtonPedalSettings.Appearance = appearance13;
            this.ultraButtonPedalSettings.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            this.ultraButtonPedalSettings.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.ultraButtonPedalSettings, "ultraButtonPedalSettings");
            this.ultraButtonPedalSettings.HotTracking = true;
            this.ultraButtonPedalSettings.Name = "ultraButtonPedalSettings";
            this.toolTip1.SetToolTip(this.ultraButtonPedalSettings, resources.GetString("ultraButtonPedalSettings.ToolTip"));
            this.ultraButtonPedalSettings.Click += new System.EventHandler(this.ultraButtonPedalSettings_Click);
            // 
            // ultraButtonHotkeysSettings
            // 
            appearance14.Cursor = System.Windows.Forms.Cursors.Default;
            this.ultraButtonHotkeysSettings.Appearance = appearance14;
            this.ultraButtonHotkeysSettings.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            this.ultraButtonHotkeysSettings.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.ultraButtonHotkeysSettings, "ultraButtonHotkeysSettings");
            this.ultraButtonHotkeysSettings.HotTracking = true;
            this.ultraButtonHotkeysSettings.Name = "ultraButtonHotkeysSettings";
            this.toolTip1.SetToolTip(this.ultraButtonHotkeysSettings, resources.GetString("ultraButtonHotkeysSettings.ToolTip"));
            this.ultraButtonHotkeysSettings.Click += new System.EventHandler(this.ultraButtonHotkeysSettings_Click);
            // 
            // groupBoxSpeakers
            // 
            resources.ApplyResources(this.groupBoxSpeakers, "groupBoxSpeakers");
            this.groupBoxSpeakers.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxSpeakers.Controls.Add(this.buttonDown);
            this.groupBoxSpeakers.Controls.Add(this.buttonUp);
            this.groupBoxSpeakers.Controls.Add(this.buttonDelete);
            this.groupBoxSpeakers.Controls.Add(this.buttonAdd);
            this.groupBoxSpeakers.Controls.Add(this.listBoxSpeakers);
            this.groupBoxSpeakers.Controls.Add(this.textBoxName);
            this.groupBoxSpeakers.Name = "groupBoxSpeakers";
            this.groupBoxSpeakers.SupportThemes = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.groupBoxSpeakers);
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.ultraButtonPedalSettings);
            this.panel2.Controls.Add(this.ultraButtonHotkeysSettings);
            this.panel2.Controls.Add(this.buttonOK);
            this.panel2.Controls.Add(this.buttonCancel);
            this.panel2.Name = "panel2";
            // 
            // panelPedalSettings
            // 
            resources.ApplyResources(this.panelPedalSettings, "panelPedalSettings");
            this.panelPedalSettings.Name = "panelPedalSettings";
            // 
            // panelVNSettings
            // 
            resources.ApplyResources(this.panelVNSettings, "panelVNSettings");
            this.panelVNSettings.Name = "panelVNSettings";
            // 
            // OptionsForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelPedalSettings);
            this.Controls.Add(this.panelVNSettings);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OptionsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.textBoxName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxSpeakers)).EndInit();
            this.groupBoxSpeakers.ResumeLayout(false);
            this.groupBoxSpeakers.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.Misc.UltraButton buttonOK;
        private Infragistics.Win.Misc.UltraButton buttonCancel;
        private System.Windows.Forms.ToolTip toolTip1;
        private Infragistics.Win.Misc.UltraGroupBox groupBoxSpeakers;
        private Infragistics.Win.Misc.UltraButton buttonDown;
        private Infragistics.Win.Misc.UltraButton buttonUp;
        private Infragistics.Win.Misc.UltraButton buttonDelete;
        private Infragistics.Win.Misc.UltraButton buttonAdd;
        private Infragistics.Win.IGControls.IGListBox listBoxSpeakers;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor textBoxName;
        private Infragistics.Win.Misc.UltraButton ultraButtonPedalSettings;
        private Infragistics.Win.Misc.UltraButton ultraButtonHotkeysSettings;
        private ModificationFlags _modificationFlags;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panelVNSettings;
        private System.Windows.Forms.Panel panelPedalSettings;
    }
}
