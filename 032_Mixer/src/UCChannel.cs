/*
 * A user control for one mixer channel: two sliders set the left and right values, two switches
 * toggle solo and mute, and a vertical bar shows a level. Slider scrolls go through the Left and
 * Right setters, which update the field, slider and label, then raise LeftChanged or RightChanged
 * with the channel's Index so a listener can tell channels apart. Switch changes are folded into
 * the _Mode flags by SetChannelMode, which raises ChannelModeChanged. The _IsControlEventBlocked
 * flag keeps switch updates made in code from being reported back as user changes.
 */
using System;
using System.Windows.Forms;

namespace Mixer
{
    /// <summary>
    /// Two gauges bordered by a label : one gauge for each speaker .
    /// </summary>
	public partial class UCChannel : System.Windows.Forms.UserControl
	{
        public delegate void ScrollChangedEventHandler(object sender, int level, int index);
        public delegate void ChannelModeChangedEventHandler(object sender, ChannelModeEventArgs e, int index);

        public event ScrollChangedEventHandler LeftChanged;
        public event ScrollChangedEventHandler RightChanged;
        public event ChannelModeChangedEventHandler ChannelModeChanged;

        ChannelModeEventArgs.ChannelMode _Mode;

        int _Index;
        
        int _Left;
        int _Right;

        bool _IsControlEventBlocked; // avoid re intering set mode
        bool _IsLevelChangingBlocked; // for ultrawidget : animation ui for controls (no user action)

        /// <summary>
        /// Assigning Mode updates both switches without raising ChannelModeChanged, because the
        /// flag makes their CheckedChanged handlers return early.
        /// </summary>
        public ChannelModeEventArgs.ChannelMode Mode
        {
            get { return _Mode; }
            set
            {
                _Mode = value;

                // Avoid intering  Set Mode
                _IsControlEventBlocked = true;
                ultraCheckEditorMute.Checked = ((_Mode & ChannelModeEventArgs.ChannelMode.Mute) != 0) ? true : false;
                ultraCheckEditorSolo.Checked = ((_Mode & ChannelModeEventArgs.ChannelMode.Solo) != 0) ? true : false;
                _IsControlEventBlocked = false;
            }
        }

        /// <summary>
        /// Write-only; the value goes straight to the progress bar, so it must fit that bar's
        /// range.
        /// </summary>
        public int Level
        {
            set 
            {
                ultraProgressBar1.Value = value;
            }
        }

        /// <summary>
        /// Hides Control.Left, so through a UCChannel reference this is the slider value, not the
        /// horizontal position; while _IsLevelChangingBlocked is set, assignments are dropped
        /// entirely.
        /// </summary>
        public new int Left
        {
            get { return _Left; }
            set
            {
                if (!_IsLevelChangingBlocked) // Not set when block (user conner for animation)
                {
                    _Left = value;
                    // TrackBar throws ArgumentOutOfRangeException outside its Minimum to Maximum
                    // range (Maximum is 100), and by then _Left has already changed.
                    trackBar1.Value = value;
                    ultraLabelLeft.Text = value.ToString();
                }
            }
        }

        public new int Right
        {
            get { return _Right; }
            set
            {
                if (!_IsLevelChangingBlocked) 
                {
                    _Right = value;
                    trackBar2.Value = value;
                    ultraLabelRight.Text = value.ToString();
                }

            }
        }

        public UCChannel()
		{
			// Cet appel est requis par le Concepteur de composants Windows Form.
			InitializeComponent();
		}

        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

     	private void ultraCheckEditorSolo_CheckedChanged(object sender, System.EventArgs e)
     	{
     		
            if (!_IsControlEventBlocked) 
            {
                if (ultraCheckEditorSolo.Checked == true)
                    SetChannelMode(ChannelModeEventArgs.ChannelMode.Solo, true);
                else
                    SetChannelMode(ChannelModeEventArgs.ChannelMode.Solo, false);
            }     	
     	}

		private void ultraCheckEditorMute_CheckedChanged(object sender, System.EventArgs e)
		{
            if (!_IsControlEventBlocked) 
            {
                if (ultraCheckEditorMute.Checked == true)
                    SetChannelMode(ChannelModeEventArgs.ChannelMode.Mute, true);
                else
                    SetChannelMode(ChannelModeEventArgs.ChannelMode.Mute, false);
            }
		}

        /// <summary>
        /// Sets or clears one flag and keeps the others: with Mute already set, checking Solo gives
        /// Mute | Solo, and then unchecking Mute leaves Solo.
        /// </summary>
        void SetChannelMode(ChannelModeEventArgs.ChannelMode mode, bool set)
        {
            _IsControlEventBlocked = true;
            if (set == true)
                _Mode |= mode;
            else
                _Mode &= ~mode;

            // If a listener assigns Mode here, the switch changes it causes are ignored rather
            // than raising this event again.
            if (ChannelModeChanged != null) ChannelModeChanged(this, new ChannelModeEventArgs(_Mode), Index);

            _IsControlEventBlocked = false;
        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            // Goes through the setter, so while levels are blocked Left keeps its old value, and
            // that old value is what gets labelled and reported.
            Left = trackBar1.Value;
            ultraLabelLeft.Text = Left.ToString();
            
            if (LeftChanged != null) LeftChanged(this, Left, Index);
        }

        private void trackBar2_Scroll(object sender, EventArgs e)
        {
            // Same path as the left slider; in the designer, trackBar2's MouseDown and MouseUp are
            // wired to the trackBar1 handlers.
            Right = trackBar2.Value;
            ultraLabelRight.Text = Right.ToString();
            
            if (RightChanged != null) RightChanged(this, Right, Index);

        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
        }

        private void trackBar2_ValueChanged(object sender, EventArgs e)
        {

        }

        private void trackBar1_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void trackBar1_MouseUp(object sender, MouseEventArgs e)
        {
        }


 	}
}
