/*
 * User control pairing a track bar with a label that shows the value followed by a units text.
 * Minimum, Maximum and Value pass straight through to the track bar. Setting Value or scrolling
 * refreshes the label, while Load also sets the tick spacing from the range.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PropertyGridUtils
{
	/// <summary>
	/// Summary description for UCTrackBar.
	/// </summary>
	public class UCTrackBar : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TrackBar trackBarValue;
		private Infragistics.Win.Misc.UltraLabel ultraLabelValue;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Appended after a space, so an empty string leaves a trailing space, as in "5 ".
		/// </summary>
		private string _Units = "";

		public UCTrackBar()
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

		public int Minimum
		{
			get 
			{
				return trackBarValue.Minimum;
			}
			set 
			{
				trackBarValue.Minimum = value;
			}
		}

		public int Maximum
		{
			get 
			{
				return trackBarValue.Maximum;
			}
			set 
			{
				trackBarValue.Maximum = value;
			}
		}

		public string Units
		{
			get 
			{
				return _Units;
			}
			// A new units text does not refresh the label; it appears on the next value change,
			// scroll or load.
			set 
			{
				_Units = value;
			}
		}

		public int Value
		{
			get 
			{
				return trackBarValue.Value;
			}
			set 
			{
				// TrackBar rejects values outside Minimum..Maximum with
				// ArgumentOutOfRangeException, and then the label is not refreshed.
				trackBarValue.Value = value;
				SetText();
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = 
                new System.Resources.ResourceManager(typeof(UCTrackBar));
			this.trackBarValue = new System.Windows.Forms.TrackBar();
			this.ultraLabelValue = new Infragistics.Win.Misc.UltraLabel();
			((System.ComponentModel.ISupportInitialize)(this.trackBarValue)).BeginInit();
			this.SuspendLayout();
			// 
			// trackBarValue
			// 
			this.trackBarValue.AccessibleDescription = resources.GetString("trackBarValue.AccessibleDescription");
			this.trackBarValue.AccessibleName = resources.GetString("trackBarValue.AccessibleName");
			this.trackBarValue.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("trackBarValue.Anchor")));
			this.trackBarValue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("trackBarValue.BackgroundImage")));
			this.trackBarValue.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("trackBarValue.Dock")));
			this.trackBarValue.Enabled = ((bool)(resources.GetObject("trackBarValue.Enabled")));
			this.trackBarValue.Font = ((System.Drawing.Font)(resources.GetObject("trackBarValue.Font")));
			this.trackBarValue.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("trackBarValue.ImeMode")));
			this.trackBarValue.Location = ((System.Drawing.Point)(resources.GetObject("trackBarValue.Location")));
			this.trackBarValue.Name = "trackBarValue";
			this.trackBarValue.Orientation = ((System.Windows.Forms.Orientation)(resources.GetObject("trackBarValue.Orientation")));
			this.trackBarValue.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("trackBarValue.RightToLeft")));
			this.trackBarValue.Size = ((System.Drawing.Size)(resources.GetObject("trackBarValue.Size")));
			this.trackBarValue.TabIndex = ((int)(resources.GetObject("trackBarValue.TabIndex")));
			this.trackBarValue.Text = resources.GetString("trackBarValue.Text");
			this.trackBarValue.Visible = ((bool)(resources.GetObject("trackBarValue.Visible")));
			this.trackBarValue.Scroll += new System.EventHandler(this.trackBarValue_Scroll);
			// 
			// ultraLabelValue
			// 
			this.ultraLabelValue.AccessibleDescription = resources.GetString("ultraLabelValue.AccessibleDescription");
			this.ultraLabelValue.AccessibleName = resources.GetString("ultraLabelValue.AccessibleName");
			this.ultraLabelValue.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraLabelValue.Anchor")));
			this.ultraLabelValue.AutoSize = ((bool)(resources.GetObject("ultraLabelValue.AutoSize")));
			this.ultraLabelValue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraLabelValue.BackgroundImage")));
			this.ultraLabelValue.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraLabelValue.Dock")));
			this.ultraLabelValue.Enabled = ((bool)(resources.GetObject("ultraLabelValue.Enabled")));
			this.ultraLabelValue.Font = ((System.Drawing.Font)(resources.GetObject("ultraLabelValue.Font")));
			this.ultraLabelValue.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraLabelValue.ImeMode")));
			this.ultraLabelValue.Location = ((System.Drawing.Point)(resources.GetObject("ultraLabelValue.Location")));
			this.ultraLabelValue.Name = "ultraLabelValue";
			this.ultraLabelValue.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraLabelValue.RightToLeft")));
			this.ultraLabelValue.Size = ((System.Drawing.Size)(resources.GetObject("ultraLabelValue.Size")));
			this.ultraLabelValue.TabIndex = ((int)(resources.GetObject("ultraLabelValue.TabIndex")));
			this.ultraLabelValue.Text = resources.GetString("ultraLabelValue.Text");
			this.ultraLabelValue.Visible = ((bool)(resources.GetObject("ultraLabelValue.Visible")));
			// 
			// UCTrackBar
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.ultraLabelValue);
			this.Controls.Add(this.trackBarValue);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "UCTrackBar";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Load += new System.EventHandler(this.UCTrackBar_Load);
			((System.ComponentModel.ISupportInitialize)(this.trackBarValue)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private void SetText()
		{
			// For value 5 and units "V" the label reads "5 V".
			ultraLabelValue.Text = Value.ToString() + " " + Units;
		}
		/// <summary>
		/// Runs only for user movement; values set in code refresh the label through the Value
		/// setter instead.
		/// </summary>
		private void trackBarValue_Scroll(object sender, System.EventArgs e)
		{
			SetText();
		}

		private void UCTrackBar_Load(object sender, System.EventArgs e)
		{
			ultraLabelValue.Text = Value.ToString() + " " + Units;
			// Integer division gives one tick per tenth of the range: 0..100 gives 10, while a
			// range narrower than 10, such as 0..5, gives 0.
			trackBarValue.TickFrequency = (Maximum - Minimum) / 10;
		}
	}

}
