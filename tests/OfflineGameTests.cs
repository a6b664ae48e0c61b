using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class OfflineGameTests
{
    const string NoServer = "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket";

    // No server answers: the start-up connection fails in the menu, whose dialog the user closes
    // (the menu comes again, with no second try) before playing offline.
    static Session StartOfflineGame()
    {
        Session game = new Session(serverUrl: NoServer);
        game.Do("wait 9");
        for (int i = 0; i < 50 && !game.Screen().Contains("Message: Disconnected from the server."); i++) game.Do("wait 0.1");
        game.Do("click MessageDialog.onOkClicked", "wait 1", "click StartMenu.onPlayOfflineClicked", "wait 8");
        return game;
    }

    // Runs the clock until seat 0 may play (or the round is over) and returns the screen.
    static string WaitForMyTurn(Session game)
    {
        for (int i = 0; i < 200; i++)
        {
            string screen = game.Screen().Replace("\r", "");
            if (screen.Contains("Turn: seat 0 (you)\n") || screen.Contains("GameNo:")) return screen;
            game.Do("wait 0.5");
        }
        throw new TimeoutException("seat 0 never got the turn");
    }

    static string[] Hand(string screen)
    {
        return Regex.Match(screen, "Your hand: (.*)").Groups[1].Value.Trim().Split(' ');
    }

    // Takes the top of the closed deck and discards that card (or `discard`); returns the card drawn.
    static string DrawAndDiscard(Session game, string discard = null)
    {
        string[] before = Hand(game.Screen());
        string drawn = Hand(game.Do("tap DeckHolder", "show")).Except(before).Single();
        game.Do("drag " + (discard ?? drawn) + " Grave");
        return drawn;
    }

    // Seed 7 (Session): seat 0 keeps 9 and 10 of spades and three aces, takes the 8 of spades
    // from the grave on its 7th turn, melds, lays off on east's run, and then plays the deck
    // until a computer seat goes out.
    [Fact]
    public void OfflineRoundIsPlayedThroughAndTheNextRoundDealsByItself()
    {
        Session game = StartOfflineGame();
        string screen = game.Screen();
        Assert.Contains("Turn: seat 0 (you)", screen);
        Assert.Equal(4, Regex.Matches(screen, @"Seat \d \(\w+\): 10 cards, score 0").Count);
        Assert.Contains("Grave: Kupa12B on top, 1 cards", screen);
        Assert.Contains("Deck: 65 cards", screen);
        Assert.DoesNotContain("Disconnected", screen);

        screen = game.Do("drag Sinek3B Grave", "show");
        Assert.Contains("TooltipText: You can't discard before taking a card.", screen);
        Assert.Contains("Grave: Kupa12B on top, 1 cards", screen);

        // The three computer seats play in turn after each discard.
        Assert.Equal("Sinek13B", DrawAndDiscard(game));
        screen = WaitForMyTurn(game);
        Assert.Contains("Grave: Kupa6A on top, 5 cards", screen);
        Assert.Contains("Deck: 61 cards", screen);
        for (int turn = 2; turn <= 6; turn++)
        {
            DrawAndDiscard(game, turn == 5 ? "Sinek3B" : null);
            screen = WaitForMyTurn(game);
        }
        Assert.Contains("Seat 1 (west): 4 cards, score 0, series Seri11 [Karo6B Karo7B Karo8B Karo9A Karo10B]", screen);
        Assert.Contains("Grave: Maca8B on top", screen);

        // A run and a set, the first short of a card when discarding, then a lay-off on east.
        screen = game.Do("tap Maca8B", "drag Maca8B Seri01", "drag Maca9B Seri01", "drag Maca5B Grave", "show");
        Assert.Contains("TooltipText: Please check your series before you discard.", screen);
        Assert.Contains("Turn: seat 0 (you)", screen);
        screen = game.Do("drag Maca10A Seri01", "drag Sinek1A Seri02", "drag Kupa1B Seri02", "drag Karo1A Seri02",
            "drag Sinek7A Sinek8B", "drag Maca5B Grave", "show");
        Assert.Contains("Seat 0 (you): 3 cards, score 0, series Seri01 [Maca8B Maca9B Maca10A] Seri02 [Sinek1A Kupa1B Karo1A]", screen);
        Assert.Contains("Seri31 [Sinek7A Sinek8B Sinek9B Sinek10B Sinek11B Sinek12A]", screen);
        Assert.Contains("Grave: Maca5B on top", screen);
        Assert.Contains("Turn: seat 1 (west)", screen);

        while (!(screen = WaitForMyTurn(game)).Contains("GameNo:")) DrawAndDiscard(game);
        Assert.Contains("Seat 1 (west): 0 cards", screen);
        Assert.Contains("GameNo: 1\nScore0: 30\nScore1: 0\nScore2: 24\nScore3: 10\n", screen);
        Assert.Contains("Seat 0 (you): 3 cards, score 30", screen);
        Assert.Contains("Seat 2 (north): 4 cards, score 24", screen);

        // Five seconds later the scoreboard closes and west, the next seat, starts a new deal.
        screen = game.Do("wait 8", "show");
        Assert.DoesNotContain("GameNo:", screen);
        Assert.Contains("Turn: seat 1 (west)", screen);
        Assert.Contains("Seat 0 (you): 10 cards, score 30\n", screen.Replace("\r", ""));
        Assert.Contains("Seat 3 (east): 10 cards, score 10\n", screen.Replace("\r", ""));
        Assert.Contains("Grave: Kupa4A on top, 1 cards", screen);
    }

    [Fact]
    public void DoubleZoomAndScoreboardButtonsWork()
    {
        Session game = StartOfflineGame();
        Assert.Contains("ZoomButton: [zoom out]", game.Do("click GameMenu.onZoomClicked", "show"));
        Assert.Contains("ZoomButton: [zoom in]", game.Do("click GameMenu.onZoomClicked", "show"));

        string screen = game.Do("click GameMenu.onScoreboardClicked", "wait 0.5", "show");
        Assert.Contains("SCOREBOARD: Scoreboard", screen);
        Assert.Contains("Username3: East", screen);
        Assert.DoesNotContain("SCOREBOARD", game.Do("click Scoreboard.onCloseClicked", "wait 0.5", "show"));

        // Doubles show five series places; switching back returns what was laid there to the hand.
        screen = game.Do("tap DeckHolder", "toggle Table.doubleToggle on", "drag Maca13A Seri04", "show");
        Assert.Contains("Seat 0 (you): 10 cards, score 0, series Seri04 [Maca13A]", screen);
        screen = game.Do("toggle Table.doubleToggle off", "drag Maca12B Seri04", "show");
        Assert.Contains("? no active object named Seri04", screen);
        Assert.Contains("Seat 0 (you): 11 cards, score 0\n", screen.Replace("\r", ""));
    }

    [Fact]
    public void DraggingAHandCardOverAnotherOrLeftMostReordersTheHand()
    {
        Session game = StartOfflineGame();
        Assert.Contains("Your hand: Maca13A Maca12B", game.Screen());
        Assert.Contains("Your hand: Maca13A Sinek3B Maca12B", game.Do("drag Sinek3B Maca13A", "show"));
        // On its way to LeftMost the card passes over its neighbour.
        Assert.Contains("Your hand: Maca9B Maca13A Sinek3B", game.Do("drag Maca9B Karo1A LeftMost", "show"));
    }

    [Fact]
    public void ASeatsProfileShowsItsNameBurnsAndScoreAndClosesAfterThreeSecondsOrAtOnce()
    {
        Session game = StartOfflineGame();
        const string open = "click PlayerProfile[PlayerProfileWest].onOpenProfileClick";
        string screen = game.Do(open, "wait 0.5", "show");
        Assert.Contains("Name: West\nBurnIcon: [burns]\nBurnCount: 0\nScoreOut: 0\n", screen.Replace("\r", ""));
        Assert.DoesNotContain("Name: West", game.Do("wait 3", "show"));
        Assert.Contains("Name: West", game.Do(open, "wait 0.5", "show"));
        Assert.DoesNotContain("Name: West", game.Do("click PlayerProfile[PlayerProfileWest].onCloseProfileClick", "wait 0.5", "show"));
    }

    [Fact]
    public void PauseAsksFirstAndYesLeavesToTheMenuThroughTheInterstitial()
    {
        Session game = StartOfflineGame();
        // The dialog covers the table: a tap on the deck draws nothing.
        string screen = game.Do("key escape", "wait 0.5", "tap DeckHolder", "show");
        Assert.Contains("Message: Do you want to quit to the menu?", screen);
        Assert.Contains("Seat 0 (you): 10 cards", screen);
        screen = game.Do("click MessageDialog.onCancelClicked", "wait 0.5", "show");
        Assert.DoesNotContain("Message:", screen);

        // The clock runs again: the computer seats play after the user's discard.
        game.Do("tap DeckHolder", "drag Sinek13B Grave");
        Assert.Contains("Grave: Kupa6A on top, 5 cards", WaitForMyTurn(game));

        // No interstitial is loaded the first time (nothing requests one earlier), so the menu
        // comes at once; the second time the loaded one plays first.
        screen = game.Do("click GameMenu.onPauseClicked", "click MessageDialog.onOkClicked", "wait 1", "show");
        Assert.Contains("[MenuScene]", screen);
        Assert.Contains("PLAY_OFFLINE: Play offline", screen);
        screen = game.Do("click StartMenu.onPlayOfflineClicked", "wait 4", "click GameMenu.onPauseClicked",
            "click MessageDialog.onOkClicked", "show");
        Assert.Contains("Ad: interstitial", screen);
        Assert.Contains("[Scene]", screen);
        screen = game.Do("wait 2", "show");
        Assert.DoesNotContain("Ad: interstitial", screen);
        Assert.Contains("[MenuScene]", screen);
    }

    // The round's end (Table.EndGame) with scores set beforehand: a seat over 100 is burned and
    // left out of the next deal and the turns; three burned seats end the match.
    [Fact]
    public void SeatsOverAHundredBurnAndThreeBurnedEndTheMatch()
    {
        Session game = StartOfflineGame();
        dynamic table = game.Static("Table", "instance");
        dynamic players = table.players;
        int[] scores = { 20, 101, 100, 40 };
        for (int i = 0; i < 4; i++) players[i].addAndsetScore(scores[i], 1);
        table.EndGame();
        string screen = game.Do("wait 0.5", "show");
        Assert.Contains("SCOREBOARD: Scoreboard", screen);
        Assert.Contains("Seat 1 (west): 10 cards, score 101, burned", screen);
        Assert.Contains("Seat 2 (north): 10 cards, score 100\n", screen.Replace("\r", ""));

        screen = game.Do("wait 8", "show");
        Assert.Contains("Seat 1 (west): 0 cards, score 101, burned", screen);
        Assert.Contains("Seat 3 (east): 10 cards", screen);
        WaitForMyTurn(game);
        DrawAndDiscard(game);
        Assert.Contains("Turn: seat 2 (north)", game.Screen());

        players[2].addAndsetScore(120, 1);
        players[3].addAndsetScore(150, 1);
        table.EndGame();
        screen = game.Do("wait 1", "show");
        Assert.Contains("YOU_WON: You won!", screen);
        Assert.Contains("[MenuScene]", game.Do("click Results.onReturnToMenuClick", "wait 1", "show"));
    }
}
