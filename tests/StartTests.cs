/*
 * These tests start a session against the unreachable socket.io URL and use timed waits and taps
 * to check the splash sequence, the first-run language and two bottom bar actions.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashReachesTheMainMenuByItself()
    {
        Session game = new Session(serverUrl: "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket");
        // After 1.5 seconds the splash is still showing; the main menu appears only by the
        // nine-second mark.
        Assert.Contains("evderel", game.Do("wait 1.5", "show"));
        Assert.DoesNotContain("PLAY_OFFLINE", game.Screen());
        string menu = game.Do("wait 7.5", "show");
        Assert.Contains("[MenuScene]", menu);
        Assert.Contains("PLAY_OFFLINE: Play offline", menu);
        Assert.Contains("VersionText: version 1.0 stable", menu);
    }

    [Fact]
    public void TapsSkipBothLogos()
    {
        Session game = new Session(serverUrl: "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket");
        // A tap at 0.5 seconds skips the first logo to the beldavik logo, and a second tap skips
        // that one to the menu.
        Assert.Contains("beldavikImage: [beldavik logo]", game.Do("wait 0.5", "tap", "wait 0.6", "show"));
        Assert.Contains("PLAY_OFFLINE: Play offline", game.Do("tap", "wait 0.6", "show"));
    }

    [Fact]
    public void FirstRunTakesTheSystemLanguage()
    {
        // No prefsFile is given, so nothing is stored yet and the language argument decides the
        // menu text.
        Session game = new Session(serverUrl: "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket", language: "Turkish");
        Assert.Contains("PLAY_OFFLINE: Çevrimdışı oyna", game.Do("wait 9", "show"));
    }

    [Fact]
    public void BottomBarAsksForLoginBeforeRankingsAndOpensHowToPlay()
    {
        Session game = new Session(serverUrl: "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket");
        // The start-up connection fails first (no server): its message is closed.
        game.Do("wait 10", "click MessageDialog.onOkClicked", "wait 1");
        // No login has happened, so rankings answer with a message instead of opening.
        Assert.Contains("Message: You need to log in to see the rankings.", game.Do("click BottomBar.onRankingsMenuClicked", "show"));
        game.Do("click MessageDialog.onOkClicked", "wait 1", "click BottomBar.onTutorialClicked", "wait 1");
        Assert.Contains("Dialogs: HowToPlay", game.Screen());
        game.Do("click HowToPlay.onBackClick", "wait 1");
        Assert.DoesNotContain("HowToPlay", game.Screen());
    }
}
