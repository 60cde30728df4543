/*
 * Shows a borderless, always-on-top About window whose look comes entirely from a per-pixel-alpha
 * background image with the assembly version painted onto it. The form asks for the layered
 * extended style in CreateParams, and UpdateFormDisplay pushes the composed bitmap to the screen
 * through the native calls in API; it runs on Load and again on every paint. The mouse handlers
 * share isMouseDown and mouseOffset so that a left-button drag moves the window, and the picture
 * box closes it.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using TranscrAddin.Logic;
using System.Threading;
using System.Runtime.InteropServices;

namespace TranscrAddin
{
    [ComVisible(false)]
    public class AboutForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.PictureBox pictureBoxCancel;

        /// <summary>
        /// Same RGB as the label's ForeColor; UpdateFormDisplay uses it to draw the version text
        /// straight onto the bitmap.
        /// </summary>
        private System.Drawing.Color labelVersionColor = System.Drawing.Color.FromArgb(204, 228, 230);
        private System.Drawing.Font labelVersionFont = new System.Drawing.Font("Tahoma", 9f);

        public AboutForm()
        {
            // ComponentResourceManager.ApplyResources in InitializeComponent picks localized
            // resources by CurrentUICulture, so logging both cultures first records which resource
            // set the form will load.
            TranscriberLogic.Logger.Debug("AboutForm culture: " + Thread.CurrentThread.CurrentCulture.Name +
                " UIculture: " + Thread.CurrentThread.CurrentUICulture.Name);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region About form

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.labelVersion = new System.Windows.Forms.Label();
            this.pictureBoxCancel = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCancel)).BeginInit();
            this.SuspendLayout();
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelVersion.ForeColor = System.Drawing.Color.FromArgb(204, 228, 230);
            this.labelVersion.Name = "labelVersion";
            // 
            // pictureBoxCancel
            // 
            this.pictureBoxCancel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBoxCancel, "pictureBoxCancel");
            this.pictureBoxCancel.Name = "pictureBoxCancel";
            this.pictureBoxCancel.TabStop = false;
            this.pictureBoxCancel.Click += new System.EventHandler(this.pictureBoxCancel_Click);
            // 
            // AboutForm
            //             
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pictureBoxCancel);
            this.Controls.Add(this.labelVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.AboutForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AboutForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.AboutForm_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCancel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void AboutForm_Load(object sender, EventArgs e)
        {
            // The first frame is drawn here. A layered window shows nothing until
            // UpdateLayeredWindow has supplied its bitmap.
            UpdateFormDisplay(this.BackgroundImage);
        }


        /// <summary>
        /// Set only by a left-button press and cleared only by a left-button release. Between the
        /// two, MouseMove keeps repositioning the form.
        /// </summary>
        private bool isMouseDown;

        private Point mouseOffset;

        /// <summary>
        /// base.OnPaint is not called. Each paint request recomposes the bitmap and hands it back
        /// to the layered window instead.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            UpdateFormDisplay(this.BackgroundImage);
        }

        private void AboutForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Stores the negated click position, widened by the frame and caption sizes.
                // Example: a click at (10,20) with a frame of 4×4 and a caption of 23 gives an
                // offset of (-14,-47).
                int xOffset = -e.X - SystemInformation.FrameBorderSize.Width;
                int yOffset = -e.Y - SystemInformation.CaptionHeight - SystemInformation.FrameBorderSize.Height;
                mouseOffset = new Point(xOffset, yOffset);
                isMouseDown = true;
            }
        }

        /// <summary>
        /// Mouse move event handler
        /// </summary>
        private void AboutForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // MousePosition is in screen coordinates. Adding the stored offset keeps the grab
                // point fixed: with offset (-14,-47) and the cursor at (500,300), Location becomes
                // (486,253).
                Point mousePos = Control.MousePosition;
                mousePos.Offset(mouseOffset.X, mouseOffset.Y);
                Location = mousePos;
            }
        }

        /// <summary>
        /// Mouse up event handler
        /// </summary>
        private void AboutForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = false;
            }
        }

        private void pictureBoxCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Description only to render the control, this allows loading of already transparent images      
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Read by WinForms when the window handle is created, so the extended style is in
                // place before the first UpdateLayeredWindow call.
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00080000; // This form has to have the WS_EX_LAYERED extended style
                return cp;
            }
        }

        public void UpdateFormDisplay(System.Drawing.Image backgroundImage)
        {
            // The screen DC is only the reference for a compatible memory DC. The bitmap is
            // selected into that memory DC, and UpdateLayeredWindow copies from it.
            IntPtr screenDC = API.GetDC(IntPtr.Zero);
            IntPtr memDC = API.CreateCompatibleDC(screenDC);
            IntPtr bmp = IntPtr.Zero;
            IntPtr oldBmp = IntPtr.Zero;
            try
            {
                // Drawing happens on a copy, so the version text is never written into the form's
                // BackgroundImage itself. Without the copy, each repaint would stack the text
                // again.
                Bitmap bitmap = new System.Drawing.Bitmap(backgroundImage);
                Graphics g = Graphics.FromImage(bitmap);
                // The version text goes at the fixed pixel position (125,226) on the image, so its
                // placement follows the image's layout, not the form's controls.
                g.DrawString(Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    this.labelVersionFont, new SolidBrush(labelVersionColor), new Point(125, 226));

                // ARGB 0 is fully transparent black, so transparent pixels in the image stay
                // transparent in the GDI bitmap.
                bmp = bitmap.GetHbitmap(System.Drawing.Color.FromArgb(0));
                oldBmp = API.SelectObject(memDC, bmp);
                Size sz = bitmap.Size;
                Point pntSrc = new Point(0, 0);
                // The window is redrawn at its current Left/Top, so repaints never move it; only
                // the drag handlers change the position.
                Point pntDest = new Point(Left, Top);


                API.BLENDFUNCTION blendFunction;
                blendFunction.BlendOp = API.AC_SRC_OVER;
                blendFunction.BlendFlags = 0;
                // With 255 as the constant alpha, only the bitmap's per-pixel alpha (AC_SRC_ALPHA
                // with ULW_ALPHA) decides the transparency.
                blendFunction.SourceConstantAlpha = 255;
                blendFunction.AlphaFormat = API.AC_SRC_ALPHA;
                API.UpdateLayeredWindow(this.Handle, screenDC, ref pntDest, ref sz, memDC, ref pntSrc, 0, ref blendFunction, API.ULW_ALPHA);

                bitmap.Dispose();
                API.ReleaseDC(IntPtr.Zero, screenDC);
                if (bmp != IntPtr.Zero)
                {
                    // The original bitmap goes back into the memory DC before the GDI bitmap is
                    // deleted, because a bitmap that is still selected into a DC cannot be freed.
                    API.SelectObject(memDC, oldBmp);
                    API.DeleteObject(bmp);
                }
                API.DeleteDC(memDC);
            }
            catch (Exception)
            {
            }
        }

        #endregion

    }

    /// <summary>
    /// Native API used to draw the layered window
    /// </summary>
    internal class API
    {
        /// <summary>
        /// Win32 values for BLENDFUNCTION.BlendOp, BLENDFUNCTION.AlphaFormat and the
        /// UpdateLayeredWindow dwFlags argument.
        /// </summary>
        public const byte AC_SRC_OVER = 0;
        public const byte AC_SRC_ALPHA = 1;
        public const Int32 ULW_ALPHA = 2;

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        public extern static bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pprSrc, Int32 crKey, ref BLENDFUNCTION pblend, Int32 dwFlags);

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        public extern static IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// Pack = 1 keeps the struct at exactly four bytes in field order, matching the native
        /// BLENDFUNCTION passed by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public extern static IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("user32.dll", ExactSpelling = true)]
        public extern static int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public extern static bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", ExactSpelling = true)]
        public extern static IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public extern static bool DeleteObject(IntPtr hObject);
    }
}
