/*
 * User control that shows and edits a MyProgressTrackValue: moving the track bar writes the model
 * and updates the label, and the model's change event drives the progress bar. The model must be
 * assigned before the control loads, because Load reads its Value and subscribes to its event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PropertyGridUtils
{
	public class UCProgressTrackBar : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.TrackBar trackBarValue;
		private Infragistics.Win.UltraWinProgressBar.UltraProgressBar ultraProgressBar1;
		private System.Windows.Forms.Label label1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Must be set before Load runs; a null value makes Load and every scroll throw
        /// NullReferenceException.
        /// </summary>
        public MyProgressTrackValue _MyProgressTrackValue;

		public UCProgressTrackBar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.trackBarValue = new System.Windows.Forms.TrackBar();
			this.ultraProgressBar1 = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trackBarValue)).BeginInit();
			this.SuspendLayout();
			// 
			// trackBarValue
			// 
			this.trackBarValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.trackBarValue.AutoSize = false;
			this.trackBarValue.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.trackBarValue.Location = new System.Drawing.Point(0, 32);
			this.trackBarValue.Name = "trackBarValue";
			this.trackBarValue.Size = new System.Drawing.Size(232, 32);
			this.trackBarValue.TabIndex = 1;
			this.trackBarValue.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBarValue.Scroll += new System.EventHandler(this.trackBarValue_Scroll);
			// 
			// ultraProgressBar1
			// 
			this.ultraProgressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraProgressBar1.Location = new System.Drawing.Point(8, 72);
			this.ultraProgressBar1.Name = "ultraProgressBar1";
			this.ultraProgressBar1.PercentFormat = "";
			this.ultraProgressBar1.Size = new System.Drawing.Size(216, 16);
			this.ultraProgressBar1.TabIndex = 2;
			this.ultraProgressBar1.TextVisible = false;
			this.ultraProgressBar1.Value = 5;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "0";
			// 
			// UCProgressTrackBar
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ultraProgressBar1);
			this.Controls.Add(this.trackBarValue);
			this.Name = "UCProgressTrackBar";
			this.Size = new System.Drawing.Size(232, 96);
			this.VisibleChanged += new System.EventHandler(this.UCProgressTrackBar_VisibleChanged);
			this.Load += new System.EventHandler(this.UCProgressTrackBar_Load);
			((System.ComponentModel.ISupportInitialize)(this.trackBarValue)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
        public void SetText()
		{
            // Shows the model's value, not the track bar's position.
            label1.Text = _MyProgressTrackValue.Value.ToString();
		}
		
		private void trackBarValue_Scroll(object sender, System.EventArgs e)
		{
			// The model is written first, so its change event can update the progress bar before
			// the label is refreshed.
			_MyProgressTrackValue.Value = trackBarValue.Value;
			SetText();
		}

		private void UCProgressTrackBar_Load(object sender, System.EventArgs e)
		{
			SetText();
			// The progress bar copies the track bar's range at load time; later range changes are
			// not copied.
			ultraProgressBar1.Minimum = trackBarValue.Minimum;
			ultraProgressBar1.Maximum = trackBarValue.Maximum;
			// TrackBar throws ArgumentOutOfRangeException if the model value lies outside the
			// track bar's range.
			trackBarValue.Value = _MyProgressTrackValue.Value;
			// The progress bar now follows the model only through this event; before the first
			// change it shows its designer value.
			_MyProgressTrackValue.OnProgressChanged += new MyProgressTrackValue.delegateOnMyProgressTrackValueChanged(_MyProgressTrackValue_OnProgressChanged);
		}

		private void _MyProgressTrackValue_OnProgressChanged(int value)
		{
			ultraProgressBar1.Value = value;
		}

		private void UCProgressTrackBar_VisibleChanged(object sender, System.EventArgs e)
		{
		}

	}

}
