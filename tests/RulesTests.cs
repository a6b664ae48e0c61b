using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules an offline round rests on, on the table scene the console player builds (stubs/Player
// TableScene) in the test's load context, dealt and then with the hands and the grave emptied.
public class RulesTests
{
    static Table NewTable()
    {
        EngineHost.Reset();
        EngineHost.seed = 7;
        PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Common.onlineGame = false;
        Tutorial.isActive = false;
        EngineHost.RegisterScene("Scene", PlayerHost.TableScene.Build);
        EngineHost.LoadScene("Scene");
        Table table = Table.instance;
        while (!table.isCardsDealt) EngineHost.Frame(EngineHost.frameStep);
        table.grave.GetComponent<Grave>().grave.Clear();
        foreach (Player p in table.players) p.hand.Clear();
        return table;
    }

    // The card, taken out of the closed deck if it is still there.
    static Card C(string name)
    {
        Card card = Table.instance.deck.Find(name).GetComponent<Card>();
        Table.instance.deck.GetComponent<Deck>().deck.Remove(card);
        card.gameObject.SetActive(true);
        return card;
    }

    static Seri S(string name)
    {
        return Table.instance.seriler.Find(name).GetComponent<Seri>();
    }

    // East's turn from its draw on, run until it is over.
    static void PlayEastsTurn(Table table)
    {
        table.players[3].HasPickedCard = true;
        table.activePlayer = 3;
        EngineHost.Run(10);
    }

    static string Names(Seri seri)
    {
        return string.Join(" ", seri.per.Select(c => c.name));
    }

    [Fact]
    public void RunsGrowByOneOfTheirSuitAtEitherEndAndJokersContinueThem()
    {
        NewTable();
        Seri run = S("Seri01");
        Assert.True(run.AddCard(C("Maca5A"), -1));
        Assert.True(run.AddCard(C("Maca6A"), -1));
        Assert.Equal(perType.SERI, run.type);
        Assert.False(run.AddCard(C("Kupa7A"), -1));
        Assert.False(run.AddCard(C("Maca8A"), -1));
        Assert.True(run.AddCard(C("Maca7A"), -1));
        Assert.True(run.AddCard(C("Maca4A"), -1));
        Assert.Equal("Maca4A Maca5A Maca6A Maca7A", Names(run));

        // A joker dropped on the last card goes on as the 8, on the first as the 3; the real 8 later
        // takes its place and the joker goes back to the hand.
        Assert.True(run.AddCard(C("JokerA"), 3));
        Assert.True(run.AddCard(C("JokerB"), 0));
        Assert.Equal(("Maca", 8), (C("JokerA").suit, C("JokerA").no));
        Assert.Equal(("Maca", 3), (C("JokerB").suit, C("JokerB").no));
        Assert.True(run.AddCard(C("Maca8B"), 5));
        Assert.Equal("JokerB Maca4A Maca5A Maca6A Maca7A Maca8B", Names(run));
        Assert.Contains(C("JokerA"), Table.instance.players[0].hand);
        Assert.Equal(0, C("JokerA").no);

        // Queen, king, ace is a run; nothing follows the ace.
        Seri high = S("Seri02");
        Assert.True(high.AddCard(C("Karo12A"), -1));
        Assert.True(high.AddCard(C("Karo13A"), -1));
        Assert.True(high.AddCard(C("Karo1A"), -1));
        Assert.False(high.AddCard(C("Karo2A"), -1));
        Assert.Equal("Karo12A Karo13A Karo1A", Names(high));
    }

    [Fact]
    public void SetsTakeEachSuitOnceAndTheJokerMenuPicksWhichSuitTheJokerIs()
    {
        Table table = NewTable();
        Seri set = S("Seri01");
        Assert.True(set.AddCard(C("Maca5A"), -1));
        Assert.True(set.AddCard(C("Kupa5A"), -1));
        Assert.Equal(perType.CIFT, set.type);
        Assert.False(set.AddCard(C("Maca5B"), -1));
        Assert.False(set.AddCard(C("Kupa6A"), -1));

        // Two suits are free: the menu offers both, the second one is chosen.
        Assert.True(set.AddCard(C("JokerA"), -1));
        Assert.True(table.jokerMenu.gameObject.activeSelf);
        Assert.Same(C("JokerA"), table.selectedJoker);
        Assert.Equal(("Karo", "Sinek"), (table.firstJokerCard.suit, table.secondJokerCard.suit));
        table.JokerSecondCardClicked();
        EngineHost.Run(0.5f);
        Assert.False(table.jokerMenu.gameObject.activeSelf);
        Assert.Equal(("Sinek", 5), (C("JokerA").suit, C("JokerA").no));

        // The real 5 of clubs takes the joker's place; the joker goes back to the hand.
        Assert.True(set.AddCard(C("Karo5A"), -1));
        Assert.True(set.AddCard(C("Sinek5A"), -1));
        Assert.Equal("Maca5A Kupa5A Sinek5A Karo5A", Names(set));
        Assert.Contains(C("JokerA"), table.players[0].hand);

        // With one suit free, the joker takes it without asking.
        Seri nines = S("Seri02");
        foreach (string card in new[] { "Maca9A", "Kupa9A", "Karo9A", "JokerB" }) Assert.True(nines.AddCard(C(card), -1));
        Assert.Equal(("Sinek", 9), (C("JokerB").suit, C("JokerB").no));
        Assert.False(table.jokerMenu.gameObject.activeSelf);
    }

    [Fact]
    public void DoublesPairOnlyTwinCardsAndOpenWithThreePairs()
    {
        Table table = NewTable();
        table.doubleToggle.isOn = true;
        Assert.True(table.players[0].doubleState);
        Assert.True(S("Seri04").gameObject.activeSelf && S("Seri05").gameObject.activeSelf);

        Assert.True(S("Seri01").AddCard(C("Maca5A"), -1));
        Assert.False(S("Seri01").AddCard(C("Kupa5A"), -1));
        Assert.True(S("Seri01").AddCard(C("Maca5B"), -1));
        Assert.True(S("Seri02").AddCard(C("Karo9A"), -1));
        Assert.True(S("Seri02").AddCard(C("JokerA"), -1));
        Assert.Equal(("Karo", 9), (C("JokerA").suit, C("JokerA").no));
        Assert.False(table.IsValid());
        Assert.True(S("Seri04").AddCard(C("Sinek2A"), -1));
        Assert.True(S("Seri04").AddCard(C("Sinek2B"), -1));
        Assert.True(table.IsValid());
        Assert.True(table.IsFirst2SeriesDealt && table.players[0].playerHasOpenedSerie);
        Assert.False(table.doubleToggle.interactable);
    }

    [Fact]
    public void OpeningNeedsTwoSeriesOfThreeAndLaterSeriesAtLeastThreeCards()
    {
        Table table = NewTable();
        Assert.True(table.IsValid());
        foreach (string card in new[] { "Maca5A", "Maca6A", "Maca7A" }) S("Seri01").AddCard(C(card), -1);
        Assert.False(table.IsValid());
        Assert.False(table.players[0].playerHasOpenedSerie);
        foreach (string card in new[] { "Kupa1A", "Karo1A", "Sinek1A" }) S("Seri02").AddCard(C(card), -1);
        Assert.True(table.IsValid());
        Assert.True(table.IsFirst2SeriesDealt && table.players[0].playerHasOpenedSerie);
        Assert.False(table.doubleToggle.interactable);

        foreach (string card in new[] { "Karo9A", "Kupa9A" }) S("Seri03").AddCard(C(card), -1);
        Assert.False(table.IsValid());
        S("Seri03").AddCard(C("Sinek9A"), -1);
        Assert.True(table.IsValid());
    }

    [Fact]
    public void EverySeatScoresItsHandTimesTheRoundsMultiplier()
    {
        Table table = NewTable();
        table.players[0].hand.AddRange(new[] { C("Maca5A"), C("Kupa10A") });
        table.players[2].hand.Add(C("JokerA"));
        table.players[3].hand.Add(C("Karo2A"));
        table.setPlayerScores(false, 1);
        Assert.Equal(new[] { 15, 0, 20, 2 }, table.players.Select(p => p.getCurrentScore()));

        // Going out on a joker doubles, and the finisher's doubles double again.
        table.players[3].doubleState = true;
        table.setPlayerScores(true, 3);
        Assert.Equal(new[] { 75, 0, 100, 10 }, table.players.Select(p => p.getCurrentScore()));
        Assert.Equal("75", GameMenu.instance.playerProfiles[0].scoreInText.text);
        Transform rows = GameMenu.instance.scoreboard.itemsRoot.transform;
        Assert.Equal(2, rows.childCount);
        ScoreboardItem last = rows.GetChild(1).GetComponent<ScoreboardItem>();
        Assert.Equal(new[] { "75", "0", "100", "10" }, last.scoreTexts.Select(t => t.text));
        Assert.Equal("x4", last.scoreMultiplierText.text);
    }

    // A computer seat laying off several cards in one turn ends that turn once: one discard, and
    // the turn passes to the next seat only.
    [Fact]
    public void ComputerSeatLayingOffSeveralCardsDiscardsOnce()
    {
        Table table = NewTable();
        foreach (string card in new[] { "Maca3B", "Maca4A", "Maca5A" }) S("Seri11").AddCard(C(card), -1);
        Assert.Equal(perType.SERI, S("Seri11").type);
        table.IsFirst2SeriesDealt = true;
        Player east = table.players[3];
        east.hand.AddRange(new[] { C("Maca2B"), C("Kupa9A"), C("Sinek4B"), C("Maca6A"), C("Maca7A") });
        PlayEastsTurn(table);

        Assert.Equal("Maca2B Maca3B Maca4A Maca5A Maca6A Maca7A", Names(S("Seri11")));
        Assert.Single(east.hand);
        Assert.Single(table.grave.GetComponent<Grave>().grave);
        Assert.Equal(0, table.activePlayer);
        Assert.Empty(EngineHost.errors);
    }

    // A computer seat lays a group only in a free slot of its five, and opens with its pairs when the
    // hand less the pairs stays under the limit; its groups keep a king before an ace.
    [Fact]
    public void ComputerSeatLaysGroupsInAFreeSlotAndOpensWithPairsUnderTheLimit()
    {
        Table table = NewTable();
        SerieClass high = new SerieClass();
        high.AddCard(C("Kupa1A"));
        high.AddCard(C("Kupa13A"));
        Assert.Equal("Kupa13A Kupa1A", string.Join(" ", high.cards.Select(c => c.name)));

        for (int slot = 1; slot <= 5; slot++)
        {
            foreach (string suit in new[] { "Maca", "Kupa", "Karo" }) S("Seri3" + slot).AddCard(C(suit + (slot + 1) + "A"), -1);
        }
        table.IsFirst2SeriesDealt = true;
        Player east = table.players[3];
        east.hand.AddRange(new[] { C("Maca9A"), C("Kupa9A"), C("Karo9A"), C("Sinek12B"), C("Kupa13B") });
        PlayEastsTurn(table);
        Assert.Empty(EngineHost.errors);
        Assert.Equal(4, east.hand.Count);
        Assert.Equal(0, table.activePlayer);

        // 104 in the hand, 80 of it in four pairs.
        table = NewTable();
        east = table.players[3];
        east.doubleState = true;
        foreach (string card in new[] { "Maca13", "Kupa12", "Karo11", "Sinek10" }) east.hand.AddRange(new[] { C(card + "A"), C(card + "B") });
        east.hand.AddRange(new[] { C("Maca9A"), C("Kupa8A"), C("Karo7A") });
        PlayEastsTurn(table);
        Assert.Equal("Sinek10A Sinek10B", Names(S("Seri34")));
        Assert.True(table.IsFirst2SeriesDealt && east.playerHasOpenedSerie);
        Assert.Equal(2, east.hand.Count);
        Assert.Equal(0, table.activePlayer);
    }
}
