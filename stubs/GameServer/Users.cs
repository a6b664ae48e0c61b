// Stand-in for the game server's accounts: login (guest and Facebook), profile, favourites, friends list, rankings and chips, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class User
    {
        public int Id;
        public string Token;
        public string Username;
        public string Fbid = string.Empty;
        public string DeviceId = string.Empty;
        public string OneSignalId = string.Empty;
        public int Avatar = 1;
        public int Chips;
        public int Xp;
        public bool GotFacebookChips;
        public HashSet<int> Favourites = new HashSet<int>();
        public Session Session;
        public int TableId = -1;

        public int Rank { get { return Server.XpToRank(Xp); } }
    }

    public static partial class Server
    {
        static readonly List<User> users = new List<User>();
        // A --seed fixes the avatars and the shuffles, so a scripted game repeats.
        static readonly Random random = Settings.Seed >= 0 ? new Random(Settings.Seed) : new Random();

        public static User FindByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            return users.FirstOrDefault(u => u.Token == token);
        }

        public static User FindById(int id)
        {
            return users.FirstOrDefault(u => u.Id == id);
        }

        /// <summary>
        /// The client's Common.convertXpToRank.
        /// </summary>
        public static int XpToRank(int xp)
        {
            if (xp > 5000000) return 15 + (xp - 5000000) / 1000000;
            int[] limits = { 2000000, 1000000, 500000, 250000, 100000, 50000, 20000, 10000, 5000, 2500, 1000, 500, 250, 100 };
            for (int i = 0; i < limits.Length; i++)
                if (xp > limits[i]) return 15 - i;
            return 1;
        }

        /// <summary>
        /// Names must not be the seat markers "Bot"/"Empty" and must not hold characters the client cannot read back.
        /// </summary>
        static string CleanName(string name, User u)
        {
            var sb = new StringBuilder();
            foreach (char c in name ?? string.Empty)
                if (c != '"' && c != '\\' && !char.IsControl(c)) sb.Append(c);
            string clean = sb.ToString().Trim();
            if (clean.Length > 24) clean = clean.Substring(0, 24);
            if (clean.Length == 0) clean = "Player";
            if (clean == "Bot" || clean == "Empty" || clean == "null") clean += u.Id;
            return clean;
        }

        static User NewUser(string deviceId)
        {
            var u = new User();
            u.Id = users.Count == 0 ? 1 : users.Max(x => x.Id) + 1;
            u.Token = Guid.NewGuid().ToString("N");
            u.DeviceId = deviceId ?? string.Empty;
            u.Chips = Settings.StartingChips;
            u.Avatar = 1 + random.Next(8);
            users.Add(u);
            return u;
        }

        static void Login(Session s, JsonNode m)
        {
            string type = Json.Str(m, "type");
            string deviceId = Json.Str(m, "device_id");
            User u = null;
            if (type == "guest" && deviceId != string.Empty)
            {
                u = users.FirstOrDefault(x => x.DeviceId == deviceId && x.Fbid == string.Empty);
                if (u == null)
                {
                    u = NewUser(deviceId);
                    u.Username = CleanName(Json.Str(m, "langGuest") == string.Empty ? "Guest" + u.Id : Json.Str(m, "langGuest") + u.Id, u);
                }
            }
            else if (type == "fb" && Json.Str(m, "fbid") != string.Empty)
            {
                string fbid = Json.Str(m, "fbid");
                u = users.FirstOrDefault(x => x.Fbid == fbid);
                if (u == null)
                {
                    // A guest account on this device becomes the Facebook account.
                    u = deviceId == string.Empty ? null : users.FirstOrDefault(x => x.DeviceId == deviceId && x.Fbid == string.Empty);
                    if (u == null) u = NewUser(deviceId);
                    u.Fbid = fbid;
                    u.Username = CleanName(Json.Str(m, "username"), u);
                }
                if (!u.GotFacebookChips)
                {
                    u.GotFacebookChips = true;
                    u.Chips += Settings.ChipsForFacebookLogin;
                }
            }
            if (u == null)
            {
                var fail = new JsonObject();
                fail["result"] = "null";
                s.Emit("loginResponse", fail);
                return;
            }
            if (s.User != null && s.User != u) Disconnected(s);
            if (u.Session != null && u.Session != s) u.Session.User = null;
            u.Session = s;
            s.User = u;

            var msg = new JsonObject();
            msg["result"] = "ok";
            var settings = new JsonObject();
            settings["requiredVersion"] = Settings.RequiredVersion;
            settings["chipsForRateApp"] = Settings.ChipsForRateApp;
            settings["chipsForWatchVideo"] = Settings.ChipsForWatchVideo;
            settings["chipsForFacebookLogin"] = Settings.ChipsForFacebookLogin;
            settings["chipsForFacebookInvite"] = Settings.ChipsForFacebookInvite;
            msg["appSettings"] = settings;
            var user = new JsonObject();
            user["id"] = u.Id;
            user["username"] = u.Username;
            user["token"] = u.Token;
            user["chips"] = u.Chips;
            user["rank"] = u.Rank;
            user["xp"] = u.Xp;
            user["avatar"] = u.Avatar;
            user["fbid"] = u.Fbid;
            msg["user"] = user;
            AddReservation(u, msg);
            s.Emit("loginResponse", msg);
        }

        static void GetUserData(User u)
        {
            var msg = new JsonObject();
            msg["chips"] = u.Chips;
            msg["rank"] = u.Rank;
            msg["xp"] = u.Xp;
            msg["avatar"] = u.Avatar;
            Emit(u, "getUserDataResponse", msg);
        }

        static void ChangeUsername(User u, JsonNode m)
        {
            string name = Json.Str(m, "username");
            if (name != string.Empty) u.Username = CleanName(name, u);
        }

        static void GetUserDataFromId(Session s, JsonNode m)
        {
            User other = FindById(Json.Int(m, "id"));
            var msg = new JsonObject();
            msg["result"] = other != null ? "ok" : "null";
            msg["slotId"] = Json.Int(m, "slotId", 0);
            msg["avatar"] = other != null ? other.Avatar : 0;
            msg["fbid"] = other != null ? other.Fbid : string.Empty;
            s.Emit("getUserDataResponseFromId", msg);
        }

        static void FavUserData(User u, User other)
        {
            if (other == null) return;
            var data = new JsonObject();
            data["id"] = other.Id;
            data["username"] = other.Username;
            data["xp"] = other.Xp;
            data["rank"] = other.Rank;
            data["avatar"] = other.Avatar;
            data["fbid"] = other.Fbid;
            var msg = new JsonObject();
            msg["userData"] = data;
            msg["isFav"] = u.Favourites.Contains(other.Id);
            Emit(u, "getFavUserDataResponse", msg);
        }

        static void ToggleFavorites(User u, int otherId)
        {
            if (FindById(otherId) == null || otherId == u.Id) { Emit(u, "toggleFavoritesResponse", "null"); return; }
            bool inserted = u.Favourites.Add(otherId);
            if (!inserted) u.Favourites.Remove(otherId);
            Emit(u, "toggleFavoritesResponse", inserted ? "inserted" : "removed");
        }

        static HashSet<string> FbFriendIds(JsonNode m)
        {
            var ids = new HashSet<string>();
            foreach (JsonNode id in Json.List(m, "fbFriendIds"))
            {
                string text = id is JsonValue v && v.TryGetValue(out string s) ? s : id?.ToJsonString();
                if (!string.IsNullOrEmpty(text)) ids.Add(text);
            }
            return ids;
        }

        /// <summary>
        /// Rival mode (3 selected ids): favourites, Facebook friends and players online, filtered by the search text.
        /// Favorites mode (selectedIds is [0]): favourites only.
        /// </summary>
        static void FriendsList(User u, JsonNode m)
        {
            var selected = new HashSet<int>(Json.List(m, "selectedIds").Select(n => Json.IntOf(n, 0)));
            bool favouritesMode = Json.List(m, "selectedIds").Count == 1;
            HashSet<string> friends = FbFriendIds(m);
            string search = Json.Str(m, "search").Trim();
            var list = new JsonArray();
            foreach (User other in users)
            {
                if (other == u || selected.Contains(other.Id)) continue;
                bool fav = u.Favourites.Contains(other.Id);
                bool wanted = favouritesMode ? fav : fav || friends.Contains(other.Fbid) || other.Session != null || search != string.Empty;
                if (!wanted) continue;
                if (search != string.Empty && other.Username.IndexOf(search, StringComparison.OrdinalIgnoreCase) < 0) continue;
                var item = new JsonObject();
                item["id"] = other.Id;
                item["fbid"] = other.Fbid;
                item["avatar"] = other.Avatar;
                item["gamename"] = other.Username;
                item["rank"] = other.Rank;
                item["xp"] = other.Xp;
                item["one_signal_id"] = other.OneSignalId;
                list.Add(item);
                if (list.Count >= 40) break;
            }
            Emit(u, "getFriendsListResponse", list);
        }

        static void Rankings(User u, JsonNode m)
        {
            IEnumerable<User> pool = users;
            if (Json.Str(m, "listType") == "friends")
            {
                HashSet<string> friends = FbFriendIds(m);
                pool = users.Where(x => x == u || x.Fbid != string.Empty && friends.Contains(x.Fbid));
            }
            string orderBy = Json.Str(m, "orderBy");
            pool = orderBy == "chips" ? pool.OrderByDescending(x => x.Chips) : pool.OrderByDescending(x => x.Xp);
            var list = new JsonArray();
            foreach (User x in pool.Take(100))
            {
                var item = new JsonObject();
                item["gamename"] = x.Username;
                item["rank"] = x.Rank;
                item["xp"] = x.Xp;
                item["chips"] = x.Chips;
                list.Add(item);
            }
            Emit(u, "getRankingsResponse", list);
        }

        static void BuyCoin(User u, JsonNode m)
        {
            int amount = Json.Int(m, "ammount", 0);
            if (amount > 0) u.Chips += amount;
            Emit(u, "buyCoinResponse", u.Chips);
        }

        static void SpendCoin(User u, JsonNode m)
        {
            int amount = Math.Max(0, Json.Int(m, "ammount", 0));
            if (u.Chips < amount) { Emit(u, "spendCoinResponse", "notEnoughChips"); return; }
            u.Chips -= amount;
            Emit(u, "spendCoinResponse", u.Chips);
        }
    }
}
