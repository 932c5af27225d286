/*
 * Static name-keyed cache of effect clips and music clips, filled through a ResourceLoader that a
 * subclass supplies through Setup. Preload and the Get methods ask the loader and keep the first
 * clip stored for each name. The Get methods answer cache hits immediately, and after a fresh load
 * they call back only if the load finished within the timeout.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundCache
{
    private static ResourceLoader resourceLoader = null;
    private static readonly Dictionary<string, AudioClip> soundFxCache = new Dictionary<string, AudioClip>();
    private static readonly Dictionary<string, AudioClip> bgmCache = new Dictionary<string, AudioClip>();

    protected SoundCache() { }

    /// <summary>
    /// Must run before Preload or the Get methods; without a loader they do nothing, or log a
    /// warning and never call back.
    /// </summary>
    protected static void Setup(ResourceLoader loader)
    {
        resourceLoader = loader;
    }

    public static void Preload(params string[] data)
    {
        if (resourceLoader == null || data == null || data.Length == 0)
        {
            return;
        }

        foreach (var item in data)
        {
            resourceLoader.LoadSound(item, fx =>
            {
                // Keeps the first clip if an overlapping load already added this name.
                if (!soundFxCache.ContainsKey(item))
                {
                    soundFxCache.Add(item, fx);
                }
            });
        }
    }

    public static void Unload(params string[] data)
    {
    }

    public static void GetSound(string name, System.Action<AudioClip> callback = null, float timeout = 0.15f)
    {
        if (soundFxCache.TryGetValue(name, out var clip))
        {
            callback?.Invoke(clip);
            return;
        }

        float time = Time.realtimeSinceStartup;
        if (resourceLoader == null)
        {
            Debug.LogWarning("Resource not ready");
            return;
        }

        resourceLoader.LoadSound(name, c =>
        {
            if (!soundFxCache.ContainsKey(name))
            {
                soundFxCache.Add(name, c);
            }

            // A late clip is still cached but not delivered. With the default 0.15 s, a load
            // taking 0.2 s plays nothing, but the next request for that name is answered at once.
            if (Time.realtimeSinceStartup - time < timeout)
            {
                callback?.Invoke(c);
            }
        });
    }

    public static void GetBGM(string name, System.Action<AudioClip> callback = null, float timeout = 0.15f)
    {
        if (bgmCache.TryGetValue(name, out var clip))
        {
            callback?.Invoke(clip);
            return;
        }

        float time = Time.realtimeSinceStartup;
        if (resourceLoader == null)
        {
            Debug.LogWarning("Resource not ready");
            return;
        }

        // Same flow as GetSound with a separate cache, so a music clip and an effect may share a
        // name.
        resourceLoader.LoadBGM(name, c =>
        {
            if (!bgmCache.ContainsKey(name))
            {
                bgmCache.Add(name, c);
            }

            if (Time.realtimeSinceStartup - time < timeout)
            {
                callback?.Invoke(c);
            }
        });
    }
}
