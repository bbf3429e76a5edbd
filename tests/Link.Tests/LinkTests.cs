/*
 * Play and update links pass in any case, with a trailing slash allowed, while a query string or
 * another host fails.
 */
using Xunit;

public class LinkTests
{
    [Fact]
    public void OnlyPlayAndUpdateLinksAreAccepted()
    {
        Assert.True(LaunchCommands.IsPlayLink("AL-MARS://play/"));
        Assert.True(LaunchCommands.IsUpdateLink("al-mars://updates"));
        Assert.False(LaunchCommands.IsPlayLink("al-mars://play?x=1") || LaunchCommands.IsUpdateLink("al-mars://settings"));
    }
}
