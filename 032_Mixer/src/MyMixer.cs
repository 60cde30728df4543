/*
 * Holds a mixer's shared state: a pool of 100 channel states, a Count of how many are in use, and
 * three notification events. Views read and write channel entries through the indexer. They then
 * call ValuesChanged to report changed state, or Apply to ask that edits take effect. Setting
 * Count raises OnCountChanged only when the value actually differs.
 */
using NetUIResources;
using System.Collections;

namespace Mixer
{
	public class MyMixer
	{
		public delegate void delegateOnMixerChanged();
		public delegate void delegateOnCountChanged(int count);
		public delegate void delegateOnApply();

		public MyMixer()
		{
			// The pool is filled to the maximum up front, so indices 0 to 99 stay valid whatever
			// Count is.
			for(int i=0;i<(int)Constants.MAX_CHANNELS;i++)
			{
				_Lst.Add(new ChannelState());
			}
		}
		public ChannelState this[int index]
		{
			get
			{
				return (ChannelState)_Lst[index];
			}
			set
			{
				_Lst[index]=value;
			}
		}
		public int Count
		{
			get
			{
				return _Count;
			}
			set
			{
				if(_Count!=value)
				{
					_Count=value;
					if(OnCountChanged!=null)
					{
						OnCountChanged(_Count);
					}
				}
			}
		}
		public event delegateOnMixerChanged OnMixerChanged;
		public event delegateOnCountChanged OnCountChanged;
		public event delegateOnApply OnApply;
		public override string ToString()
		{
			return ResStringLoader.LoadString("MyVoltageClickHere");
		}
		public void ValuesChanged()
		{
			if(OnMixerChanged!=null)
			{
				OnMixerChanged();
			}
		}
		public void Apply()
		{
			if(OnApply!=null)
			{
				OnApply();
			}
		}
		private enum Constants
		{
			MAX_CHANNELS=100
		}
		private ArrayList _Lst = new ArrayList();
		private int _Count = 1;

	}
	public class ChannelState
	{
		public int ChannelID=-1;
		public int Left;
		public int Right;
		public int Level;
		
		public bool IsSolo=false;
		public bool IsMute=false;
	}
}
