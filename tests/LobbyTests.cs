/*
 * Runs several logged-in clients against one stub server per test to exercise the online lobby. It
 * covers creating a table with a fee and a chat setting, listing and joining it, leaving and
 * rejoining, filling chairs with bots or open seats, invitations to online and away players, and
 * the lobby's error messages. Helpers log in as a guest, read the user name, and pick a rival for
 * one of the three CreateTable slots. Every step waits on text from the screen, so a test fails if
 * the expected line never appears.
 */
using System;
using Xunit;

// Issue 7: the online lobby between clients, each started as the README's start command starts one.
public class LobbyTests
{
    static Session LoggedIn(string url)
    {
        Session game = new Session(url);
        // Waits for the start menu, then opens the login menu. The helper returns once the lobby
        // shows CREATE_TABLE.
        game.Await("PLAY_AS_GUEST", "wait 9.5", "click StartMenu.onPlayOnlineClicked");
        game.Await("CREATE_TABLE", "click LoginMenu.onPlayAsGuestClicked");
        return game;
    }

    static string Name(Session game)
    {
        return (string)game.Static("Common", "username");
    }

    // Opens SelectRivalMenu for a CreateTable slot (0..2) and takes a choice.
    static void Pick(Session owner, int slot, string choice)
    {
        // The choice runs while the rival menu is open, and the short wait lets the slot update
        // before the next command.
        owner.Do("click CreateTable.onRivalSelectClicked " + slot, choice, "wait 0.35");
    }

    // Picks the player found by searching the name (the answer lists that one player only).
    static void Invite(Session owner, int slot, Session player)
    {
        string entry = "RivalName: " + Name(player);
        owner.Do("click CreateTable.onRivalSelectClicked " + slot, "wait 0.4");
        // Types the player's name into the search. It then waits until the entry is shown and the
        // first and last 'RivalName:' sit at the same index, meaning the list holds just that row,
        // so the single select click below picks that player.
        owner.Await(s => s.Contains(entry) && s.IndexOf("RivalName:") == s.LastIndexOf("RivalName:"), "type SelectRivalMenu.ifSearchPlayer " + Name(player));
        owner.Do("click RivalItem.onSelectClicked", "wait 0.35");
    }

