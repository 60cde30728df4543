/*
 * Round-trips the Config profile through its XML file. Each test points Config at a temp file,
 * clears the cached instance with Reload, changes settings, saves, and reloads to see what
 * survived. Editing the saved file between loads checks two more things: a profile with another
 * format version is not taken over, and an output device no system has is dropped.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using UserProfile;
using Xunit;

public class UserProfileTests
{
    [Fact]
    public void ConfigSavesAndLoadsItsXmlAndDropsAProfileOfAnotherVersion()
    {
        var file = Path.Combine(Path.GetTempPath(), "userprofile-test", "config.xml");
        // Removing an earlier run's file makes the first Reload start from a profile nobody saved.
        File.Delete(file);
        // The path is set before Reload so that the instance built there reads and writes this
        // file.
        Config.SetConfigPathForTranscriber(file);
        var config = Reload();
        config._Options.DaysToStoreAuditLog = 45;
        config._Options.MaxRecordingsCountThousands = 10;
        config._HotListOptions.MaxRecordingsCountThousands = 3;
        config._PlayerSettingsImage._DenoiserMode = PlayerSettingsImage.DenoiserMode.DenoiserModeMicrophone;
        config._PlayerSettingsImage._VideoEnable = false;
        config.CallsFilterState1.Comments.Enabled = true;
        config.RecentFilters.Add(new RecentFilter());
        config.Save("<layout a=\"1\"/>", "TranscriberLayout");
        config.SaveBoolean("PlayerDocked", true);
        config.Save(Tabs("video", "audio"));
        config.Save();

        var loaded = Reload();
        Assert.NotSame(config, loaded);
        Assert.Equal(45, loaded._Options.DaysToStoreAuditLog);
        // Both counts share one name but live in different option objects, so checking them
        // together shows that neither overwrote the other.
        Assert.Equal(new[] { 10, 3 }, new[] { loaded._Options.MaxRecordingsCountThousands, loaded._HotListOptions.MaxRecordingsCountThousands });
        Assert.Equal(PlayerSettingsImage.DenoiserMode.DenoiserModeMicrophone, loaded._PlayerSettingsImage._DenoiserMode);
        Assert.False(loaded._PlayerSettingsImage._VideoEnable);
        Assert.False(loaded.CallsFilterState1.IsEmpty());
        Assert.True(loaded.CallsFilterState2.IsEmpty());
        Assert.Single(loaded.RecentFilters);
        Assert.Equal("<layout a=\"1\"/>", loaded.Load("TranscriberLayout"));
        Assert.True(loaded.LoadBoolean("PlayerDocked"));
        Assert.Equal("", loaded.Load("Missing"));
        var tabs = Tabs("audio", "video");
        // The new control lists audio first, and after Load the saved order puts video first.
        loaded.Load(tabs);
        Assert.Equal("video", tabs.TabPages[0].Name);

        // Prefixing the version value with 9. makes it differ from the written one, so the saved
        // 45 must not come back and 15 is expected instead.
        File.WriteAllText(file, File.ReadAllText(file).Replace("<_ConfigFormatVersion>", "<_ConfigFormatVersion>9."));
        Assert.Equal(15, Reload()._Options.DaysToStoreAuditLog);
    }

    [Fact]
    public void ASavedOutputDeviceThatNoDeviceHasIsDroppedOnLoad()
    {
        var file = Path.Combine(Path.GetTempPath(), "userprofile-test", "devices.xml");
        File.Delete(file);
        Config.SetConfigPathForTranscriber(file);
        var config = Reload();
        var device = WavDevsList.SystemWavDevs[0].Name;
        config._Options.WavDevsOutput.SelWavDevs.Add(WavDevsList.SystemWavDevs[0]);
        config.Save();
        var saved = "Name=\"" + device + "\" />";
        // A second WavDev entry, in the same anyType form as the saved one, is appended right
        // after it with a name no system device has.
        File.WriteAllText(file, File.ReadAllText(file).Replace(saved, saved + "<anyType xsi:type=\"WavDev\" Number=\"7\" Name=\"Нет такого\" />"));
        // Proves the replace found its anchor, so the final assert cannot pass on an unedited
        // file.
        Assert.Contains("Нет такого", File.ReadAllText(file));

        Assert.Equal(new[] { device }, Reload()._Options.WavDevsOutput.SelWavDevs.Cast<WavDev>().Select(d => d.Name));
    }

    private static UltraTabControl Tabs(params string[] names)
    {
        var tabs = new UltraTabControl { Name = "tabs" };
        foreach (var name in names)
            tabs.TabPages.Add(name, name);
        return tabs;
    }

    /// <summary>Forgets the loaded profile, as a new start of the program would, and loads it again.</summary>
    private static Config Reload()
    {
        // The field is private and static, so it is cleared through reflection, and
        // Config.Instance then hands out a new object, as Assert.NotSame checks.
        typeof(Config).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return Config.Instance;
    }
}
