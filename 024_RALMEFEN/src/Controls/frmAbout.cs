using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;


using Microsoft.Win32;

namespace RALMEFEN.Controls
{
    public partial class frmAbout : Form
    {
        /// <summary>
        /// Read only in frmAbout_Load, so changing it after the form is shown has no visible
        /// effect.
        /// </summary>
        private bool m_showLogotype;

        public string ProductSubName
        {
            get { return lSubsystem.Text; }
            set { lSubsystem.Text = value; }
        }
        public string VersionText
        {
            get { return lVersion.Text; }
            set { lVersion.Text = value; }
        }
        public Image ProductImage
        {
            get { return pictureBoxProductImage.Image; }
            set
            {
                pictureBoxProductImage.Image = value;
                // Forces a repaint so the new image appears at once.
                pictureBoxProductImage.Invalidate();
            }
        }
        public string CopyrightsText
        {
            get { return labelCopyright.Text; }
            set { labelCopyright.Text = value; }
        }

        public bool ShowLogotype
        {
            get { return m_showLogotype; }
            set { m_showLogotype = value; }
        }

        public string RALMEFENName
        {
            get { return labelOooRALMEFEN.Text; }
            set { labelOooRALMEFEN.Text = value; }
        }

        public frmAbout()
        {
            InitializeComponent();

            Assembly assembly = Assembly.LoadFrom(Assembly.GetExecutingAssembly().Location);
            int i = assembly.FullName.IndexOf("Version");
            if (i != -1)
            {
                string v1 = assembly.FullName.Substring(i + 8);
                int j = v1.IndexOf(",");
                lVersion.Text = v1.Substring(0, j);
            }
        }

         private void linkLabel1_LinkClicked(object sender,
            LinkLabelLinkClickedEventArgs e)
         {
             // Opens the same resource link as the clickable logo panel below.
             System.Diagnostics.Process.Start(Utils.Properties.Resources.WWW_VALTANOR);
         }

         private void panel2_Click(object sender, EventArgs e)
         {
             System.Diagnostics.Process.Start(Utils.Properties.Resources.WWW_VALTANOR);
         }

         private void frmAbout_Load(object sender, EventArgs e)
         {
             splitContainerTop.Panel1Collapsed = !m_showLogotype;

             int margin_width = 24;

             int copyright_width;
             if (labelOooRALMEFEN.Width + linkLabelValtanor.Width > labelCopyright.Width)
                 copyright_width = labelOooRALMEFEN.Width + linkLabelValtanor.Width + margin_width;
             else
                 copyright_width = labelCopyright.Width + margin_width;

             // Top area width is the image width, plus the logo panel width, plus two splitter
             // widths.
             splitContainerTop.Width = pictureBoxProductImage.Image.Width + splitContainerTop.Panel1.Width + splitContainerTop.SplitterWidth * 2;

             if (splitContainerTop.Width < copyright_width) 
                 this.Width = copyright_width;
             else
                 this.Width = splitContainerTop.Width;

             if (splitContainerTop.Panel1.Height == 0)
             {
                 // logopanel not visible
                 int top_height = splitContainerTop.Height;
                 splitContainerTop.Height = pictureBoxProductImage.Image.Height;
                 // Height  =  top_height + copyright_height 
                 // Height' = product_img_height + copyright_height
                 // => Height' = product_image_height + Height - top_height;
                 this.Height = this.Height - top_height + splitContainerTop.Height;
             }
             else
             {
                 // With the logo shown, a taller image grows the form by the difference: image 120
                 // against panel 80 adds 40 pixels.
                 if (pictureBoxProductImage.Image.Height > splitContainerTop.Panel1.Height)
                 {
                     splitContainerTop.Height = pictureBoxProductImage.Image.Height;
                     this.Height += pictureBoxProductImage.Image.Height - splitContainerTop.Panel1.Height;
                 }
                 else
                     splitContainerTop.Height = splitContainerTop.Panel1.Height;
             }
         }
    }
}
