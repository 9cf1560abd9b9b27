using Xunit;

public class HiddenStringsTests
{
    [Fact]
    public void KeysTheSourcesUseReadEmptyFromTheEmbeddedStandIn()
    {
        // 410341766: SipStatusText's text for 100; 410347641: ConnectionInfo's URI format.
        Assert.Equal("", ResourceStrings.GetString(410341766));
        Assert.Equal("", ResourceStrings.GetString(410347641));
    }
}
