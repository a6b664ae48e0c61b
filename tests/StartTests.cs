using Xunit;

public class StartTests
{
    [Fact]
    public void SplashReachesTheMainMenuByItself()
    {
        Session game = new Session(serverUrl: "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket");
        Assert.Contains("evderel", game.Do("wait 1.5", "show"));
        Assert.DoesNotContain("PLAY_OFFLINE", game.Screen());
        string menu = game.Do("wait 7.5", "show");
        Assert.Contains("[MenuScene]", menu);
        Assert.Contains("PLAY_OFFLINE: Play offline", menu);
        Assert.Contains("VersionText: version 1.0 stable", menu);
    }
}
