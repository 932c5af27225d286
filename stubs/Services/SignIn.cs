// Stand-in for the vendor sign-in libraries (Apple, LINE, Firebase/Google, GAMEINDY ID): unsupported here, never logged in.
using System;
using UnityEngine;

namespace Pritaza
{
    public static class AppleId
    {
        public class UserInfo
        {
            public string userId;
            public string idToken;
        }

        public class CallbackArgs
        {
            public string error;
            public UserInfo userInfo;
        }

        public static bool IsSupport() => false;

        public static void Login(Action<CallbackArgs> onResult)
        {
            EngineLoop.Post(() => onResult?.Invoke(new CallbackArgs { error = "unsupported" }));
        }
    }

    public static class LineLogin
    {
        public static bool IsSupport() => false;

        // The status is "ok", "cancel" or an error text.
        public static void Login(Action<string> onResult)
        {
            EngineLoop.Post(() => onResult?.Invoke("unsupported"));
        }

        public static string GetUserId() => null;

        public static string GetAccessToken() => null;
    }

    public static class FirebaseAuth
    {
        public struct FirebaseAuthArgs
        {
        }

        public class AuthCallback
        {
            public string UserId;
            public string IdToken;
        }

        public static bool IsSupport() => false;

        // Never signed in, so there is nothing to sign out of.
        public static void SignOut(Action onSignedOut)
        {
            if (onSignedOut != null)
            {
                EngineLoop.Post(onSignedOut);
            }
        }
    }
}

namespace Pritaza.Auth.Gameindy
{
    // Also reachable as Dml.Auth.Gameindy.GAMEINDYID (a subclass below), so it is not static.
    public class GAMEINDYID
    {
        public class LoginResult
        {
            // "ok", "cancel" or an error text.
            public string status;
            public string email;
            public string accessToken;
        }

        protected GAMEINDYID()
        {
        }

        public static bool IsLoggedIn() => false;

        public static void Logout()
        {
        }

        public static void Login(string gameId, Action<LoginResult> onResult, Font font)
        {
            EngineLoop.Post(() => onResult?.Invoke(new LoginResult { status = "unsupported" }));
        }

        public static void Register(string gameId, Action<LoginResult> onResult, Font font)
        {
            EngineLoop.Post(() => onResult?.Invoke(new LoginResult { status = "unsupported" }));
        }
    }
}

namespace Dml.Auth.Gameindy
{
    public class GAMEINDYID : Pritaza.Auth.Gameindy.GAMEINDYID
    {
        private GAMEINDYID()
        {
        }
    }
}
