// Stand-in for the Facebook SDK's result types (Facebook.Unity.IResult and the login, Graph and
// app-invite results): the members FBUtils reads. Dictionaries and lists have the shapes the
// SDK's JSON parser gives (Dictionary<string, object>, List<object>, strings).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppInviteResult : IResult
    {
    }

    internal class FacebookResult : ILoginResult, IGraphResult, IAppInviteResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
    }
}
