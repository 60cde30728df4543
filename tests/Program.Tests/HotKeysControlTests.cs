using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using HotKeysControl;
using Xunit;

public class HotKeysControlTests
{
    [Fact]
    public void HotKeysSurviveAnXmlRoundTripAndABadFileLoadsAsUnassigned()
    {
        var file = Path.GetTempFileName();
        try
        {
            var keys = new HotKeys { PlayPause = Keys.Control | Keys.P, Stop = Keys.F6, RewindBackward = Keys.Control | Keys.Shift | Keys.Left, Ring = Keys.Alt | Keys.R };
            HotKeysOptions.Serialize(file, keys);
            // Keys are stored as readable text such as "Ctrl+P", not as the numeric enum value.
            Assert.Contains("<PlayPause>Ctrl+P</PlayPause>", File.ReadAllText(file));

            var loaded = HotKeysOptions.Deserialize(file);
            Assert.Equal(keys.PlayPause, loaded.PlayPause);
            Assert.Equal(keys.Stop, loaded.Stop);
            Assert.Equal(keys.RewindBackward, loaded.RewindBackward);
            Assert.Equal(keys.Ring, loaded.Ring);
            // An action that was never assigned loads back as Keys.None.
            Assert.Equal(Keys.None, loaded.GotoText);

            // An entry that cannot be parsed falls back to None, and the other entries in the file
            // still load.
            File.WriteAllText(file, "<HotKeys><PlayPause>Ctrl+Нет</PlayPause><Stop>F7</Stop></HotKeys>");
            loaded = HotKeysOptions.Deserialize(file);
            Assert.Equal(Keys.None, loaded.PlayPause);
            Assert.Equal(Keys.F7, loaded.Stop);

            // The DTD entity is not expanded, so Stop stays None instead of becoming F8.
            File.WriteAllText(file, "<!DOCTYPE HotKeys [<!ENTITY x \"F8\">]><HotKeys><Stop>&x;</Stop></HotKeys>");
            Assert.Equal(Keys.None, HotKeysOptions.Deserialize(file).Stop);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void HotKeysFormSwapsAConflictingKeyRefusesAModifierAloneAndDefaultClears()
    {
        var keys = new HotKeys { PlayPause = Keys.F5, Stop = Keys.F6, GotoText = Keys.Control | Keys.G };
        using (var form = new HotKeysForm { HotKeys = keys })
        {
            var playPause = Find(form, "textBoxPlayPause");
            // Taking F6 from Stop swaps F5 onto Stop, so no two actions share a key.
            Press(playPause, Keys.F6);
            Assert.Equal(HotKeysOptions.ConvertToString(Keys.F6), playPause.Text);
            Assert.Equal(HotKeysOptions.ConvertToString(Keys.F5), Find(form, "textBoxStop").Text);

            // Neither a modifier pressed alone nor Escape changes the key already shown, as the
            // values read after OK prove.
            Press(playPause, Keys.ControlKey | Keys.Control);
            Press(playPause, Keys.Escape);
            Click(form, "btnOk");
            Assert.Equal(Keys.F6, form.HotKeys.PlayPause);
            Assert.Equal(Keys.F5, form.HotKeys.Stop);
            Assert.Equal(Keys.Control | Keys.G, form.HotKeys.GotoText);
            // The form works on a copy, so the object passed in keeps its original keys.
            Assert.Equal(Keys.F5, keys.PlayPause);

            Click(form, "btnDefault");
            Click(form, "btnOk");
            Assert.Equal(Keys.None, form.HotKeys.PlayPause);
            Assert.Equal(Keys.None, form.HotKeys.GotoText);
        }
    }

    private static Control Find(Form form, string name)
    {
        return form.Controls.Find(name, true)[0];
    }

    private static void Press(Control box, Keys keys)
    {
        // Calling the protected handlers through reflection drives the controls without a message
        // loop.
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(keys) });
    }

    private static void Click(Form form, string name)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Find(form, name), new object[] { EventArgs.Empty });
    }
}
