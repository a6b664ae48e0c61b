using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

// Issue 8: an online game and the table chat between two clients (A on chair 0, B on chair 1) and two bots, each
// client started as the README's start command starts one. The server's --seed fixes the deal, so that B can go
// out on its first turn: with seed 6927 nobody burns, with 606716 A burns alone, with 48128 B's closing joker
// doubles the scores and burns all three others.
public class OnlineGameTests
{
    // Runs frames until the screen shows the text (server replies come in real time).
    static string Until(Session s, string text)
    {
        string screen = s.Await(text);
        Assert.Contains(text, screen);
        return screen;
    }

    // A logs in and creates the table (with chat or without), B joins it, A puts bots on the other two chairs and
    // starts.
    static Session[] Table(string url, bool chat = true)
    {
        Session a = new Session(url), b = new Session(url);
        foreach (Session s in new[] { a, b })
        {
            // The fastest card speed keeps the table's animations short.
            s.Do("wait 9", "click BottomBar.onSettingsMenuClicked", "wait 0.5", "slide SettingsMenu.gameSpeedSlider 0", "click SettingsMenu.onBackClicked", "wait 0.5");
            s.Do("click StartMenu.onPlayOnlineClicked");
            Until(s, "PLAY_AS_GUEST");
            s.Do("click LoginMenu.onPlayAsGuestClicked");
            Until(s, "JOIN_TABLE");
        }
        a.Do("click CreateOrJoin.onCreateGameClicked");
        Until(a, "CREATE:");
        a.Do(chat ? "click CreateTable.onChatOnClicked" : "click CreateTable.onChatOffClicked", "click CreateTable.onCreateGameClicked");
        Until(a, "START_GAME");
        b.Do("click CreateOrJoin.onJoinGameClicked");
        Until(b, "JoinText");
        b.Do("click TableItem.onJoinClicked");
        Until(a, "Rival1Name: Guest");
        foreach (int slot in new[] { 1, 2 })
        {
            a.Do("click CreateTable.onRivalSelectClicked " + slot, "wait 0.4", "click SelectRivalMenu.onAddaBotClick");
            Until(a, "Rival" + (slot + 1) + "Name: Bot");
        }
        a.Do("click CreateTable.onStartGameClicked");
        // The deal ends with the grave card.
        Until(a, ", 1 cards\nDeck: 65 cards");
        Until(b, ", 1 cards\nDeck: 65 cards");
        return new[] { a, b };
    }

    // A draws from the deck and discards; B draws (DeckHolder or the grave card), lays the series into its
    // slots 1..3 and goes out with its last card.
    static void BGoesOut(Session a, Session b, string aDiscard, string bDraw, string series, string bDiscard)
    {
        Until(a, "Turn: seat 0 (you)");
        a.Do("tap DeckHolder", "wait 0.3", "drag " + aDiscard + " Grave");
        Until(b, "Grave: " + aDiscard + " on top, 2 cards");
        Until(b, "Turn: seat 0 (you)");
        b.Do("tap " + bDraw, "wait 0.3");
        string[] slots = series.Split('|');
        for (int i = 0; i < slots.Length; i++)
        {
            foreach (string card in slots[i].Split(' '))
            {
                b.Do("drag " + card + " Seri0" + (i + 1));
            }
        }
        Assert.Contains("Your hand: " + bDiscard + "\n", b.Screen());
        b.Do("drag " + bDiscard + " Grave");
    }

    // The four seats' scores as show prints them, in the client's own seat order.
    static string Scores(string screen)
    {
        List<string> scores = new List<string>();
        foreach (Match m in Regex.Matches(screen, @"Seat \d \(\w+\): \d+ cards, score (\d+)"))
        {
            scores.Add(m.Groups[1].Value);
        }
        return string.Join(" ", scores);
    }

    static bool ChatButton(Session s)
    {
        dynamic menu = s.Static("GameMenu", "instance");
        return menu.chatButton.activeSelf;
    }

    static List<string> Hand(Session s, int seat)
    {
        List<string> names = new List<string>();
        dynamic table = s.Static("Table", "instance");
        foreach (dynamic card in table.players[seat].hand)
        {
            names.Add((string)card.name);
        }
        return names;
    }

    // How many controllers drive the seat on the client.
    static int Controllers(Session s, int seat)
    {
        dynamic table = s.Static("Table", "instance");
        object player = table.players[seat].gameObject;
        return ((System.Array)player.GetType().GetMethod("GetComponents").MakeGenericMethod(s.Type("Controller")).Invoke(player, null)).Length;
    }

