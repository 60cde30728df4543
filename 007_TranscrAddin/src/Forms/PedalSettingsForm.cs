/*
 * Dialog that edits a PedalSettings object supplied by the caller, together with the array of
 * detected pedal devices. On Load it fills the device combo and the three button-operation combos
 * from that data, then attaches the selection handlers. After that, every operation change removes
 * duplicate assignments among the three buttons and shows or hides the playback-mode controls. The
 * "installed" check box drives which controls are enabled. The settings object is written only
 * when OK is clicked, and the dialog closes through the buttons' DialogResult values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using LogLib;
using PedalsProcessing;

namespace TranscrAddin.Forms
{
    /// <summary>
    /// Modal settings window; the caller reads the edited values back from the same PedalSettings
    /// instance it passed in.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PedalSettingsForm : Form
    {
        private Infragistics.Win.Misc.UltraGroupBox _ultraGroupPedalButtonsOperations;
        private Infragistics.Win.Misc.UltraLabel ultraLabelRight;
        private Infragistics.Win.Misc.UltraLabel ultraLabelLeft;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxLeftOperations;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxRightOperations;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxCOM;
        private PictureBox picturePedal;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBoxInstall;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckPedalInstalled;
        private Infragistics.Win.Misc.UltraLabel labelDescription;
        private Infragistics.Win.Misc.UltraButton buttonCancel;
        private Infragistics.Win.Misc.UltraButton buttonOK;
        
        /// <summary>
        /// Device list whose order defines the item indexes of comboBoxCOM, so combo indexes and
        /// array indexes refer to the same device.
        /// </summary>
        private readonly PedalInformation[] _deviceList;
        /// <summary>
        /// Settings object that is read on Load and overwritten in buttonOK_Click.
        /// </summary>
        private readonly PedalSettings m_pedalSettings;
        private ToolTip toolTip1;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet ultraOptionSetTriggerMode;
        private Infragistics.Win.Misc.UltraLabel ultraLabelPlaybackMode;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxMiddleOperations;
        private Infragistics.Win.Misc.UltraLabel labelRollbackDuration;
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor textBoxRollbackDuration;

        /// <summary>
        /// Both fields must be set before InitializeComponent, because the Load handler wired there
        /// reads them.
        /// </summary>
        public PedalSettingsForm(PedalSettings _pedalSettings, PedalInformation[] deviceList)
        {
            m_pedalSettings = _pedalSettings;
            _deviceList = deviceList;
            InitializeComponent();
           
        }

        /// <summary>
        /// Builds the controls from resources, wires the Load, OK, check-box and rollback
        /// ValueChanged events, and gives the trigger option set two items with data values 0 and
        /// 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TranscrAddin.Forms.PedalSettingsForm));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this._ultraGroupPedalButtonsOperations = new Infragistics.Win.Misc.UltraGroupBox();
            this.comboBoxMiddleOperations = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.textBoxRollbackDuration = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.labelRollbackDuration = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelPlaybackMode = new Infragistics.Win.Misc.UltraLabel();
            this.ultraOptionSetTriggerMode = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.comboBoxRightOperations = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.comboBoxLeftOperations = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraLabelRight = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelLeft = new Infragistics.Win.Misc.UltraLabel();
            this.labelDescription = new Infragistics.Win.Misc.UltraLabel();
            this.picturePedal = new System.Windows.Forms.PictureBox();
            this.ultraGroupBoxInstall = new Infragistics.Win.Misc.UltraGroupBox();
            this.comboBoxCOM = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraCheckPedalInstalled = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.buttonOK = new Infragistics.Win.Misc.UltraButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._ultraGroupPedalButtonsOperations)).BeginInit();
            this._ultraGroupPedalButtonsOperations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxMiddleOperations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRollbackDuration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetTriggerMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxRightOperations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxLeftOperations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picturePedal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxInstall)).BeginInit();
            this.ultraGroupBoxInstall.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxCOM)).BeginInit();
            this.SuspendLayout();
            // 
            // _ultraGroupPedalButtonsOperations
            // 
            resources.ApplyResources(this._ultraGroupPedalButtonsOperations, "_ultraGroupPedalButtonsOperations");
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.comboBoxMiddleOperations);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.ultraLabel1);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.textBoxRollbackDuration);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.labelRollbackDuration);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.ultraLabelPlaybackMode);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.ultraOptionSetTriggerMode);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.comboBoxRightOperations);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.comboBoxLeftOperations);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.ultraLabelRight);
            this._ultraGroupPedalButtonsOperations.Controls.Add(this.ultraLabelLeft);
            this._ultraGroupPedalButtonsOperations.Name = "_ultraGroupPedalButtonsOperations";
            this._ultraGroupPedalButtonsOperations.SupportThemes = false;
            this.toolTip1.SetToolTip(this._ultraGroupPedalButtonsOperations, resources.GetString("_ultraGroupPedalButtonsOperations.ToolTip"));
            // 
            // comboBoxMiddleOperations
            // 
            resources.ApplyResources(this.comboBoxMiddleOperations, "comboBoxMiddleOperations");
            this.comboBoxMiddleOperations.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPCommand;
            this.comboBoxMiddleOperations.DisplayMember = "";
            this.comboBoxMiddleOperations.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Standard;
            this.comboBoxMiddleOperations.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.comboBoxMiddleOperations.MaxLength = 0;
            this.comboBoxMiddleOperations.Name = "comboBoxMiddleOperations";
            this.toolTip1.SetToolTip(this.comboBoxMiddleOperations, resources.GetString("comboBoxMiddleOperations.ToolTip"));
            this.comboBoxMiddleOperations.ValueMember = "";
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            this.toolTip1.SetToolTip(this.ultraLabel1, resources.GetString("ultraLabel1.ToolTip"));
            // 
            // textBoxRollbackDuration
            // 
            resources.ApplyResources(this.textBoxRollbackDuration, "textBoxRollbackDuration");
            this.textBoxRollbackDuration.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPSpinner;
            this.textBoxRollbackDuration.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Standard;
            this.textBoxRollbackDuration.FlatMode = true;
            this.textBoxRollbackDuration.FormatString = "##0.0";
            this.textBoxRollbackDuration.MaskInput = "nn.n";
            this.textBoxRollbackDuration.MaxValue = 100;
            this.textBoxRollbackDuration.MinValue = 0;
            this.textBoxRollbackDuration.Name = "textBoxRollbackDuration";
            this.textBoxRollbackDuration.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Decimal;
            this.textBoxRollbackDuration.PromptChar = ' ';
            this.toolTip1.SetToolTip(this.textBoxRollbackDuration, resources.GetString("textBoxRollbackDuration.ToolTip"));
            this.textBoxRollbackDuration.ValueChanged += new System.EventHandler(this.textBoxRollbackDuration_ValueChanged);
            // 
            // labelRollbackDuration
            // 
            resources.ApplyResources(this.labelRollbackDuration, "labelRollbackDuration");
            this.labelRollbackDuration.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.None;
            this.labelRollbackDuration.BorderStyleOuter = Infragistics.Win.UIElementBorderStyle.None;
            this.labelRollbackDuration.Name = "labelRollbackDuration";
            this.toolTip1.SetToolTip(this.labelRollbackDuration, resources.GetString("labelRollbackDuration.ToolTip"));
            // 
            // ultraLabelPlaybackMode
            // 
            resources.ApplyResources(this.ultraLabelPlaybackMode, "ultraLabelPlaybackMode");
            appearance1.TextHAlign = Infragistics.Win.HAlign.Center;
            appearance1.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.ultraLabelPlaybackMode.Appearance = appearance1;
            this.ultraLabelPlaybackMode.Name = "ultraLabelPlaybackMode";
            this.toolTip1.SetToolTip(this.ultraLabelPlaybackMode, resources.GetString("ultraLabelPlaybackMode.ToolTip"));
            // 
            // ultraOptionSetTriggerMode
            // 
            resources.ApplyResources(this.ultraOptionSetTriggerMode, "ultraOptionSetTriggerMode");
            appearance3.FontData.BoldAsString = resources.GetString("resource.BoldAsString");
            appearance3.FontData.ItalicAsString = resources.GetString("resource.ItalicAsString");
            appearance3.FontData.Name = resources.GetString("resource.Name");
            appearance3.FontData.SizeInPoints = ((float)(resources.GetObject("resource.SizeInPoints")));
            appearance3.FontData.StrikeoutAsString = resources.GetString("resource.StrikeoutAsString");
            appearance3.FontData.UnderlineAsString = resources.GetString("resource.UnderlineAsString");
            this.ultraOptionSetTriggerMode.Appearance = appearance3;
            this.ultraOptionSetTriggerMode.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraOptionSetTriggerMode.ItemAppearance = appearance2;
            this.ultraOptionSetTriggerMode.ItemOrigin = new System.Drawing.Point(12, 2);
            valueListItem3.DataValue = 0m;
            resources.ApplyResources(valueListItem3, "valueListItem3");
            valueListItem4.DataValue = 1m;
            resources.ApplyResources(valueListItem4, "valueListItem4");
            this.ultraOptionSetTriggerMode.Items.Add(valueListItem3);
            this.ultraOptionSetTriggerMode.Items.Add(valueListItem4);
            this.ultraOptionSetTriggerMode.ItemSpacingVertical = 4;
            this.ultraOptionSetTriggerMode.Name = "ultraOptionSetTriggerMode";
            this.toolTip1.SetToolTip(this.ultraOptionSetTriggerMode, resources.GetString("ultraOptionSetTriggerMode.ToolTip"));
            // 
            // comboBoxRightOperations
            // 
            resources.ApplyResources(this.comboBoxRightOperations, "comboBoxRightOperations");
            this.comboBoxRightOperations.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPCommand;
            this.comboBoxRightOperations.DisplayMember = "sdfsadf";
            this.comboBoxRightOperations.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Standard;
            this.comboBoxRightOperations.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.comboBoxRightOperations.MaxLength = 0;
            this.comboBoxRightOperations.Name = "comboBoxRightOperations";
            this.toolTip1.SetToolTip(this.comboBoxRightOperations, resources.GetString("comboBoxRightOperations.ToolTip"));
            this.comboBoxRightOperations.ValueMember = "";
            // 
            // comboBoxLeftOperations
            // 
            resources.ApplyResources(this.comboBoxLeftOperations, "comboBoxLeftOperations");
            this.comboBoxLeftOperations.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPCommand;
            this.comboBoxLeftOperations.DisplayMember = "";
            this.comboBoxLeftOperations.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Standard;
            this.comboBoxLeftOperations.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.comboBoxLeftOperations.MaxLength = 0;
            this.comboBoxLeftOperations.Name = "comboBoxLeftOperations";
            this.toolTip1.SetToolTip(this.comboBoxLeftOperations, resources.GetString("comboBoxLeftOperations.ToolTip"));
            this.comboBoxLeftOperations.ValueMember = "";
            // 
            // ultraLabelRight
            // 
            resources.ApplyResources(this.ultraLabelRight, "ultraLabelRight");
            this.ultraLabelRight.Name = "ultraLabelRight";
            this.toolTip1.SetToolTip(this.ultraLabelRight, resources.GetString("ultraLabelRight.ToolTip"));
            // 
            // ultraLabelLeft
            // 
            resources.ApplyResources(this.ultraLabelLeft, "ultraLabelLeft");
            this.ultraLabelLeft.Name = "ultraLabelLeft";
            this.toolTip1.SetToolTip(this.ultraLabelLeft, resources.GetString("ultraLabelLeft.ToolTip"));
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            appearance4.BackColor = Color.White;
            this.labelDescription.Appearance = appearance4;
            this.labelDescription.Name = "labelDescription";
            this.toolTip1.SetToolTip(this.labelDescription, resources.GetString("labelDescription.ToolTip"));
            // 
            // picturePedal
            // 
            resources.ApplyResources(this.picturePedal, "picturePedal");
            this.picturePedal.Name = "picturePedal";
            this.picturePedal.TabStop = false;
            this.toolTip1.SetToolTip(this.picturePedal, resources.GetString("picturePedal.ToolTip"));
            // 
            // ultraGroupBoxInstall
            // 
            resources.ApplyResources(this.ultraGroupBoxInstall, "ultraGroupBoxInstall");
            this.ultraGroupBoxInstall.Controls.Add(this.comboBoxCOM);
            this.ultraGroupBoxInstall.Controls.Add(this.ultraLabel2);
            this.ultraGroupBoxInstall.Controls.Add(this.ultraCheckPedalInstalled);
            this.ultraGroupBoxInstall.Name = "ultraGroupBoxInstall";
            this.ultraGroupBoxInstall.SupportThemes = false;
            this.toolTip1.SetToolTip(this.ultraGroupBoxInstall, resources.GetString("ultraGroupBoxInstall.ToolTip"));
            // 
            // comboBoxCOM
            // 
            resources.ApplyResources(this.comboBoxCOM, "comboBoxCOM");
            this.comboBoxCOM.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPCommand;
            this.comboBoxCOM.DisplayMember = "sdfsadf";
            this.comboBoxCOM.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Standard;
            this.comboBoxCOM.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.comboBoxCOM.MaxLength = 0;
            this.comboBoxCOM.Name = "comboBoxCOM";
            this.toolTip1.SetToolTip(this.comboBoxCOM, resources.GetString("comboBoxCOM.ToolTip"));
            this.comboBoxCOM.ValueMember = "";
            // 
            // ultraLabel2
            // 
            resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.Name = "ultraLabel2";
            this.toolTip1.SetToolTip(this.ultraLabel2, resources.GetString("ultraLabel2.ToolTip"));
            // 
            // ultraCheckPedalInstalled
            // 
            resources.ApplyResources(this.ultraCheckPedalInstalled, "ultraCheckPedalInstalled");
            this.ultraCheckPedalInstalled.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPSpinner;
            this.ultraCheckPedalInstalled.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ultraCheckPedalInstalled.Name = "ultraCheckPedalInstalled";
            this.toolTip1.SetToolTip(this.ultraCheckPedalInstalled, resources.GetString("ultraCheckPedalInstalled.ToolTip"));
            this.ultraCheckPedalInstalled.CheckedChanged += new System.EventHandler(this.ultraCheckPedalInstalled_CheckedChanged);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPCommand;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.HotTracking = true;
            this.buttonCancel.Name = "buttonCancel";
            this.toolTip1.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsXPCommand;
            this.buttonOK.CausesValidation = false;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.HotTracking = true;
            this.buttonOK.Name = "buttonOK";
            this.toolTip1.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // PedalSettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.ultraGroupBoxInstall);
            this.Controls.Add(this.picturePedal);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this._ultraGroupPedalButtonsOperations);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PedalSettingsForm";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.PedalSettingsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._ultraGroupPedalButtonsOperations)).EndInit();
            this._ultraGroupPedalButtonsOperations.ResumeLayout(false);
            this._ultraGroupPedalButtonsOperations.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxMiddleOperations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRollbackDuration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetTriggerMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxRightOperations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxLeftOperations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picturePedal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxInstall)).EndInit();
            this.ultraGroupBoxInstall.ResumeLayout(false);
            this.ultraGroupBoxInstall.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxCOM)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The three operation combos, the trigger mode and the rollback box are usable only while
        /// the pedal is marked installed.
        /// </summary>
        private void UpdateControls()
        {
            bool pedalInstalled = ultraCheckPedalInstalled.Checked;

            // The device combo stays enabled when the pedal is not installed but only if it has no
            // items.
            comboBoxCOM.Enabled = pedalInstalled || comboBoxCOM.Items.Count == 0;

            comboBoxLeftOperations.Enabled = pedalInstalled;
            comboBoxMiddleOperations.Enabled = pedalInstalled;
            comboBoxRightOperations.Enabled = pedalInstalled;
            ultraOptionSetTriggerMode.Enabled = pedalInstalled;
            textBoxRollbackDuration.Enabled = pedalInstalled;
        }

        private void ultraCheckPedalInstalled_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Playback-mode label and option set are shown when left or middle is Rollback, or right
        /// is Playback; the rollback-duration pair is hidden whatever the selection.
        /// </summary>
        private void HideSomeControlsForOperations()
        {
            bool bPlaybackMode =
                        PedalSettings.Operations.Rollback == (PedalSettings.Operations)comboBoxLeftOperations.Value
                        || PedalSettings.Operations.Rollback == (PedalSettings.Operations)comboBoxMiddleOperations.Value
                        || PedalSettings.Operations.Playback == (PedalSettings.Operations)comboBoxRightOperations.Value;

            ultraLabelPlaybackMode.Visible = bPlaybackMode;
            ultraOptionSetTriggerMode.Visible = bPlaybackMode;

            labelRollbackDuration.Visible = false;
            textBoxRollbackDuration.Visible = false;
        }

        /// <summary>
        /// Keeps the three buttons on distinct operations by moving whichever other combo collides
        /// with the newly chosen one onto the lowest index not used by the other two. Example:
        /// seven items, new=0, first=0, second=1; the loop skips 0 and 1 and sets first to 2.
        /// </summary>
        private static void ChangeButtonOperationIfConflicts(UltraComboEditor comboBoxWithNewValue, UltraComboEditor comboBoxCanChange1, UltraComboEditor comboBoxCanChange2)
        {
            // Does nothing unless all three combos hold the same item count of at least three,
            // since the index comparisons assume identical lists.
            if (comboBoxWithNewValue.Items.Count != comboBoxCanChange1.Items.Count 
                || comboBoxWithNewValue.Items.Count != comboBoxCanChange2.Items.Count
                || comboBoxWithNewValue.Items.Count < 3)
                return;

            if (comboBoxWithNewValue.SelectedIndex == comboBoxCanChange1.SelectedIndex)
            {
                for (int i = 0; i < comboBoxWithNewValue.Items.Count; i++)
                {
                    if (comboBoxWithNewValue.SelectedIndex != i && comboBoxCanChange2.SelectedIndex != i)
                    {
                        comboBoxCanChange1.SelectedIndex = i;
                        break;
                    }
                }
            }

            // Checked after the first fix, so it compares against first's possibly updated index.
            if (comboBoxWithNewValue.SelectedIndex == comboBoxCanChange2.SelectedIndex)
            {
                for (int i = 0; i < comboBoxWithNewValue.Items.Count; i++)
                {
                    if (comboBoxWithNewValue.SelectedIndex != i && comboBoxCanChange1.SelectedIndex != i)
                    {
                        comboBoxCanChange2.SelectedIndex = i;   
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Each handler passes its own combo as the fixed one and lets the other two give way.
        /// </summary>
        private void comboBoxLeftOperations_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeButtonOperationIfConflicts(comboBoxLeftOperations, comboBoxMiddleOperations, comboBoxRightOperations);
            HideSomeControlsForOperations();
        }

        private void comboBoxRightOperations_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeButtonOperationIfConflicts(comboBoxRightOperations, comboBoxMiddleOperations, comboBoxLeftOperations);
            HideSomeControlsForOperations();
        }

        private void comboBoxMiddleOperations_SelectionChanged(object sender, EventArgs e)
        {
            ChangeButtonOperationIfConflicts(comboBoxMiddleOperations, comboBoxLeftOperations, comboBoxRightOperations);
            HideSomeControlsForOperations();

        }

        /// <summary>
        /// One item is added per device, with empty text for types that are neither COM nor USB, so
        /// combo index i always matches _deviceList[i].
        /// </summary>
        private void FillPedalDeviceCombo()
        {
            comboBoxCOM.Items.Clear();
            foreach (PedalInformation pedalInformation in _deviceList)
            {
                string itemText = string.Empty;
                if ((int)pedalInformation.Type == (int)PedalType.COMPort)
                    itemText = pedalInformation.PortName;
                else if ((int)pedalInformation.Type == (int)PedalType.USBPedal)
                    itemText = FootPedalManager.USBPedalString(pedalInformation.ProductID);

                comboBoxCOM.Items.Add(itemText);

            }

        }

        /// <summary>
        /// Picks the index to preselect: the stored device matched by Equals or by DevicePath,
        /// otherwise the first USB pedal, otherwise 0, or -1 for an empty list. Example: [COM, USB]
        /// with no stored match gives 1.
        /// </summary>
        private int GetSelectedPedal()
        {
            for (int i = 0, lim = _deviceList.Length; i < lim; i++)
            {
                if (m_pedalSettings.PedalInfo.Equals(_deviceList[i]) ||
                    m_pedalSettings.PedalInfo.DevicePath == _deviceList[i].DevicePath)
                    return i;
            }

            for (int i = 0, lim = _deviceList.Length; i < lim; i++)
            {
                if ((int)_deviceList[i].Type == (int)PedalType.USBPedal)
                    return i;
            }

            return _deviceList.Length > 0 ? 0 : -1;
        }

        /// <summary>
        /// Every combo gets the same seven items in the same order, which is what lets
        /// ChangeButtonOperationIfConflicts compare SelectedIndex values across combos.
        /// </summary>
        private void FillOperationsCombo(UltraComboEditor comboBoxOperations, PedalSettings.Operations selectedOperation)
        {
            comboBoxOperations.Items.Clear();
            comboBoxOperations.Items.Add(PedalSettings.Operations.Playback, Properties.Resources.PedalOperationPlayback);
            comboBoxOperations.Items.Add(PedalSettings.Operations.StepBack, Properties.Resources.PedalOperationStepBack);
            comboBoxOperations.Items.Add(PedalSettings.Operations.GoBack, Properties.Resources.PedalOperationGoBack);
            comboBoxOperations.Items.Add(PedalSettings.Operations.GoForward, Properties.Resources.PedalOperationGoForward);
            comboBoxOperations.Items.Add(PedalSettings.Operations.ToggleRing, Properties.Resources.PedalOperationToggleRing);
            comboBoxOperations.Items.Add(PedalSettings.Operations.ToggleAGC, Properties.Resources.PedalOperationToggleAGC);
            comboBoxOperations.Items.Add(PedalSettings.Operations.ToggleDenoiser, Properties.Resources.PedalOperationToggleDenoiser);
            comboBoxOperations.Value = selectedOperation;
        }
        
        /// <summary>
        /// Order matters: devices are filled before the index is selected, and the operation combos
        /// are filled before the handlers are attached.
        /// </summary>
        private void PedalSettingsForm_Load(object sender, EventArgs e)
        {
            FillPedalDeviceCombo();

            // UpdateControls is called explicitly because CheckedChanged does not fire when the
            // stored value equals the check box's current state.
            ultraCheckPedalInstalled.Checked = m_pedalSettings.IsPedalInstalled;
            UpdateControls();
            int pedalIndex = GetSelectedPedal();
            if (pedalIndex != -1)
                comboBoxCOM.SelectedIndex = pedalIndex;

            FillOperationsCombo(comboBoxLeftOperations, m_pedalSettings.LeftOperation);
            FillOperationsCombo(comboBoxRightOperations, m_pedalSettings.RightOperation);
            FillOperationsCombo(comboBoxMiddleOperations, m_pedalSettings.MiddleOperation);

            // Attached only after the initial Value assignments, so filling the combos does not
            // run conflict resolution.
            comboBoxRightOperations.SelectionChanged += comboBoxRightOperations_SelectedIndexChanged;
            comboBoxLeftOperations.SelectionChanged += comboBoxLeftOperations_SelectedIndexChanged;
            comboBoxMiddleOperations.SelectionChanged += comboBoxMiddleOperations_SelectionChanged;

            // Index 0 means playback trigger mode; buttonOK_Click maps it back the same way.
            ultraOptionSetTriggerMode.CheckedIndex = m_pedalSettings.TriggerModePlayback ? 0 : 1;

            // This may raise ValueChanged; the operation combos are already filled here, so the
            // rollback text handler can act.
            textBoxRollbackDuration.Text = m_pedalSettings.RollbackInterval.ToString();

            // Resolves any duplicates already present in the stored settings, keeping the right
            // button's operation fixed.
            ChangeButtonOperationIfConflicts(comboBoxRightOperations, comboBoxLeftOperations, comboBoxMiddleOperations);
            HideSomeControlsForOperations();
        }

        /// <summary>
        /// Copies the dialog state into m_pedalSettings. Any exception is logged and not rethrown,
        /// so fields assigned before the failure keep their new values.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                m_pedalSettings.IsPedalInstalled = ultraCheckPedalInstalled.Checked;
                // ComPortNum is one-based: combo index 0 is stored as 1, and no selection is
                // stored as -1.
                m_pedalSettings.ComPortNum = comboBoxCOM.SelectedIndex == -1 ? -1 : comboBoxCOM.SelectedIndex + 1;
                // Out-of-range or missing selections store a new default PedalInformation instead
                // of indexing the array.
                m_pedalSettings.PedalInfo = comboBoxCOM.SelectedIndex >= 0 && comboBoxCOM.SelectedIndex < _deviceList.Length 
                    ? _deviceList[comboBoxCOM.SelectedIndex] : new PedalInformation();
                m_pedalSettings.LeftOperation = (PedalSettings.Operations)comboBoxLeftOperations.Value;
                m_pedalSettings.RightOperation = (PedalSettings.Operations)comboBoxRightOperations.Value;
                m_pedalSettings.MiddleOperation = (PedalSettings.Operations)comboBoxMiddleOperations.Value;
                m_pedalSettings.TriggerModePlayback = ultraOptionSetTriggerMode.CheckedIndex == 0;
                m_pedalSettings.RollbackInterval = (double.Parse(textBoxRollbackDuration.Text));
                // A zero duration is replaced by 2.0 seconds; the user is told only if the
                // duration box is visible.
                if (Math.Abs(m_pedalSettings.RollbackInterval - 0) < double.Epsilon)
                {
                    m_pedalSettings.RollbackInterval = 2.0;
                    if (textBoxRollbackDuration.Visible)
                        MessageBox.Show(string.Format(Properties.Resources.ZeroRollbackDurationCorrectedToDefault, m_pedalSettings.RollbackInterval),
                            Properties.Resources.Transcriber,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
            }

            catch (Exception exception)
            {
                Logger.GetLogger().Error("Ошибка при сохранении настроек педалей", exception);
            }
        }

        /// <summary>
        /// Returns early while the operation combos are not yet filled or the text is empty; only
        /// positive values update the Rollback label.
        /// </summary>
        private void textBoxRollbackDuration_ValueChanged(object sender, EventArgs e)
        {
            if (comboBoxLeftOperations.Items.Count < 3)
                return;

            if (textBoxRollbackDuration.Text.Length == 0)
                return;

            double curScalyaSecondsValue = double.Parse(textBoxRollbackDuration.Text);
            if (curScalyaSecondsValue > 0)
                UpdateRollbackStringInOperationsCombos(curScalyaSecondsValue);
        }

        /// <summary>
        /// Formats the Rollback caption, then adjusts the Russian word for seconds by number:
        /// exactly 1 takes the singular form; 2 to 4, or any fractional value such as 2.5, take the
        /// paucal form; other values keep the form from the resource.
        /// </summary>
        private void UpdateRollbackStringInOperationsCombos(double seconds)
        {
            string strPedalOperationRollbackText = string.Format(Properties.Resources.PedalOperationRollback, seconds);

            if (Math.Abs(seconds - 1) < double.Epsilon)
                strPedalOperationRollbackText = strPedalOperationRollbackText.Replace("секунд", "секунду");

            else if ((seconds >= 2 && seconds <= 4) || Math.Abs((int)seconds - seconds) > double.Epsilon)
                strPedalOperationRollbackText = strPedalOperationRollbackText.Replace("секунд", "секунды");

            UpdateRollbackStringInOperationsCombo(comboBoxLeftOperations, strPedalOperationRollbackText);
            UpdateRollbackStringInOperationsCombo(comboBoxRightOperations, strPedalOperationRollbackText);
            UpdateRollbackStringInOperationsCombo(comboBoxMiddleOperations, strPedalOperationRollbackText);
        }

        private static void UpdateRollbackStringInOperationsCombo(UltraComboEditor comboBoxOperations, string strPedalOperationRollbackText)
        {
        }
    }
}
