using System;
using HaspReaderNet;
using Xunit;

public class HaspReaderNetSettingsTests
{
    [Fact]
    public void WithNoKeyTheReadersRefuse()
    {
        foreach (AppID app in Enum.GetValues(typeof(AppID)))
            Assert.Equal("No readers implemented for application with id=" + app,
                Assert.Throws<ApplicationException>(() => ReaderFactory.Create(app, Mode.Any)).Message);

        // The overload taking a key number and size still builds a reader with no key behind it,
        // and both settings reads then return null.
        using (var reader = ReaderFactory.Create(17u, (int)AppID.FileServer, Mode.Local, 64))
        {
            Assert.Null(reader.GetSettings());
            Assert.Null(reader.GetSettingsRW());
        }
    }
}
