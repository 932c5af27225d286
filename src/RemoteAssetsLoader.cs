/*
 * Loads assets by type and name from an external addressable bundle at the path prefix/name. Each
 * result is kept in a per-type cache, and a resource loader is used when the bundle yields
 * nothing. Every public Load method goes through the generic Load, which answers from the cache,
 * joins a request already in flight, or starts a bundle load. That load's completion fills the
 * cache and calls every waiting callback. Arrays and dictionaries are indexed by the integer value
 * of AssetsType, so their order must match that enum. Dispose releases the cached handles and
 * empties the cache.
 */
using System;
using System.Collections.Generic;
using Pritaza;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RemoteAssetsLoader : AssetsLoader, IDisposable
{
    /// <summary>
    /// Path prefix per AssetsType, indexed by (int)type. Both the bundle path and the fallback path
    /// are built from it, so changing an entry changes where that type is looked up.
    /// </summary>
    private static readonly string[] AssetsTypePrefix =
    {
        "avatar",
        "bg",
        "bgm",
        "cg",
        "minicg",
        "character",
        "character",
        "sound",
        "sticker",
        "sticker",
        "gallery",
        "cover",
        "chat",
        "chat/background",
        "chat/header",
        "chat/bubble-decoration",
        "chat-screen",
        "configs",
        "relation-icon",
    };

    /// <summary>
    /// Supplies a replacement asset from the resource loader after a bundle miss. Each method uses
    /// one of two strategies: LoadFallback asks for the same prefix/name locally, while LoadDefault
    /// ignores the name and asks for the type's default asset.
    /// </summary>
    private class Fallback
    {
        /// <summary>
        /// Default asset name per AssetsType, indexed by (int)type like AssetsTypePrefix.
        /// LoadDefault builds the path prefix/default from the two arrays.
        /// </summary>
        private static readonly string[] AssetsTypeDefault =
        {
            "default",
            "default",
            "default",
            "default",
            "default",
            "default",
            "default-default",
            "default",
            "default",
            "default-default",
            "default",
            "default",
            "default",
            "default",
            "default",
            "default",
            "default",
            "default",
            "default",
            "default",
            "default",
        };
        
        private readonly ResourceLoader loader;

        public Fallback(ResourceLoader resourceLoader)
        {
            loader = resourceLoader;
        }

        public void LoadAvatar(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.Avatar, name, callback);
        }

        public void LoadBG(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.BG, name, callback);
        }

        public void LoadBGM(string name, Action<IAssetsCache<AudioClip>> callback)
        {
            LoadDefault(AssetsType.BGM, name, callback);
        }

        public void LoadCG(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.CG, name, callback);
        }
        
        public void LoadMiniCG(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.MiniCG, name, callback);
        }

        public void LoadCharacter(string name, Action<IAssetsCache<GameObject>> callback)
        {
            LoadFallback(AssetsType.Character, name, callback);
        }
        
        public void LoadModelSprite(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.CharacterSprite, name, callback);
        }

        public void LoadSound(string name, Action<IAssetsCache<AudioClip>> callback)
        {
            LoadFallback(AssetsType.Sound, name, callback);
        }

        public void LoadSticker(string name, Action<IAssetsCache<GameObject>> callback)
        {
            LoadFallback(AssetsType.Sticker, name, callback);
        }
        
        public void LoadStickerSprite(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.StickerSprite, name, callback);
        }

        public void LoadGallery(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.Gallery, name, callback);
        }

        public void LoadCover(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.Cover, name, callback);
        }

        public void LoadChatFrame(string name, Action<IAssetsCache<GameObject>> callback)
        {
            LoadFallback(AssetsType.Chat, name, callback);
        }

        public void LoadChatFrameSprite(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadFallback(AssetsType.Chat, name, callback);
        }

        public void LoadChatBackground(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadFallback(AssetsType.Chat, name, callback);
        }
        
        public void LoadChatBackgroundV2(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.ChatBackground, name, callback);
        }
        
        public void LoadChatHeader(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.ChatHeader, name, callback);
        }
        
        public void LoadChatBubbleDecor(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.ChatBubbleDecoration, name, callback);
        }

        public void LoadRelationIcon(string name, Action<IAssetsCache<Sprite>> callback)
        {
            LoadDefault(AssetsType.RelationIcon, name, callback);
        }
        
        /// <summary>
        /// Loads prefix/name from the resource loader; for example, a Sound named "click" asks for
        /// the sound prefix followed by "/click". The result is wrapped in FallbackAssetsCache, and
        /// a null result or null Data reaches the callback as null. The Character, Sound, Sticker,
        /// ChatFrame, ChatFrameSprite and ChatBackground methods use this strategy.
        /// </summary>
        private void LoadFallback<T>(AssetsType type, string name, Action<IAssetsCache<T>> callback) where T : UnityEngine.Object
        {
            Debug.LogWarning($"Fallback {type} name {name}");
            Debug.Log("Asset = " + AssetsTypePrefix[(int)type] + "/" + name);
            
            loader.LoadAssetFallback<T>($"{AssetsTypePrefix[(int)type]}/{name}", (result) =>
            {
                if (result != null)
                {
                    callback?.Invoke(result.Data != null ? new FallbackAssetsCache<T>(result.Data) : null);
                }
                else
                {
                    Debug.LogWarning($"Assets {type} default not found");
                    callback?.Invoke(null);
                }
            });
        }
        
        /// <summary>
        /// Loads the type's default asset instead of the requested name, which appears only in the
        /// warning. Every name of one type therefore gets the same default asset. Null results
        /// reach the callback as null.
        /// </summary>
        private void LoadDefault<T>(AssetsType type, string name, Action<IAssetsCache<T>> callback) where T : UnityEngine.Object
        {
            Debug.LogWarning($"Assets {type} name {name} not found");
            loader.LoadAssetFallback<T>($"{AssetsTypePrefix[(int)type]}/{AssetsTypeDefault[(int)type]}", (defaultresult) =>
            {
                if (defaultresult != null)
                {
                    callback?.Invoke(defaultresult.Data != null ? new FallbackAssetsCache<T>(defaultresult.Data) : null);
                }
                else
                {
                    Debug.LogWarning($"Assets {type} default not found");
                    callback?.Invoke(null);
                }
            });
        }
    }
    
    /// <summary>
    /// Shared view of both cache wrappers, so Load can keep either in one dictionary and read
    /// Result[0] without knowing its source.
    /// </summary>
    private interface IAssetsCache<T>
    {
        IReadOnlyList<T> Result { get; }
        void Release();
    }

    /// <summary>
    /// Forwards Result and Release to the wrapped bundle result.
    /// </summary>
    private class AssetsCache<T> : IAssetsCache<T>
    {
        private readonly LoadedAsset<T> loadedAsset;

        public AssetsCache(LoadedAsset<T> loadedAsset)
        {
            this.loadedAsset = loadedAsset;
        }

        public IReadOnlyList<T> Result => loadedAsset.Result;

        public void Release()
        {
            loadedAsset.Release();
        }
    }
    
    /// <summary>
    /// Forwards the same way as AssetsCache, but wraps results from the fallback path. Only the
    /// type tells the two apart.
    /// </summary>
    private class FallbackAssetsCache<T> : IAssetsCache<T>
    {
        private readonly LoadedAsset<T> loadedResult;

        public FallbackAssetsCache(LoadedAsset<T> loadedAsset)
        {
            loadedResult = loadedAsset;
        }

        public IReadOnlyList<T> Result => loadedResult.Result;

        public void Release()
        {
            loadedResult.Release();
        }
    }
    
    private readonly AddressableBundleExternal addressableBundle;
    private readonly Fallback fallback;
    /// <summary>
    /// One dictionary per AssetsType, keyed by "name|full type name" and holding an
    /// IAssetsCache&lt;T&gt; stored as object, so one name can be cached under several asset
    /// classes. It is sized by the enum count, so (int)type stays in range only while the enum
    /// values run from 0 without gaps.
    /// </summary>
    private readonly Dictionary<string, object>[] cache = new Dictionary<string, object>[Enum.GetValues(typeof(AssetsType)).Length];

    /// <summary>
    /// Callbacks waiting on a load in progress, keyed by type then name and asset class, so a second request for
    /// the same asset joins the first instead of loading it twice.
    /// </summary>
    private readonly Dictionary<string, List<object>>[] loading = new Dictionary<string, List<object>>[Enum.GetValues(typeof(AssetsType)).Length];

    public RemoteAssetsLoader(AddressableBundleExternal externalBundle, ResourceLoader resourceLoader)
    {
        addressableBundle = externalBundle;
        fallback = new Fallback(resourceLoader);
        
        // Every slot is filled up front so Load never meets a null dictionary for any type.
        for (int i = 0; i < cache.Length; i++)
        {
            cache[i] = new Dictionary<string, object>();
        }
        
        for (int i = 0; i < loading.Length; i++)
        {
            loading[i] = new Dictionary<string, List<object>>();
        }
    }

    public void LoadAvatar(string name, Action<Sprite> callback)
    {
        Load(AssetsType.Avatar, name, callback, fallback.LoadAvatar);
    }

    public void LoadBG(string name, Action<Sprite> callback)
    {
        Load(AssetsType.BG, name, callback, fallback.LoadBG);
    }

    public void LoadBGM(string name, Action<AudioClip> callback)
    {
        Load(AssetsType.BGM, name, callback, fallback.LoadBGM);
    }

    public void LoadCG(string name, Action<Sprite> callback)
    {
        Load(AssetsType.CG, name, callback, fallback.LoadCG);
    }
    
    public void LoadMiniCG(string name, Action<Sprite> callback)
    {
        Load(AssetsType.MiniCG, name, callback, fallback.LoadMiniCG);
    }

    public void LoadCharacter(string name, Action<GameObject> callback)
    {
        Load(AssetsType.Character, name, callback, fallback.LoadCharacter);
    }
    
    public void LoadCharacterSprite(string name, Action<Sprite> callback)
    {
        Load(AssetsType.CharacterSprite, name, callback, fallback.LoadModelSprite);
    }
    
    public void LoadSound(string name, Action<AudioClip> callback)
    {
        Load(AssetsType.Sound, name, callback, fallback.LoadSound);
    }

    public void LoadSticker(string name, Action<GameObject> callback)
    {
        Load(AssetsType.Sticker, name, callback, fallback.LoadSticker);
    }
    
    public void LoadStickerSprite(string name, Action<Sprite> callback)
    {
        Load(AssetsType.StickerSprite, name, callback, fallback.LoadStickerSprite);
    }
    
    public void LoadGallery(string name, Action<Sprite> callback)
    {
        Load(AssetsType.Gallery, name, callback, fallback.LoadGallery);
    }
    
    public void LoadCover(string name, Action<Sprite> callback)
    {
        Load(AssetsType.Cover, name, callback, fallback.LoadCover);
    }

    public void LoadChatFrame(string name, Action<GameObject> callback)
    {
        Load(AssetsType.Chat, name, callback, fallback.LoadChatFrame);
    }

    public void LoadChatFrameSprite(string name, Action<Sprite> callback)
    {
        Load(AssetsType.Chat, name, callback, fallback.LoadChatFrameSprite);
    }

    /// <summary>
    /// LoadChatFrameSprite and this method use the same type and asset class, so a name cached by
    /// either one is returned by the other.
    /// </summary>
    public void LoadChatBackground(string name, Action<Sprite> callback)
    {
        Load(AssetsType.Chat, name, callback, fallback.LoadChatBackground);
    }
    
    public void LoadChatBackgroundV2(string name, Action<Sprite> callback)
    {
        Load(AssetsType.ChatBackground, name, callback, fallback.LoadChatBackgroundV2);
    }
    
    public void LoadChatHeader(string name, Action<Sprite> callback)
    {
        Load(AssetsType.ChatHeader, name, callback, fallback.LoadChatHeader);
    }
    
    public void LoadChatBubbleDecor(string name, Action<Sprite> callback)
    {
        Load(AssetsType.ChatBubbleDecoration, name, callback, fallback.LoadChatBubbleDecor);
    }

    public void LoadRelationIcon(string name, Action<Sprite> callback)
    {
        Load(AssetsType.RelationIcon, name, callback, fallback.LoadRelationIcon);
    }

    public void LoadConfigs(string name, Action<TextAsset> callback)
    {
        // There is no fallback here: a missed config reaches the callback as null and is not
        // cached, so the next request tries the bundle again.
        Load(AssetsType.Configs, name, callback, null);
    }


    private void Load<T>(AssetsType type, string name, Action<T> callback, Action<string, Action<IAssetsCache<T>>> fallback) where T : UnityEngine.Object
    {
        // Example: the name "hero" requested as a Sprite gives the key "hero|UnityEngine.Sprite".
        var key = name + "|" + typeof(T).FullName;
        if (cache[(int)type].TryGetValue(key, out var result))
        {
            // Entries are keyed by name and T, so an entry of another T is never found here.
            var value = result as IAssetsCache<T>;
            // A cache hit answers synchronously with the first asset of the cached result and
            // skips all loading bookkeeping.
            if (value != null)
            {
                callback?.Invoke(value.Result[0]);
                return;
            }
        }

        // A request already in flight only queues its callback. The single bundle load started by
        // the first request serves all of them.
        if (loading[(int)type].ContainsKey(key))
        {
            loading[(int)type][key].Add(callback);
        }
        else
        {
            // The list is created with this callback before the load starts, so requests that
            // arrive while it runs join it instead of starting another load.
            loading[(int)type].Add(key, new List<object>{ callback });

            addressableBundle.Load<T>(AssetsTypePrefix[(int)type] + "/" + name, (result) =>
            {
                // Calls every queued callback with the same asset, casting each one back from
                // object to Action<T> and skipping a null callback. It then removes the entry so
                // the next miss starts a fresh load.
                Action<T> invokeAll = (assetsResult) =>
                {
                    if (loading[(int)type].TryGetValue(key, out var callbacks))
                    {
                        foreach (var action in callbacks)
                        {
                            var realCallback = action as Action<T>;
                            realCallback?.Invoke(assetsResult);
                        }

                        loading[(int) type].Remove(key);
                    }
                };

                if (result != null && result.Data != null)
                {
                    // Dictionary.Add throws if the name is already cached, so the cache must be
                    // filled only once per type, name and T, which the loading list ensures.
                    cache[(int) type].Add(key, new AssetsCache<T>(result.Data));

                    // Waiting callers receive the first asset of the result.
                    invokeAll(result.Data.Result[0]);
                }
                else if (fallback == null)
                {
                    invokeAll(null);
                }
                else
                {
                    // A fallback result is cached under the same key a bundle result would use, so
                    // later requests for this name get it without asking the bundle. A null
                    // fallback result is not cached, so the next request retries.
                    fallback(name, (fallbackResult) =>
                    {
                        if (fallbackResult != null)
                        {
                            cache[(int)type].Add(key, fallbackResult);
                            
                            invokeAll(fallbackResult.Result[0]);
                        }
                        else
                        {
                            invokeAll(null);
                        }
                    });
                }
            });
        }
    }

    /// <summary>
    /// Releases each cached entry whose value matches one of the listed IAssetsCache element types,
    /// using the first match. It then clears every dictionary, so later loads start over from the
    /// bundle. The loading lists are left as they are.
    /// </summary>
    public void Dispose()
    {
        foreach (var dict in cache)
        {
            foreach (var item in dict)
            {
                if (item.Value is IAssetsCache<object> instance)
                {
                    instance.Release();
                }
                else if (item.Value is IAssetsCache<TextAsset> textInstance)
                {
                    textInstance.Release();
                }
                else if (item.Value is IAssetsCache<Sprite> spriteInstance)
                {
                    spriteInstance.Release();
                }
                else if (item.Value is IAssetsCache<GameObject> gameObjInstance)
                {
                    gameObjInstance.Release();
                }
                else if (item.Value is IAssetsCache<AudioClip> audioInstance)
                {
                    audioInstance.Release();
                }
            }
            
            dict.Clear();
        }
    }
}
