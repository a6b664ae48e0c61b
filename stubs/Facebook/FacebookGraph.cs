// Part of the Facebook SDK stand-in: answers the Graph API GET requests FBUtils makes for the
// signed-in account: "/me?fields=..." (id, name, friends with .limit(n) and .fields(...)) and
// "/me/picture?...&width=w&height=h" (a blank texture of that size). Anything else is an error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    internal static class FacebookGraph
    {
        public static FacebookResult Get(string query)
        {
            string path = query;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            int question = query.IndexOf('?');
            if (question >= 0)
            {
                path = query.Substring(0, question);
                foreach (string pair in query.Substring(question + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                    {
                        parameters[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                    }
                }
            }
            path = path.Trim('/');

            FacebookResult result = new FacebookResult();
            if (path == "me")
            {
                string fields;
                if (!parameters.TryGetValue("fields", out fields))
                {
                    fields = "id,name";
                }
                Dictionary<string, object> me = new Dictionary<string, object>();
                foreach (string field in SplitTopLevel(fields))
                {
                    string error = AddField(me, field);
                    if (error != null)
                    {
                        result.Error = error;
                        return result;
                    }
                }
                // Graph always answers with the object's id.
                me["id"] = FacebookAccount.UserId();
                result.ResultDictionary = me;
            }
            else if (path == "me/picture")
            {
                int width = ParseSize(parameters, "width");
                int height = ParseSize(parameters, "height");
                result.Texture = new Texture2D(width, height);
            }
            else
            {
                result.Error = "Unsupported get request: " + query;
            }
            return result;
        }

        static string AddField(Dictionary<string, object> me, string field)
        {
            // A field is a name followed by modifiers such as .limit(100) and .fields(name,id).
            List<string> parts = SplitTopLevel(field, '.');
            string name = parts[0];
            if (name == "id")
            {
                me["id"] = FacebookAccount.UserId();
            }
            else if (name == "name")
            {
                me["name"] = FacebookAccount.UserName();
            }
            else if (name == "friends")
            {
                int limit = int.MaxValue;
                List<string> subFields = new List<string> { "name", "id" };
                for (int i = 1; i < parts.Count; i++)
                {
                    string argument = Argument(parts[i]);
                    if (parts[i].StartsWith("limit(") && !int.TryParse(argument, out limit))
                    {
                        return "(#100) Invalid limit: " + argument;
                    }
                    else if (parts[i].StartsWith("fields("))
                    {
                        subFields = SplitTopLevel(argument);
                    }
                }
                List<object> data = new List<object>();
                foreach (string[] friend in FacebookAccount.Friends())
                {
                    if (data.Count >= limit)
                    {
                        break;
                    }
                    Dictionary<string, object> entry = new Dictionary<string, object>();
                    // Requested sub-fields other than name are dropped here without an error,
                    // unlike the Graph API, which returns fields such as first_name or picture for
                    // each friend.
                    if (subFields.Contains("name"))
                    {
                        entry["name"] = friend[1];
                    }
                    // Graph always answers with each object's id.
                    entry["id"] = friend[0];
                    data.Add(entry);
                }
                Dictionary<string, object> friends = new Dictionary<string, object>();
                friends["data"] = data;
                me["friends"] = friends;
            }
            else
            {
                // This stub knows only id, name and friends, so real user fields the Graph API
                // serves, such as first_name or picture, get this error here instead of a value.
                return "(#100) Tried accessing nonexisting field (" + name + ")";
            }
            return null;
        }

        static string Argument(string modifier)
        {
            int open = modifier.IndexOf('(');
            int close = modifier.LastIndexOf(')');
            if (open < 0 || close < open)
            {
                return string.Empty;
            }
            return modifier.Substring(open + 1, close - open - 1);
        }

        static int ParseSize(Dictionary<string, string> parameters, string key)
        {
            string text;
            int size;
            if (parameters.TryGetValue(key, out text) && int.TryParse(text, out size) && size > 0)
            {
                return size;
            }
            // Graph's default square picture.
            return 50;
        }

        /// <summary>
        /// Splits on the separator where it is not inside parentheses.
        /// </summary>
        static List<string> SplitTopLevel(string text, char separator = ',')
        {
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '(')
                {
                    depth++;
                }
                else if (text[i] == ')')
                {
                    depth--;
                }
                else if (text[i] == separator && depth == 0)
                {
                    parts.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start).Trim());
            return parts;
        }
    }
}
