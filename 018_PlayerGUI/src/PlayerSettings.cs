using System.ComponentModel;
using PropertyGridUtils;

namespace PlayerGUI
{
	/// <summary>
	/// Base of the player's settings objects that the settings dialog edits: it knows its player,
	/// tracks whether the values were modified, reads them back from the player and applies them.
	/// </summary>
	public class PlayerSettings
	{
		public delegate void delegateOnModified(bool _modified);

		/// <summary>
		/// Raised each time Modified is set, with its new value.
		/// </summary>
		public event delegateOnModified OnModified;

		protected PlayerWrapper _PlayerWrapper;

		public PlayerSettings(PlayerWrapper playerWrapper)
		{
			_PlayerWrapper = playerWrapper;
		}

		private bool _Modified;

		[Browsable(false)]
		public bool Modified
		{
			get { return _Modified; }
			set
			{
				_Modified = value;
				if (OnModified != null)
					OnModified(value);
			}
		}

		/// <summary>
		/// The grid's view of this object while the settings dialog shows it; null otherwise.
		/// </summary>
		[Browsable(false)]
		public PropDispNameWrapper Wrapper { get; set; }

		/// <summary>
		/// Reads the values back from the player.
		/// </summary>
		protected virtual void OnSettingsChanged()
		{
		}

		public void ProcessOnSettingsChanged()
		{
			OnSettingsChanged();
		}

		/// <summary>
		/// Pushes the values to the player; afterwards they count as unmodified.
		/// </summary>
		internal virtual void Apply()
		{
			Modified = false;
		}
	}
}
