// Stand-in for the Facebook SDK calls FacebookMgr makes: init, a log-in that succeeds, a share that prints what it shares.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
        string Error { get; }
    }

    public static class FB
    {
        public static void Init()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            callback(new LoginResult());
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription)
        {
            Debug.Log("Facebook share: " + contentTitle + ": " + contentDescription + " " + contentURL);
        }

        class LoginResult : ILoginResult
        {
            public string Error { get { return null; } }
        }
    }
}
