using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PlayerGUI;
using UserProfile;
using WaveFileLibWrap;
using Xunit;

public class PlayerGUITests
{
    static string WriteWav(int seconds)
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
        var samples = new short[8000 * seconds];
        for (int i = 0; i < samples.Length; i++)
            samples[i] = (short)(i * 13);
        using (var writer = new OutSoundFile(path, 8000, 1))
            writer.Write(samples);
        return path;
    }

    static T Find<T>(Control root, Func<T, bool> match) where T : Control
    {
        foreach (Control control in root.Controls)
        {
            T found = control as T != null && match((T)control) ? (T)control : Find(control, match);
            if (found != null)
                return found;
        }
        return null;
    }

    static void Until(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < 5000)
            Application.DoEvents();
        Assert.True(condition());
    }

    static void Raise(Control control, string method, EventArgs args)
    {
        control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
    }

    // Lets the control run what the player's events queued on it before the wrapper lets the player go
    // (a queued settings refresh without a player would show the device error), then releases it.
    static void Release(PlayerWrapper wrapper)
    {
        var player = wrapper.Player;
        player.Stop();
        for (int i = 0; i < 20; i++)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(5);
        }
        wrapper.Dispose();
        player.Dispose();
    }

    static Config FreshProfile()
    {
        Config.SetConfigPathForTranscriber(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "config.xml"));
        typeof(Config).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return Config.Instance;
    }

    [Fact]
    public void PlayerEventsBecomeTheControlsState()
    {
        FreshProfile();
        var path = WriteWav(2);
        using (var form = new Form())
        using (var ucPlayer = new UCPlayer { Dock = DockStyle.Fill })
        {
            form.Controls.Add(ucPlayer);
            form.Show();
            var wrapper = new PlayerWrapper(ucPlayer, -1, null);
            ucPlayer.PlayerWrapperSelected = wrapper;
            var play = Find<Button>(ucPlayer, b => b.Text == "Играть");
            var position = Find<TrackBar>(ucPlayer, t => t.Dock == DockStyle.Bottom);
            var ring = Find<CheckBox>(ucPlayer, c => c.Text == "Кольцо");
            Assert.False(play.Enabled);

            Assert.True(wrapper.OpenFile(path, false));
            Until(() => position.Maximum == 2000 && play.Enabled);

            play.PerformClick();
            Until(() => play.Text == "Пауза");
            Until(() => position.Value > 0);
            play.PerformClick();
            Until(() => play.Text == "Играть");

            // a drag of the position slider seeks when the mouse is let go
            Raise(position, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            position.Value = 1500;
            Raise(position, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.Equal(1500, wrapper.Player.CurrentPos);

            wrapper.Player.RingSize = 1000;
            Raise(ring, "OnClick", EventArgs.Empty);
            Until(() => ring.Checked);
            Assert.Equal(500, wrapper.Player.CurrentPos);

            var balance = Find<TrackBar>(ucPlayer, t => t.Minimum == -10);
            balance.Value = 4;
            Raise(balance, "OnScroll", EventArgs.Empty);
            Assert.Equal(4, wrapper.Player.Balance);
            var volume = Find<TrackBar>(ucPlayer, t => t.Maximum == 100);
            wrapper.Player.Gain = 30;
            Until(() => volume.Value == 30);

            Find<Button>(ucPlayer, b => b.Text == "Стоп").PerformClick();
            Until(() => position.Value == 0 && wrapper.Player.CurrentPos == 0);
            Find<Button>(ucPlayer, b => b.Text == "Закрыть").PerformClick();
            Until(() => !play.Enabled);
            Release(wrapper);
        }
        File.Delete(path);
    }

    [Fact]
    public void SettingsGoFromTheProfileToThePlayerAndBack()
    {
        var image = FreshProfile()._PlayerSettingsImage;
        image._Balance = 3;
        image._Ring = 5;
        image._Aru = 40;
        image._DenoiserMode = PlayerSettingsImage.DenoiserMode.DenoiserModeMicrophone;
        image._DenoiserThreshold = 12;
        image._VideoEnable = false;
        using (var form = new Form())
        using (var ucPlayer = new UCPlayer())
        {
            form.Controls.Add(ucPlayer);
            form.Show();
            var wrapper = new PlayerWrapper(ucPlayer, -1, null);
            var player = wrapper.Player;
            Assert.Equal(3, player.Balance);
            Assert.Equal(5000, player.RingSize);
            Assert.Equal(40, player.GetAgc());
            Assert.Equal(1, player.GetDenoiserMode());
            Assert.Equal(12000, player.GetDenoiserDepth());

            // the player's own changes reach the settings, which closing saves to the profile
            player.RingSize = 7000;
            player.Balance = -2;
            player.SetAgc(50);
            Until(() => { wrapper.OnClosing(); return image._Ring == 7 && image._Balance == -2; });
            Config.Instance.Save();
            Release(wrapper);
        }
        typeof(Config).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        var saved = Config.Instance._PlayerSettingsImage;
        Assert.Equal(7, saved._Ring);
        Assert.Equal(-2, saved._Balance);
        Assert.Equal(50, saved._Aru);
        Assert.Equal(PlayerSettingsImage.DenoiserMode.DenoiserModeMicrophone, saved._DenoiserMode);
        Assert.Equal(12, saved._DenoiserThreshold);
        Assert.False(saved._VideoEnable);
    }

    [Fact]
    public void RewindMovesASecondAStepAndStopsAtTheEnds()
    {
        FreshProfile();
        var path = WriteWav(6);
        var directions = new System.Collections.Generic.List<PlayerWrapper.RewindDirection>();
        using (var form = new Form())
        using (var ucPlayer = new UCPlayer())
        {
            form.Controls.Add(ucPlayer);
            form.Show();
            var wrapper = new PlayerWrapper(ucPlayer, -1, null);
            wrapper.OnRewindChanged += direction => directions.Add(direction);
            wrapper.RewindState = PlayerWrapper.RewindDirection.Forward;
            Assert.Equal(PlayerWrapper.RewindDirection.None, wrapper.RewindState);

            Assert.True(wrapper.OpenFile(path, true));
            wrapper.RewindState = PlayerWrapper.RewindDirection.Forward;
            Until(() => wrapper.RewindState == PlayerWrapper.RewindDirection.None);
            Assert.InRange(wrapper.Player.CurrentPos, 4000, 6000);
            wrapper.RewindState = PlayerWrapper.RewindDirection.Backward;
            Until(() => wrapper.RewindState == PlayerWrapper.RewindDirection.None);
            Assert.InRange(wrapper.Player.CurrentPos, 0, 1500);
            Assert.Equal(string.Join(",", new[] { PlayerWrapper.RewindDirection.Forward, PlayerWrapper.RewindDirection.None, PlayerWrapper.RewindDirection.Backward, PlayerWrapper.RewindDirection.None }), string.Join(",", directions));
            Release(wrapper);
        }
        File.Delete(path);
    }
}
