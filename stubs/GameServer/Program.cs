// Stand-in for the game's socket.io server: start-up, settings, engine.io 3 / socket.io text framing over a websocket, JSON helpers and event dispatch.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace GameServer
{
    /// <summary>
    /// Values read from "--name value" on the command line or GAME_SERVER_NAME in the environment (the command line wins).
    /// </summary>
    public static class Settings
    {
        public static int Port = 5020;
        public static int RequiredVersion = 2;
        public static int StartingChips = 5000;
        public static int ChipsForRateApp = 500;
        public static int ChipsForWatchVideo = 250;
        public static int ChipsForFacebookLogin = 1000;
        public static int ChipsForFacebookInvite = 500;
        public static int TurnTime = 30;
        public static int NextGameWait = 15;
        public static int Seed = -1;
        public static bool Verbose;

        public static void Read(string[] args)
        {
            Port = Get(args, "port", Port);
            RequiredVersion = Get(args, "required-version", RequiredVersion);
            StartingChips = Get(args, "starting-chips", StartingChips);
            ChipsForRateApp = Get(args, "chips-for-rate-app", ChipsForRateApp);
            ChipsForWatchVideo = Get(args, "chips-for-watch-video", ChipsForWatchVideo);
            ChipsForFacebookLogin = Get(args, "chips-for-facebook-login", ChipsForFacebookLogin);
            ChipsForFacebookInvite = Get(args, "chips-for-facebook-invite", ChipsForFacebookInvite);
            TurnTime = Get(args, "turn-time", TurnTime);
            NextGameWait = Get(args, "next-game-wait", NextGameWait);
            Seed = Get(args, "seed", Seed);
            Verbose = Array.IndexOf(args, "--verbose") >= 0 || Environment.GetEnvironmentVariable("GAME_SERVER_VERBOSE") == "1";
        }

        static int Get(string[] args, string name, int fallback)
        {
            string text = Environment.GetEnvironmentVariable("GAME_SERVER_" + name.Replace('-', '_').ToUpperInvariant());
            int at = Array.IndexOf(args, "--" + name);
            if (at >= 0 && at + 1 < args.Length) text = args[at + 1];
            if (text == null) return fallback;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value)) return value;
            Console.Error.WriteLine("ignoring --" + name + " " + text + ": not an integer");
            return fallback;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings.Read(args);
            var server = new WebSocketServer(IPAddress.Loopback, Settings.Port);
            server.Log.Output = (data, file) => { if (Settings.Verbose) Console.WriteLine("websocket: " + data.Message.Split('\n')[0]); };
            server.AddWebSocketService<Session>("/socket.io/");
            server.Start();
            Console.WriteLine("GameServer listening on ws://127.0.0.1:" + Settings.Port + "/socket.io/?EIO=3&transport=websocket");
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
            quit.WaitOne();
            server.Stop();
            return 0;
        }
    }

    /// <summary>
    /// One websocket connection speaking engine.io 3: open packet, "40", ping "2" / pong "3", events as 42["name",payload].
    /// </summary>
    public class Session : WebSocketBehavior
    {
        public User User;
        public readonly string Sid = Guid.NewGuid().ToString("N").Substring(0, 20);

        protected override void OnOpen()
        {
            // Sent a moment later: websocket-sharp's client Connect() throws on .NET (Action.BeginInvoke) when a frame is
            // already queued before its OnOpen has run.
            System.Threading.Tasks.Task.Delay(100).ContinueWith(_ =>
            {
                if (State != WebSocketState.Open) return;
                // pingInterval and pingTimeout are announced, but this stub has no timer and never
                // closes a connection that stops pinging, unlike an engine.io server, which drops
                // it once pingTimeout passes.
                Send("0{\"sid\":\"" + Sid + "\",\"upgrades\":[],\"pingInterval\":25000,\"pingTimeout\":60000}");
                Send("40");
            });
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            string data = e.Data ?? string.Empty;
            if (data == "2") { Send("3"); return; }
            if (data == "1" || data == "41") { Context.WebSocket.Close(); return; }
            // Only ping, close and "42" event frames are handled here, unlike a socket.io server:
            // acknowledgement and binary packets are dropped without an answer, and an event that
            // carries an ack id before its "[" is dispatched but never acknowledged.
            if (!data.StartsWith("42")) return;
            int start = data.IndexOf('[');
            if (start < 0) return;
            string name;
            JsonNode payload;
            try
            {
                var array = JsonNode.Parse(data.Substring(start)).AsArray();
                name = array[0].GetValue<string>();
                payload = array.Count > 1 ? array[1]?.DeepClone() : null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(Sid + " <- unreadable frame (" + ex.Message + "): " + data);
                return;
            }
            Server.Log(this, "<-", name, payload);
            lock (Server.Gate)
            {
                try { Server.Dispatch(this, name, payload ?? new JsonObject()); }
                catch (Exception ex) { Console.WriteLine(Sid + " error in " + name + ": " + ex); }
            }
        }

        protected override void OnClose(CloseEventArgs e)
        {
            if (Settings.Verbose) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + (User != null ? User.Username + "#" + User.Id : Sid) + " disconnected");
            lock (Server.Gate)
            {
                try { Server.Disconnected(this); }
                catch (Exception ex) { Console.WriteLine(Sid + " error on close: " + ex); }
            }
        }

        public void Emit(string name, JsonNode payload)
        {
            if (State != WebSocketState.Open) return;
            Server.Log(this, "->", name, payload);
            var frame = new JsonArray(JsonValue.Create(name), payload?.DeepClone());
            try { Send("42" + frame.ToJsonString(Json.Options)); }
            catch (Exception ex) { Console.WriteLine(Sid + " send failed: " + ex.Message); }
        }
    }

    /// <summary>
    /// Reading helpers that accept the client's shapes: numbers as text, empty lists written as {}.
    /// </summary>
    public static class Json
    {
        // Strings go out unescaped except for what JSON requires, since the client does not unescape.
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Str(JsonNode o, string key)
        {
            JsonNode v = o is JsonObject obj ? obj[key] : null;
            if (v is JsonValue value)
            {
                if (value.TryGetValue(out string s)) return s;
                if (value.TryGetValue(out double d)) return d.ToString(CultureInfo.InvariantCulture);
                if (value.TryGetValue(out bool b)) return b ? "true" : "false";
            }
            return string.Empty;
        }

        public static int Int(JsonNode o, string key, int fallback = -1)
        {
            return IntOf(o is JsonObject obj ? obj[key] : null, fallback);
        }

        public static int IntOf(JsonNode v, int fallback = -1)
        {
            if (v is JsonValue value)
            {
                if (value.TryGetValue(out double d)) return (int)Math.Round(d);
                if (value.TryGetValue(out string s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)Math.Round(d);
            }
            return fallback;
        }

        public static bool Bool(JsonNode o, string key)
        {
            JsonNode v = o is JsonObject obj ? obj[key] : null;
            return v is JsonValue value && value.TryGetValue(out bool b) && b;
        }

        public static bool Has(JsonNode o, string key)
        {
            return o is JsonObject obj && obj.ContainsKey(key);
        }

        public static List<JsonNode> List(JsonNode o, string key)
        {
            var list = new List<JsonNode>();
            if (o is JsonObject obj && obj[key] is JsonArray array)
                foreach (JsonNode item in array) list.Add(item);
            return list;
        }

        public static JsonArray Array(IEnumerable<JsonNode> items)
        {
            var array = new JsonArray();
            foreach (JsonNode item in items) array.Add(item?.DeepClone());
            return array;
        }

        public static JsonArray Ints(IEnumerable<int> items)
        {
            var array = new JsonArray();
            foreach (int item in items) array.Add(item);
            return array;
        }
    }

    /// <summary>
    /// The in-memory state and the handlers; every handler runs under Gate.
    /// </summary>
    public static partial class Server
    {
        public static readonly object Gate = new object();

        public static void Log(Session s, string dir, string name, JsonNode payload)
        {
            if (!Settings.Verbose) return;
            string who = s.User != null ? s.User.Username + "#" + s.User.Id : s.Sid;
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + who + " " + dir + " " + name + " " + (payload == null ? "null" : payload.ToJsonString(Json.Options)));
        }

        public static void Dispatch(Session s, string name, JsonNode m)
        {
            if (name == "login") { Login(s, m); return; }
            if (name == "getUserDataFromId") { GetUserDataFromId(s, m); return; }
            User u = FindByToken(Json.Str(m, "token"));
            if (u == null) { UnknownToken(s, name); return; }
            if (u.Session != s) { u.Session = s; s.User = u; }
            switch (name)
            {
                case "getUserData": GetUserData(u); break;
                case "setOneSignalId": u.OneSignalId = Json.Str(m, "oneSignalId"); break;
                case "changeUsername": ChangeUsername(u, m); break;
                case "changeAvatar": u.Avatar = Math.Max(0, Json.Int(m, "avatar", u.Avatar)); break;
                case "getFavUserData": FavUserData(u, FindByToken(Json.Str(m, "favToken"))); break;
                case "getFavUserDataWithId": FavUserData(u, FindById(Json.Int(m, "userid"))); break;
                case "toggleFavorites": ToggleFavorites(u, Json.Int(m, "userId")); break;
                case "getFriendsList": FriendsList(u, m); break;
                case "getRankings": Rankings(u, m); break;
                case "buyCoin": BuyCoin(u, m); break;
                case "spendCoin": SpendCoin(u, m); break;
                case "createTable": CreateTable(u, m); break;
                case "sendChairStates": SendChairStates(u, m); break;
                case "requestAvailableTables": AvailableTables(u); break;
                case "joinTable": JoinTable(u, m); break;
                case "startTable": StartTable(u, m); break;
                case "closeTable": CloseTable(u, m); break;
                case "leaveTable": LeaveTable(u, m); break;
                case "reJoinToReservedTable": ReJoin(u, m); break;
                case "returnToTableFromBurned": ReturnFromBurned(u, m); break;
                case "requestTable": RequestTable(u, m); break;
                case "sendTable": SendTable(u, m); break;
                case "sendChat": SendChat(u, m); break;
                case "sendisWritingChat": WritingChat(u, m); break;
                default: Console.WriteLine("unknown event " + name); break;
            }
        }

        /// <summary>
        /// Without a known token only the events whose handlers accept an error string get one.
        /// </summary>
        static void UnknownToken(Session s, string name)
        {
            if (Settings.Verbose) Console.WriteLine(s.Sid + " unknown token for " + name);
            switch (name)
            {
                case "joinTable": s.Emit("joinTableResponse", "closed"); break;
                case "startTable": s.Emit("startTableResponse", "null"); break;
                case "reJoinToReservedTable": s.Emit("reJoinToReservedTableResponse", "closed"); break;
                case "returnToTableFromBurned": s.Emit("returnToTableFromBurnedResponse", "closed"); break;
                case "getFriendsList": s.Emit("getFriendsListResponse", "null"); break;
                case "getRankings": s.Emit("getRankingsResponse", new JsonArray()); break;
                case "leaveTable": s.Emit("leaveTableResponse", "ok"); break;
            }
        }

        public static void Emit(User u, string name, JsonNode payload)
        {
            if (u != null && u.Session != null) u.Session.Emit(name, payload);
        }
    }
}
