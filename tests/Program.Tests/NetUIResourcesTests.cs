using NetUIResources;
using Xunit;

public class NetUIResourcesTests
{
    [Fact]
    public void LoadsResourceThenOverrideElseTag()
    {
        Assert.Equal("Предупреждение", ResStringLoader.LoadString("WarningCaption"));
        // An unknown tag comes back unchanged.
        Assert.Equal("UnknownTestTag", ResStringLoader.LoadString("UnknownTestTag"));
        // A replacement added at run time wins over the resource string.
        ResStringLoader.AddReplace("InformationCaption", "override");
        Assert.Equal("override", ResStringLoader.LoadString("InformationCaption"));
    }
}
