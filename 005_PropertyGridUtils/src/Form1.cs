/*
 * A designer-built form that holds a track bar, a label and a numeric editor. It has no event
 * handlers or logic beyond layout and disposal.
 */
using System.Drawing;


using System.ComponentModel;

using System.Windows.Forms;

using Infragistics.Win.Misc;

using Infragistics.Win.UltraWinEditors;



namespace PropertyGridUtils

{
	/// <summary>

	/// Summary description for Form1.

	/// </summary>

	public class Form1 : System.Windows.Forms.Form

	{

		private System.Windows.Forms.TrackBar trackBar1;

		/// <summary>
		/// InitializeComponent never assigns this container, so the null check in Dispose is what
		/// keeps disposal from failing.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Infragistics.Win.Misc.UltraLabel ultraLabel1;

		private Infragistics.Win.UltraWinEditors.UltraNumericEditor ultraNumericEditor1;



		public Form1()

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

			// Managed parts are released only on an explicit Dispose, not from the finalizer path.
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

		/// <summary>

		/// Required method for Designer support - do not modify

		/// the contents of this method with the code editor.

		/// </summary>

		private void InitializeComponent()

		{

			this.trackBar1 = new System.Windows.Forms.TrackBar();

			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();

			this.ultraNumericEditor1 = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();

			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();

			((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditor1)).BeginInit();

			this.SuspendLayout();

			// 

			// trackBar1

			// 

			this.trackBar1.Location = new System.Drawing.Point(184, 192);

			this.trackBar1.Name = "trackBar1";

			this.trackBar1.Size = new System.Drawing.Size(104, 42);

			this.trackBar1.TabIndex = 0;

			// 

			// ultraLabel1

			// 

			this.ultraLabel1.Location = new System.Drawing.Point(208, 64);

			this.ultraLabel1.Name = "ultraLabel1";

			this.ultraLabel1.Size = new System.Drawing.Size(100, 23);

			this.ultraLabel1.TabIndex = 1;

			this.ultraLabel1.Text = "ultraLabel1";

			// 

			// ultraNumericEditor1

			// 

			this.ultraNumericEditor1.Location = new System.Drawing.Point(232, 128);

			this.ultraNumericEditor1.Name = "ultraNumericEditor1";

			this.ultraNumericEditor1.Size = new System.Drawing.Size(100, 21);

			this.ultraNumericEditor1.TabIndex = 2;

            

			// 

			// Form1

			// 

			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);

			this.ClientSize = new System.Drawing.Size(292, 266);

			this.Controls.Add(this.ultraNumericEditor1);

			this.Controls.Add(this.ultraLabel1);

			this.Controls.Add(this.trackBar1);

			this.Name = "Form1";

			this.Text = "Form1";

			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();

			((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditor1)).EndInit();

			this.ResumeLayout(false);

			this.PerformLayout();

		}

		#endregion

	}

}
