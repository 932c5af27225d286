// Stand-in for the Facebook SDK (Facebook.Unity): never logged in, login answers "unsupported"; Facebook.MiniJSON parses for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        /// <summary>
        /// Only GET is defined here; the SDK's HttpMethod also has POST and DELETE.
        /// </summary>
        GET
    }

    public interface ILoginResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public class AccessToken
    {
        // Null while not logged in, which is always.
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
    }

    public static class FB
    {
        private class Result : ILoginResult, IGraphResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public string RawResult { get; set; }
        }

        public static bool IsLoggedIn => false;

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            EngineLoop.Post(() => callback?.Invoke(new Result { Error = "unsupported" }));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // Graph requests get the same "unsupported" error, whereas the SDK's FB.API sends the
            // query to the Graph API and hands back its answer.
            EngineLoop.Post(() => callback?.Invoke(new Result { Error = "unsupported" }));
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
        // Returns null for text that is not JSON.
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
                var token = JToken.ReadFrom(reader);
                return reader.Read() ? null : Convert(token);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JTokenType.Array:
                    return token.Select(Convert).ToList();
                case JTokenType.Integer:
                    return ((JValue)token).Value is BigInteger big ? (object)(double)big : token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.Value<string>();
            }
        }
    }
}
