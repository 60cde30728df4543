/*
 * Checks the paths of the ConfigLib.Config singleton: shared config in a config folder beside the
 * executable's folder, private config under the user's roaming application data, and logs under
 * common application data.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class ConfigLibTests
{
    [Fact]
    public void PathsFollowTheInstallationAndTheUser()
    {
        var config = ConfigLib.Config.Instance;
        Assert.Equal(Path.GetFullPath(Path.Combine(Application.StartupPath, "..\\config")), config.ConfigPath);
        Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ValdeZo\SmartLogger2\config"), config.PrivateConfigPath);
        Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), config.LogPath);
    }
}
