using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Mixer;
using Xunit;

public class MixerTests
{
    [Fact]
    public void MovingASliderOrTogglingSoloAndMuteUpdatesMyMixerAndApplies()
    {
        var mixer = new MyMixer { Count = 3 };
        mixer[2].Left = 30;
        mixer[2].IsMute = true;
        var applied = 0;
        mixer.OnApply += delegate { applied++; };
        using (var view = new UCMixer { Mixer = mixer })
        {
            var rows = view.Controls.OfType<UCChannel>().ToList();
            Assert.Equal(3, rows.Count);
            Assert.Equal(30, rows[2].Left);
            Assert.Equal(ChannelModeEventArgs.ChannelMode.Mute, rows[2].Mode);
            // Binding the mixer to the view does not raise OnApply.
            Assert.Equal(0, applied);

            var slider = (TrackBar)rows[1].Controls["trackBar2"];
            slider.Value = 65;
            // The scroll handler is raised explicitly; it writes the slider value into Right and
            // applies once.
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(slider, new object[] { EventArgs.Empty });
            Assert.Equal(65, mixer[1].Right);
            Assert.Equal(0, mixer[1].Left);
            // Solo on an unmuted channel leaves it unmuted, and solo on a muted one keeps it
            // muted.
            Assert.Equal(1, applied);

            ((UltraCheckEditor)rows[0].Controls["ultraCheckEditorSolo"]).Checked = true;
            Assert.True(mixer[0].IsSolo);
            Assert.False(mixer[0].IsMute);
            ((UltraCheckEditor)rows[2].Controls["ultraCheckEditorSolo"]).Checked = true;
            Assert.True(mixer[2].IsSolo);
            Assert.True(mixer[2].IsMute);
            ((UltraCheckEditor)rows[2].Controls["ultraCheckEditorMute"]).Checked = false;
            Assert.False(mixer[2].IsMute);
            // Each of the three checkbox changes applies once, so the count goes from 1 to 4.
            Assert.Equal(4, applied);

            mixer[0].IsSolo = false;
            mixer[0].Left = 90;
            mixer.ValuesChanged();
            Assert.Equal(ChannelModeEventArgs.ChannelMode.Normal, rows[0].Mode);
            Assert.Equal(0, rows[0].Left);
            // Refreshing rows from the model through ValuesChanged does not count as an apply.
            Assert.Equal(4, applied);

            mixer.Count = 2;
            Assert.Equal(2, view.Controls.OfType<UCChannel>().Count());
            // The view height is exactly one row height per channel.
            Assert.Equal(2 * rows[0].Height, view.Height);
            Assert.Equal("Щёлкните здесь", mixer.ToString());
        }
    }
}
