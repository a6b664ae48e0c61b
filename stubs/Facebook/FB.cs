// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB, 7.x API as FBUtils calls it).
// The Facebook account on this "device" comes from settings: environment variables FB_USER_ID,
// FB_USER_NAME and FB_FRIENDS (comma-separated "id:name" pairs); FB_INVITE_IDS names whom an
// app invite goes to (default: the friends). With FB_USER_ID unset a login is cancelled.
// A login's access token is kept across runs (in PlayerPrefs, as the SDK keeps it on the device)
// until LogOut, or until FB_USER_ID names another account. Every answer comes on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public static class FB
    {
        const string TokenKey = "FB.accessToken.userId";
        const string NotInitialized = "FB.Init() has not been called";

        static bool initialized;
        static string tokenUserId;

        public static bool IsInitialized
        {
            get { return initialized; }
        }

        public static bool IsLoggedIn
        {
            get { return tokenUserId != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            ServiceCallbacks.Later(() =>
            {
                initialized = true;
                // A token kept from an earlier run is valid only for the account it was issued to.
                string kept = PlayerPrefs.HasKey(TokenKey) ? PlayerPrefs.GetString(TokenKey) : string.Empty;
                if (kept != string.Empty && kept == FacebookAccount.UserId())
                {
                    tokenUserId = kept;
                }
                else if (kept != string.Empty)
                {
                    PlayerPrefs.DeleteKey(TokenKey);
                }
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            ServiceCallbacks.Later(() =>
            {
                FacebookResult result = new FacebookResult();
                string userId = FacebookAccount.UserId();
                if (!initialized)
                {
                    result.Error = NotInitialized;
                }
                else if (userId == null)
                {
                    result.Cancelled = true;
                }
                else
                {
                    tokenUserId = userId;
                    PlayerPrefs.SetString(TokenKey, userId);
                    result.ResultDictionary = new Dictionary<string, object>();
                    result.ResultDictionary["user_id"] = userId;
                    result.ResultDictionary["granted_permissions"] = string.Join(",", permissions);
                }
                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        public static void LogOut()
        {
            tokenUserId = null;
            PlayerPrefs.DeleteKey(TokenKey);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            ServiceCallbacks.Later(() =>
            {
                FacebookResult result;
                if (!initialized)
                {
                    result = new FacebookResult();
                    result.Error = NotInitialized;
                }
                else if (tokenUserId == null)
                {
                    result = new FacebookResult();
                    result.Error = "An active access token must be used to query information about the current user.";
                }
                else
                {
                    result = FacebookGraph.Get(query);
                }
                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                ServiceCallbacks.Later(() =>
                {
                    FacebookResult result = new FacebookResult();
                    List<string> invited = FacebookAccount.InviteIds();
                    if (!initialized)
                    {
                        result.Error = NotInitialized;
                    }
                    else if (FacebookAccount.UserId() == null || invited.Count == 0)
                    {
                        // No account to send from, or nobody picked: the dialog is closed.
                        result.Cancelled = true;
                    }
                    else
                    {
                        result.ResultDictionary = new Dictionary<string, object>();
                        result.ResultDictionary["didComplete"] = true;
                        result.ResultDictionary["to"] = invited.ConvertAll(id => (object)id);
                    }
                    if (callback != null)
                    {
                        callback(result);
                    }
                });
            }
        }
    }
}