    [Fact]
    public void TwoClientsPlayARoundSeeTheSameScoresAndChat()
    {
        using (GameServerProcess server = new GameServerProcess("--seed 6927 --turn-time 6 --next-game-wait 3"))
        {
            Session[] both = Table(server.url);
            Session a = both[0], b = both[1];
            // The same deal on both: A's hand is seat 3 on B, B's hand seat 1 on A.
            Assert.Contains("Your hand: Karo12B Maca12A Kupa9A Karo5A Kupa8B Karo5B Kupa2A Karo11B Sinek6B Sinek8A", a.Screen());
            Assert.Equal(Hand(a, 0), Hand(b, 3));
            Assert.Equal(Hand(b, 0), Hand(a, 1));
            // One controller a seat: B's and the bots' seats on A, every other seat on B.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { Controllers(a, 1), Controllers(a, 2), Controllers(a, 3), Controllers(b, 1), Controllers(b, 2), Controllers(b, 3) });

            // A's move shows on B (checked in BGoesOut); B goes out, and both show the same scores, seat by seat.
            BGoesOut(a, b, "Karo12B", "DeckHolder", "Sinek9A Sinek10B Sinek11A Sinek12B|Sinek3B Karo3B Kupa3B|Maca7A Karo7A Kupa7A", "Karo10A");
            Assert.Equal("0 58 80 65", Scores(Until(b, "SCOREBOARD: Scoreboard")));
            Assert.Equal("65 0 58 80", Scores(Until(a, "SCOREBOARD: Scoreboard")));

            // After the pause the next deal starts with B. A message typed on A shows on B, first as "is typing".
            Until(b, "Turn: seat 0 (you)");
            Assert.True(ChatButton(a) && ChatButton(b));
            b.Do("click GameMenu.onChatClicked");
            a.Do("click GameMenu.onChatClicked", "type ChatMenu.ifMessage Good game");
            Until(b, "WhoIsWriting: " + a.Static("Common", "username") + " is typing...");
            a.Do("click ChatMenu.onSendMessageClick");
            string chat = Until(b, "ChatText: Good game");
            Assert.Contains("BubbleText: Good game", chat);
            Assert.DoesNotContain("is typing", chat);
            // A message of seven lines (200 and 233 high) is stacked below the first; the list is as high as both.
            ((dynamic)a.Static("ChatMenu", "instance")).ifMessage.SubmitText("1\n2\n3\n4\n5\n6\n7");
            a.Do("click ChatMenu.onSendMessageClick");
            dynamic items = ((dynamic)b.Static("ChatMenu", "instance")).messageItemsRoot;
            b.Await(s => items.childCount == 2);
            Assert.Equal(-200f, (float)((dynamic)items.GetChild(1)).anchoredPosition.y);
            Assert.Equal(433f, (float)items.sizeDelta.y);

            // B's turn runs out and is played for it; the bots then play on A's client, up to A's turn.
            Assert.Contains("Seat 0 (you): 10 cards, score 0", Until(b, "Turn: seat 1 (west)"));
            Until(a, "Turn: seat 0 (you)");
        }
    }

    const string Burn606716 = "Sinek7B Sinek8A Sinek9A Sinek10B|Karo10B Karo11A Karo12A|Maca2A Sinek2A Karo2B";

    [Fact]
    public void ABurnedPlayerPaysToReturnBeforeTheNextDeal()
    {
        using (GameServerProcess server = new GameServerProcess("--seed 606716 --next-game-wait 6"))
        {
            Session[] both = Table(server.url);
            Session a = both[0], b = both[1];
            BGoesOut(a, b, "Sinek8A", "Sinek8A", Burn606716, "Maca7A");
            // A's 111 burns it: the price is the entry fee, the return score the best one still under 101.
            string burned = Until(a, "YOU_ARE_BURNED");
            Assert.Contains("BurnedChipsReturn: 50", burned);
            Assert.Contains("BurnedPointsReturn: 72", burned);
            Assert.Equal("111 0 72 57", Scores(burned));

            a.Do("click Results.onReturnToGameAndPayChips");
            Assert.Equal("72 0 72 57", Scores(Until(a, "SCOREBOARD: Scoreboard")));
            Assert.DoesNotContain("YOU_ARE_BURNED", a.Do("wait 0.6", "show"));
            Assert.Equal("0 72 57 72", Scores(Until(b, ", score 72\nGrave")));
            // A is dealt in again, having paid the entry fee and the return.
            Until(a, "Seat 0 (you): 10 cards, score 72");
            Assert.Equal(4900, (int)a.Static("Common", "chips"));
        }
    }

    [Fact]
    public void TheTableWinnerWinsThePotAndTheOthersLoseAndAChatlessTableHasNoChatButton()
    {
        using (GameServerProcess server = new GameServerProcess("--seed 48128"))
        {
            Session[] both = Table(server.url, false);
            Session a = both[0], b = both[1];
            // A table without chat shows no chat button.
            Assert.False(ChatButton(a));
            Assert.False(ChatButton(b));
            // B closes with a joker: the scores count double and burn A and both bots.
            BGoesOut(a, b, "Sinek10A", "Sinek10A", "Kupa9A Kupa10A Kupa11A Kupa12A|Maca6A Sinek6A Karo6B|Maca10A Sinek10A Karo10B", "JokerB");
            Assert.Contains("YouWonChips: 200", Until(b, "YOU_WON: You won!"));
            Assert.Equal(5150, (int)b.Static("Common", "chips"));
            Until(a, "YOU_LOST: You lost");
            Assert.Equal(4950, (int)a.Static("Common", "chips"));
        }
    }

    [Fact]
    public void AClientThatQuitsIsPlayedByABotAndContinuesAtItsNextLogin()
    {
        using (GameServerProcess server = new GameServerProcess("--seed 6927"))
        {
            Session[] both = Table(server.url);
            Session a = both[0], b = both[1];
            // A's app is closed before its first move: its seat turns into a bot, which B's client plays.
            a.Quit();
            Until(b, "Turn: seat 0 (you)");
            Assert.Contains("Seat 3 (east): 10 cards", Until(b, "on top, 2 cards"));

            // Started again, A is offered its unfinished game and comes back into it.
            Session again = new Session(server.url, a.prefsFile);
            again.Do("wait 9");
            Until(again, "Message: Do you want to continue your unfinished game?");
            again.Do("click MessageDialog.onOkClicked");
            Until(again, "Seat 0 (you): 10 cards");
            Assert.Equal(Hand(again, 0), Hand(b, 3));
        }
    }
}
