/*
 * Shows one UCChannel in Normal mode at the form's top-left corner. Dispose frees the designer
 * component container, when there is one, before the base form cleans up.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mixer
{
	public class FormDebugMixer : System.Windows.Forms.Form
	{
		private Mixer.UCChannel ucChannel1;
		private System.ComponentModel.Container components = null;

		public FormDebugMixer()
		{
			InitializeComponent();
		}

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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{ 
			this.ucChannel1 = new Mixer.UCChannel();
			this.SuspendLayout();
			// 
			// ucChannel1
			// 
			this.ucChannel1.Location = new System.Drawing.Point(0, 0);
			this.ucChannel1.Mode = ChannelModeEventArgs.ChannelMode.Normal;
			this.ucChannel1.Name = "ucChannel1";
			this.ucChannel1.Size = new System.Drawing.Size(256, 72);
			this.ucChannel1.TabIndex = 0;
			// 
			// FormDebugMixer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.ucChannel1);
			this.Name = "FormDebugMixer";
			this.Text = "FormDebugMixer";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
