// Part of the Facebook SDK stand-in: the Facebook account behind the stand-in, read from the
// environment each time (FB_USER_ID, FB_USER_NAME, FB_FRIENDS as "id:name,id:name",
// FB_INVITE_IDS as "id,id").
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    internal static class FacebookAccount
    {
        /// <summary>
        /// The account's id, or null when there is none.
        /// </summary>
        public static string UserId()
        {
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }
            return id.Trim();
        }

        /// <summary>
        /// FB_USER_NAME, or the id when no name is set.
        /// </summary>
        public static string UserName()
        {
            string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
            if (string.IsNullOrWhiteSpace(name))
            {
                return UserId();
            }
            return name.Trim();
        }

        /// <summary>
        /// Friends as [id, name] pairs in the order given.
        /// </summary>
        public static List<string[]> Friends()
        {
            List<string[]> friends = new List<string[]>();
            foreach (string entry in Split(Environment.GetEnvironmentVariable("FB_FRIENDS")))
            {
                int colon = entry.IndexOf(':');
                if (colon < 0)
                {
                    friends.Add(new string[] { entry, string.Empty });
                }
                else if (colon > 0)
                {
                    friends.Add(new string[] { entry.Substring(0, colon).Trim(), entry.Substring(colon + 1).Trim() });
                }
            }
            return friends;
        }

        /// <summary>
        /// FB_INVITE_IDS when set, else the friends' ids.
        /// </summary>
        public static List<string> InviteIds()
        {
            List<string> ids = Split(Environment.GetEnvironmentVariable("FB_INVITE_IDS"));
            if (ids.Count == 0)
            {
                foreach (string[] friend in Friends())
                {
                    ids.Add(friend[0]);
                }
            }
            return ids;
        }

        static List<string> Split(string list)
        {
            List<string> parts = new List<string>();
            if (list == null)
            {
                return parts;
            }
            foreach (string part in list.Split(','))
            {
                if (part.Trim() != string.Empty)
                {
                    parts.Add(part.Trim());
                }
            }
            return parts;
        }
    }
}
