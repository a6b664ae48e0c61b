/*
 * Checks the client's login against a stub server. It covers guest login and its recall from the
 * prefs file on restart, Facebook login driven by the FB_ environment variables, and failed or
 * refused automatic logins that leave the client logged out. It also checks that going back,
 * logging out or losing the server closes the socket. A restart is a new Session on the same prefs
 * file, and the socket check reads a private field of SocketIOManager through reflection.
 */
using System;
using System.Reflection;
using Xunit;

// Issue 6: logging in to the game server through SocketIOManager and the start and login menus.
public class LoginTests
{
    /// <summary>
    /// Wait given before the first click; it is also the only command of a restart, so its
    /// automatic login can finish.
    /// </summary>
    const string ToMenu = "wait 9.5";

    /// <summary>The user name the client was given at login.</summary>
    static string Name(Session game)
    {
        return (string)game.Static("Common", "username");
    }

    // Whether SocketIOManager holds a socket (close() drops it).
    static bool HasSocket(Session game)
    {
        Type manager = game.Type("SocketIOManager");
        object instance = manager.GetProperty("instance").GetValue(null);
        // Non-public instance field read by reflection; renaming the field breaks this helper.
        return manager.GetField("socket", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance) != null;
    }

    [Fact]
    public void GuestLoginShowsTheServersAccountAndIsRememberedOnRestart()
    {
        using (GameServerProcess server = new GameServerProcess("--starting-chips 1234"))
        {
            Session game = new Session(server.url);
            Assert.Contains("PLAY_AS_GUEST", game.Await("PLAY_AS_GUEST", ToMenu, "click StartMenu.onPlayOnlineClicked"));
            string screen = game.Await("CREATE_TABLE: Create a table", "click LoginMenu.onPlayAsGuestClicked");
            Assert.Contains("CREATE_TABLE: Create a table", screen);
            // 1234 chips are shown as 1.234 in the toolbar.
            Assert.Contains("ToolbarChips: 1.234", screen);
            Assert.StartsWith("Guest", Name(game));
            Assert.Contains("ToolbarName: " + Name(game), screen);

            // Same prefs file, so the restart logs in again without the menus, with the same name
            // and token.
            Session again = new Session(server.url, game.prefsFile);
            Assert.Contains("ToolbarName: " + Name(game), again.Await("ToolbarName", ToMenu));
            Assert.Equal(game.Static("Common", "userToken"), again.Static("Common", "userToken"));
        }
    }

    [Fact]
    public void FacebookLoginUsesTheDevicesAccountAndAFailedAutoLoginIsForgotten()
    {
        using (GameServerProcess server = new GameServerProcess())
        {
            Session game = new Session(server.url);
            game.Await("PLAY_AS_GUEST", ToMenu, "click StartMenu.onPlayOnlineClicked");
            // No Facebook account on the device: the login is cancelled and the menu stays.
            string cancelled = game.Do("click LoginMenu.onSignUpFacebookClicked", "wait 1", "show");
            Assert.Contains("LOGIN_WITH_FACEBOOK", cancelled);
            Assert.DoesNotContain("ToolbarName", cancelled);
            // The variables are set only around this login and cleared in finally, even if an
            // assertion fails.
            try
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", "4242");
                Environment.SetEnvironmentVariable("FB_USER_NAME", "Ayse Kaya");
                string screen = game.Await("CREATE_TABLE", "click LoginMenu.onSignUpFacebookClicked");
                Assert.Contains("ToolbarName: Ayse Kaya", screen);
                Assert.Contains("CREATE_TABLE", screen);
                Assert.Equal("4242", game.Static("Common", "fbUserId"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
                Environment.SetEnvironmentVariable("FB_USER_NAME", null);
            }

            // Restarted without the Facebook account: the remembered Facebook login gets "null" (the
            // spinner goes) and is dropped, so Play Online asks again.
            Session again = new Session(server.url, game.prefsFile);
            // Waits for the menu with no spinner left, the sign that the remembered login was
            // answered and dropped.
            again.Await(s => s.Contains("[MenuScene]") && !s.Contains("ActivityIndicator"), ToMenu);
            // Play Online then shows the login menu again instead of logging in.
            Assert.Equal(false, again.Static("Common", "userLoggedIn"));
            Assert.Contains("PLAY_AS_GUEST", again.Await("PLAY_AS_GUEST", "click StartMenu.onPlayOnlineClicked"));
        }
    }

    [Fact]
    public void AServerNeedingANewerClientStopsTheStartUpLogin()
    {
        // The server asks for version 3. A guest login from the menu still succeeds below, but the
        // restart's automatic login is refused.
        using (GameServerProcess server = new GameServerProcess("--required-version 3"))
        {
            Session game = new Session(server.url);
            game.Await("PLAY_AS_GUEST", ToMenu, "click StartMenu.onPlayOnlineClicked");
            game.Await("ToolbarName", "click LoginMenu.onPlayAsGuestClicked");

            Session again = new Session(server.url, game.prefsFile);
            // The update message appears and no toolbar name, so the restart stays logged out.
            string screen = again.Await("Message:", ToMenu);
            Assert.Contains("Message: A new version is available. Please update the game.", screen);
            Assert.DoesNotContain("ToolbarName", screen);
            Assert.Equal(false, again.Static("Common", "userLoggedIn"));
        }
    }

    [Fact]
    public void BackAndLogoutCloseTheSocketAndALostServerLogsOut()
    {
        using (GameServerProcess server = new GameServerProcess())
        {
            Session game = new Session(server.url);
            game.Await("PLAY_AS_GUEST", ToMenu, "click StartMenu.onPlayOnlineClicked");
            // Back from the login menu returns to the start menu and drops the socket.
            Assert.Contains("PLAY_OFFLINE", game.Do("click LoginMenu.onBackClicked", "wait 0.5", "show"));
            Assert.False(HasSocket(game));

            game.Await("PLAY_AS_GUEST", "click StartMenu.onPlayOnlineClicked");
            game.Await("ToolbarName", "click LoginMenu.onPlayAsGuestClicked");
            // Logout from the profile menu also returns to the start menu, with no toolbar and no
            // socket.
            string loggedOut = game.Do("click Toolbar.onProfileMenuClick", "wait 0.5", "click ProfileMenu.onLogoutClicked", "wait 0.5", "show");
            Assert.Contains("PLAY_OFFLINE", loggedOut);
            Assert.DoesNotContain("ToolbarName", loggedOut);
            Assert.False(HasSocket(game));

            game.Await("PLAY_AS_GUEST", "click StartMenu.onPlayOnlineClicked");
            game.Await("ToolbarName", "click LoginMenu.onPlayAsGuestClicked");
            Assert.True(HasSocket(game));
            // Stopping the server mid-test makes the client show the disconnect message; the using
            // block disposes the server again at the end.
            server.Dispose();
            Assert.Contains("Message: Disconnected from the server.", game.Await("Message:"));
            // Closing the message leaves a logged-out start menu.
            string menu = game.Do("click MessageDialog.onOkClicked", "wait 1", "show");
            Assert.Contains("PLAY_OFFLINE", menu);
            Assert.DoesNotContain("ToolbarName", menu);
            Assert.Equal(false, game.Static("Common", "userLoggedIn"));
        }
    }
}
