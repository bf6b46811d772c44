// Stand-in for the Facebook SDK (namespace Facebook.Unity): FB, FB.Mobile, AccessToken, HttpMethod and the result
// interfaces. There is no Facebook service here: Init succeeds (IsInitialized becomes true and the callback runs),
// nobody is ever logged in (log-in calls back cancelled, with an error), Graph API, share and invite calls call back
// with an error, there is no deferred app link, and app events are dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppInviteResult : IResult { }
    public interface IAppLinkResult : IResult { string TargetUrl { get; } }

    public class AccessToken
    {
        // Nobody is logged in, so there is no token.
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    internal class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult, IAppLinkResult
    {
        internal Result(string error, bool cancelled)
        {
            Error = error;
            Cancelled = cancelled;
            RawResult = "";
            ResultDictionary = new Dictionary<string, object>();
        }

        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public AccessToken AccessToken { get { return null; } }
        public string PostId { get { return null; } }
        public string TargetUrl { get { return null; } }
    }

    public static class FB
    {
        private const string NoService = "Facebook is not available";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null) callback(new Result(NoService, true));
        }

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null) callback(new Result(NoService, false));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            API(query, method, callback, (IDictionary<string, string>)null);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null) callback(new Result(NoService, true));
        }

        public static void ShareOpenGraph(Uri contentURL, string title, string description, string action, Uri imageURL, string hashtag, string href, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null) callback(new Result(NoService, true));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                if (callback != null) callback(new Result(null, false));
            }

            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                if (callback != null) callback(new Result(NoService, false));
            }
        }
    }
}
