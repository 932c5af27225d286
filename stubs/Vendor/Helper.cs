// Stand-in for the vendor library Pritaza: Helper, Serialize, OpenUrlExtension and ImageManager.
using System;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Pritaza
{
    public static class Helper
    {
        private const string ClientIdKey = "PRITAZA_CLIENT_ID";
        private const string ReferralDigits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        // One id per install: made on first use and kept in PlayerPrefs.
        public static string GetClientID()
        {
            var id = PlayerPrefs.GetString(ClientIdKey, "");
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(ClientIdKey, id);
                PlayerPrefs.Save();
            }
            return id;
        }

        // The user id in base 36 (digits and upper-case letters), at least 6 characters, zero padded.
        public static string EncodeReferralID(int id)
        {
            var n = unchecked((uint)id);
            var code = new StringBuilder();
            do
            {
                code.Insert(0, ReferralDigits[(int)(n % 36)]);
                n /= 36;
            } while (n > 0);
            return code.ToString().PadLeft(6, '0');
        }

        public static string Base64Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
    }

    // JSON that names the runtime type, so Decode gives back an object of the type that was encoded.
    public static class Serialize
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
        };

        public static string Encode(object obj) => JsonConvert.SerializeObject(obj, typeof(object), Settings);

        public static object Decode(string data) => JsonConvert.DeserializeObject<object>(data, Settings);
    }

    public static class OpenUrlExtension
    {
        public static void OpenUrl(this string url) => Application.OpenURL(url);
    }

    public static class ImageManager
    {
        public static Sprite GetSprite(Texture2D texture) =>
            Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
