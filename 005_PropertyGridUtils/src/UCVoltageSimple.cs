/*
 * A drop-down control that shows the voltage of a MyVoltage. While visible, a one-second timer
 * reads _Voltage.Voltage again, divides it by 1000 and writes it to ultraLabelVoltageV. The timer
 * is created each time the control becomes visible and is stopped when it is hidden or disposed.
 * Layout comes from the control's resource file.
 */
using Infragistics.Win.Misc;

using System;

using System.Drawing;

using System.Windows.Forms;



namespace PropertyGridUtils

{

	/// <summary>

	/// Summary description for UCVoltageSimple.

	/// </summary>

	public class UCVoltageSimple : UserControl

	{

		private UltraLabel ultraLabel1;

		private UltraLabel ultraLabelVoltageV;

		private UltraLabel ultraLabel3;

		private System.ComponentModel.Container components = null;



		private System.Windows.Forms.Timer m_Timer;



		/// <summary>
		/// Must be non-null whenever the control is visible, because every tick reads it.
		/// </summary>
		private MyVoltage _Voltage;



		private void m_Timer_Tick(object sender, EventArgs e) 
        {
            _Voltage_OnVoltageChanged(_Voltage.Voltage);
		}



		public UCVoltageSimple()

		{

			//

			// Required for Windows Form Designer support

			//

			InitializeComponent();

		}



		/// <summary>

		/// Clean up any resources being used.

		/// </summary>

		protected override void Dispose( bool disposing )

		{

			if( disposing )

			{

				// The timer is stopped before disposal so that no tick runs against a disposed
				// control.
				if (m_Timer != null)
				{
					m_Timer.Stop();
					m_Timer.Dispose();
					m_Timer = null;
				}

				if(components != null)

				{

					components.Dispose();

				}

			}

			base.Dispose( disposing );

		}



		public MyVoltage Voltage

		{

			get{return _Voltage;}

			set{_Voltage = value;}

		}



		#region Windows Form Designer generated code

		/// <summary>

		/// Required method for Designer support - do not modify

		/// the contents of this method with the code editor.

		/// </summary>

		private void InitializeComponent()

		{

			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UCVoltageSimple));

			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();

			this.ultraLabelVoltageV = new Infragistics.Win.Misc.UltraLabel();

			this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();

			this.SuspendLayout();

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

			this.ultraLabel1.Visible = ((bool)(resources.GetObject("ultraLabel1.Visible")));

			// 

			// ultraLabelVoltageV

			// 

			this.ultraLabelVoltageV.AccessibleDescription = resources.GetString("ultraLabelVoltageV.AccessibleDescription");

			this.ultraLabelVoltageV.AccessibleName = resources.GetString("ultraLabelVoltageV.AccessibleName");

			this.ultraLabelVoltageV.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraLabelVoltageV.Anchor")));

			this.ultraLabelVoltageV.AutoSize = ((bool)(resources.GetObject("ultraLabelVoltageV.AutoSize")));

			this.ultraLabelVoltageV.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraLabelVoltageV.BackgroundImage")));

			this.ultraLabelVoltageV.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraLabelVoltageV.Dock")));

			this.ultraLabelVoltageV.Enabled = ((bool)(resources.GetObject("ultraLabelVoltageV.Enabled")));

			this.ultraLabelVoltageV.Font = ((System.Drawing.Font)(resources.GetObject("ultraLabelVoltageV.Font")));

			this.ultraLabelVoltageV.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraLabelVoltageV.ImeMode")));

			this.ultraLabelVoltageV.Location = ((System.Drawing.Point)(resources.GetObject("ultraLabelVoltageV.Location")));

			this.ultraLabelVoltageV.Name = "ultraLabelVoltageV";

			this.ultraLabelVoltageV.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraLabelVoltageV.RightToLeft")));

			this.ultraLabelVoltageV.Size = ((System.Drawing.Size)(resources.GetObject("ultraLabelVoltageV.Size")));

			this.ultraLabelVoltageV.TabIndex = ((int)(resources.GetObject("ultraLabelVoltageV.TabIndex")));

			this.ultraLabelVoltageV.Text = resources.GetString("ultraLabelVoltageV.Text");

			this.ultraLabelVoltageV.Visible = ((bool)(resources.GetObject("ultraLabelVoltageV.Visible")));

			// 

			// ultraLabel3

			// 

			this.ultraLabel3.AccessibleDescription = resources.GetString("ultraLabel3.AccessibleDescription");

			this.ultraLabel3.AccessibleName = resources.GetString("ultraLabel3.AccessibleName");

			this.ultraLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraLabel3.Anchor")));

			this.ultraLabel3.AutoSize = ((bool)(resources.GetObject("ultraLabel3.AutoSize")));

			this.ultraLabel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraLabel3.BackgroundImage")));

			this.ultraLabel3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraLabel3.Dock")));

			this.ultraLabel3.Enabled = ((bool)(resources.GetObject("ultraLabel3.Enabled")));

			this.ultraLabel3.Font = ((System.Drawing.Font)(resources.GetObject("ultraLabel3.Font")));

			this.ultraLabel3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraLabel3.ImeMode")));

			this.ultraLabel3.Location = ((System.Drawing.Point)(resources.GetObject("ultraLabel3.Location")));

			this.ultraLabel3.Name = "ultraLabel3";

			this.ultraLabel3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraLabel3.RightToLeft")));

			this.ultraLabel3.Size = ((System.Drawing.Size)(resources.GetObject("ultraLabel3.Size")));

			this.ultraLabel3.TabIndex = ((int)(resources.GetObject("ultraLabel3.TabIndex")));

			this.ultraLabel3.Text = resources.GetString("ultraLabel3.Text");

			this.ultraLabel3.Visible = ((bool)(resources.GetObject("ultraLabel3.Visible")));

			// 

			// UCVoltageSimple

			// 

			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");

			this.AccessibleName = resources.GetString("$this.AccessibleName");

			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));

			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));

			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));

			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));

			this.Controls.Add(this.ultraLabel3);

			this.Controls.Add(this.ultraLabelVoltageV);

			this.Controls.Add(this.ultraLabel1);

			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));

			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));

			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));

			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));

			this.Name = "UCVoltageSimple";

			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));

			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));

			this.VisibleChanged += new System.EventHandler(this.UCVoltageSimple_VisibleChanged);

			this.ResumeLayout(false);



		}



		#endregion



		private void UCVoltageSimple_VisibleChanged(object sender, System.EventArgs e)

		{

			if (this.Visible)

			{

				if (m_Timer != null)

				{

					// Any earlier timer is stopped before it is replaced, so only one timer ticks.
					m_Timer.Stop();

					m_Timer = null;

				}



				m_Timer = new System.Windows.Forms.Timer();

				m_Timer.Interval = 1000;

				m_Timer.Tick += new System.EventHandler(this.m_Timer_Tick);

				m_Timer.Start();

			}

			else

			{

				if (m_Timer != null)

				{

					m_Timer.Stop();

					m_Timer = null;

				}

			}

		}



        private void _Voltage_OnVoltageChanged(int voltage)

        {

			// Integer division truncates toward zero: 12345 becomes 12, and -1500 becomes -1.
			voltage = (int)voltage/1000;

			ultraLabelVoltageV.Text = voltage.ToString();

        }

    }

}
