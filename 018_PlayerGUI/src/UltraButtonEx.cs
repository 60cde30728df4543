/*
 * A button that keeps two sets of three images (normal, hover, pressed), an inactive set and an
 * active set, and copies one set into its appearance objects. InitImagesIfNull fills in any images
 * not yet assigned, and SwitchBgImages then writes the chosen set into the appearances. If
 * InitImagesIfNull has not run, any image left unset is written as null and clears that appearance
 * image.
 */
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.Misc;

namespace PlayerGUI
{
	public class UltraButtonEx : UltraButton
	{
		private Image m_image;
		public Image Image
		{
			get { return m_image; }
			set { m_image = value; }
		}

		private Image m_imageHover;
		public Image ImageHover
		{
			get { return m_imageHover; }
			set { m_imageHover = value; }
		}

		private Image m_imagePressed;
		public Image ImagePressed
		{
			get { return m_imagePressed; }
			set { m_imagePressed = value; }
		}

		private Image m_image_Active;
		public Image Image_Active
		{
			get { return m_image_Active; }
			set { m_image_Active = value; }
		}

		private Image m_imageHover_Active;
		public Image ImageHover_Active
		{
			get { return m_imageHover_Active; }
			set { m_imageHover_Active = value; }
		}

		private Image m_imagePressed_Active;
		public Image ImagePressed_Active
		{
			get { return m_imagePressed_Active; }
			set { m_imagePressed_Active = value; }
		}

		public void InitImagesIfNull()
		{
			// Images already assigned through the properties win. Otherwise the image is copied
			// from the designer appearance, but only when it is an Image instance.
			if (m_image == null && this.Appearance.Image != null && this.Appearance.Image is Image)
				m_image = (Image)this.Appearance.Image;

			if (m_imageHover == null && this.HotTrackAppearance.Image != null && this.HotTrackAppearance.Image is Image)
				m_imageHover = (Image)this.HotTrackAppearance.Image;
			
			if (m_imagePressed == null && this.PressedAppearance.Image != null && this.PressedAppearance.Image is Image)
				m_imagePressed = (Image)this.PressedAppearance.Image;

			// The active set falls back crosswise on the inactive set. Active normal takes the
			// inactive pressed image and active pressed takes the inactive normal image, while
			// hover is shared. For example, with normal A, hover H and pressed P, the active set
			// becomes P, H, A.
			if (m_image_Active == null)
				m_image_Active = m_imagePressed;

			if (m_imageHover_Active == null)
				m_imageHover_Active = m_imageHover;

			if (m_imagePressed_Active == null)
				m_imagePressed_Active = m_image;
		}

		public void SwitchBgImages(bool _pressed)
		{
			// With false the inactive set is applied and with true the active set. Every call
			// overwrites all three appearance images.
			if (!_pressed)
			{
				this.Appearance.Image = m_image;
				this.HotTrackAppearance.Image = m_imageHover;
				this.PressedAppearance.Image = m_imagePressed;
			}
			else
			{
				this.Appearance.Image = m_image_Active;
				this.HotTrackAppearance.Image = m_imageHover_Active;
				this.PressedAppearance.Image = m_imagePressed_Active;
			}
		}

		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			// The container is disposed only on explicit disposal, not when called from a
			// finalizer, and only if InitializeComponent created it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
