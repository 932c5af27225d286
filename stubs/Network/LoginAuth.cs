// Stand-in for the vendor library Pritaza/Dml: the sign-in providers LoginCore uses. Guest sign-in is real (the id
// and password the game server gave); LINE, Apple, Google and GAMEINDY ID are services not rebuilt here: unsupported.
using System;
using Dml.Login;
using Pritaza.Login;
using UnityEngine;

namespace Pritaza.Login
{
    public class LoginResult
    {
        public class UserData
        {
            public string user;
            public string accessToken;
        }

        public Status status;
        public UserData data;
        public string error;
    }

    // The same values as Dml.Login.AuthenticatorType (see LoginCore.cs).
    public static class AuthenticatorType
    {
        public const Dml.Login.AuthenticatorType Guest = Dml.Login.AuthenticatorType.Guest;
        public const Dml.Login.AuthenticatorType Line = Dml.Login.AuthenticatorType.Line;
        public const Dml.Login.AuthenticatorType Apple = Dml.Login.AuthenticatorType.Apple;
        public const Dml.Login.AuthenticatorType Google = Dml.Login.AuthenticatorType.Google;
        public const Dml.Login.AuthenticatorType GameIndyID = Dml.Login.AuthenticatorType.GameIndyID;
        public const Dml.Login.AuthenticatorType Gameindy = Dml.Login.AuthenticatorType.Gameindy;
    }
}

namespace Dml.Login
{
    public abstract class Authenticator
    {
        internal abstract AuthenticatorType Type { get; }

        internal abstract void Login(Action<LoginResult> onResult);

        internal virtual void Logout()
        {
        }

        internal static LoginResult Unsupported()
        {
            return new LoginResult { status = Status.Unsupported };
        }
    }

    public class GuestAuth : Authenticator
    {
        private string _User;
        private string _Password;

        internal override AuthenticatorType Type => AuthenticatorType.Guest;

        internal void SetAccount(string user, string password)
        {
            _User = user;
            _Password = password;
        }

        internal override void Login(Action<LoginResult> onResult)
        {
            onResult(_User == null
                ? new LoginResult { status = Status.NotFound }
                : new LoginResult { status = Status.Success, data = new LoginResult.UserData { user = _User, accessToken = _Password } });
        }

        internal override void Logout()
        {
            _User = null;
            _Password = null;
        }
    }

    public class AppleAuth : Authenticator
    {
        internal override AuthenticatorType Type => AuthenticatorType.Apple;

        internal override void Login(Action<LoginResult> onResult) => onResult(Unsupported());
    }

    public class LineAuth : Authenticator
    {
        public LineAuth(string channelId, string gameCode)
        {
        }

        internal override AuthenticatorType Type => AuthenticatorType.Line;

        internal override void Login(Action<LoginResult> onResult) => onResult(Unsupported());
    }

    public class GoogleAuth : Authenticator
    {
        public GoogleAuth(Pritaza.FirebaseAuth.FirebaseAuthArgs args)
        {
        }

        internal override AuthenticatorType Type => AuthenticatorType.Google;

        internal override void Login(Action<LoginResult> onResult) => onResult(Unsupported());
    }

    public class GameindyAuth : Authenticator
    {
        public GameindyAuth(string gameCode, Font font)
        {
        }

        internal override AuthenticatorType Type => AuthenticatorType.GameIndyID;

        internal override void Login(Action<LoginResult> onResult) => onResult(Unsupported());
    }
}
