/*
 * Shows a PlayerSettings object in a property grid through a PropDispNameWrapper. The dialog hides
 * the properties marked as video settings unless it was built to show them. SettingsObject must be
 * set before the form is shown. When the form closes, OK applies the edited values to the player.
 * Any other result makes the object read the player's values back, and the object's Wrapper is
 * cleared in both cases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PropertyGridUtils;

namespace PlayerGUI
{
	/// <summary>
	/// The player's settings dialog: a property grid over the settings (the video settings only when
	/// asked for). OK applies them to the player; Cancel reads the player's values back.
	/// </summary>
	public class FormPlayerSettingsGrid : Form
	{
		private readonly bool m_ShowVideo;
		private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.Categorized };
		private PlayerSettings m_SettingsObject;

		public FormPlayerSettingsGrid(bool showVideo)
		{
			m_ShowVideo = showVideo;
			Text = "Настройки плеера";
			Width = 420;
			Height = 360;
			StartPosition = FormStartPosition.CenterParent;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			// With right-to-left flow the control added first sits rightmost, so Cancel ends up at
			// the right edge with OK to its left.
			panel.Controls.AddRange(new Control[] { cancel, ok });
			Controls.AddRange(new Control[] { grid, panel });
			AcceptButton = ok;
			CancelButton = cancel;
			// FormClosed runs however the form was closed, so closing from the title bar also
			// takes the read-back path, because DialogResult is then not OK.
			FormClosed += (s, e) =>
			{
				if (m_SettingsObject == null)
					return;
				if (DialogResult == DialogResult.OK)
					m_SettingsObject.Apply();
				else
					m_SettingsObject.ProcessOnSettingsChanged();
				// Cleared last so that Apply and the read-back still see the wrapper the grid
				// edited.
				m_SettingsObject.Wrapper = null;
			};
		}

		public PlayerSettings SettingsObject
		{
			get { return m_SettingsObject; }
			set
			{
				// The value must be non-null: its Wrapper is set on the next lines.
				m_SettingsObject = value;
				PropDispNameWrapper wrapper = new PropDispNameWrapper(value);
				value.Wrapper = wrapper;
				// Both choices view the same wrapper; AudioSettings only narrows the list of
				// properties the grid gets.
				grid.SelectedObject = m_ShowVideo ? (object)wrapper : new AudioSettings(wrapper);
			}
		}

		/// <summary>
		/// The settings without those marked as video settings.
		/// </summary>
		private class AudioSettings : CustomTypeDescriptor
		{
			public AudioSettings(ICustomTypeDescriptor settings) : base(settings)
			{
			}

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				List<PropertyDescriptor> audio = new List<PropertyDescriptor>();
				foreach (PropertyDescriptor property in base.GetProperties(attributes))
				{
					// A property without the attribute counts as audio, and so does one whose
					// attribute says it is not a video setting.
					VideoSettingsAttribute video = (VideoSettingsAttribute)property.Attributes[typeof(VideoSettingsAttribute)];
					if (video == null || !video.IsVideoSettings)
						audio.Add(property);
				}
				// The true argument makes the returned collection read-only.
				return new PropertyDescriptorCollection(audio.ToArray(), true);
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				// The parameterless query goes through the filtering override too, so both ways
				// the grid asks for properties hide the video settings.
				return GetProperties(null);
			}
		}
	}
}
