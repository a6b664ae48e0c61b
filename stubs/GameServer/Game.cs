// Stand-in for the game server's table play: dealing, tableResponse, turns from sendTable, round ends, burning, the table winner, burn returns and seats turning into bots.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public static partial class Server
    {
        static readonly string[] suits = { "Maca", "Sinek", "Karo", "Kupa" };

        static JsonObject Card(string suit, int no, string type, bool joker)
        {
            var c = new JsonObject();
            c["suit"] = suit;
            c["no"] = no.ToString();
            c["type"] = type;
            c["isJoker"] = joker;
            return c;
        }

        /// <summary>
        /// The client's Card.getCardValue: joker 20, 2-9 face value, 1 and 10-13 count 10.
        /// </summary>
        static int CardValue(JsonNode card)
        {
            if (Json.Bool(card, "isJoker")) return 20;
            int no = Json.Int(card, "no", 10);
            return no >= 2 && no <= 9 ? no : 10;
        }

        static int NextActive(Table t, int chair)
        {
            for (int step = 1; step <= 4; step++)
            {
                int c = (chair + step) % 4;
                if (!t.Chairs[c].Burned) return c;
            }
            return chair;
        }

        /// <summary>
        /// 106 shuffled cards; jokers cut at the bottom go to the starter; 10 to every seat not burned, one to the grave.
        /// </summary>
        static void Deal(Table t)
        {
            var cards = new List<JsonNode>();
            foreach (string type in new[] { "A", "B" })
            {
                foreach (string suit in suits)
                    for (int no = 1; no <= 13; no++) cards.Add(Card(suit, no, type, false));
                cards.Add(Card(string.Empty, 0, type, true));
            }
            for (int i = cards.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (cards[i], cards[j]) = (cards[j], cards[i]);
            }
            foreach (Chair c in t.Chairs)
            {
                c.Hand.Clear();
                c.Series.Clear();
                c.Opened = false;
                c.DoubleState = null;
            }
            while (Json.Bool(cards[cards.Count - 1], "isJoker"))
            {
                t.Chairs[t.Starter].Hand.Add(cards[cards.Count - 1]);
                cards.RemoveAt(cards.Count - 1);
            }
            for (int round = 0; round < 10; round++)
                foreach (Chair c in t.Chairs)
                    if (!c.Burned && c.Hand.Count < 10)
                    {
                        c.Hand.Add(cards[0]);
                        cards.RemoveAt(0);
                    }
            t.Grave = new List<JsonNode> { cards[0] };
            cards.RemoveAt(0);
            t.Deck = cards;
            t.Turn = t.Starter;
            t.HasPickedCard = false;
            t.FirstDealCard = false;
            t.IsFirst2SeriesDealt = false;
            t.Winner = -1;
            t.TableWinner = -1;
            t.Phase = Phase.Playing;
        }

        static JsonObject TableState(Table t, int aiPlayer)
        {
            var o = new JsonObject();
            o["id"] = t.Id;
            o["entryFee"] = t.EntryFee;
            o["totalFee"] = t.TotalFee;
            o["isFirst2SeriesDealt"] = t.IsFirst2SeriesDealt;
            o["aiPlayer"] = aiPlayer;
            // The client throws on an empty deck; after the last draw a grave or hand card stands in until the round is cleared.
            List<JsonNode> deck = t.Deck;
            if (deck.Count == 0)
            {
                JsonNode stand = t.Grave.LastOrDefault() ?? t.Chairs.SelectMany(c => c.Hand).FirstOrDefault() ?? Card("Maca", 1, "A", false);
                deck = new List<JsonNode> { stand };
            }
            o["deck"] = Json.Array(deck);
            o["starterPlayer"] = t.Starter;
            var players = new JsonArray();
            for (int i = 0; i < 4; i++)
            {
                Chair c = t.Chairs[i];
                bool human = c.Kind == ChairKind.Human;
                var controller = new JsonObject();
                controller["username"] = c.PlayedByBot ? "Bot" : c.User.Username;
                controller["token"] = c.PlayedByBot ? "Bot" : c.User.Token;
                controller["fbid"] = human ? c.User.Fbid : string.Empty;
                controller["chips"] = human ? c.User.Chips : 0;
                var p = new JsonObject();
                p["chairId"] = i;
                p["controller"] = controller;
                p["username"] = human ? c.User.Username : c.Label;
                p["avatar"] = human ? c.User.Avatar : c.Avatar;
                p["playerHasOpenedSerie"] = c.Opened;
                p["hand"] = Json.Array(c.Hand);
                if (c.DoubleState.HasValue) p["doubleState"] = c.DoubleState.Value;
                p["burned"] = c.Burned;
                p["burnCount"] = c.BurnCount;
                p["burnedGameIds"] = Json.Ints(c.BurnedGameIds);
                p["scores"] = Json.Ints(c.Scores);
                p["multipliers"] = Json.Ints(c.Multipliers);
                p["series"] = Json.Array(c.Series);
                players.Add(p);
            }
            o["players"] = players;
            o["grave"] = Json.Array(t.Grave);
            o["firstDealCard"] = t.FirstDealCard;
            o["tableWinner"] = t.TableWinner;
            o["winner"] = t.Winner;
            o["waitForNextGameToStart"] = Settings.NextGameWait;
            o["turn"] = t.Turn;
            o["hasPickedCard"] = t.HasPickedCard;
            o["turnTime"] = Settings.TurnTime;
            return o;
        }

        static void Broadcast(Table t, User except = null)
        {
            JsonObject state = TableState(t, t.AiPlayer);
            foreach (User member in t.Members)
                if (member != except) Emit(member, "tableResponse", state);
        }

        /// <summary>
        /// A seat changing hands mid-round: the clients hold the deal already, so this goes out as an update (with
        /// firstDealCard false they would take the few changed cards for a new deal and stop).
        /// </summary>
        static void BroadcastSeats(Table t, User except = null)
        {
            if (t.Phase != Phase.Playing) return;
            t.FirstDealCard = true;
            Broadcast(t, except);
        }

        static void RequestTable(User u, JsonNode m)
        {
            Table t = TableOf(u);
            if (t == null || t.Phase == Phase.Lobby)
            {
                var closed = new JsonObject();
                closed["id"] = Json.Int(m, "tableId");
                Emit(u, "closeTableResponse", closed);
                return;
            }
            int i = t.ChairOf(u);
            t.Chairs[i].Away = false;
            if (!t.Chairs[t.AiPlayer].Present) t.AiPlayer = i;
            // A bot-running client skips bot hands in update messages, so a mid-round (re)load first gets them as network seats.
            if (t.AiPlayer == i && t.FirstDealCard) Emit(u, "tableResponse", TableState(t, (i + 1) % 4));
            Emit(u, "tableResponse", TableState(t, t.AiPlayer));
        }

        static List<int> IntList(JsonNode p, string key)
        {
            return Json.List(p, key).Select(n => Json.IntOf(n, 0)).ToList();
        }

        /// <summary>
        /// A move by the seat whose turn it is, or by the aiPlayer client for a bot seat. endTurn passes the turn; otherwise
        /// it is a draw, unless the scores grew (round end) or the deck ran out (the server ends the round).
        /// </summary>
        static void SendTable(User u, JsonNode m)
        {
            Table t = TableOf(u);
            if (t == null || t.Phase != Phase.Playing) return;
            int sender = t.ChairOf(u);
            bool botTurn = t.Chairs[t.Turn].PlayedByBot;
            if (botTurn ? sender != t.AiPlayer : sender != t.Turn)
            {
                Console.WriteLine("sendTable from chair " + sender + " ignored: turn " + t.Turn + ", aiPlayer " + t.AiPlayer);
                return;
            }
            t.Deck = Json.List(m, "deck");
            t.Grave = Json.List(m, "grave");
            t.IsFirst2SeriesDealt = Json.Bool(m, "isFirst2SeriesDealt");
            int rounds = t.Chairs[0].Scores.Count;
            var scores = new List<int>[4];
            var multipliers = new List<int>[4];
            foreach (JsonNode p in Json.List(m, "players"))
            {
                int c = Json.Int(p, "chairId");
                if (c < 0 || c > 3) continue;
                Chair chair = t.Chairs[c];
                chair.Hand = Json.List(p, "hand");
                chair.Series = Json.List(p, "series").Where(s => Json.Int(s, "id") >= 1 && Json.Int(s, "id") <= 5).ToList();
                chair.Opened = Json.Bool(p, "playerHasOpenedSerie");
                chair.DoubleState = Json.Has(p, "doubleState") ? Json.Bool(p, "doubleState") : (bool?)null;
                scores[c] = IntList(p, "scores");
                multipliers[c] = IntList(p, "multipliers");
            }
            // Scores are taken only as a consistent set: all four seats, equal lengths, not shorter than before.
            if (scores.All(s => s != null && s.Count == scores[0].Count && s.Count >= rounds))
                for (int c = 0; c < 4; c++)
                {
                    t.Chairs[c].Scores = scores[c];
                    while (multipliers[c].Count < scores[c].Count) multipliers[c].Add(1);
                    t.Chairs[c].Multipliers = multipliers[c].Take(scores[c].Count).ToList();
                }
            t.FirstDealCard = true;
            if (t.Chairs[0].Scores.Count > rounds) { RoundEnd(t, t.Turn); return; }
            if (t.Deck.Count == 0)
            {
                foreach (Chair c in t.Chairs)
                {
                    c.Scores.Add(c.Score + c.Hand.Sum(CardValue));
                    c.Multipliers.Add(1);
                }
                RoundEnd(t, t.Turn);
                return;
            }
            if (Json.Bool(m, "endTurn"))
            {
                t.Turn = NextActive(t, t.Turn);
                t.HasPickedCard = false;
            }
            else t.HasPickedCard = true;
            Broadcast(t);
        }

        static void RoundEnd(Table t, int finisher)
        {
            foreach (Chair c in t.Chairs)
                if (!c.Burned && c.Score > 100)
                {
                    c.Burned = true;
                    c.BurnCount++;
                }
            if (t.Chairs[finisher].Kind == ChairKind.Human) t.Chairs[finisher].User.Xp += 10;
            if (t.Chairs.Count(c => c.Burned) >= 3)
            {
                int w = Array.FindIndex(t.Chairs, c => !c.Burned);
                if (w < 0)
                {
                    w = Array.IndexOf(t.Chairs, t.Chairs.OrderBy(c => c.Score).First());
                    t.Chairs[w].Burned = false;
                }
                t.TableWinner = w;
                t.Winner = w;
                t.Phase = Phase.Finished;
                if (t.Chairs[w].Kind == ChairKind.Human)
                {
                    t.Chairs[w].User.Chips += t.TotalFee;
                    t.Chairs[w].User.Xp += 50;
                }
                Broadcast(t);
                return;
            }
            t.Winner = finisher;
            t.Phase = Phase.RoundOver;
            Broadcast(t);
            t.NextDeal = new Timer(_ => { lock (Gate) NextRound(t); }, null, Settings.NextGameWait * 1000, Timeout.Infinite);
        }

        static void NextRound(Table t)
        {
            if (!tables.ContainsKey(t.Id) || t.Phase != Phase.RoundOver) return;
            t.NextDeal?.Dispose();
            t.NextDeal = null;
            t.Starter = NextActive(t, t.Starter);
            Deal(t);
            Broadcast(t);
        }

        /// <summary>
        /// Paying entryFee*2^(burnCount-1) during the pause puts a burned seat back with the best score still at or under 100.
        /// </summary>
        static void ReturnFromBurned(User u, JsonNode m)
        {
            Table t = TableById(m, "tableId") ?? TableOf(u);
            int i = t == null ? -1 : t.ChairOf(u);
            if (i < 0 || t.Phase == Phase.Lobby) { Emit(u, "returnToTableFromBurnedResponse", "closed"); return; }
            Chair chair = t.Chairs[i];
            if (t.Phase != Phase.RoundOver || !chair.Burned) { Emit(u, "returnToTableFromBurnedResponse", "youAreLate"); return; }
            int price = t.EntryFee << Math.Max(0, chair.BurnCount - 1);
            if (u.Chips < price) { Emit(u, "returnToTableFromBurnedResponse", "notEnoughChips"); return; }
            u.Chips -= price;
            t.TotalFee += price;
            chair.Burned = false;
            int best = 0;
            foreach (Chair c in t.Chairs)
                if (c.Score < 101 && c.Score > best) best = c.Score;
            if (chair.Scores.Count > 0) chair.Scores[chair.Scores.Count - 1] = best;
            chair.BurnedGameIds.Add(chair.Scores.Count - 1);
            var players = new JsonArray();
            foreach (Chair c in t.Chairs)
            {
                var p = new JsonObject();
                p["burned"] = c.Burned;
                p["scores"] = Json.Ints(c.Scores);
                p["multipliers"] = Json.Ints(c.Multipliers);
                players.Add(p);
            }
            var msg = new JsonObject();
            msg["players"] = players;
            foreach (User member in t.Members) Emit(member, "returnToTableFromBurnedResponse", msg);
        }

        static void PickAiPlayer(Table t)
        {
            if (t.Chairs[t.AiPlayer].Present) return;
            int i = Array.FindIndex(t.Chairs, c => c.Present);
            if (i >= 0) t.AiPlayer = i;
        }

        /// <summary>
        /// A player who leaves a started table leaves a bot seat under their name.
        /// </summary>
        static void LeaveGame(Table t, User u)
        {
            int i = t.ChairOf(u);
            u.TableId = -1;
            if (i < 0) return;
            Chair c = t.Chairs[i];
            c.Kind = ChairKind.Bot;
            c.User = null;
            c.Away = false;
            c.Label = u.Username;
            c.Avatar = u.Avatar;
            if (!t.Chairs.Any(x => x.Kind == ChairKind.Human)) { RemoveTable(t); return; }
            PickAiPlayer(t);
            BroadcastSeats(t);
        }

        /// <summary>
        /// A disconnect in a game keeps the seat for a rejoin; a bot plays it meanwhile.
        /// </summary>
        static void SetAway(Table t, int i)
        {
            t.Chairs[i].Away = true;
            PickAiPlayer(t);
            BroadcastSeats(t);
        }
    }
}
