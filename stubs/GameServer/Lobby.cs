// Stand-in for the game server's lobby: tables and chairs, create/join/leave/close/start, invitations, reservations, rejoin and table chat.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public enum ChairKind { Empty, Bot, Reserved, Human }

    public enum Phase { Lobby, Playing, RoundOver, Finished }

    public class Chair
    {
        public ChairKind Kind;
        public User User;        // Human: the seated user, kept while Away
        public bool Away;        // Human disconnected in a game: played as a bot until rejoin
        public User Reserved;    // Reserved: the invited user
        public string Label;     // slot label (playerUsername); the display name of a seat turned bot
        public int Avatar;

        public List<JsonNode> Hand = new List<JsonNode>();
        public List<JsonNode> Series = new List<JsonNode>();
        public bool Opened;
        public bool? DoubleState;
        public List<int> Scores = new List<int>();
        public List<int> Multipliers = new List<int>();
        public bool Burned;
        public int BurnCount;
        public List<int> BurnedGameIds = new List<int>();

        public bool PlayedByBot { get { return Kind == ChairKind.Bot || Kind == ChairKind.Human && Away; } }
        public bool Present { get { return Kind == ChairKind.Human && !Away && User.Session != null; } }
        public int Score { get { return Scores.Count == 0 ? 0 : Scores[Scores.Count - 1]; } }
    }

    public class Table
    {
        public int Id;
        public User Owner;
        public int EntryFee;
        public bool Chat;
        public string WaitingLabel;
        public Chair[] Chairs = { new Chair(), new Chair(), new Chair(), new Chair() };
        public Phase Phase = Phase.Lobby;

        public int AiPlayer;
        public List<JsonNode> Deck = new List<JsonNode>();
        public List<JsonNode> Grave = new List<JsonNode>();
        public int Turn;
        public int Starter;
        public bool HasPickedCard;
        public bool FirstDealCard;
        public bool IsFirst2SeriesDealt;
        public int Winner = -1;
        public int TableWinner = -1;
        public int TotalFee;
        public Timer NextDeal;

        public int ChairOf(User u) { return Array.FindIndex(Chairs, c => c.Kind == ChairKind.Human && c.User == u); }
        public IEnumerable<User> Members { get { return Chairs.Where(c => c.Present).Select(c => c.User); } }
    }

    public static partial class Server
    {
        static readonly Dictionary<int, Table> tables = new Dictionary<int, Table>();
        static int nextTableId = 1;

        static Table TableOf(User u)
        {
            if (u.TableId < 0 || !tables.TryGetValue(u.TableId, out Table t) || t.ChairOf(u) < 0) return null;
            return t;
        }

        static Table TableById(JsonNode m, string key)
        {
            tables.TryGetValue(Json.Int(m, key), out Table t);
            return t;
        }

        static JsonObject ChairJson(Table t, int i)
        {
            Chair c = t.Chairs[i];
            var o = new JsonObject();
            o["chairId"] = i;
            string token = "Empty", username = "Empty", label = t.WaitingLabel, fbid = string.Empty;
            int avatar = 0, reservedId = -1;
            if (c.Kind == ChairKind.Bot) { token = username = "Bot"; label = c.Label; avatar = c.Avatar; }
            if (c.Kind == ChairKind.Reserved) { token = "Reserved"; username = label = c.Reserved.Username; avatar = c.Reserved.Avatar; reservedId = c.Reserved.Id; }
            if (c.Kind == ChairKind.Human) { token = c.User.Token; username = label = c.User.Username; fbid = c.User.Fbid; avatar = c.User.Avatar; }
            o["token"] = token;
            o["username"] = username;
            o["playerUsername"] = label;
            o["fbid"] = fbid;
            o["avatar"] = avatar;
            o["playerReservedId"] = reservedId;
            return o;
        }

        static JsonObject TableJson(Table t)
        {
            var o = new JsonObject();
            o["id"] = t.Id;
            o["turn"] = t.Turn;
            o["aiPlayer"] = t.AiPlayer;
            o["chat"] = t.Chat;
            o["entryFee"] = t.EntryFee;
            o["rank"] = t.Owner.Rank;
            var players = new JsonArray();
            for (int i = 0; i < 4; i++) players.Add(ChairJson(t, i));
            o["players"] = players;
            return o;
        }

        static void PushLobby(Table t, IEnumerable<User> extra = null)
        {
            JsonObject msg = TableJson(t);
            foreach (User m in t.Members.Concat(extra ?? Enumerable.Empty<User>()).Distinct()) Emit(m, "joinTableResponse", msg);
        }

        static void Offer(Table t, User invited)
        {
            if (invited.Session == null || TableOf(invited) != null) return;
            var msg = new JsonObject();
            msg["ownerName"] = t.Owner.Username;
            msg["reserved"] = t.Id;
            Emit(invited, "offerGameResponse", msg);
        }

        /// <summary>
        /// loginResponse's reserved/hasStarted/ownerName: an unfinished game seat first, else a seat a friend reserved.
        /// </summary>
        static void AddReservation(User u, JsonObject msg)
        {
            Table t = TableOf(u);
            if (t != null && t.Phase == Phase.Lobby) { LeaveLobby(t, u); t = null; }
            if (t != null && t.Phase == Phase.Finished) { LeaveGame(t, u); t = null; }
            if (t != null) t.Chairs[t.ChairOf(u)].Away = true;
            Table invite = tables.Values.FirstOrDefault(x => x.Phase == Phase.Lobby && x.Chairs.Any(c => c.Kind == ChairKind.Reserved && c.Reserved == u));
            Table shown = t ?? invite;
            msg["reserved"] = shown != null ? shown.Id : -1;
            msg["hasStarted"] = t != null;
            msg["ownerName"] = shown != null ? shown.Owner.Username : string.Empty;
        }

        /// <summary>
        /// Frees a user from any table before they create or join another; false when they own a waiting table.
        /// </summary>
        static bool Detach(User u)
        {
            Table t = TableOf(u);
            if (t == null) { u.TableId = -1; return true; }
            if (t.Phase == Phase.Lobby && t.Owner == u) return false;
            if (t.Phase == Phase.Lobby) LeaveLobby(t, u); else LeaveGame(t, u);
            return true;
        }

        static void CreateTable(User u, JsonNode m)
        {
            if (!Detach(u)) { Emit(u, "createTableResponse", "allreadyInTable"); return; }
            int fee = Json.Int(m, "entryFee", 50);
            if (fee < 0) fee = 0;
            if (u.Chips < fee) { Emit(u, "createTableResponse", "notEnoughChips"); return; }
            var t = new Table { Id = nextTableId++, Owner = u, EntryFee = fee, Chat = Json.Bool(m, "chat") };
            t.Chairs[0].Kind = ChairKind.Human;
            t.Chairs[0].User = u;
            for (int i = 1; i < 4; i++)
            {
                string state = Json.Str(m, "user" + (i + 1));
                string label = Json.Str(m, "user" + (i + 1) + "Name");
                SetChair(t, i, state, label, u);
            }
            if (t.WaitingLabel == null) t.WaitingLabel = "Waiting";
            tables[t.Id] = t;
            u.TableId = t.Id;
            Emit(u, "createTableResponse", t.Id);
            foreach (Chair c in t.Chairs)
                if (c.Kind == ChairKind.Reserved) Offer(t, c.Reserved);
        }

        /// <summary>
        /// A chair state as the client sends it: "Empty", "Bot" or a user id as text.
        /// </summary>
        static void SetChair(Table t, int i, string state, string label, User owner)
        {
            Chair c = t.Chairs[i];
            c.User = null;
            c.Reserved = null;
            c.Avatar = 0;
            User invited = int.TryParse(state, out int id) ? FindById(id) : null;
            if (state == "Bot") { c.Kind = ChairKind.Bot; c.Label = "Bot"; }
            else if (invited != null && invited != owner) { c.Kind = ChairKind.Reserved; c.Reserved = invited; c.Label = invited.Username; }
            else
            {
                c.Kind = ChairKind.Empty;
                if (t.WaitingLabel == null && label != string.Empty && label != "null") t.WaitingLabel = label;
            }
        }

        static void SendChairStates(User u, JsonNode m)
        {
            Table t = TableById(m, "tableId");
            int i = Json.Int(m, "chairId");
            if (t == null || t.Owner != u || t.Phase != Phase.Lobby || i < 1 || i > 3) return;
            var before = t.Members.ToList();
            User seated = t.Chairs[i].Kind == ChairKind.Human ? t.Chairs[i].User : null;
            SetChair(t, i, Json.Str(m, "state"), Json.Str(m, "username"), u);
            if (seated != null) seated.TableId = -1;
            PushLobby(t, before);
            if (t.Chairs[i].Kind == ChairKind.Reserved) Offer(t, t.Chairs[i].Reserved);
        }

        static void AvailableTables(User u)
        {
            var list = new JsonArray();
            foreach (Table t in tables.Values.Where(x => x.Phase == Phase.Lobby && x.Chairs.Any(c => c.Kind == ChairKind.Empty)))
                list.Add(TableJson(t));
            var msg = new JsonObject();
            msg["availableTables"] = list;
            Emit(u, "availableTablesResponse", msg);
        }

        static void JoinTable(User u, JsonNode m)
        {
            Table t = TableById(m, "tableId");
            if (t == null || t.Phase != Phase.Lobby) { Emit(u, "joinTableResponse", "closed"); return; }
            if (TableOf(u) == t) { Emit(u, "joinTableResponse", TableJson(t)); return; }
            if (!Detach(u)) { Emit(u, "joinTableResponse", "allreadyInTable"); return; }
            if (u.Chips < t.EntryFee) { Emit(u, "joinTableResponse", "notEnoughChips"); return; }
            int i = Array.FindIndex(t.Chairs, c => c.Kind == ChairKind.Reserved && c.Reserved == u);
            if (i < 0) i = Array.FindIndex(t.Chairs, c => c.Kind == ChairKind.Empty);
            if (i < 0) { Emit(u, "joinTableResponse", "noFreeChair"); return; }
            Chair chair = t.Chairs[i];
            chair.Kind = ChairKind.Human;
            chair.User = u;
            chair.Reserved = null;
            chair.Away = false;
            u.TableId = t.Id;
            PushLobby(t);
        }

        static void StartTable(User u, JsonNode m)
        {
            Table t = TableById(m, "tableId");
            if (t == null || t.Owner != u) { Emit(u, "startTableResponse", "null"); return; }
            if (t.Phase != Phase.Lobby) { Emit(u, "startTableResponse", "allreadyInTable"); return; }
            if (t.Chairs.Any(c => c.Kind == ChairKind.Empty || c.Kind == ChairKind.Reserved)) { Emit(u, "startTableResponse", "emptyChairs"); return; }
            foreach (Chair c in t.Chairs)
                if (c.Kind == ChairKind.Human) c.User.Chips = Math.Max(0, c.User.Chips - t.EntryFee);
            t.TotalFee = t.EntryFee * 4;
            t.AiPlayer = 0;
            t.Starter = 0;
            Deal(t);
            var msg = new JsonObject();
            msg["id"] = t.Id;
            foreach (User member in t.Members) Emit(member, "startTableResponse", msg);
        }

        static void CloseTable(User u, JsonNode m)
        {
            Table t = TableById(m, "tableId");
            if (t == null || t.Owner != u || t.Phase != Phase.Lobby) return;
            CloseLobby(t);
        }

        /// <summary>
        /// The owner closed or left a waiting table: the seated joiners are told, the owner is not.
        /// </summary>
        static void CloseLobby(Table t)
        {
            var msg = new JsonObject();
            msg["id"] = t.Id;
            foreach (User member in t.Members.ToList())
                if (member != t.Owner) Emit(member, "closeTableResponse", msg);
            RemoveTable(t);
        }

        static void RemoveTable(Table t)
        {
            if (t.NextDeal != null) t.NextDeal.Dispose();
            t.NextDeal = null;
            tables.Remove(t.Id);
            foreach (Chair c in t.Chairs)
                if (c.User != null && c.User.TableId == t.Id) c.User.TableId = -1;
        }

        static void LeaveLobby(Table t, User u)
        {
            u.TableId = -1;
            if (t.Owner == u) { CloseLobby(t); return; }
            Chair c = t.Chairs[t.ChairOf(u)];
            c.Kind = ChairKind.Empty;
            c.User = null;
            PushLobby(t);
        }

        static void LeaveTable(User u, JsonNode m)
        {
            Table t = TableOf(u);
            if (t != null && t.Phase == Phase.Lobby) LeaveLobby(t, u);
            else if (t != null) LeaveGame(t, u);
            Emit(u, "leaveTableResponse", "ok");
        }

        public static void Disconnected(Session s)
        {
            User u = s.User;
            if (u == null || u.Session != s) return;
            u.Session = null;
            Table t = TableOf(u);
            if (t == null) return;
            if (t.Phase == Phase.Lobby) LeaveLobby(t, u);
            else if (t.Phase == Phase.Finished) LeaveGame(t, u);
            else SetAway(t, t.ChairOf(u));
        }

        static void ReJoin(User u, JsonNode m)
        {
            Table t = TableById(m, "tableId");
            int i = t == null ? -1 : t.ChairOf(u);
            if (i < 0 || t.Phase == Phase.Lobby || t.Phase == Phase.Finished) { Emit(u, "reJoinToReservedTableResponse", "closed"); return; }
            t.Chairs[i].Away = false;
            u.TableId = t.Id;
            if (!t.Chairs[t.AiPlayer].Present) t.AiPlayer = i;
            var msg = new JsonObject();
            msg["id"] = t.Id;
            msg["turn"] = t.Turn;
            msg["aiPlayer"] = t.AiPlayer;
            var players = new JsonArray();
            for (int c = 0; c < 4; c++)
            {
                var p = new JsonObject();
                p["chairId"] = c;
                p["token"] = t.Chairs[c].PlayedByBot ? "Bot" : t.Chairs[c].User.Token;
                p["username"] = t.Chairs[c].PlayedByBot ? "Bot" : t.Chairs[c].User.Username;
                players.Add(p);
            }
            msg["players"] = players;
            Emit(u, "reJoinToReservedTableResponse", msg);
            BroadcastSeats(t, u);
        }

        static void SendChat(User u, JsonNode m)
        {
            Table t = TableOf(u);
            if (t == null) return;
            var msg = new JsonObject();
            msg["message"] = Json.Str(m, "message");
            msg["userId"] = t.ChairOf(u);
            msg["time"] = DateTime.Now.ToString("HH:mm");
            foreach (User member in t.Members) Emit(member, "sendChatResponse", msg);
        }

        static void WritingChat(User u, JsonNode m)
        {
            Table t = TableOf(u);
            if (t == null) return;
            var msg = new JsonObject();
            msg["userId"] = Json.Bool(m, "isWriting") ? t.ChairOf(u) : -1;
            foreach (User member in t.Members)
                if (member != u) Emit(member, "isChatWritingResponse", msg);
        }
    }
}
