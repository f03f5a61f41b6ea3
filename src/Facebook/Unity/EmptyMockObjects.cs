/*
 * Declares Facebook result interfaces that all extend IResult, a generic callback for them, an
 * HTTP verb enum and a callback for game visibility changes.
 */
namespace Facebook.Unity
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    // @param isUnityShown A flag that communicates whether the game is shown or not.
    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }

        string TargetUrl { get; }

        string Ref { get; }

        IDictionary<string, object> Extras { get; }
    }

    /// <summary>
    /// T is limited to IResult types, so one delegate shape serves every result; e.g.
    /// FacebookDelegate&lt;IAppRequestResult&gt; receives a request ID and its recipients.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }
}
