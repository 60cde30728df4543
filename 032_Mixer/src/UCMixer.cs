/*
 * Shows one stacked UCChannel row per mixer channel and keeps the rows and a MyMixer in sync in
 * both directions. Assigning Mixer builds rows from the mixer's Count, copies its state into them,
 * and then subscribes to its events. User edits on a row are written into the mixer entry at that
 * row's index, followed by Apply. Mixer notifications refresh the rows, and a count change
 * rebuilds them first.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mixer
{
	public class UCMixer : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private int _ChannelsCount = 0;
		private MyMixer _Mixer = null;
		private ArrayList _Lst = new ArrayList();

		public UCMixer()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
                // If Mixer was never assigned, _Mixer is null here, and the exception this throws
                // is swallowed so disposal can go on.
                try
                {
                    _Mixer.OnMixerChanged -= new MyMixer.delegateOnMixerChanged(_Mixer_OnMixerChanged);
                    _Mixer.OnCountChanged -= new MyMixer.delegateOnCountChanged(_Mixer_OnCountChanged);
                }
                catch
                {
                }
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UCMixer));
			// 
			// UCMixer
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "UCMixer";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Load += new System.EventHandler(this.UCMixer_Load);

		}
		#endregion

		private void UCMixer_Load(object sender, System.EventArgs e)
		{
		}
		public int ChannelsCount
		{
			set
			{
				_ChannelsCount = value;
				OnChannelsCountChanged();
			}
			get
			{
				return _ChannelsCount;
			}
		}

		private void OnChannelsCountChanged()
		{
			this.SuspendLayout();
			int c=0;
			// c advances only when nothing was removed, because RemoveAt shifts the next control
			// into slot c. Controls other than channel rows are kept.
			while(c<this.Controls.Count)
			{
				if(this.Controls[c] is UCChannel)
				{
					this.Controls.RemoveAt(c);
				}
				else
				{
					c++;
				}
			}
			UCChannel o=null;
			_Lst.Clear();
			for(int i=0;i<ChannelsCount;i++)
			{
				o=CreateUCChannel(i,"ucChannel"+i.ToString());
				o.LeftChanged+=new UCChannel.ScrollChangedEventHandler(ucChannel_LeftChanged);
				o.RightChanged+=new UCChannel.ScrollChangedEventHandler(ucChannel_RightChanged);
				o.ChannelModeChanged+=new UCChannel.ChannelModeChangedEventHandler(ucChannel_ChannelModeChanged);
				this.Controls.Add(o);
				_Lst.Add(o);
			}
			if(ChannelsCount>0)
			{
				// The height is one row times the count; for example, rows 72 high and 3 channels
				// give 216, with the width unchanged.
				this.Size=new Size(this.Size.Width,o.Size.Height*ChannelsCount);
			}
			else
			{
				this.Size=new Size(200,40);
			}
			this.ResumeLayout(false);
		}

		private UCChannel CreateUCChannel(int index,string name)
		{
			UCChannel o = new UCChannel();
			o.Index=index;
			// Rows stack vertically, so row i starts at i times the row's default height.
			o.Location = new System.Drawing.Point(0, o.Size.Height * index);
			o.Name = name;
			return o;
		}

		private void UpdateControl(bool ignoreLevels)
		{
			for(int i=0;i<_Lst.Count;i++)
			{
				UCChannel o = (UCChannel)_Lst[i];
				// When ignoreLevels is true, the rows' Left and Right stay as they are; mode and
				// level are always refreshed.
				if(!ignoreLevels)
				{
					o.Left=_Mixer[i].Left;
					o.Right=_Mixer[i].Right;
				}
				// The flag set is built from the two booleans; for example, muted and soloed gives
				// Mute|Solo, which is 3.
				ChannelModeEventArgs.ChannelMode m=ChannelModeEventArgs.ChannelMode.Normal;
				if(_Mixer[i].IsMute)
				{
					m|=ChannelModeEventArgs.ChannelMode.Mute;
				}
				if(_Mixer[i].IsSolo)
				{
					m|=ChannelModeEventArgs.ChannelMode.Solo;
				}
				o.Mode=m;
				o.Level=_Mixer[i].Level;
			}
		}

		public MyMixer Mixer
		{
			set
			{
				_Mixer=value;
				// Rows must be rebuilt before UpdateControl, because it walks _Lst and indexes the
				// mixer with each row's position.
				ChannelsCount=_Mixer.Count;
				UpdateControl(false);
				_Mixer.OnMixerChanged+=new MyMixer.delegateOnMixerChanged(_Mixer_OnMixerChanged);
				_Mixer.OnCountChanged+=new MyMixer.delegateOnCountChanged(_Mixer_OnCountChanged);
			}
		}

		private void ucChannel_LeftChanged(object sender,int level,int index)
		{
			if(_Mixer!=null)
			{
				_Mixer[index].Left=level;
				_Mixer.Apply();
			}
		}
		private void ucChannel_RightChanged(object sender,int level,int index)
		{
			if(_Mixer!=null)
			{
				_Mixer[index].Right=level;
				_Mixer.Apply();
			}
		}

		private void ucChannel_ChannelModeChanged(object sender,ChannelModeEventArgs e,int index)
		{
			if(_Mixer!=null)
			{
				// Each flag is tested on its own, so mute and solo can both be set at once.
				_Mixer[index].IsMute=((e.Mode&ChannelModeEventArgs.ChannelMode.Mute)!=0);
				_Mixer[index].IsSolo=((e.Mode&ChannelModeEventArgs.ChannelMode.Solo)!=0);
				_Mixer.Apply();
			}
		}

		private void _Mixer_OnMixerChanged()
		{
			// A general change leaves each row's Left and Right untouched.
			UpdateControl(true);
		}
		private void _Mixer_OnCountChanged(int count)
		{
			// Rebuilding creates fresh rows, so a full update that includes levels follows.
			ChannelsCount = count;
			UpdateControl(false);
		}
	}
}
