// Stand-in for the vendor library Pritaza/Dml: the sign-in core (LoginCore), keeping the game token in PlayerPrefs.
// Dml.Login and Pritaza.Login are one library under two names. The code switches on AuthenticatorType with case
// labels and passes Pritaza.Login.AuthenticatorType.X where the Dml.Login type is expected, and an enum can be neither
// subclassed nor aliased across assemblies, so the enums are declared once here and Pritaza.Login.AuthenticatorType
// names the same values (LoginAuth.cs).
using System;
using System.Collections.Generic;
using Pritaza.Login;
using UnityEngine;

namespace Dml.Login
{
    public enum AuthenticatorType
    {
        Guest,
        Line,
        Apple,
        Google,
        GameIndyID,
        Gameindy = GameIndyID
    }

    public enum Status
    {
        Success,
        Cancel,
        NotFound,
        Unsupported
    }

    public class LoginCore
    {
        private const string GAME_TOKEN_KEY = "LOGIN_CORE_GAME_TOKEN";
        private const string AUTHENTICATOR_KEY = "LOGIN_CORE_AUTHENTICATOR";

        private readonly List<Authenticator> _Auths = new List<Authenticator>();

        public void AddAuth(Authenticator auth)
        {
            _Auths.Add(auth);
        }

        // onResult gets the sign-in's result and the action that keeps the game token the server gives for it.
        public void Login(AuthenticatorType type, Action<LoginResult, Action<string>> onResult)
        {
            var auth = Find(type);
            if (auth == null)
            {
                onResult?.Invoke(new LoginResult { status = Status.NotFound }, _ => { });
                return;
            }
            auth.Login(result => onResult?.Invoke(result, token => SaveGameToken(type, token)));
        }

        // Hands out the action that signs in with a guest id and password from the game server (null with no GuestAuth).
        public void LoginGuest(Action<Action<string, string, Action<LoginResult, Action<string>>>> onReady)
        {
            var guest = Find(AuthenticatorType.Guest) as GuestAuth;
            if (guest == null)
            {
                onReady?.Invoke(null);
                return;
            }
            onReady?.Invoke((user, password, onResult) =>
            {
                guest.SetAccount(user, password);
                Login(AuthenticatorType.Guest, onResult);
            });
        }

        // The saved game token, or null when there is none.
        public void CheckAutoLogin(Action<string> onToken)
        {
            onToken?.Invoke(IsAlreadyLogin() ? PlayerPrefs.GetString(GAME_TOKEN_KEY) : null);
        }

        public AuthenticatorType? GetAuthenticatorType()
        {
            if (Enum.TryParse(PlayerPrefs.GetString(AUTHENTICATOR_KEY, ""), out AuthenticatorType type))
                return type;
            return null;
        }

        public bool IsAlreadyLogin()
        {
            return !string.IsNullOrEmpty(PlayerPrefs.GetString(GAME_TOKEN_KEY, ""));
        }

        public void Logout()
        {
            foreach (var auth in _Auths) auth.Logout();
            PlayerPrefs.DeleteKey(GAME_TOKEN_KEY);
            PlayerPrefs.DeleteKey(AUTHENTICATOR_KEY);
            PlayerPrefs.Save();
        }

        private void SaveGameToken(AuthenticatorType type, string token)
        {
            if (string.IsNullOrEmpty(token)) return;
            PlayerPrefs.SetString(GAME_TOKEN_KEY, token);
            PlayerPrefs.SetString(AUTHENTICATOR_KEY, type.ToString());
            PlayerPrefs.Save();
        }

        private Authenticator Find(AuthenticatorType type)
        {
            return _Auths.Find(auth => auth.Type == type);
        }
    }
}
