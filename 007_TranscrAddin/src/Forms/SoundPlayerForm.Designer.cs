namespace TranscrAddin.Forms
{
    partial class SoundPlayerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PlayerElementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // PlayerElementHost
            // 
            this.PlayerElementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PlayerElementHost.Location = new System.Drawing.Point(0, 0);
            this.PlayerElementHost.Name = "PlayerElementHost";
            this.PlayerElementHost.Size = new System.Drawing.Size(981, 166);
            this.PlayerElementHost.TabIndex = 0;
            this.PlayerElementHost.Text = "elementHost1";
            this.PlayerElementHost.Child = null;
            // 
            // SoundPlayerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(981, 166);
            this.Controls.Add(this.PlayerElementHost);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SoundPlayerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Плеер";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Integration.ElementHost PlayerElementHost;
    }
}