    [Fact]
    public void TwoClientsCreateJoinLeaveAndStartOnceNoChairIsEmptyAndChipsAreRefreshedAfterTheGame()
    {
        using (GameServerProcess server = new GameServerProcess())
        {
            Session a = LoggedIn(server.url);
            Session b = LoggedIn(server.url);
            // Rankings pressed while the lobby menu still shrinks for Settings: the lobby goes, and back returns to it.
            Assert.DoesNotContain("JOIN_TABLE", b.Await("RowName", "click BottomBar.onSettingsMenuClicked", "click BottomBar.onRankingsMenuClicked"));
            // Back from rankings must show the lobby, not the Settings page.
            Assert.DoesNotContain("LANGUAGE", b.Await("JOIN_TABLE", "click RankingsMenu.onBackClicked"));
            // The default fee set in Settings is where a new table starts.
            a.Do("click BottomBar.onSettingsMenuClicked", "wait 1", "click SettingsMenu.onEntryFeeInc", "click SettingsMenu.onBackClicked", "wait 1");
            Assert.Contains("EntryFeeValue: 100", a.Do("click CreateOrJoin.onCreateGameClicked", "wait 0.5", "show"));
            // Two steps up and one down: 100 + 50 + 50 - 50 = 150, the fee the list shows below.
            // Chat is switched on here, which b sees after the game starts.
            a.Await("WAITING_FOR_OTHER_PLAYERS", "click CreateTable.onBtIncEntryFeeClicked",
                "click CreateTable.onBtIncEntryFeeClicked", "click CreateTable.onBtDecEntryFeeClicked", "click CreateTable.onChatOnClicked", "click CreateTable.onCreateGameClicked");
            string list = b.Await("TableEntryFee", "click CreateOrJoin.onJoinGameClicked");
            Assert.Contains("TableEntryFee: 150", list);
            Assert.Contains("TablePlayer1: " + Name(a), list);

            // Joining shows the owner as Rival1 on b, and b as Rival1 on the owner.
            Assert.Contains("Rival1Name: " + Name(a), b.Await("Rival1Name", "click TableItem.onJoinClicked"));
            Assert.Contains("Rival1Name: " + Name(b), a.Await("Rival1Name: " + Name(b)));
            // b backs out, and the owner's slot returns to Waiting.... b then joins again from the
            // list still on its screen.
            b.Do("click JoinTable.onBackClicked", "wait 0.5");
            Assert.Contains("Rival1Name: Waiting...", a.Await("Rival1Name: Waiting..."));
            b.Do("click TableItem.onJoinClicked");
            Assert.Contains("Rival1Name: " + Name(b), a.Await("Rival1Name: " + Name(b)));

            Pick(a, 1, "click SelectRivalMenu.onAddaBotClick");
            Pick(a, 2, "click SelectRivalMenu.onAddaBotClick");
            // Slot 2 is changed from a bot to open, so starting is refused while a chair is empty.
            Pick(a, 2, "click SelectRivalMenu.onOpenForEveryoneClick");
            Assert.Contains("Rival3Name: Waiting...", a.Screen());
            Assert.Contains("There are still empty chairs at the table.", a.Await("Message:", "click CreateTable.onStartGameClicked"));
            a.Do("click MessageDialog.onOkClicked");
            // A bot in slot 2 again fills every chair, so the start goes through for both clients.
            Pick(a, 2, "click SelectRivalMenu.onAddaBotClick");
            Assert.Contains("[Scene]", a.Await("[Scene]", "click CreateTable.onStartGameClicked"));
            Assert.Contains("[Scene]", b.Await("[Scene]"));
            // True because the owner turned chat on before creating the table.
            Assert.Equal(true, b.Static("TableNode", "showChatMenu"));

            // Back in the menu the chips come from the server, less the entry fee.
            string menu = a.Await("ToolbarChips: 4.850", "click GameMenu.onPauseClicked", "click MessageDialog.onOkClicked");
            // The owner has left the game for the menu, and its balance is refreshed from the
            // server at 4.850, after the 150 fee.
            Assert.Contains("[MenuScene]", menu);
            Assert.Contains("ToolbarChips: 4.850", menu);
        }
    }

    [Fact]
    public void InvitationsReachAPlayerOnlineAndAnAwayPlayerAtTheNextLogin()
    {
        using (GameServerProcess server = new GameServerProcess())
        {
            Session a = LoggedIn(server.url);
            Session online = LoggedIn(server.url);
            // The online player comes back to the menu from an offline game first.
            online.Do("click CreateOrJoin.onBackClicked", "wait 0.5", "click StartMenu.onPlayOfflineClicked", "wait 4", "click GameMenu.onPauseClicked", "click MessageDialog.onOkClicked", "wait 1");
            Session away = LoggedIn(server.url);
            // The away player's app is closed.
            away.Quit();

            // away is invited into slot 2 before the table exists, and online into slot 0 after it
            // is created.
            a.Do("click CreateOrJoin.onCreateGameClicked", "wait 0.5");
            Invite(a, 2, away);
            a.Await("WAITING_FOR_OTHER_PLAYERS", "click CreateTable.onCreateGameClicked");
            Invite(a, 0, online);
            // The invitation text that both invited players must receive.
            string offer = Name(a) + " has reserved a seat for you. Do you want to join?";
            Assert.Contains(offer, online.Await(offer));
            Assert.Contains("Rival1Name: " + Name(a), online.Await("Rival1Name", "click MessageDialog.onOkClicked"));
            Assert.Contains("Rival1Name: " + Name(online), a.Await("Rival1Name: " + Name(online)));

            // A new client on away's prefs file logs in automatically, and the held invitation
            // appears at that login.
            Session back = new Session(server.url, away.prefsFile);
            Assert.Contains(offer, back.Await(offer, "wait 9.5"));
            Assert.Contains("Rival1Name: " + Name(a), back.Await("Rival1Name", "click MessageDialog.onOkClicked"));
            // Accepting puts the returning player in slot 2, which the owner sees as Rival3.
            Assert.Contains("Rival3Name: " + Name(back), a.Await("Rival3Name: " + Name(back)));
        }
    }

