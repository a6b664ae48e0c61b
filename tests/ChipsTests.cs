/*
 * Drives client sessions against a stub game server to check chip balances. It covers the
 * eight-pack store with and without an armed purchase, the free-chip rewards with the once-a-day
 * invite, the login prompts when no server answers, and the table banner along with a push that
 * seats a player. Balances are read either from the toolbar text, where thousands take a dot, or
 * from the static Common.chips. Each test starts its own server, so the chip options passed to it
 * apply to that test alone.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Issue 10: the chip store and free chips (IAPUtil, AdManager, FBUtils.fbInvite), the banner, and a push
// notification that opens a table. (The interstitial on leaving a game: OfflineGameTests.)
public class ChipsTests
{
    /// <summary>
    /// Wait command given before the first click, so the start menu is up when StartMenu is
    /// clicked.
    /// </summary>
    const string ToMenu = "wait 9";
    /// <summary>
    /// Loopback socket.io address where the test expects no server, so the client's start-up
    /// connection fails.
    /// </summary>
    const string NoServer = "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket";

    /// <summary>
    /// Logs a fresh client in as a guest. The login menu must show PLAY_AS_GUEST before its guest
    /// button is clicked, and the helper returns only once the lobby's CREATE_TABLE text is on
    /// screen.
    /// </summary>
    static Session Guest(GameServerProcess server)
    {
        Session game = new Session(server.url);
        game.Await("PLAY_AS_GUEST", ToMenu, "click StartMenu.onPlayOnlineClicked");
        game.Await("CREATE_TABLE", "click LoginMenu.onPlayAsGuestClicked");
        return game;
    }

    static int Chips(Session game)
    {
        // Reads the balance straight from the client's static field, so the check does not depend
        // on the toolbar's dotted format.
        return (int)game.Static("Common", "chips");
    }

    // The dialogs open on the last screen shown.
    static string Dialogs(string screen)
    {
        // Returns an empty string when no Dialogs line is present, so DoesNotContain checks pass
        // when no dialog is open.
        return screen.Split('\n').LastOrDefault(l => l.StartsWith("Dialogs: ")) ?? "";
    }

    [Fact]
    public void TheStoreShowsEightPacksAndOnlyAPaidPurchaseAddsChips()
    {
        using (GameServerProcess server = new GameServerProcess("--starting-chips 5000"))
        {
            Session game = Guest(server);
            string store = game.Do("click ChipPanel.onChipStoreClicked", "wait 0.4", "show");
            // Multiline makes ^ and $ match per line, so each line of digits followed by 'chips:
            // $0.01' counts once; exactly eight must match.
            Assert.Equal(8, Regex.Matches(store, @"^\d+chips: \$0\.01$", RegexOptions.Multiline).Count);

            // A buy with no armed purchase: the balance stays at 5.000 and no spinner is left
            // open.
            string unpaid = game.Do("click ChipStore.onBuyClick 500", "wait 0.5", "show");
            Assert.DoesNotContain("ActivityIndicator", Dialogs(unpaid));
            Assert.Contains("ToolbarChips: 5.000", unpaid);

            // Arms the next purchase on the client's purchasing module through reflection; only
            // after this does a buy add chips.
            game.Type("UnityEngine.Purchasing.StandardPurchasingModule").GetMethod("ArmNextPurchaseForTest").Invoke(null, null);
            // 5000 plus the 2500 pack gives 7500, shown as 7.500.
            Assert.Contains("ToolbarChips: 7.500", game.Await("ToolbarChips: 7.500", "click ChipStore.onBuyClick 2500"));
        }
    }

    [Fact]
    public void FreeChipsForRatingAVideoAFacebookLoginAndOneInviteADay()
    {
        // The reward sizes here are the ones the panel must show, and the balances below add up
        // from them: 5000, +300 rate, +70 video, +1000 link, +400 per invite.
        using (GameServerProcess server = new GameServerProcess("--starting-chips 5000 --chips-for-rate-app 300 --chips-for-watch-video 70 --chips-for-facebook-login 1000 --chips-for-facebook-invite 400"))
        {
            // The finally block clears the process-wide variables even when an assertion fails, so
            // other tests do not run with this account.
            try
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", "7301");
                Environment.SetEnvironmentVariable("FB_USER_NAME", "Cem");
                Environment.SetEnvironmentVariable("FB_FRIENDS", "7302:Deniz");
                Session game = Guest(server);
                // Kept to show later that linking keeps the same account token.
                object guestToken = game.Static("Common", "userToken");
                string panel = game.Do("click ChipPanel.onFreeChipClicked", "wait 0.6", "show");
                Assert.Contains("ChipsForRateApp: 300", panel);
                Assert.Contains("ChipsForWatchVideo: 70", panel);
                Assert.Contains("ChipsForFacebookLogin: 1000", panel);
                // 5000 + 300 = 5300. Await returns the screen that matched, which the assert
                // checks again.
                Assert.Contains("ToolbarChips: 5.300", game.Await("ToolbarChips: 5.300", "click ChipPanel.onFreeChipsRateClicked"));
                Assert.Contains("ToolbarChips: 5.370", game.Await("ToolbarChips: 5.370", "click ChipPanel.onFreeChipsWatchVideo"));
                // A skipped video must give no chips and leave no spinner, so 5370 still holds.
                Environment.SetEnvironmentVariable("ADS_VIDEO_RESULT", "Skipped");
                string skipped = game.Do("click ChipPanel.onFreeChipsWatchVideo", "wait 0.5", "show");
                Assert.DoesNotContain("ActivityIndicator", Dialogs(skipped));
                Assert.Equal(5370, Chips(game));

                // Offered to the guest only; it turns the guest's own account into the Facebook one.
                string linked = game.Await("ToolbarChips: 6.370", "click ChipPanel.onFreeChipsFacebook");
                // 5370 + 1000 = 6370. The name now comes from FB_USER_NAME, and the link offer is
                // no longer shown.
                Assert.Contains("ToolbarName: Cem", linked);
                Assert.Contains("ToolbarChips: 6.370", linked);
                Assert.DoesNotContain("ChipsForFacebookLogin", linked);
                Assert.Equal("7301", game.Static("Common", "fbUserId"));
                // Same token as the guest's, so the link made no new account.
                Assert.Equal(guestToken, game.Static("Common", "userToken"));

                // 6370 + 400 = 6770 for the first invite of the day.
                Assert.Contains("ToolbarChips: 6.770", game.Await("ToolbarChips: 6.770", "click ChipPanel.onFreeChipsInvite"));
                // A second invite on the same day is refused with a message, and the balance stays
                // at 6770.
                string again = game.Do("click ChipPanel.onFreeChipsInvite", "wait 0.4", "show");
                Assert.Contains("Message: You can invite friends for free chips once a day.", again);
                Assert.Equal(6770, Chips(game));
                // The next day (an invite stored under another day of the year) it is allowed again.
                game.Type("UnityEngine.PlayerPrefs").GetMethod("SetInt").Invoke(null, new object[] { "canInvite", DateTime.Now.DayOfYear - 1 });
                // Stores yesterday's day of year under canInvite, which differs from today even
                // when it comes out as 0. The test then closes the refusal and invites again: 6770
                // + 400 = 7170.
                Assert.Contains("ToolbarChips: 7.170", game.Await("ToolbarChips: 7.170", "click MessageDialog.onOkClicked", "click ChipPanel.onFreeChipsInvite"));
            }
            finally
            {
                // Setting null removes each variable.
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
                Environment.SetEnvironmentVariable("FB_USER_NAME", null);
                Environment.SetEnvironmentVariable("FB_FRIENDS", null);
                Environment.SetEnvironmentVariable("ADS_VIDEO_RESULT", null);
            }
        }
    }

    [Fact]
    public void LoggedOutTheStoreAndFreeChipsAskForALogin()
    {
        // No server answers here, so the client never logs in; the checks below need a logged-out
        // client.
        Session game = new Session(NoServer);
        // The start-up connection fails first (no server): its message is closed.
        game.Do("wait 10", "click MessageDialog.onOkClicked", "wait 1");
        // The store refuses with a login message and never opens the ChipStore dialog.
        string store = game.Do("click ChipPanel.onChipStoreClicked", "wait 0.4", "show");
        Assert.Contains("Message: You need to log in to buy chips.", store);
        Assert.DoesNotContain("ChipStore", Dialogs(store));
        // Closes the message before opening free chips. RATE_APP missing below means the reward
        // panel never opened.
        string free = game.Do("click MessageDialog.onOkClicked", "wait 0.4", "click ChipPanel.onFreeChipClicked", "wait 0.6", "show");
        Assert.Contains("Message: You need to log in to buy chips.", free);
        Assert.DoesNotContain("RATE_APP", free);
    }

    [Fact]
    public void BannersAtTablesAndAPushWithATableIdThatJoinsIt()
    {
        using (GameServerProcess server = new GameServerProcess())
        {
            // OneSignal starts with the automatic login of a restart.
            Session player = new Session(server.url, Guest(server).prefsFile);
            player.Do(ToMenu, "wait 0.5");
            string oneSignalId = (string)player.Static("Common", "oneSignalId");
            // The id must be set by the restart's automatic login.
            Assert.NotEqual("", oneSignalId);

            Session owner = Guest(server);
            // No banner in the lobby. Creating a table with a bot in slot 2 brings it.
            Assert.DoesNotContain("Ad: banner", owner.Screen());
            Assert.Contains("Ad: banner", owner.Await("Ad: banner", "click CreateOrJoin.onCreateGameClicked", "wait 0.4",
                "click CreateTable.onRivalSelectClicked 2", "wait 0.4", "click SelectRivalMenu.onAddaBotClick", "wait 0.4",
                "click CreateTable.onCreateGameClicked"));
            // The owner's rival list shows the OneSignal id the server holds for the player.
            owner.Await("RivalName:", "click CreateTable.onRivalSelectClicked 0");
            Type rivalItem = owner.Type("RivalItem");
            // Finds every RivalItem through the generic FindObjectsOfType. Single fails unless the
            // list holds exactly one entry.
            Array items = (Array)owner.Type("UnityEngine.Object").GetMethod("FindObjectsOfType").MakeGenericMethod(rivalItem).Invoke(null, null);
            Assert.Equal(oneSignalId, rivalItem.GetField("oneSignalId").GetValue(items.Cast<object>().Single()));
            owner.Do("click SelectRivalMenu.onBackClick", "wait 0.4");

            // The push carries the owner's table id and a message, and the client shows it as a
            // dialog with Yes.
            string offer = player.Do("push " + owner.Static("TableNode", "tableId") + " Come and play", "wait 0.4", "show");
            Assert.Contains("Message: Come and play", offer);
            Assert.Contains("OkText: Yes", offer);
            // Yes joins that table, and each side then sees the other as Rival1.
            Assert.Contains("Rival1Name: " + owner.Static("Common", "username"), player.Await("Rival1Name", "click MessageDialog.onOkClicked"));
            Assert.Contains("Rival1Name: " + player.Static("Common", "username"), owner.Await("Rival1Name: " + player.Static("Common", "username")));

            // A third guest joins through the table list, filling slot 1 so the owner can start.
            Session mate = Guest(server);
            mate.Await("JoinText", "click CreateOrJoin.onJoinGameClicked");
            Assert.Contains("Ad: banner", mate.Await("Rival1Name", "click TableItem.onJoinClicked"));
            owner.Await("Name: " + mate.Static("Common", "username"));
            owner.Do("click CreateTable.onStartGameClicked");
            string atTable = mate.Await("[Scene]");
            Assert.Contains("[Scene]", atTable);
            Assert.Contains("Ad: banner", atTable);
            // Pausing and confirming leaves the table for the menu scene, where the banner must be
            // gone.
            string menu = mate.Await("[MenuScene]", "click GameMenu.onPauseClicked", "wait 0.4", "click MessageDialog.onOkClicked");
            Assert.DoesNotContain("Ad: banner", menu);
        }
    }
}
