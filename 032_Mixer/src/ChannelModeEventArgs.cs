/*
 * Carries a channel's mute and solo state as combinable flags; the parameterless constructor
 * leaves Mode as Normal, meaning neither flag is set.
 */
using System;

namespace Mixer
{
	public class ChannelModeEventArgs : EventArgs
	{
		[Flags]
		public enum ChannelMode
		{
		    Normal=0x0,
		    Mute=0x1,
			Solo=0x2
		}
		public ChannelModeEventArgs(ChannelMode mode)
		{
			_Mode=mode;
		}
		public ChannelModeEventArgs()
		{
		}

		public ChannelMode Mode
		{
			get
			{
				return _Mode;
			}
		}
		private ChannelMode _Mode;
	}
}
