// Stand-in for the Unity engine: Resources. No Resources folder is built here: prefabs, text and data
// assets are absent (null, as Unity gives for a missing path); art types get a blank placeholder named by the path.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        private static Object Load(string path, Type type)
        {
            if (type == typeof(Sprite)) return Sprite.Placeholder(path);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = path };
            if (type == typeof(AudioClip)) return AudioClip.CreatePlaceholder(path);
            if (type == typeof(Font)) return new Font(path);
            return null;
        }

        // Completes on the next frame, as an asynchronous load does.
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest();
            EngineLoop.Post(() =>
            {
                request.m_Asset = Load(path, typeof(T));
                request.Complete();
            });
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            EngineLoop.Post(op.Complete);
            return op;
        }
    }
}
