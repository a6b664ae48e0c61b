using Xunit;

public class TutorialTests
{
    const string NoServer = "ws://127.0.0.1:9/socket.io/?EIO=3&transport=websocket";

    // The tutorial from the main menu to its end, following each hint, with wrong moves on the way:
    // a wrong card or a wrong target repeats that step's hint and changes nothing.
    [Fact]
    public void TutorialPlaysBothGamesAndReturnsToTheMenu()
    {
        Session game = new Session(serverUrl: NoServer);
        Assert.Contains("START_TUTORIAL: Start the tutorial", game.Do("wait 9", "click BottomBar.onTutorialClicked", "wait 1", "show"));

        // Game 1: seats 2 and 3 play first; the tooltips can be read and closed.
        string screen = game.Do("click HowToPlay.startTutorial", "wait 4", "show");
        Assert.Contains("[Scene]", screen);
        Assert.Contains("TooltipText: Every player pays the bet to the table.", screen);
        Assert.DoesNotContain("TooltipText", game.Do("click Tooltip.onCloseClick", "wait 0.5", "show"));
        screen = game.Do("wait 14", "show");
        Assert.Contains("Turn: seat 0 (you)", screen);
        Assert.Contains("TooltipText: Take the 6 of clubs.", screen);

        // Wrong card: the closed deck instead of the 6 of clubs on the grave.
        screen = game.Do("click Tooltip.onCloseClick", "wait 0.5", "tap DeckHolder", "show");
        Assert.Contains("TooltipText: Take the 6 of clubs.", screen);
        Assert.Contains("Seat 0 (you): 10 cards", screen);
        Assert.Contains("Deck: 63 cards", screen);
        screen = game.Do("tap Sinek6A", "show");
        Assert.Contains("TooltipText: Discard the 3 of diamonds.", screen);
        Assert.Contains("Seat 0 (you): 11 cards", screen);

        // Wrong target: the 3 of diamonds onto a series slot instead of the grave.
        screen = game.Do("click Tooltip.onCloseClick", "wait 0.5", "drag Karo3A Seri01", "show");
        Assert.Contains("TooltipText: Discard the 3 of diamonds.", screen);
        Assert.Contains("Seat 0 (you): 11 cards, score 0\n", screen.Replace("\r", ""));
        Assert.Contains("Grave: Maca1A on top", screen);

        screen = game.Do("drag Karo3A Maca1A", "wait 20", "show");
        Assert.Contains("Grave: Kupa10A on top", screen);
        Assert.Contains("TooltipText: The 10 of hearts is no use to you. Pick a card from the closed deck.", screen);
        screen = game.Do("tap DeckHolder", "wait 6", "show");
        Assert.Contains("TooltipText: Put the 8 of spades on the first series.", screen);
        screen = game.Do("drag Maca8A Seri01", "drag Karo8B Maca8A", "drag Kupa8A Karo8B",
            "drag Sinek7A Seri02", "drag Sinek6A Sinek7A", "drag Sinek5A Sinek6A", "show");
        Assert.Contains("series Seri01 [Maca8A Karo8B Kupa8A] Seri02 [Sinek7A Sinek6A Sinek5A]", screen);
        Assert.Contains("TooltipText: Discard the 7 of diamonds.", screen);

        // Seats 1 to 3 meld, seat 1 on the user's second series too.
        screen = game.Do("drag Karo7A Kupa10A", "wait 50", "show");
        Assert.Contains("Turn: seat 0 (you)", screen);
        Assert.Contains("Seri02 [Sinek8A Sinek7A Sinek6A Sinek5A]", screen);
        Assert.Contains("Seri31 [Karo13A Karo12A Karo11A]", screen);
        screen = game.Do("tap DeckHolder", "wait 6", "drag Sinek4B Sinek5A", "drag Sinek9A Sinek4B",
            "drag Sinek10A Sinek4B", "drag JokerA Sinek4B", "show");
        Assert.Contains("Seri02 [Sinek10A Sinek9A Sinek8A Sinek7A Sinek6A Sinek5A Sinek4B JokerA=Sinek3]", screen);
        Assert.Contains("TooltipText: Discard the 2 of hearts.", screen);
        screen = game.Do("drag Kupa2A Maca12A", "show");
        Assert.Contains("TooltipText: You are the winner!", screen);
        Assert.Contains("Seat 0 (you): 0 cards", screen);

        // Game 2: the next deal, seat 3 melds, then the user goes for doubles.
        screen = game.Do("wait 30", "show");
        Assert.Contains("Turn: seat 0 (you)", screen);
        Assert.Contains("Seri32 [Karo7A JokerA=Karo6 Karo5A]", screen);
        screen = game.Do("tap DeckHolder", "show");
        Assert.Contains("TooltipText: Take the joker by putting the 6 of diamonds in its place.", screen);
        screen = game.Do("drag Karo6A Karo5A", "wait 11", "show");
        Assert.Contains("Seri32 [Karo7A Karo6A Karo5A]", screen);
        Assert.Contains("TooltipText: Press the Double button at the bottom left.", screen);

        // Wrong move: a card laid before the Double button is on.
        screen = game.Do("click Tooltip.onCloseClick", "wait 0.5", "drag Maca13A Seri01", "show");
        Assert.Contains("TooltipText: Press the Double button at the bottom left.", screen);
        Assert.DoesNotContain("Seri01 [", screen);
        screen = game.Do("toggle Table.doubleToggle on", "show");
        Assert.Contains("TooltipText: Put the king of spades on the first series.", screen);
        screen = game.Do("drag Maca13A Seri01", "drag Maca13B Maca13A", "drag Maca7A Seri02",
            "drag Maca7B Maca7A", "drag Maca1A Seri03", "drag JokerA Maca1A", "show");
        Assert.Contains("series Seri01 [Maca13A Maca13B] Seri02 [Maca7A Maca7B] Seri03 [Maca1A JokerA=Maca1]", screen);
        screen = game.Do("drag Kupa10A Maca11B", "wait 35", "tap DeckHolder", "show");
        Assert.Contains("TooltipText: Discard the king of clubs.", screen);
        Assert.Contains("Seri03 [Maca1A Maca1B]", screen);

        // Seat 2 ends the round, seat 1 is burned, the closing tooltips run, then the last dialog.
        screen = game.Do("drag Sinek13A Kupa8A", "wait 28", "show");
        Assert.Contains("Seat 1 (west): 10 cards, score 166, burned", screen);
        screen = game.Do("wait 50", "show");
        Assert.Contains("Message: The tutorial is over. Now you are ready to play!", screen);
        screen = game.Do("click MessageDialog.onOkClicked", "wait 2", "show");
        Assert.Contains("[MenuScene]", screen);
        Assert.Contains("PLAY_OFFLINE: Play offline", screen);
    }
}
