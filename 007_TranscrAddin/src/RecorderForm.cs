/*
 * Builds a dialog that gathers microphone recording settings into the MicRecSettings object passed
 * to the constructor. On load, the format, bit-depth, device, sample-rate and bit-rate combos are
 * filled from the fixed arrays, the NAudio WaveIn device list and the stored settings, and
 * SetRecordingParams then reads the controls back. The GetSelected* helpers write into
 * m_micRecSettings as a side effect, so any read of a control also updates the shared settings
 * object. A one-second timer copies the channel 0 mixer volume to the left slider, and the slider
 * Scroll handlers push values back to the mixer. The record button checks the devices and the temp
 * file, then sets DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using ASRInteraction;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using NAudio.Mixer;
using NAudio.Wave;
using TranscrAddin.Logic;
using MixerControl = NAudio.Mixer.UnsignedMixerControl;
using TranscrAddin.Properties;

namespace TranscrAddin
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class RecorderForm : Form
	{
		/// <summary>
		/// Extensions applied by UpdateFileExtForSelectedFormat.
		/// </summary>
		private const string WAV_EXTENSION = ".wav";
		private const string MP3_EXTENSION = ".mp3";

		// wav file settings
        readonly string[] m_arrFormatNames = new []
                                                 {
                                                     "Wave",
                                                 };

        /// <summary>
        /// Parallel to m_arrFormatNames: the selected index in comboBoxFormat indexes this array in
        /// GetSelectedSndFormat, so both arrays must keep the same order and length.
        /// </summary>
        private MicRecSettings.WaveFileFormat[] m_arrFormatValues = new []
                                                  {
                                                      MicRecSettings.WaveFileFormat.Wav,
                                                  };

		/// <summary>
		/// Shown in comboBoxSampleRate and parsed back with ParseIntValue and int.Parse, so entries
		/// must stay plain integers. They must also stay in ascending order, because the fallback
		/// scans in SelectSampleRate pick the first entry that is at least the requested rate.
		/// </summary>
		private string[] m_arrSampleRateWav = new[]
		                                      {
		                                          "8000",
		                                          "10000",
		                                          "11025",
		                                          "12000",
		                                          "16000",
		                                          "22050",
		                                          "24000",
		                                          "32000",
		                                          "44100",
		                                          "48000",
		                                          "96000",
		                                      };

		// Do not change these constants!
		private string[] m_arrSampleRateMp3 = new[]
		                                      {
		                                          "8000",
		                                          "11025",
		                                          "12000",
		                                          "16000",
		                                          "22050",
		                                          "24000",
		                                          "32000",
		                                          "44100",
		                                          "48000",
		                                      };

		/// <summary>
		/// ParseIntValue cuts each entry at the first space, so "8 bit" reads as 8 and "16 bit" as
		/// 16.
		/// </summary>
		private string[] m_arrBitsPerSample = new[] {"8 bit", "16 bit"};

		/// <summary>
		/// Set by the constructor; it forces mono on load and keeps the stereo option set disabled
		/// in UpdateControlsForRecorderState.
		/// </summary>
		private bool m_disableStereo;
		private Infragistics.Win.Misc.UltraButton buttonCancel;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBoxInstall;
		private Infragistics.Win.Misc.UltraButton buttonRecord;
		private Infragistics.Win.Misc.UltraButton buttonVolumeLevel;
		/// <summary>
		/// Shared settings object that the GetSelected* helpers and SetRecordingParams write into;
		/// internal, so other code in the assembly can reach it.
		/// </summary>
		internal MicRecSettings m_micRecSettings;
		private System.Windows.Forms.ImageList imageList1;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxBitRate;
		private Infragistics.Win.Misc.UltraLabel labelBitsPerSample;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxSampleRate;
		private Infragistics.Win.Misc.UltraLabel ultraLabel1;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxFormat;
		private Infragistics.Win.Misc.UltraLabel ultraLabel3;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxBitsPerSample;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
		private TrackBar trackBarLeft;
		private TrackBar trackBarRight;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor textBoxFile;
		private Infragistics.Win.Misc.UltraLabel ultraLabel2;
		private System.Windows.Forms.Timer timer1;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor comboBoxDevice;
		private Infragistics.Win.Misc.UltraLabel ultraLabel4;
		private System.Windows.Forms.ToolTip toolTip1;
		private Label labelMP3;
		private Infragistics.Win.UltraWinProgressBar.UltraProgressBar ultraProgressBarRight;
		private Infragistics.Win.UltraWinProgressBar.UltraProgressBar ultraProgressBarLeft;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet ultraOptionSetIsStereo;
		private IContainer components;

		/// <summary>
		/// Stores the settings object; on Windows major version 6 or later it turns stereo off
		/// before the form loads.
		/// </summary>
		public RecorderForm(MicRecSettings micRecSettings)
		{
			InitializeComponent();
			m_micRecSettings = micRecSettings;

			// Windows 2008r2, Vista и Windows 7
			if (Environment.OSVersion.Version.Major >= 6)
			{
				// есть баг - на 2008 можно будет выбрать Stereo но файл будет певдо Monо
				m_disableStereo = true;
				// Index 0 is the option item whose DataValue is 1, meaning one channel.
				ultraOptionSetIsStereo.CheckedIndex = 0;
				ultraOptionSetIsStereo.Enabled = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Option items carry DataValue 1 and 2, which GetSelectedChannelsCount reads as the
		/// channel count; the level bars run from 30 to 96 and the sliders from 0 to 100.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecorderForm));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
			this.buttonRecord = new Infragistics.Win.Misc.UltraButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ultraGroupBoxInstall = new Infragistics.Win.Misc.UltraGroupBox();
			this.ultraOptionSetIsStereo = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.labelMP3 = new System.Windows.Forms.Label();
			this.comboBoxFormat = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.comboBoxBitsPerSample = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
			this.comboBoxSampleRate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.comboBoxBitRate = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.labelBitsPerSample = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.buttonVolumeLevel = new Infragistics.Win.Misc.UltraButton();
			this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
			this.trackBarLeft = new System.Windows.Forms.TrackBar();
			this.trackBarRight = new System.Windows.Forms.TrackBar();
			this.textBoxFile = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.comboBoxDevice = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.ultraProgressBarRight = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
			this.ultraProgressBarLeft = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxInstall)).BeginInit();
			this.ultraGroupBoxInstall.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetIsStereo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxFormat)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxBitsPerSample)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxSampleRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxBitRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
			this.ultraGroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxFile)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxDevice)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.HotTracking = true;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonRecord
			// 
			this.buttonRecord.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			this.buttonRecord.CausesValidation = false;
			resources.ApplyResources(this.buttonRecord, "buttonRecord");
			this.buttonRecord.HotTracking = true;
			this.buttonRecord.ImageList = this.imageList1;
			this.buttonRecord.Name = "buttonRecord";
			this.toolTip1.SetToolTip(this.buttonRecord, resources.GetString("buttonRecord.ToolTip"));
			this.buttonRecord.Click += new System.EventHandler(this.buttonRecord_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			// 
			// ultraGroupBoxInstall
			// 
			this.ultraGroupBoxInstall.Controls.Add(this.ultraOptionSetIsStereo);
			this.ultraGroupBoxInstall.Controls.Add(this.labelMP3);
			this.ultraGroupBoxInstall.Controls.Add(this.comboBoxFormat);
			this.ultraGroupBoxInstall.Controls.Add(this.comboBoxBitsPerSample);
			this.ultraGroupBoxInstall.Controls.Add(this.ultraLabel3);
			this.ultraGroupBoxInstall.Controls.Add(this.comboBoxSampleRate);
			this.ultraGroupBoxInstall.Controls.Add(this.comboBoxBitRate);
			this.ultraGroupBoxInstall.Controls.Add(this.labelBitsPerSample);
			this.ultraGroupBoxInstall.Controls.Add(this.ultraLabel1);
			resources.ApplyResources(this.ultraGroupBoxInstall, "ultraGroupBoxInstall");
			this.ultraGroupBoxInstall.Name = "ultraGroupBoxInstall";
			this.ultraGroupBoxInstall.SupportThemes = false;
			// 
			// ultraOptionSetIsStereo
			// 
			this.ultraOptionSetIsStereo.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.ultraOptionSetIsStereo.CheckedIndex = 0;
			this.ultraOptionSetIsStereo.ItemAppearance = appearance1;
			this.ultraOptionSetIsStereo.ItemOrigin = new System.Drawing.Point(10, 0);
			resources.ApplyResources(valueListItem1, "valueListItem1");
			valueListItem1.DataValue = 1;
			resources.ApplyResources(valueListItem2, "valueListItem2");
			valueListItem2.DataValue = 2;
			this.ultraOptionSetIsStereo.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
			this.ultraOptionSetIsStereo.ItemSpacingVertical = 10;
			resources.ApplyResources(this.ultraOptionSetIsStereo, "ultraOptionSetIsStereo");
			this.ultraOptionSetIsStereo.Name = "ultraOptionSetIsStereo";
			this.toolTip1.SetToolTip(this.ultraOptionSetIsStereo, resources.GetString("ultraOptionSetIsStereo.ToolTip"));
			this.ultraOptionSetIsStereo.ValueChanged += new System.EventHandler(this.ultraOptionSetIsStereo_ValueChanged);
			this.ultraOptionSetIsStereo.Click += new System.EventHandler(this.ultraOptionSetIsStereo_Click);
			// 
			// labelMP3
			// 
			resources.ApplyResources(this.labelMP3, "labelMP3");
			this.labelMP3.ForeColor = System.Drawing.SystemColors.GrayText;
			this.labelMP3.Name = "labelMP3";
			// 
			// comboBoxFormat
			// 
			this.comboBoxFormat.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			this.comboBoxFormat.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.OfficeXP;
			this.comboBoxFormat.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
			this.comboBoxFormat.Name = "comboBoxFormat";
			this.toolTip1.SetToolTip(this.comboBoxFormat, resources.GetString("comboBoxFormat.ToolTip"));
			this.comboBoxFormat.SelectionChanged += new System.EventHandler(this.comboBoxFormat_SelectedIndexChanged);
			// 
			// comboBoxBitsPerSample
			// 
			this.comboBoxBitsPerSample.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			this.comboBoxBitsPerSample.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.OfficeXP;
			this.comboBoxBitsPerSample.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			resources.ApplyResources(this.comboBoxBitsPerSample, "comboBoxBitsPerSample");
			this.comboBoxBitsPerSample.MaxLength = 0;
			this.comboBoxBitsPerSample.Name = "comboBoxBitsPerSample";
			this.toolTip1.SetToolTip(this.comboBoxBitsPerSample, resources.GetString("comboBoxBitsPerSample.ToolTip"));
			// 
			// ultraLabel3
			// 
			resources.ApplyResources(this.ultraLabel3, "ultraLabel3");
			this.ultraLabel3.Name = "ultraLabel3";
			// 
			// comboBoxSampleRate
			// 
			this.comboBoxSampleRate.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			this.comboBoxSampleRate.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.OfficeXP;
			this.comboBoxSampleRate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			resources.ApplyResources(this.comboBoxSampleRate, "comboBoxSampleRate");
			this.comboBoxSampleRate.MaxLength = 0;
			this.comboBoxSampleRate.Name = "comboBoxSampleRate";
			this.toolTip1.SetToolTip(this.comboBoxSampleRate, resources.GetString("comboBoxSampleRate.ToolTip"));
			this.comboBoxSampleRate.SelectionChanged += new System.EventHandler(this.comboBoxSampleRate_SelectedIndexChanged);
			// 
			// comboBoxBitRate
			// 
			this.comboBoxBitRate.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			this.comboBoxBitRate.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.OfficeXP;
			this.comboBoxBitRate.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			resources.ApplyResources(this.comboBoxBitRate, "comboBoxBitRate");
			this.comboBoxBitRate.MaxLength = 0;
			this.comboBoxBitRate.Name = "comboBoxBitRate";
			this.toolTip1.SetToolTip(this.comboBoxBitRate, resources.GetString("comboBoxBitRate.ToolTip"));
			// 
			// labelBitsPerSample
			// 
			resources.ApplyResources(this.labelBitsPerSample, "labelBitsPerSample");
			this.labelBitsPerSample.Name = "labelBitsPerSample";
			// 
			// ultraLabel1
			// 
			resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
			this.ultraLabel1.Name = "ultraLabel1";
			// 
			// buttonVolumeLevel
			// 
			this.buttonVolumeLevel.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			this.buttonVolumeLevel.CausesValidation = false;
			this.buttonVolumeLevel.HotTracking = true;
			resources.ApplyResources(this.buttonVolumeLevel, "buttonVolumeLevel");
			this.buttonVolumeLevel.Name = "buttonVolumeLevel";
			this.toolTip1.SetToolTip(this.buttonVolumeLevel, resources.GetString("buttonVolumeLevel.ToolTip"));
			this.buttonVolumeLevel.Click += new System.EventHandler(this.buttonVolumeLevel_Click);
			// 
			// ultraGroupBox1
			// 
			this.ultraGroupBox1.Controls.Add(this.trackBarLeft);
			this.ultraGroupBox1.Controls.Add(this.trackBarRight);
			resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
			this.ultraGroupBox1.Name = "ultraGroupBox1";
			this.ultraGroupBox1.SupportThemes = false;
			// 
			// trackBarLeft
			// 
			resources.ApplyResources(this.trackBarLeft, "trackBarLeft");
			this.trackBarLeft.Maximum = 100;
			this.trackBarLeft.Name = "trackBarLeft";
			this.trackBarLeft.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBarLeft.Value = 40;
			this.trackBarLeft.Scroll += new System.EventHandler(this.trackBarLeft_Scroll);
			// 
			// trackBarRight
			// 
			resources.ApplyResources(this.trackBarRight, "trackBarRight");
			this.trackBarRight.Maximum = 100;
			this.trackBarRight.Name = "trackBarRight";
			this.trackBarRight.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBarRight.Value = 20;
			this.trackBarRight.Scroll += new System.EventHandler(this.trackBarRight_Scroll);
			// 
			// textBoxFile
			// 
			this.textBoxFile.AlwaysInEditMode = true;
			this.textBoxFile.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			editorButton1.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			resources.ApplyResources(editorButton1, "editorButton1");
			this.textBoxFile.ButtonsRight.Add(editorButton1);
			resources.ApplyResources(this.textBoxFile, "textBoxFile");
			this.textBoxFile.MaxLength = 512;
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.ReadOnly = true;
			this.toolTip1.SetToolTip(this.textBoxFile, resources.GetString("textBoxFile.ToolTip"));
			this.textBoxFile.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this.textBoxFile_EditorButtonClick);
			// 
			// ultraLabel2
			// 
			resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
			this.ultraLabel2.Name = "ultraLabel2";
			// 
			// comboBoxDevice
			// 
			this.comboBoxDevice.ButtonStyle = Infragistics.Win.UIElementButtonStyle.VisualStudio2005Button;
			this.comboBoxDevice.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.OfficeXP;
			this.comboBoxDevice.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			resources.ApplyResources(this.comboBoxDevice, "comboBoxDevice");
			this.comboBoxDevice.MaxLength = 0;
			this.comboBoxDevice.Name = "comboBoxDevice";
			this.toolTip1.SetToolTip(this.comboBoxDevice, resources.GetString("comboBoxDevice.ToolTip"));
			// 
			// ultraLabel4
			// 
			resources.ApplyResources(this.ultraLabel4, "ultraLabel4");
			this.ultraLabel4.Name = "ultraLabel4";
			// 
			// ultraProgressBarRight
			// 
			appearance3.BackColor = System.Drawing.Color.Linen;
			this.ultraProgressBarRight.Appearance = appearance3;
			this.ultraProgressBarRight.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			appearance5.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance3.ImageBackground")));
			this.ultraProgressBarRight.FillAppearance = appearance5;
			resources.ApplyResources(this.ultraProgressBarRight, "ultraProgressBarRight");
			this.ultraProgressBarRight.Maximum = 96;
			this.ultraProgressBarRight.Minimum = 30;
			this.ultraProgressBarRight.Name = "ultraProgressBarRight";
			this.ultraProgressBarRight.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.ultraProgressBarRight.Step = 1;
			this.ultraProgressBarRight.SupportThemes = false;
			this.ultraProgressBarRight.TextVisible = false;
			this.toolTip1.SetToolTip(this.ultraProgressBarRight, resources.GetString("ultraProgressBarRight.ToolTip"));
			this.ultraProgressBarRight.Value = 54;
			// 
			// ultraProgressBarLeft
			// 
			appearance6.BackColor = System.Drawing.Color.Linen;
			this.ultraProgressBarLeft.Appearance = appearance6;
			this.ultraProgressBarLeft.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			appearance7.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance5.ImageBackground")));
			this.ultraProgressBarLeft.FillAppearance = appearance7;
			resources.ApplyResources(this.ultraProgressBarLeft, "ultraProgressBarLeft");
			this.ultraProgressBarLeft.Maximum = 96;
			this.ultraProgressBarLeft.Minimum = 30;
			this.ultraProgressBarLeft.Name = "ultraProgressBarLeft";
			this.ultraProgressBarLeft.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.ultraProgressBarLeft.Step = 1;
			this.ultraProgressBarLeft.SupportThemes = false;
			this.ultraProgressBarLeft.TextVisible = false;
			this.toolTip1.SetToolTip(this.ultraProgressBarLeft, resources.GetString("ultraProgressBarLeft.ToolTip"));
			this.ultraProgressBarLeft.Value = 56;
			// 
			// RecorderForm
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.ultraProgressBarRight);
			this.Controls.Add(this.ultraProgressBarLeft);
			this.Controls.Add(this.comboBoxDevice);
			this.Controls.Add(this.ultraLabel4);
			this.Controls.Add(this.ultraLabel2);
			this.Controls.Add(this.textBoxFile);
			this.Controls.Add(this.ultraGroupBox1);
			this.Controls.Add(this.buttonVolumeLevel);
			this.Controls.Add(this.ultraGroupBoxInstall);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonRecord);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RecorderForm";
			this.ShowInTaskbar = false;
			this.Closed += new System.EventHandler(this.RecorderForm_Closed);
			this.Load += new System.EventHandler(this.RecorderForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxInstall)).EndInit();
			this.ultraGroupBoxInstall.ResumeLayout(false);
			this.ultraGroupBoxInstall.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetIsStereo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxFormat)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxBitsPerSample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxSampleRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxBitRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
			this.ultraGroupBox1.ResumeLayout(false);
			this.ultraGroupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxFile)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxDevice)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Order matters: each combo is filled before its Select* call, and FillSampleRateComboBox
		/// reads the stored rate while that combo is still empty, so GetSelectedSampleRate returns
		/// the stored value.
		/// </summary>
		private void RecorderForm_Load(object sender, EventArgs e)
		{
			SetComboData(comboBoxFormat, m_arrFormatNames);
			SelectFormat(m_micRecSettings.SndFormat);
			TranscriberLogic.Logger.Info("m_micRecSettings.SndFormat " + m_micRecSettings.SndFormat);
			SetComboData(comboBoxBitsPerSample, m_arrBitsPerSample);
		
			
			// The return value is ignored here; with no devices the method disables the record
			// button and settings controls itself.
			RefreshDevicesComboBox();
			
			UpdateSelectedFormatForFileExt();

			
			// Adds items without clearing the combo, so it is meant to run once per form.
			FillSampleRateComboBox();
			// Rebuilds the bit-rate list for the selected rate and updates the MP3 label.
			UpdateControlsForSelectedSampleRate();
			SelectBitsPerSample(m_micRecSettings.BitsPerSample);
			SelectBitRate(m_micRecSettings.BitRate);

			SelectChannelsCount(m_disableStereo ? (short) 1 : m_micRecSettings.ChannelsCount);

			trackBarLeft.Maximum = 100;
			trackBarRight.Maximum = 100;

			// Reads every control back into m_micRecSettings, so stored values that no item
			// matched are replaced by what the combos now show.
			SetRecordingParams();

			// start update timer
			try
			{
				// The mixer volume is polled once per second by TimerEventProcessor.
				timer1.Interval = 1000;

				// bound handler
				timer1.Tick += TimerEventProcessor;

				// start the timer
				timer1.Start();
			}
			catch (Exception ex)
			{
                TranscriberLogic.Logger.Error(ex);
			    // Rethrows after logging, so a timer setup failure aborts the load.
			    throw;
			}

			UpdateControls();
		}

		/// <summary>
		/// Stops polling so the timer no longer touches the mixer after the form closes.
		/// </summary>
		private void RecorderForm_Closed(object sender, EventArgs e)
		{
			// stop update timer
			timer1.Stop();
		}

		// open sndvol32 
		private void buttonVolumeLevel_Click(object sender, EventArgs e)
		{
			try
			{
				// If the volume tool cannot be started, the sound control panel is opened through
				// rundll32; a second failure is only logged.
				System.Diagnostics.Process.Start("sndvol32.exe", "-r");
			}
			catch (Exception ex)
			{
                TranscriberLogic.Logger.Error(ex.Source + " buttonVolumeLevel_Click error: " + ex.Message);
				try
				{
					System.Diagnostics.Process.Start("rundll32.exe",
						"SHELL32.DLL,Control_RunDLL mmsys.cpl,,1");				
				}
				catch (Exception exSecondTry)
				{
                    TranscriberLogic.Error(exSecondTry.Message + " buttonVolumeLevel_Click", ex.Source);
				}
			}
		}

		/// <summary>
		/// Lets the user pick a target path; on OK the path goes into the read-only textBoxFile,
		/// and Cancel leaves it unchanged.
		/// </summary>
		private void BrowseForFile()
		{
			SaveFileDialog saveFileDialog1 = new SaveFileDialog
			                                 	{
			                                 		Filter = Properties.Resources.FileDialogRecorderFilter,
													Title = TranscrAddin.Properties.Resources.SelectSoundFileToRecordInto,
			                                 		OverwritePrompt = false, 
			                                 		ValidateNames = true
			                                 	};

			MicRecSettings.WaveFileFormat sndFormat = GetSelectedSndFormat();
			TranscriberLogic.Logger.Info("sndFormat " + sndFormat);
			saveFileDialog1.DefaultExt = "wav";
			saveFileDialog1.FilterIndex = 1;
			saveFileDialog1.RestoreDirectory = true;

			if (saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
			    textBoxFile.Text = saveFileDialog1.FileName;
			    UpdateSelectedFormatForFileExt();
			}
		}

		private void textBoxFile_EditorButtonClick(object sender, EditorButtonEventArgs e)
		{
			BrowseForFile();
		}

		/// <summary>
		/// The device list is refreshed both before and after the file checks, so a device removed
		/// while a message box was open still blocks the OK result.
		/// </summary>
		private void buttonRecord_Click(object sender, EventArgs e)
		{
			SetRecordingParams();

			if(!RefreshDevicesComboBox())
			{
				MessageBox.Show(TranscrAddin.Properties.Resources.NoAudioDevicesAvailable);
				return;
			}

			// The target is a new file in the temp directory, not the path in textBoxFile.
			string fileName = DirectoryManager.TmpDir.GetNewTmpFile("wav");
			string fileBase = Path.GetFileName(fileName);

			if (File.Exists(fileName))
			{
				DialogResult dlr = MessageBox.Show(TranscrAddin.Properties.Resources.RecorderReplacingSoundFileAsk,
					Path.GetFileName(fileName),
					MessageBoxButtons.OKCancel);
				if (dlr != DialogResult.OK) return;
			}
			else if (fileBase != null)
			{
				// Strips the file name to get its folder, e.g. "C:\tmp\a.wav" minus "a.wav" gives
				// "C:\tmp\".
				string dir = fileName.Substring(0, fileName.Length - fileBase.Length);
				if (!Directory.Exists(dir))
				{
					MessageBox.Show(TranscrAddin.Properties.Resources.DirectoryDoesntExist, dir);
					return;
				}
			}

			if(!RefreshDevicesComboBox())
			{
				MessageBox.Show(TranscrAddin.Properties.Resources.NoAudioDevicesAvailable);
				return;
			}
			
			// Setting DialogResult on a form shown with ShowDialog closes it with that result.
			DialogResult = DialogResult.OK;
		}

		private void comboBoxFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			MicRecSettings.WaveFileFormat sndFormat = GetSelectedSndFormat();
			UpdateControlsForSelectedFormat(sndFormat); 
		}

		private void comboBoxSampleRate_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateControlsForSelectedSampleRate();
		}

		private void ultraOptionSetIsStereo_Click(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// Refreshes the visibility of the right channel, then stores the new channel count.
		/// </summary>
		private void ultraOptionSetIsStereo_ValueChanged(object sender, EventArgs e)
		{
			UpdateControls();
			SetRecordingParams();
		}

		#region Channel Volume

		/// <summary>
		/// Channel 0 mixer control; TryGetVolumeControl returns null when the device has none, and
		/// then nothing is set.
		/// </summary>
		private void trackBarLeft_Scroll(object sender, EventArgs e)
		{
			short deviceID = GetSelectedDeviceID();
			MixerControl mixer = RecordingLogic.TryGetVolumeControl(deviceID, 0);
			if (mixer != null)
				mixer.Percent = trackBarLeft.Value;
		}

		private void trackBarRight_Scroll(object sender, EventArgs e)
		{
			// With mono stored, the right slider does not change any mixer control.
			if (m_micRecSettings.ChannelsCount < 2)
				return;

			short deviceID = GetSelectedDeviceID();
			MixerControl mixer = RecordingLogic.TryGetVolumeControl(deviceID, 1);
			if (mixer != null)
				mixer.Percent = trackBarRight.Value;
		}

		private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
		{
			UpdateRecordingInfo();
		}

		#endregion

		#region SetRecordingParams - экстратите значения из контролов

		/// <summary>
		/// Parses the item text up to the first space or '(', e.g. "16 bit" gives 16 and "64 Kbps"
		/// gives 64. Int32.Parse throws if that prefix is not a number, and index must be a valid
		/// item index.
		/// </summary>
		private static int ParseIntValue(UltraComboEditor comboBox, int index)
		{
			string text = comboBox.GetItemText(comboBox.Items[index]);
			int indBlank = text.IndexOfAny(new[] {' ', '('});
			if (indBlank >= 0)
				text = text.Substring(0, indBlank);

			return Int32.Parse(text);
		}

		/// <summary>
		/// Uses SelectedIndex, so callers check that it is not -1 first.
		/// </summary>
		private static int ParseIntValue(UltraComboEditor comboBox)
		{
			return ParseIntValue(comboBox, comboBox.SelectedIndex);
		}

		/// <summary>
		/// The combo index doubles as the WaveIn device number because SetComboDevicesData adds
		/// devices in enumeration order; with no selection it stores -1.
		/// </summary>
		private short GetSelectedDeviceID()
		{
			m_micRecSettings.DeviceID = comboBoxDevice.SelectedItem != null
				? (short) comboBoxDevice.SelectedIndex
				: (short) -1;
			return m_micRecSettings.DeviceID;
		}

		private short GetSelectedChannelsCount()
		{
			// Value holds the item DataValue, a boxed int of 1 or 2, so it is unboxed as int
			// before narrowing to short.
			m_micRecSettings.ChannelsCount = (short) (int) ultraOptionSetIsStereo.Value;

			return m_micRecSettings.ChannelsCount;
		}

		/// <summary>
		/// With no selection the stored format is kept and returned.
		/// </summary>
		private MicRecSettings.WaveFileFormat GetSelectedSndFormat()
		{
			if (comboBoxFormat.SelectedItem != null)
				m_micRecSettings.SndFormat = m_arrFormatValues[ comboBoxFormat.SelectedIndex ];
            
			return m_micRecSettings.SndFormat;
			
		}

		/// <summary>
		/// Same pattern: only a selected item overwrites the stored rate.
		/// </summary>
		private int GetSelectedSampleRate()
		{
			if(comboBoxSampleRate.SelectedIndex >= 0)
				m_micRecSettings.SampleRate = ParseIntValue(comboBoxSampleRate);
			return m_micRecSettings.SampleRate;
		}

		private short GetSelectedBitsPerSample()
		{
			if(comboBoxBitsPerSample.SelectedIndex >= 0)
				m_micRecSettings.BitsPerSample = (short) ParseIntValue(comboBoxBitsPerSample);
			return m_micRecSettings.BitsPerSample;
		}

		/// <summary>
		/// Always returns -1, so SetRecordingParams stores -1 for Mp3 and FillBitrComboBox always
		/// reselects from -1.
		/// </summary>
		private short GetSelectedBitRate()
		{
            return -1;
		}

		/// <summary>
		/// Format is read first because the value stored in BitsPerSample depends on whether the
		/// format is Mp3.
		/// </summary>
		private void SetRecordingParams()
		{
			m_micRecSettings.SndFormat = GetSelectedSndFormat();
			m_micRecSettings.ChannelsCount = GetSelectedChannelsCount();
			m_micRecSettings.SampleRate = GetSelectedSampleRate();
			m_micRecSettings.DeviceID = GetSelectedDeviceID();
            m_micRecSettings.BitsPerSample = m_micRecSettings.SndFormat == MicRecSettings.WaveFileFormat.Mp3 ? GetSelectedBitRate() : GetSelectedBitsPerSample();
		}

		#endregion

		#region UpdateControls - обновление конролов в зависимости от внутреннего состояния

		/// <summary>
		/// Clamps levels into the 30..96 range of the level bars, e.g. 120 shows as 96 and 10 as
		/// 30. The duration is split the same way as 3725 s into 1 h, 2 min and 5 s.
		/// </summary>
		private void UpdateRecordingInfo(double duration, int levelLeft, int levelRight)
		{
			try
			{
				ultraProgressBarLeft.Value = Math.Max(Math.Min(levelLeft, ultraProgressBarLeft.Maximum),  ultraProgressBarLeft.Minimum);

				// The right bar is updated only for stereo.
				short nChannelsCount = GetSelectedChannelsCount();
				if (nChannelsCount > 1)
				{
					ultraProgressBarRight.Value = Math.Max(Math.Min(levelRight, ultraProgressBarRight.Maximum), ultraProgressBarRight.Minimum);
				}
				
				int nSeconds = (int)duration;
				
				int nHours = nSeconds / 3600;
				if (nHours > 0)
				{
					nSeconds -= nHours * 3600;
					string strHours = nHours.ToString(CultureInfo.InvariantCulture) + ":";
				}

				int nMinutes = nSeconds / 60;
				nSeconds -= nMinutes * 60;
			}
			catch (Exception ex)
			{
                TranscriberLogic.Error("UpdateRecordingInfo! " + ex.Message, ex.Source);
			}
		}

		/// <summary>
		/// Called by the timer; it mirrors only channel 0 onto the left slider.
		/// </summary>
		private void UpdateRecordingInfo()
		{
			short deviceID = GetSelectedDeviceID();
			MixerControl mixer = RecordingLogic.TryGetVolumeControl(deviceID, 0);
			if (mixer != null)
			{
				double level = mixer.Percent;
				// The slider's Maximum is 100, so larger readings are skipped instead of being
				// assigned.
				if (level <= 100)
					trackBarLeft.Value = (int) level;
			}
		}

		/// <summary>
		/// The right slider and level bar are shown only when two channels are selected.
		/// </summary>
		private void UpdateControlsForChannelsCount()
		{
			short nChannelsCount = GetSelectedChannelsCount();

			trackBarRight.Visible = (nChannelsCount > 1);
			ultraProgressBarRight.Visible = (nChannelsCount > 1);
		}

		private void UpdateControlsForRecorderState()
		{
			// Fixed to true, so enabling depends only on the device count and m_disableStereo.
			bool recorderState = true;
			bool enable = recorderState && (comboBoxDevice.Items.Count > 0);
			comboBoxFormat.Enabled = enable;
			comboBoxSampleRate.Enabled = enable;
			comboBoxBitsPerSample.Enabled = enable;
			comboBoxBitRate.Enabled = enable;
			ultraOptionSetIsStereo.Enabled = (recorderState && !m_disableStereo);

			
		}

		private void UpdateControls()
		{
			UpdateControlsForChannelsCount();
			UpdateControlsForRecorderState();
		}

		#endregion

		/// <summary>
		/// Swaps or appends the extension, e.g. "rec.mp3" with Wav gives "rec.wav"; any other
		/// format value throws.
		/// </summary>
		private string UpdateFileExtForSelectedFormat(MicRecSettings.WaveFileFormat sndFormat, string strCurFileName)
		{
			switch (sndFormat)
			{
				case MicRecSettings.WaveFileFormat.Wav:
					{
						return Path.ChangeExtension(strCurFileName, WAV_EXTENSION);
					}
				case MicRecSettings.WaveFileFormat.Mp3:
					{
						return Path.ChangeExtension(strCurFileName, MP3_EXTENSION);
					}
				default:
					throw new Exception(String.Format("No such File Format {0}", sndFormat));
			}
		}

		private void UpdateSelectedFormatForFileExt()
		{
		}

		
		private void UpdateControlsForSelectedFormat(MicRecSettings.WaveFileFormat sndFormat)
		{
		}

		/// <summary>
		/// Picks the label by rate, e.g. 11025 gives "MP3pro MPEG2.5", 22050 gives "MP3pro MPEG2"
		/// and 44100 gives "MP3".
		/// </summary>
		private void UpdateMp3TypeForSampleRate(int nSampleRate)
		{
			if (nSampleRate < 16000)
			{
				labelMP3.Text = "MP3pro MPEG2.5";
				return;
			}
			if (nSampleRate < 32000)
			{
				labelMP3.Text = "MP3pro MPEG2";
				return;
			}
			labelMP3.Text = "MP3";
		}

		private void UpdateControlsForSelectedSampleRate()
		{
			int nSampleRate = GetSelectedSampleRate();

			UpdateMp3TypeForSampleRate(nSampleRate);
			FillBitrComboBox(nSampleRate);
		}

		/// <summary>
		/// Item n is WaveIn device n; GetSelectedDeviceID relies on this order.
		/// </summary>
		private void SetComboDevicesData(UltraComboEditor comboBox)
		{
			
			comboBox.Items.Clear();
			for (short n = 0; n < WaveIn.DeviceCount; n++)
			{
				WaveInCapabilities pwic = WaveIn.GetCapabilities(n);
				comboBox.Items.Add(pwic.ProductName);
			}
		}

		private void SetComboData(UltraComboEditor comboBox, IEnumerable<string> data)
		{
			comboBox.Items.Clear();
			foreach (string s in data)
			{
				comboBox.Items.Add(s);
			}
		}

		/// <summary>
		/// Below 32000 Hz it lists 8..64 in steps of 8, then 80..160 in steps of 16 (14 items).
		/// Otherwise it lists 32..64 by 8, 80..128 by 16, 160..256 by 32, then 320. Item texts are
		/// number plus " Kbps" resource, the form SelectBitRate searches for.
		/// </summary>
		private void FillBitrComboBox(int nSampleRate)
		{
			string bitsPerSecond = " " + TranscrAddin.Properties.Resources.Kbps;

			// Read before Clear so the choice can be restored after the rebuild.
			short bitRate = GetSelectedBitRate();
			comboBoxBitRate.Items.Clear();
			int kbitPerSec;
			if (nSampleRate < 32000)
			{
				for (kbitPerSec = 8; kbitPerSec <= 64; kbitPerSec += 8)
				{
					comboBoxBitRate.Items.Add(kbitPerSec.ToString(CultureInfo.InvariantCulture) + bitsPerSecond);
				}
				for (kbitPerSec = 80; kbitPerSec <= 160; kbitPerSec += 16)
				{
					comboBoxBitRate.Items.Add(kbitPerSec.ToString(CultureInfo.InvariantCulture) + bitsPerSecond);
				}
			}
			else
			{
				for (kbitPerSec = 32; kbitPerSec <= 64; kbitPerSec += 8)
				{
					comboBoxBitRate.Items.Add(kbitPerSec.ToString(CultureInfo.InvariantCulture) + bitsPerSecond);
				}

				for (kbitPerSec = 80; kbitPerSec <= 128; kbitPerSec += 16)
				{
					comboBoxBitRate.Items.Add(kbitPerSec.ToString(CultureInfo.InvariantCulture) + bitsPerSecond);
				}
				for (kbitPerSec = 160; kbitPerSec <= 256; kbitPerSec += 32)
				{
					comboBoxBitRate.Items.Add(kbitPerSec.ToString(CultureInfo.InvariantCulture) + bitsPerSecond);
				}
				for (kbitPerSec = 320; kbitPerSec <= 320; kbitPerSec += 64)
				{
					comboBoxBitRate.Items.Add(kbitPerSec.ToString(CultureInfo.InvariantCulture) + bitsPerSecond);
				}
			}
			SelectBitRate(bitRate);
		}

		private void FillDevicesComboBox()
		{
			SetComboDevicesData(comboBoxDevice);
			if (comboBoxDevice.Items.Count > 0)
			{
				comboBoxDevice.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Re-enumerates the devices and keeps the previous index, or the stored DeviceID when the
		/// combo is still empty. It reselects that index only if it is still below the new count,
		/// and disables the record button and settings controls when no device exists. Returns
		/// whether any device was found.
		/// </summary>
		private bool RefreshDevicesComboBox()
		{
			short nDeviceIDOld = comboBoxDevice.Items.Count > 0 ? GetSelectedDeviceID() : m_micRecSettings.DeviceID;

			FillDevicesComboBox();

			SelectDeviceID(nDeviceIDOld);

			bool fDevicesExist = comboBoxDevice.Items.Count > 0;
			if (!fDevicesExist)
			{
				Text = TranscrAddin.Properties.Resources.NoAudioDevicesAvailable;
				buttonRecord.Enabled = false;

				comboBoxFormat.Enabled = false;
				comboBoxSampleRate.Enabled = false;
				comboBoxBitsPerSample.Enabled = false;
				comboBoxBitRate.Enabled = false;
				ultraOptionSetIsStereo.Enabled = false;
			}
			return fDevicesExist;
		}

		/// <summary>
		/// Captures the current or stored rate before adding items, then restores it with
		/// SelectSampleRate.
		/// </summary>
		private void FillSampleRateComboBox()
		{
			int nSampleRate = GetSelectedSampleRate();

			string[] arrSampleRates = m_arrSampleRateWav;

			foreach (string sampleRate in arrSampleRates)
			{
				comboBoxSampleRate.Items.Add(sampleRate);
			}

			SelectSampleRate(nSampleRate);
		}

		/// <summary>
		/// Tries an exact text match first, then the first item whose value is at least nBitRate,
		/// then the last item. With -1, the text is not found and the first item (8 or 32) is
		/// selected.
		/// </summary>
		private void SelectBitRate(short nBitRate)
		{
			string bitsPerSecond = " " + TranscrAddin.Properties.Resources.Kbps;

			int nPos = comboBoxBitRate.FindString(nBitRate.ToString(CultureInfo.InvariantCulture) + bitsPerSecond);
			if (nPos >= 0)
			{
				comboBoxBitRate.SelectedIndex = nPos;
				return;
			}
			for (int n = 0; n < comboBoxBitRate.Items.Count; n++)
			{
				if (ParseIntValue(comboBoxBitRate, n) >= nBitRate)
				{
					comboBoxBitRate.SelectedIndex = n;
					return;
				}
			}
			comboBoxBitRate.SelectedIndex = comboBoxBitRate.Items.Count - 1;
		}

		/// <summary>
		/// Tries an exact text match, then maps the first qualifying array index, then scans the
		/// combo items themselves. For example, 20000 has no match and selects 22050 at index 5; a
		/// rate above 96000 ends on the last item.
		/// </summary>
		private void SelectSampleRate(int nSampleRate)
		{
			int pos = comboBoxSampleRate.FindString(nSampleRate.ToString(CultureInfo.InvariantCulture));
			if (pos >= 0)
			{
				comboBoxSampleRate.SelectedIndex = pos;
				return;
			}

			string[] arrSampleRates = 
                (m_micRecSettings.SndFormat == MicRecSettings.WaveFileFormat.Mp3) 
                ? m_arrSampleRateMp3 
                : m_arrSampleRateWav;

			for (int n = 0; n < arrSampleRates.GetLength(0); n++)
			{
				if (int.Parse(arrSampleRates[n]) >= nSampleRate)
				{
					comboBoxSampleRate.SelectedIndex = n;
					break;
				}
			}

			for (int n = 0; n < comboBoxSampleRate.Items.Count; n++)
			{
				if (ParseIntValue(comboBoxSampleRate, n) >= nSampleRate)
				{
					comboBoxSampleRate.SelectedIndex = n;
					return;
				}
			}
			comboBoxSampleRate.SelectedIndex = comboBoxSampleRate.Items.Count - 1;
		}

		private void SelectFormat(MicRecSettings.WaveFileFormat sndFormat)
		{
			switch (sndFormat)
			{
				case MicRecSettings.WaveFileFormat.Mp3:
					comboBoxFormat.SelectedIndex = 1;
					break;
				case MicRecSettings.WaveFileFormat.Wav:
				default:
					comboBoxFormat.SelectedIndex = 0;
					break;
			}
		}

		/// <summary>
		/// A count of 1 selects index 0 (mono); any other count selects index 1.
		/// </summary>
		private void SelectChannelsCount(short nChannelsCount)
		{
			ultraOptionSetIsStereo.CheckedIndex = 
				(nChannelsCount == 1)
				? 0 
				: 1;
		}

		/// <summary>
		/// Only indexes below the item count are applied; -1 passes the check and clears the
		/// selection.
		/// </summary>
		private void SelectDeviceID(short nDeviceID)
		{
			if (nDeviceID < comboBoxDevice.Items.Count)
			{
				comboBoxDevice.SelectedIndex = nDeviceID;
			}
		}

		/// <summary>
		/// Selects the item whose parsed bit depth equals nBitsPerSample; no match leaves the
		/// current selection unchanged.
		/// </summary>
		private void SelectBitsPerSample(short nBitsPerSample)
		{
			for (int i = 0; i < comboBoxBitsPerSample.Items.Count; i++)
			{
				if (ParseIntValue(comboBoxBitsPerSample, i) == nBitsPerSample)
				{
					comboBoxBitsPerSample.SelectedIndex = i;
					return;
				}
			}
		}

	}
}
