// Stand-in for the Unity Addressables package: assets by key from a local folder, completed on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        // The bundle folder: ADDRESSABLES_ROOT if set, else "AddressablesAsset" next to the program.
        // A key "a/b" is the file <folder>/a/b.<ext>; a key naming a sub-folder stands for every file in it.
        public static string RootFolder { get; set; } = DefaultRootFolder();

        private static readonly (Type type, string[] extensions)[] Kinds =
        {
            (typeof(TextAsset), new[] { ".yaml", ".txt", ".json" }),
            (typeof(Texture2D), new[] { ".png", ".jpg" }),
            (typeof(AudioClip), new[] { ".ogg", ".mp3", ".wav" }),
        };

        public static AsyncOperationHandle DownloadDependenciesAsync(object key, bool autoReleaseHandle = false)
        {
            // Nothing to download from a local folder; it fails, as for an unknown key, when a key names nothing.
            var folder = RootFolder;
            return new AsyncOperationHandle(Start(() => (Keys(key).All(k => Locate(folder, k, null).Count > 0), null), autoReleaseHandle));
        }

        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
        {
            var folder = RootFolder;
            return new AsyncOperationHandle<IList<IResourceLocation>>(Start(() => (true, (IList<IResourceLocation>)Locate(folder, key, type))));
        }

        // Bytes still to download for the keys: always 0 here, since every file is already local.
        internal static AsyncOperationHandle<long> GetDownloadSizeAsync(object key)
        {
            var folder = RootFolder;
            return new AsyncOperationHandle<long>(Start(() => (Keys(key).All(k => Locate(folder, k, null).Count > 0), 0L)));
        }

        // Fails when the key has no file of a kind that gives T, except for art (Sprite, Texture2D,
        // AudioClip), which is then a blank placeholder.
        internal static AsyncOperationHandle<T> LoadAssetAsync<T>(string folder, string key) where T : Object
        {
            return new AsyncOperationHandle<T>(Start(() =>
            {
                var location = Locate(folder, key, typeof(T)).FirstOrDefault();
                var asset = location != null ? Read(location, typeof(T)) as T : null;
                // Unlike Addressables, whose load fails for an unknown key, a missing or
                // unreadable image or audio key still succeeds here, while other types such as
                // TextAsset still fail.
                if (asset == null)
                    asset = Placeholder(typeof(T), key.Split('/').Last()) as T;
                return (asset != null, asset);
            }));
        }

        private static string DefaultRootFolder()
        {
            var root = Environment.GetEnvironmentVariable("ADDRESSABLES_ROOT");
            return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "AddressablesAsset") : root;
        }

        private static Operation Start(Func<(bool ok, object result)> work, bool autoRelease = false)
        {
            var op = new Operation();
            EngineLoop.Post(() =>
            {
                (bool ok, object result) outcome;
                try
                {
                    outcome = work();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    outcome = (false, null);
                }
                op.Complete(outcome.result, outcome.ok ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed);
                if (autoRelease) op.Release();
            });
            return op;
        }

        private static IEnumerable<string> Keys(object key)
        {
            if (key is string one) return new[] { one };
            if (key is IEnumerable many) return many.Cast<object>().Select(k => k?.ToString());
            return new[] { key?.ToString() };
        }

        private static List<IResourceLocation> Locate(string folder, object key, Type type)
        {
            var found = new List<IResourceLocation>();
            var name = key?.ToString();
            if (string.IsNullOrEmpty(name) || !Directory.Exists(folder)) return found;

            var kinds = Kinds.Where(k => type == null || type.IsAssignableFrom(k.type) || (type == typeof(Sprite) && k.type == typeof(Texture2D))).ToArray();
            var path = Path.Combine(folder, name);
            foreach (var kind in kinds)
            foreach (var extension in kind.extensions)
                if (File.Exists(path + extension))
                    found.Add(new Location(path + extension, name, kind.type));

            if (Directory.Exists(path))
            {
                foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var kind = kinds.FirstOrDefault(k => k.extensions.Contains(Path.GetExtension(file).ToLowerInvariant()));
                    if (kind.type != null)
                        found.Add(new Location(file, name, kind.type));
                }
            }
            return found;
        }

        private static Object Read(IResourceLocation location, Type type)
        {
            var name = Path.GetFileNameWithoutExtension(location.InternalId);
            if (location.ResourceType == typeof(TextAsset))
                return new TextAsset(File.ReadAllText(location.InternalId)) { name = name };
            if (location.ResourceType == typeof(Texture2D))
            {
                var texture = new Texture2D(0, 0);
                if (!texture.LoadImage(File.ReadAllBytes(location.InternalId)))
                    return null;
                texture.name = name;
                return type == typeof(Sprite) ? ToSprite(texture, name) : texture;
            }
            // The audio file is never read, so the clip is empty and carries only the file name,
            // where Addressables loads the sound data.
            return NewAudioClip(name);
        }

        private static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Sprite)) return Sprite.Placeholder(name);
            if (type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(AudioClip)) return NewAudioClip(name);
            return null;
        }

        private static Sprite ToSprite(Texture2D texture, string name)
        {
            var sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        private static AudioClip NewAudioClip(string name) => new AudioClip { name = name };

        private sealed class Location : IResourceLocation
        {
            public Location(string internalId, string primaryKey, Type resourceType)
            {
                InternalId = internalId;
                PrimaryKey = primaryKey;
                ResourceType = resourceType;
            }

            public string InternalId { get; }
            public string PrimaryKey { get; }
            public Type ResourceType { get; }
        }
    }
}
