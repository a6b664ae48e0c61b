/*
 * These tests drive a Session with scripted commands ("wait", "click", "slide", "show") and check
 * the screen text it returns, using reflection for values the screen does not show. Each test
 * reaches the settings menu through MenuSettings and changes settings there or in the game. It
 * then checks the effect at once, or starts a second Session on the same prefsFile to check what
 * was stored. CardSpeed and Field read public instance fields from objects returned by
 * Session.Static.
 */
using System.Reflection;
using Xunit;

public class SettingsTests
{
    const string NoServer = "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket";

    /// <summary>
    /// Passing an earlier session's prefsFile makes the new session start from that session's
    /// stored choices. The nine-second wait lets start-up reach the main menu before the settings
    /// button is clicked.
    /// </summary>
    static Session MenuSettings(string prefsFile = null)
    {
        Session game = new Session(serverUrl: NoServer, prefsFile: prefsFile);
        game.Do("wait 9", "click BottomBar.onSettingsMenuClicked", "wait 1");
        return game;
    }

    static float CardSpeed(Session game)
    {
        object table = game.Static("Table", "instance");
        // Unboxing with the float cast needs CARD_SPEED to be a float field, or the test throws.
        return (float)table.GetType().GetField("CARD_SPEED").GetValue(table);
    }

    [Fact]
    public void LanguageSwitchesTheOpenScreenAndTheNextStart()
    {
        Session game = MenuSettings();
        game.Do("click SettingsMenu.onTurkishClicked");
        Assert.Contains("SETTINGS: Ayarlar", game.Screen());
        Assert.Contains("PLAY_OFFLINE: Çevrimdışı oyna", game.Do("click SettingsMenu.onBackClicked", "wait 1", "show"));

        // The system language is English; the stored choice wins on the next start.
        Session again = new Session(serverUrl: NoServer, prefsFile: game.prefsFile);
        Assert.Contains("PLAY_OFFLINE: Çevrimdışı oyna", again.Do("wait 9", "show"));
        again.Do("click StartMenu.onPlayOfflineClicked", "wait 8", "click GameMenu.onSettingsClicked", "wait 1");
        Assert.Contains("DOUBLE: Çift", again.Screen());
        string table = again.Do("click SettingsInGame.onEnglishClicked", "show");
        Assert.Contains("DOUBLE: Double", table);
        Assert.Contains("SETTINGS: Settings", table);
    }

    [Fact]
    public void GameSpeedSetsTheNextGameFromTheMenuAndTheTableAtOnce()
    {
        Session game = MenuSettings();
        game.Do("slide SettingsMenu.gameSpeedSlider 1", "click SettingsMenu.onBackClicked", "wait 1");
        game.Do("click StartMenu.onPlayOfflineClicked", "wait 8");
        // Slider position 1 is expected to give a card speed of 0.9, compared to three decimal
        // places.
        Assert.Equal(0.9f, CardSpeed(game), 3);

        string table = game.Do("click GameMenu.onSettingsClicked", "wait 1", "show");
        Assert.Contains("Dialogs: SettingsInGame", table);
        Assert.Contains("GameSpeedSlider: [slider] 1", table);
        game.Do("slide SettingsInGame.gameSpeedSlider 0");
        // Moving the in-game slider to 0 changes the running table's speed to 0.2 at once, with no
        // restart.
        Assert.Equal(0.2f, CardSpeed(game), 3);
        game.Do("click SettingsInGame.onCloseClick", "wait 1");
        Assert.DoesNotContain("SettingsInGame", game.Screen());
    }

    [Fact]
    public void ClothWrapsBothWaysAndTheFeeStaysInBoundsAcrossARestart()
    {
        Session game = MenuSettings();
        // One left click from cloth 0 wraps to cloth 4, and one right click wraps back to 0.
        Assert.Contains("Background: [cloth 4]", game.Do("click SettingsMenu.onClothChangeLeftClicked", "show"));
        Assert.Contains("Background: [cloth 0]", game.Do("click SettingsMenu.onClothChangeRightClicked", "show"));
        // The extra right click leaves cloth 1 stored, which the restarted session checks.
        game.Do("click SettingsMenu.onClothChangeRightClicked", "click SettingsMenu.onSoundEffectsClicked");
        Assert.Contains("DefaultEntryFeeValue: 50", game.Do("click SettingsMenu.onEntryFeeDec", "show"));
        // The fee steps by 50 near the top (1000 to 950 below). Nineteen clicks from 50 would
        // reach 1000, so the twentieth shows the value stays at 1000.
        for (int i = 0; i < 20; i++) game.Do("click SettingsMenu.onEntryFeeInc");
        Assert.Contains("DefaultEntryFeeValue: 1000", game.Screen());
        // The argument 1 picks "ask for each table", which the restart checks through the label
        // colour.
        game.Do("click SettingsMenu.onEntryFeeDec", "click SettingsMenu.onAskEntryFeeForEachTableClicked 1");

        Session again = MenuSettings(game.prefsFile);
        string screen = again.Screen();
        Assert.Contains("Background: [cloth 1]", screen);
        Assert.Contains("SoundEffectsValue: OFF", screen);
        Assert.Contains("DefaultEntryFeeValue: 950", screen);
        SettingsMenuColours(again);
    }

    // The green label marks the kept choice (1: ask for each table).
    static void SettingsMenuColours(Session game)
    {
        // The element at index 5 must have a public askEntryFeeForEachTableText field, or Field
        // fails.
        object menu = ((System.Array)Field(game.Static("MenuChanger", "instance"), "menus")).GetValue(5);
        object colour = Field(Field(menu, "askEntryFeeForEachTableText"), "color");
        Assert.Equal(0.64f, (float)Field(colour, "r"), 2);
    }

    static object Field(object owner, string name)
    {
        // GetField returns null when no public instance field has this name, so GetValue then
        // throws and the test fails.
        return owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
    }
}
