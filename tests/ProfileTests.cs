/*
 * Exercises profile features through the menus against a stub server. It covers a guest's own
 * profile and avatar pick, the rename and favourites refused without Facebook, a Facebook user's
 * rename kept by the server, a table-mate's profile with the favourites toggle and list, and the
 * rankings sorted three ways and filtered to friends. Facebook accounts come from FB_ environment
 * variables that the Facebook helper sets and ClearFacebook removes, so every test using the
 * helper clears them in finally. Screens are read by line labels through Lines and Rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Issue 9: the own profile, avatar, name, table-mates' profiles, favourites and rankings, through the menus
// and the running server.
public class ProfileTests
{
    const string ToMenu = "wait 9";

    static Session Guest(GameServerProcess server)
    {
        Session game = new Session(server.url);
        game.Await("PLAY_AS_GUEST", ToMenu, "click StartMenu.onPlayOnlineClicked");
        game.Await("CREATE_TABLE", "click LoginMenu.onPlayAsGuestClicked");
        return game;
    }

    // Signs in as that Facebook account (the variables stay set until ClearFacebook).
    static Session Facebook(GameServerProcess server, string id, string name, string friends = null)
    {
        // The variables stay set after return. A null friends value removes FB_FRIENDS, so an
        // earlier test's friends do not carry over.
        Environment.SetEnvironmentVariable("FB_USER_ID", id);
        Environment.SetEnvironmentVariable("FB_USER_NAME", name);
        Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
        Session game = new Session(server.url);
        game.Await("PLAY_AS_GUEST", ToMenu, "click StartMenu.onPlayOnlineClicked");
        game.Await("CREATE_TABLE", "click LoginMenu.onSignUpFacebookClicked");
        return game;
    }

    static void ClearFacebook()
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", null);
        Environment.SetEnvironmentVariable("FB_USER_NAME", null);
        Environment.SetEnvironmentVariable("FB_FRIENDS", null);
    }

    static string Name(Session game)
    {
        return (string)game.Static("Common", "username");
    }

    // The values of one kind of line on the screen, in screen order (e.g. the rankings' RowName).
    static List<string> Lines(string screen, string label)
    {
        // Keeps lines starting with the label and ': ', then cuts label.Length + 2 characters, so
        // 'RowChips: 6.500' gives '6.500'. Order follows the screen.
        return screen.Split('\n').Where(l => l.StartsWith(label + ": ")).Select(l => l.Substring(label.Length + 2).Trim()).ToList();
    }

    // Runs the commands and waits for the server's list of that many rows.
    static string Rows(Session game, int count, params string[] commands)
    {
        // Waits until exactly count RowName lines are on screen, which marks the server's list as
        // arrived; any other row count keeps it waiting.
        return game.Await(s => Lines(s, "RowName").Count == count, commands);
    }

    [Fact]
    public void AGuestSeesTheOwnProfileAndKeepsAPickedAvatarButCannotRenameOrUseFavourites()
    {
        using (GameServerProcess server = new GameServerProcess())
        {
            Session game = Guest(server);
            // No profile data is on the lobby screen before the profile menu opens.
            Assert.DoesNotContain("ProfileRank", game.Screen());
            string profile = game.Do("click Toolbar.onProfileMenuClick", "wait 0.5", "show");
            // A new guest starts at 0 xp, rank 1, Beginner.
            Assert.Contains("ProfileXp: 0", profile);
            Assert.Contains("ProfileRank: 1", profile);
            Assert.Contains("ProfileRankName: Beginner", profile);

            string name = game.Do("click ProfileMenu.onEditNameClicked", "wait 0.4", "show");
            // A guest's name edit shows a message and no input field.
            Assert.Contains("Message: You need to log in with Facebook to change your name.", name);
            Assert.DoesNotContain("[input]", name);
            string favourites = game.Do("click MessageDialog.onOkClicked", "wait 0.4", "click ProfileMenu.onFavoritesClicked", "wait 0.4", "show");
            // Favourites are refused likewise, and the rival selector never opens.
            Assert.Contains("Message: You need to log in with Facebook to use favorites.", favourites);
            Assert.DoesNotContain("SelectRival", favourites);

            game.Do("click MessageDialog.onOkClicked", "wait 0.4", "click ProfileMenu.onAvatarClicked", "wait 0.4");
            // The server gives new accounts avatars 1..8, so 9 can only come from the pick.
            string picked = game.Do("click AvatarMenu.onAvatarSelectClick 9", "wait 0.4", "show");
            // The toolbar shows avatar 9, and the avatar dialog has closed.
            Assert.Contains("ToolbarAvatar: [avatar 9]", picked);
            Assert.DoesNotContain("Dialogs: AvatarMenu", picked);
            // A restart on the same prefs file still shows avatar 9.
            Session again = new Session(server.url, game.prefsFile);
            Assert.Contains("ToolbarAvatar: [avatar 9]", again.Do(ToMenu, "wait 0.5", "show"));
        }
    }

    [Fact]
    public void AFacebookUsersNewNameStaysAfterLoggingInAgain()
    {
        using (GameServerProcess server = new GameServerProcess())
        {
            try
            {
                Session game = Facebook(server, "6001", "Ayse");
                string editing = game.Do("click Toolbar.onProfileMenuClick", "wait 0.4", "click ProfileMenu.onEditNameClicked", "wait 0.4", "show");
                // The edit field starts with the Facebook name.
                Assert.Contains("ProfileNameInput: [input] Ayse", editing);
                // Typing a new name updates the toolbar.
                Assert.Contains("ToolbarName: Ayse Nur", game.Await("ToolbarName: Ayse Nur", "type ProfileMenu.profileName Ayse Nur"));

                // The restart logs in with the Facebook name "Ayse" again; the server keeps the new one.
                Session again = new Session(server.url, game.prefsFile);
                // The restart logs in through Facebook again, yet the toolbar keeps the edited
                // name.
                Assert.Contains("ToolbarName: Ayse Nur", again.Do(ToMenu, "wait 0.5", "show"));
            }
            finally
            {
                ClearFacebook();
            }
        }
    }

    [Fact]
    public void TableMatesProfilesFavouritesAndTheFavouritesList()
    {
        using (GameServerProcess server = new GameServerProcess())
        {
            try
            {
                Session owner = Facebook(server, "6101", "Ayse");
                // Bots in slots 1 and 2 leave slot 0 for the joining guest.
                owner.Do("click CreateOrJoin.onCreateGameClicked", "wait 0.4",
                    "click CreateTable.onRivalSelectClicked 1", "wait 0.4", "click SelectRivalMenu.onAddaBotClick", "wait 0.4",
                    "click CreateTable.onRivalSelectClicked 2", "wait 0.4", "click SelectRivalMenu.onAddaBotClick", "wait 0.4",
                    "click CreateTable.onCreateGameClicked");
                Session mate = Guest(server);
                mate.Await("JoinText", "click CreateOrJoin.onJoinGameClicked");
                mate.Do("click TableItem.onJoinClicked");
                // Waits until the guest appears before starting.
                owner.Await("Rival1Name: " + Name(mate));
                Assert.Contains("[Scene]", owner.Await("[Scene]", "click CreateTable.onStartGameClicked"));

                // The joiner sits in chair 1, the owner's west seat.
                string profile = owner.Await("ProfileName", "click PlayerProfile[PlayerProfileWest].onAddToFavoriteClicked");
                Assert.Contains("ProfileName: " + Name(mate), profile);
                Assert.Contains("AddFavText: Add to favorites", profile);
                // Each click toggles the state: add, then remove, then a third add below before
                // closing, so the mate ends up in the favourites.
                Assert.Contains("AddFavText: Remove from favorites", owner.Await("AddFavText: Remove", "click ProfileDialog.onAddToFavClick"));
                Assert.Contains("AddFavText: Add to favorites", owner.Await("AddFavText: Add", "click ProfileDialog.onAddToFavClick"));
                owner.Do("click ProfileDialog.onAddToFavClick", "wait 0.4", "click ProfileDialog.onCloseClick", "wait 0.4");
                // A bot's seat has no favourite button.
                Assert.Contains("? no ", owner.Do("click PlayerProfile[PlayerProfileNorth].onAddToFavoriteClicked"));

                // Leaving the game and confirming returns to the menu, where the favourites list
                // is opened from the profile.
                owner.Do("click GameMenu.onPauseClicked", "wait 0.4", "click MessageDialog.onOkClicked", "wait 0.6");
                string list = owner.Await("RivalName", "click Toolbar.onProfileMenuClick", "wait 0.4", "click ProfileMenu.onFavoritesClicked");
                Assert.Contains("SELECT_RIVAL: Favorites", list);
                // Exactly one favourite, the mate.
                Assert.Equal(new[] { Name(mate) }, Lines(list, "RivalName"));
                // Selecting the entry opens the mate's profile, still marked as a favourite.
                string again = owner.Await("ProfileName", "click RivalItem.onSelectClicked");
                Assert.Contains("ProfileName: " + Name(mate), again);
                Assert.Contains("AddFavText: Remove from favorites", again);
            }
            finally
            {
                ClearFacebook();
            }
        }
    }

    [Fact]
    public void RankingsListEveryUserByXpRankAndChipsAndFriendsOnlyOnTheFriendsTab()
    {
        // Chip options behind the balances below: guest 5000 + 500, bob 5000 + 1000 + 500, ayse
        // 5000 + 1000.
        using (GameServerProcess server = new GameServerProcess("--starting-chips 5000 --chips-for-rate-app 500 --chips-for-facebook-login 1000"))
        {
            try
            {
                // Chips: the guest 5500, Bob 6500, Ayse 6000; xp is 0 for all.
                Session guest = Guest(server);
                // The rate reward brings the guest to 5.500.
                guest.Await("ToolbarChips: 5.500", "click ChipPanel.onFreeChipClicked", "wait 0.6", "click ChipPanel.onFreeChipsRateClicked");
                Session bob = Facebook(server, "6202", "Bob");
                // bob reaches 6000 after login and 6500 after rating.
                bob.Await("ToolbarChips: 6.500", "click ChipPanel.onFreeChipClicked", "wait 0.6", "click ChipPanel.onFreeChipsRateClicked");
                // ayse's friends hold bob's id and one id with no account, so the friends tab
                // shows two rows.
                Session ayse = Facebook(server, "6201", "Ayse", "6202:Bob,6299:Nobody");
                // Ayse comes back to the menu from an offline game first.
                ayse.Do("click CreateOrJoin.onBackClicked", "wait 0.5", "click StartMenu.onPlayOfflineClicked", "wait 4", "click GameMenu.onPauseClicked", "click MessageDialog.onOkClicked", "wait 1");
                // Every account on this server.
                string[] everyone = { Name(guest), "Ayse", "Bob" };

                // All three are listed at positions 1 to 3 with 0 xp. Names are compared sorted,
                // so the check ignores the order among equal xp.
                string byXp = Rows(ayse, 3, "click BottomBar.onRankingsMenuClicked");
                Assert.Equal(everyone.OrderBy(n => n), Lines(byXp, "RowName").OrderBy(n => n));
                Assert.Equal(new[] { "1", "2", "3" }, Lines(byXp, "RowPosition"));
                Assert.Equal(new[] { "0", "0", "0" }, Lines(byXp, "RowXp"));
                // Sort 0 must still list everyone.
                string byRank = Rows(ayse, 3, "click RankingsMenu.onSortClicked 0");
                Assert.Equal(everyone.OrderBy(n => n), Lines(byRank, "RowName").OrderBy(n => n));
                // Sort 2 orders by chips, highest first: 6500, 6000, 5500.
                string byChips = Rows(ayse, 3, "click RankingsMenu.onSortClicked 2");
                Assert.Equal(new[] { "Bob", "Ayse", Name(guest) }, Lines(byChips, "RowName"));
                Assert.Equal(new[] { "6.500", "6.000", "5.500" }, Lines(byChips, "RowChips"));

                // The friends tab lists bob and ayse herself, bob first, matching their chips of
                // 6500 and 6000.
                string friends = Rows(ayse, 2, "click RankingsMenu.onFriendListClick");
                Assert.Equal(new[] { "Bob", "Ayse" }, Lines(friends, "RowName"));
                // Sorting on the friends tab refetches the friends, not everyone.
                string sorted = Rows(ayse, 2, "click RankingsMenu.onSortClicked 1");
                // Only the two friends again; their order is not checked.
                Assert.Equal(new[] { "Ayse", "Bob" }, Lines(sorted, "RowName").OrderBy(n => n));
            }
            finally
            {
                ClearFacebook();
            }
        }
    }
}
