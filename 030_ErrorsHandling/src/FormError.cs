/*
 * A modal dialog used by Errors: the caller sets Error (the label) and Details (a read-only
 * multiline box) before calling ShowDialog. A toggle button switches the window between a small
 * fixed size and a larger resizable one.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using LogLib;

using Infragistics.Win;
using Infragistics.Win.Misc;

namespace ErrorsHandling
{
	internal class FormError : Form
	{
		private UltraLabel ultraLabel1;
		private UltraButton ultraButtonOk;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditor1;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditor1;
		private System.ComponentModel.Container components = null;

		public FormError()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout, text and fonts come from the form's resource file. The OK button is both
		/// AcceptButton and CancelButton, so Enter and Esc both close the dialog.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormError));
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraButtonOk = new Infragistics.Win.Misc.UltraButton();
			this.ultraTextEditor1 = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraCheckEditor1 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditor1)).BeginInit();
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
			// ultraButtonOk
			// 
			this.ultraButtonOk.AccessibleDescription = resources.GetString("ultraButtonOk.AccessibleDescription");
			this.ultraButtonOk.AccessibleName = resources.GetString("ultraButtonOk.AccessibleName");
			this.ultraButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraButtonOk.Anchor")));
			this.ultraButtonOk.AutoSize = ((bool)(resources.GetObject("ultraButtonOk.AutoSize")));
			this.ultraButtonOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraButtonOk.BackgroundImage")));
			this.ultraButtonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ultraButtonOk.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraButtonOk.Dock")));
			this.ultraButtonOk.Enabled = ((bool)(resources.GetObject("ultraButtonOk.Enabled")));
			this.ultraButtonOk.Font = ((System.Drawing.Font)(resources.GetObject("ultraButtonOk.Font")));
			this.ultraButtonOk.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraButtonOk.ImeMode")));
			this.ultraButtonOk.Location = ((System.Drawing.Point)(resources.GetObject("ultraButtonOk.Location")));
			this.ultraButtonOk.Name = "ultraButtonOk";
			this.ultraButtonOk.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraButtonOk.RightToLeft")));
			this.ultraButtonOk.Size = ((System.Drawing.Size)(resources.GetObject("ultraButtonOk.Size")));
			this.ultraButtonOk.TabIndex = ((int)(resources.GetObject("ultraButtonOk.TabIndex")));
			this.ultraButtonOk.Text = resources.GetString("ultraButtonOk.Text");
			this.ultraButtonOk.Visible = ((bool)(resources.GetObject("ultraButtonOk.Visible")));
			this.ultraButtonOk.Click += new System.EventHandler(this.ultraButtonOk_Click);
			// 
			// ultraTextEditor1
			// 
			this.ultraTextEditor1.AccessibleDescription = resources.GetString("ultraTextEditor1.AccessibleDescription");
			this.ultraTextEditor1.AccessibleName = resources.GetString("ultraTextEditor1.AccessibleName");
			this.ultraTextEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraTextEditor1.Anchor")));
			this.ultraTextEditor1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraTextEditor1.BackgroundImage")));
			this.ultraTextEditor1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraTextEditor1.Dock")));
			this.ultraTextEditor1.Enabled = ((bool)(resources.GetObject("ultraTextEditor1.Enabled")));
			this.ultraTextEditor1.Font = ((System.Drawing.Font)(resources.GetObject("ultraTextEditor1.Font")));
			this.ultraTextEditor1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraTextEditor1.ImeMode")));
			this.ultraTextEditor1.Location = ((System.Drawing.Point)(resources.GetObject("ultraTextEditor1.Location")));
			this.ultraTextEditor1.Multiline = true;
			this.ultraTextEditor1.Name = "ultraTextEditor1";
			this.ultraTextEditor1.ReadOnly = true;
			this.ultraTextEditor1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraTextEditor1.RightToLeft")));
			this.ultraTextEditor1.Scrollbars = System.Windows.Forms.ScrollBars.Both;
			this.ultraTextEditor1.Size = ((System.Drawing.Size)(resources.GetObject("ultraTextEditor1.Size")));
			this.ultraTextEditor1.TabIndex = ((int)(resources.GetObject("ultraTextEditor1.TabIndex")));
			this.ultraTextEditor1.Text = resources.GetString("ultraTextEditor1.Text");
			this.ultraTextEditor1.Visible = ((bool)(resources.GetObject("ultraTextEditor1.Visible")));
			// 
			// ultraCheckEditor1
			// 
			this.ultraCheckEditor1.AccessibleDescription = resources.GetString("ultraCheckEditor1.AccessibleDescription");
			this.ultraCheckEditor1.AccessibleName = resources.GetString("ultraCheckEditor1.AccessibleName");
			this.ultraCheckEditor1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ultraCheckEditor1.Anchor")));
			appearance5.TextHAlign = Infragistics.Win.HAlign.Center;
			appearance5.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.ultraCheckEditor1.Appearance = appearance5;
			this.ultraCheckEditor1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ultraCheckEditor1.BackgroundImage")));
			this.ultraCheckEditor1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ultraCheckEditor1.Dock")));
			this.ultraCheckEditor1.Enabled = ((bool)(resources.GetObject("ultraCheckEditor1.Enabled")));
			this.ultraCheckEditor1.Font = ((System.Drawing.Font)(resources.GetObject("ultraCheckEditor1.Font")));
			this.ultraCheckEditor1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ultraCheckEditor1.ImeMode")));
			this.ultraCheckEditor1.Location = ((System.Drawing.Point)(resources.GetObject("ultraCheckEditor1.Location")));
			this.ultraCheckEditor1.Name = "ultraCheckEditor1";
			this.ultraCheckEditor1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ultraCheckEditor1.RightToLeft")));
			this.ultraCheckEditor1.Size = ((System.Drawing.Size)(resources.GetObject("ultraCheckEditor1.Size")));
			this.ultraCheckEditor1.Style = Infragistics.Win.EditCheckStyle.Button;
			this.ultraCheckEditor1.TabIndex = ((int)(resources.GetObject("ultraCheckEditor1.TabIndex")));
			this.ultraCheckEditor1.Text = resources.GetString("ultraCheckEditor1.Text");
			this.ultraCheckEditor1.UseMnemonics = true;
			this.ultraCheckEditor1.Visible = ((bool)(resources.GetObject("ultraCheckEditor1.Visible")));
			this.ultraCheckEditor1.CheckedChanged += new System.EventHandler(this.ultraCheckEditor1_CheckedChanged);
			// 
			// FormError
			// 
			this.AcceptButton = this.ultraButtonOk;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.ultraButtonOk;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.ultraCheckEditor1);
			this.Controls.Add(this.ultraTextEditor1);
			this.Controls.Add(this.ultraButtonOk);
			this.Controls.Add(this.ultraLabel1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FormError";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FormError_Load);
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditor1)).EndInit();
			this.ResumeLayout(false);

		}

		private void FormError_Load(object sender, EventArgs e)
		{
		}

		private void ultraButtonOk_Click(object sender, EventArgs e)
		{
			Close();
		}

		public string Details
		{		
			set
			{
				ultraTextEditor1.Text = value;
			}
		}

		public string Error
		{
			set
			{
				ultraLabel1.Text = value;
			}
		}

		/// <summary>
		/// Checked gives a resizable 376x272 window; unchecked returns to the fixed 376x120 size.
		/// </summary>
		private void ultraCheckEditor1_CheckedChanged(object sender, EventArgs e)
		{
			if (ultraCheckEditor1.Checked == true)
			{
				FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
				this.Size = new System.Drawing.Size(376,272);
			}
			else
			{
				FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
				this.Size = new System.Drawing.Size(376,120);
			}
		}
	}
}
