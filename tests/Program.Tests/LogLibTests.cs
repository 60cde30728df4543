using System.IO;
using LogLib;
using Xunit;

public class LogLibTests
{
    [Fact]
    public void ConfiguresFromFileAndHandsOutNamedLoggers()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "loglib-test")).FullName;
        var log = Path.Combine(dir, "test.log");
        var config = Path.Combine(dir, "test.log4net");
        File.WriteAllText(config,
            "<log4net><appender name=\"File\" type=\"log4net.Appender.FileAppender\"><file value=\"" + log + "\" />" +
            "<appendToFile value=\"false\" /><lockingModel type=\"log4net.Appender.FileAppender+MinimalLock\" />" +
            "<layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%level %logger %message%newline\" /></layout>" +
            "</appender><root><level value=\"DEBUG\" /><appender-ref ref=\"File\" /></root></log4net>");

        // A missing config file returns false rather than throwing.
        Assert.False(Logger.ConfigureFromFile(Path.Combine(dir, "missing.log4net")));
        Assert.True(Logger.ConfigureFromFile(config));

        var named = Logger.GetLogger("db");
        // A named logger is a child of the default one, named "<default>.db".
        Assert.Equal(Logger.GetLogger().Logger.Name + ".db", named.Logger.Name);
        named.Warn("written");
        Assert.Contains("WARN " + named.Logger.Name + " written", File.ReadAllText(log));
    }
}