    [Fact]
    public void LobbyErrorsAreShownForChipsAFullTableAndAClosedOne()
    {
        // Starting chips of 100 are below the 150 fee. Only the Facebook login's extra 1000 lets a
        // create a table at 150.
        using (GameServerProcess server = new GameServerProcess("--starting-chips 100 --chips-for-facebook-login 1000"))
        {
            Session a = new Session(server.url);
            a.Await("PLAY_AS_GUEST", "wait 9.5", "click StartMenu.onPlayOnlineClicked");
            try
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", "77");
                // The variable is cleared once the lobby is shown, so b and c log in as guests.
                a.Await("CREATE_TABLE", "click LoginMenu.onSignUpFacebookClicked");
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
            }
            Session b = LoggedIn(server.url);
            Session c = LoggedIn(server.url);

            // Opens CreateTable and raises the fee twice, from the default 50 to 150.
            string[] fee150 = { "click CreateOrJoin.onCreateGameClicked", "wait 0.5", "click CreateTable.onBtIncEntryFeeClicked", "click CreateTable.onBtIncEntryFeeClicked" };
            b.Do(fee150);
            // b has 100 chips, under the 150 fee.
            Assert.Contains("You don't have enough chips to create a table.", b.Await("Message:", "click CreateTable.onCreateGameClicked"));

            a.Do(fee150);
            Pick(a, 1, "click SelectRivalMenu.onAddaBotClick");
            Pick(a, 2, "click SelectRivalMenu.onAddaBotClick");
            a.Await("WAITING_FOR_OTHER_PLAYERS", "click CreateTable.onCreateGameClicked");
            // b closes the message, leaves CreateTable and waits for a's 150 table to appear in
            // the list.
            b.Await("TableEntryFee: 150", "click MessageDialog.onOkClicked", "click CreateTable.onBackClicked", "wait 0.5", "click CreateOrJoin.onJoinGameClicked");
            // Joining is refused for the same reason.
            Assert.Contains("You don't have enough chips to join this table.", b.Await("Message:", "click TableItem.onJoinClicked"));

            // A second table at 50: B takes its last chair while C still sees it listed.
            a.Do("click CreateTable.onBackClicked", "wait 0.2", "click MessageDialog.onOkClicked", "wait 0.5");
            // After a left the first table, two steps down from 150 give 50, which b's 100 chips
            // cover.
            a.Await("WAITING_FOR_OTHER_PLAYERS", "click CreateTable.onBtDecEntryFeeClicked", "click CreateTable.onBtDecEntryFeeClicked", "click CreateTable.onCreateGameClicked");
            c.Await("TableEntryFee: 50", "click CreateOrJoin.onJoinGameClicked");
            // b refreshes until its list shows the 50 table and no longer the closed 150 one.
            b.Await(s => s.Contains("TableEntryFee: 50") && !s.Contains("TableEntryFee: 150"), "click MessageDialog.onOkClicked", "click JoinTable.onRefreshTablesClicked");
            b.Do("wait 0.2", "click TableItem.onJoinClicked");
            Assert.Contains("Rival1Name: " + Name(b), a.Await("Rival1Name: " + Name(b)));
            // c's stale list still shows the table, but joining after b filled it is refused.
            Assert.Contains("Message: The table is full.", c.Await("Message:", "click TableItem.onJoinClicked"));

            // The owner leaves and confirms, so the table closes and b is told.
            a.Do("click CreateTable.onBackClicked", "wait 0.2", "click MessageDialog.onOkClicked");
            Assert.Contains("Message: The table has been closed.", b.Await("The table has been closed."));
        }
    }
}
