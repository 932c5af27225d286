/*
 * Resolves named assets (sprites, audio clips, character prefabs, YAML configs and story files) to
 * paths under a relative Data folder and hands the results to callbacks. Image requests go through
 * LoadSprite, which asks the injected IDataLoader for the file, substitutes a per-type default
 * image from Resources when nothing comes back, and records the result in a per-type name cache
 * that later calls check first. Audio is loaded by a coroutine run on the scene's GameController,
 * with a fallback action for misses. YAML is read as text through the data loader and deserialized
 * with YamlDotNet, while character prefabs come from asset bundles opened directly from disk.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YamlDotNet.Serialization;

public class ToolAssetsLoader : AssetsLoader
{
    /// <summary>
    /// Every file path below is built from this relative root by string concatenation, so folder
    /// constants end in a slash and a name is appended directly, e.g. avatarAssetPath + "a1" gives
    /// "../../Data/assets/Assets/AddressablesAsset/avatar/a1".
    /// </summary>
    private const string dataPath = "../../Data/";

    private const string assetsPath = dataPath + "assets/Assets/AddressablesAsset/";
    private const string storyDataPath = dataPath + "story/";

    private const string avatarAssetPath = assetsPath + "avatar/";
    private const string backgroundAssetPath = assetsPath + "bg/";
    private const string bgmAssetPath = assetsPath + "bgm/";
    private const string soundAssetPath = assetsPath + "sound/";
    private const string cgAssetPath = assetsPath + "cg/";
    private const string chatAssetPath = assetsPath + "chat/";
    private const string chatBackground2Path = assetsPath + "chat/background/";
	private const string chatHeaderPath = assetsPath + "chat/header/";
    private const string chatBubbleDecorPath = assetsPath + "chat/bubble-decoration/";
    private const string relationIconPath = assetsPath + "relation-icon/";
    private const string chatFramePath = assetsPath + "chat";

    private const string galleryAssetPath = assetsPath + "gallery/";
    private const string miniCGAssetPath = assetsPath + "minicg/";
    private const string characterAssetPath = assetsPath + "character/";
    private const string stickerAssetPath = assetsPath + "sticker/";
    private const string coverAssetPath = assetsPath + "cover/";

    private const string configAssetPath = assetsPath + "configs/";

    private const string characterDataPath = configAssetPath + "character.yaml";
    private const string avatarDataPath = configAssetPath + "avatar.yaml";
    private const string galleryDataPath = configAssetPath + "gallery.yaml";
    private const string chatDataPath = configAssetPath + "chat.yaml";

    /// <summary>
    /// These are Resources-folder paths for Resources.Load, not file paths, so they are not
    /// prefixed with dataPath.
    /// </summary>
    private const string soundResourcePath = "Sounds/";
    private const string bgmResourcePath = "BGMs/";

    private const string defaultSoundResourcePath = "default";
    private const string defaultBGMResourcePath = "default";

    private const string chatScreenPath = "NewUI/ChatScreen";

    /// <summary>
    /// Found by name on the first audio load and reused; Unity's null check also reports true after
    /// the object is destroyed, so a destroyed controller is looked up again.
    /// </summary>
    private GameObject game;
    /// <summary>
    /// Performs the actual reads for sprites, text and audio; every asynchronous result in this
    /// class arrives through its callbacks.
    /// </summary>
    private IDataLoader dataLoader;

    /// <summary>
    /// One cache per image type, keyed by the caller's name rather than the full path. Entries
    /// include default sprites substituted for missing files, so a missing image is not retried for
    /// that name, and nothing in this class removes entries.
    /// </summary>
    private readonly Dictionary<string, Sprite> characterCache = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Sprite> avatarCache = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Sprite> stickerCache = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Sprite> cgCache = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Sprite> miniCGCache = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Sprite> backgroundCache = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Sprite> coverCache = new Dictionary<string, Sprite>();

    /// <summary>
    /// The constructor only stores the loader; the GameController lookup is deferred to the first
    /// audio request.
    /// </summary>
    public ToolAssetsLoader(IDataLoader dataLoader)
    {
        this.dataLoader = dataLoader;
    }

    /// <summary>
    /// Wraps an already loaded array as ILoadedAsset; Release is empty, so it frees nothing.
    /// </summary>
    private class ResourcesLoadedAsset<T> : ILoadedAsset<T> where T : UnityEngine.Object
    {
        private readonly T[] result;
        public ResourcesLoadedAsset(T[] result)
        {
            this.result = result;
        }

        public IReadOnlyList<T> Result => result;

        public void Release()
        {
        }
    }

    /// <summary>
    /// Picks which cache LoadSprite writes to and which default image LoadDefaultSprite returns.
    /// Gallery, ChatHeader, ChatBubbleDecor and RelationIcon have neither a cache nor a dedicated
    /// default; ChatBackground shares the bg default but is not cached.
    /// </summary>
    public enum ImageType
    {
        Character,
        Avatar,
        Sticker,
        CG,
        MiniCG,
        Background,
        Gallery,
        Cover,
        ChatBackground,
        ChatHeader,
        ChatFrame,
        ChatBubbleDecor,
        RelationIcon,
    }

    public void LoadAvatar(string name, Action<Sprite> callback)
    {
        // A cache hit invokes the callback synchronously and skips the data loader entirely.
        if (LookupAvatarCache(name, callback)) return;

        LoadSprite(name, avatarAssetPath + name, ImageType.Avatar, callback);
    }
    public void LoadBG(string name, Action<Sprite> callback)
    {
        if (LookupBackgroundCache(name, callback)) return;

        LoadSprite(name, backgroundAssetPath + name, ImageType.Background, callback);
    }
    public void LoadBGM(string name, Action<AudioClip> callback)
    {
        // When the data loader takes the fallback path, the BGM callback receives null rather than
        // a clip.
        LoadAudio(bgmAssetPath + name, callback,
            () =>
            {
                Debug.LogWarning($"File {name} not found");
                Resources.Load<AudioClip>(bgmResourcePath + defaultBGMResourcePath);
                callback?.Invoke(null);
            });
    }
    public void LoadCG(string name, Action<Sprite> callback)
    {
        if (LookupCGCache(name, callback)) return;

        LoadSprite(name, cgAssetPath + name, ImageType.CG, callback);
    }
    public void LoadCharacter(string name, Action<GameObject> callback)
    {
        MonoBehaviourHelper.Instance.StartCoroutine(DoLoadCharacter(name, callback));
    }

    private IEnumerator DoLoadCharacter(string name, Action<GameObject> callback)
    {
        // The name "template" in any letter case returns the built-in prefab from Resources
        // instead of reading a bundle.
        if (name.ToLower().Equals("template"))
        {
            callback.Invoke(Resources.Load<GameObject>("Tool/CharacterTemplate"));
            yield break;
        }

        // This path is resolved against Application.dataPath and climbs three levels, unlike the
        // dataPath constant; the bundle file name is lowercased, while the asset inside is then
        // looked up by the name as given.
        var path = Path.Combine(Application.dataPath, "../../../Data/assets/Assets/AddressablesAsset/character/" + name.ToLower());

        var ab = AssetBundle.LoadFromFile(Path.GetFullPath(path));
        // If the bundle cannot be opened, the callback receives null and the coroutine ends.
        if (ab == null)
        {
            callback?.Invoke(null);
            yield break;
        }

        var prefab = ab.LoadAsset<GameObject>(name);
        // Unload(false) closes the bundle but keeps the loaded prefab alive, so the prefab stays
        // usable and the same bundle file can be opened again on the next call, which Unity
        // refuses while it is still loaded.
        ab.Unload(false);
        callback?.Invoke(prefab);
    }

    public void LoadCharacterSprite(string name, Action<Sprite> callback)
    {
        if (LookupCharacterCache(name, callback)) return;

        LoadSprite(name, characterAssetPath + name, ImageType.Character, callback);
    }
    /// <summary>
    /// Chat backgrounds are not cached, so each call reads the file again.
    /// </summary>
    public void LoadChatBackground(string name, Action<Sprite> callback)
    {
        LoadSprite(name, chatAssetPath + name, ImageType.ChatBackground, callback);
    }
    /// <summary>
    /// Same as LoadChatBackground but reads from the chat/background subfolder, and it shares the
    /// same default image.
    /// </summary>
    public void LoadChatBackgroundV2(string name, Action<Sprite> callback)
    {
        LoadSprite(name, chatBackground2Path + name, ImageType.ChatBackground, callback);
    }
    public void LoadChatFrame(string name, Action<GameObject> callback)
    {
        // Chat frames come synchronously from Resources, not from the Data folder; the callback
        // gets null if no prefab exists at that path.
        var path = "NewUI/Template/Chat/" + name;
        callback.Invoke(Resources.Load<GameObject>(path));
    }

	public void LoadChatFrameSprite(string name, Action<Sprite> callback)
	{
		// ChatFrame sprites fall back to the chatframe default image.
		LoadSprite(name, chatAssetPath + name, ImageType.ChatFrame, callback);
	}

	public void LoadChatHeader(string name, Action<Sprite> callback)
	{
		LoadSprite(name, chatHeaderPath + name, ImageType.ChatHeader, callback);
	}

    public void LoadChatBubbleDecor(string name, Action<Sprite> callback)
    {
        LoadSprite(name, chatBubbleDecorPath + name, ImageType.ChatBubbleDecor, callback);
    }

	public void LoadRelationIcon(string name, Action<Sprite> callback)
	{
		LoadSprite(name, relationIconPath + name, ImageType.RelationIcon, callback);
	}

	public void LoadConfigs(string name, Action<TextAsset> callback)
    {
        var path = configAssetPath + name + ".yaml";
        // An empty file is treated the same as a missing one and yields null.
        dataLoader.LoadTextAsset(path, (result) =>
        {
            if (string.IsNullOrEmpty(result))
            {
                Debug.LogWarning($"File from path => {path} not found");
                callback.Invoke(null);
            }
            else
            {
                // The text is wrapped in a TextAsset created at runtime.
                callback.Invoke(new TextAsset(result));
            }
        });
    }

    public void LoadCover(string name, Action<Sprite> callback)
    {
        if (LookupCoverCache(name, callback)) return;
        
        LoadSprite(name, coverAssetPath + name, ImageType.Cover, callback);
    }

    public void LoadGallery(string name, Action<Sprite> callback)
    {
        // Gallery images bypass every cache and fall back to the generic default.
        LoadSprite(name, galleryAssetPath + name, ImageType.Gallery, callback);
    }
    public void LoadMiniCG(string name, Action<Sprite> callback)
    {
        if (LookupMiniCGCache(name, callback)) return;

        LoadSprite(name, miniCGAssetPath + name, ImageType.MiniCG, callback);
    }
    public void LoadSound(string name, Action<AudioClip> callback)
    {
        // On a miss the sound is retried from the Resources Sounds folder under the same name; the
        // callback receives null only when that also fails.
        LoadAudio(soundAssetPath + name, callback, () =>
        {
            Debug.LogWarning($"Fallback => {name}");
            AudioClip audioClip = Resources.Load<AudioClip>(soundResourcePath + name);
            if (audioClip == null)
            {
                Debug.LogWarning($"File {name} not found");
                audioClip = null;
            }
            callback?.Invoke(audioClip);
        });
    }
    public void LoadSticker(string name, Action<GameObject> callback)
    {
        // The name is ignored; every sticker request returns the same template prefab.
        callback.Invoke(Resources.Load<GameObject>("Tool/StickerTemplate"));
    }

    public void LoadStickerSprite(string name, Action<Sprite> callback)
    {
        if (LookupStickerCache(name, callback)) return;

        LoadSprite(name, stickerAssetPath + name, ImageType.Sticker, callback);
    }

    /// <summary>
    /// Story and library files deserialize to a list of maps, and the character, avatar and gallery
    /// configs below deserialize to arrays of maps. A missing or empty file gives null.
    /// </summary>
    public void LoadStoryData(Action<List<Dictionary<object, object>>> callback)
    {
        this.LoadTextAsset(storyDataPath + "story.yaml", callback);
    }

    public void LoadStoryLibrary(Action<List<Dictionary<object, object>>> callback)
    {
        this.LoadTextAsset(storyDataPath + "library.yaml", callback);
    }

    public void LoadCharacterData(Action<Dictionary<object, object>[]> callback)
    {
        this.LoadTextAsset(characterDataPath, callback);
    }

    public void LoadAvatarData(Action<Dictionary<object, object>[]> callback)
    {
        this.LoadTextAsset(avatarDataPath, callback);
    }

    public void LoadGalleryData(Action<Dictionary<object, object>[]> callback)
    { 
        this.LoadTextAsset(galleryDataPath, callback);
    }

    public void LoadEpisodeData(string fileName, Action<string> callback)
    {
        var path = $"{storyDataPath}{fileName}.yaml";
        dataLoader.LoadTextAsset(path, (result) =>
        {
            // Only null counts as missing here, so an empty file is passed on as an empty string,
            // unlike LoadConfigs.
            if (result != null)
            {
                callback?.Invoke(result);
            }
            else
            {
                Debug.Log("file at " + path + " not found.");
                callback?.Invoke(null);
            }
        });
    }

    public void LoadStoryInfo(Action<SceneToolHomeState.StoryInfo> callback)
    {
        var path = $"{dataPath}storyinfo.yaml";
        dataLoader.LoadTextAsset(path, (res) =>
        {
            // The top level of storyinfo.yaml must be a map. The story name defaults to an empty
            // string, the avatar id defaults to "me", and values are converted with ToString.
            var texts = new DeserializerBuilder().Build().Deserialize<Dictionary<object, object>>(res);
            if (texts != null)
            {
                var name = "";
                var avatar = new SceneToolHomeState.StoryAvatarInfo
                {
                    id = "me",
                };
                if (texts.ContainsKey("name"))
                {
                    name = texts["name"].ToString();
                }
                if (texts.TryGetValue("avatar", out object avatarObj))
                {
                    if (avatarObj is Dictionary<object, object> avatarData)
                    {
                        if (avatarData.TryGetValue("id", out object idStr))
                        {
                            avatar.id = idStr.ToString();
                        }
                        if (avatarData.TryGetValue("name", out object nameStr))
                        {
                            avatar.name = nameStr.ToString();
                        }
                    }
                }
                callback?.Invoke(new SceneToolHomeState.StoryInfo
                {
                    name = name,
                    avatar = avatar
                });
            }
            else
            {
                // Reached when deserialization yields null; the callback is never invoked in that
                // case.
                throw new Exception("LoadStoryInfo failed.");
            }
        });
    }

    public Sprite LoadDefaultSprite(ImageType imageType)
    {
        // An empty string selects the generic default, which types missing from the switch keep.
        // For example, MiniCG loads "Tool/DefaultSprite/mcg_default", while Gallery loads
        // "Tool/DefaultSprite/default".
        var bundleImageType = "";
        switch (imageType)
        {
            case ImageType.Background:
            case ImageType.ChatBackground:
                bundleImageType = "bg";
                break;

            case ImageType.Character:
                bundleImageType = "character";
                break;

            case ImageType.CG:
                bundleImageType = "cg";
                break;

            case ImageType.MiniCG:
                bundleImageType = "mcg";
                break;

            case ImageType.Avatar:
                bundleImageType = "avatar";
                break;

            case ImageType.Sticker:
                bundleImageType = "sticker";
                break;

            case ImageType.Cover:
                bundleImageType = "cover";
                break;

            case ImageType.ChatFrame:
                bundleImageType = "chatframe";
                break;
        }

        var tex = Resources.Load<Texture2D>(string.IsNullOrEmpty(bundleImageType) ? "Tool/DefaultSprite/default" : $"Tool/DefaultSprite/{bundleImageType}_default");
        // A missing default texture makes this method return null, which LoadSprite then passes to
        // the callback and caches.
        if (!tex)
            return null;

        // Each call builds a new sprite over the whole texture with a centred pivot, so every miss
        // creates a separate Sprite object.
        var sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        sprite.name = "default";

        return sprite;
    }

    private void LoadAudio(string path, Action<AudioClip> callback, Action onFallback)
    {
        // Requires a GameObject named GameController with an EditorController in the scene, whose
        // coroutine runner drives the audio load.
        if (game == null)
        {
            game = GameObject.Find("GameController");
        }
        game.GetComponent<EditorController>().StartCoroutine(GetAudioClip(path, callback, onFallback));
    }

    private void LoadSprite(string fileName, string path, ImageType imageType, Action<Sprite> callback)
    {
        // Order matters here: the callback runs before the cache write, and the cache keeps the
        // first sprite stored for a name, so a later result for the same name does not replace it.
        dataLoader.LoadSprite(fileName, path, (sprite) =>
        {
            if (sprite == null)
            {
                sprite = LoadDefaultSprite(imageType);
                Debug.LogWarning($"not found {fileName} at path {path}. load {imageType} default image");
            }

            callback?.Invoke(sprite);
            // The early returns only skip the Add, because the callback has already run.
            switch(imageType)
            {
                case ImageType.Character:
                    if (characterCache.ContainsKey(fileName)) return;
                    characterCache.Add(fileName, sprite);
                    break;

                case ImageType.Avatar:
                    if (avatarCache.ContainsKey(fileName)) return;
                    avatarCache.Add(fileName, sprite);
                    break;

                case ImageType.Background:
                    if (backgroundCache.ContainsKey(fileName)) return;
                    backgroundCache.Add(fileName, sprite);
                    break;

                case ImageType.CG:
                    if (cgCache.ContainsKey(fileName)) return;
                    cgCache.Add(fileName, sprite);
                    break;

                case ImageType.MiniCG:
                    if (miniCGCache.ContainsKey(fileName)) return;
                    miniCGCache.Add(fileName, sprite);
                    break;

                case ImageType.Sticker:
                    if (stickerCache.ContainsKey(fileName)) return;
                    stickerCache.Add(fileName, sprite);
                    break;

                case ImageType.Cover:
                    if (coverCache.ContainsKey(fileName)) return;
                    coverCache.Add(fileName, sprite);
                    break;

                case ImageType.ChatFrame:
                    if (!coverCache.ContainsKey(fileName)) coverCache.Add(fileName, sprite);
                    break;
            }
        });
    }

    /// <summary>
    /// T is whatever shape the callback expects, e.g. List&lt;Dictionary&lt;object, object&gt;&gt;.
    /// Null or empty text yields default(T), which is null for these reference types, and a new
    /// deserializer is built on each call.
    /// </summary>
    private void LoadTextAsset<T>(string path, Action<T> callback)
    {
        dataLoader.LoadTextAsset(path, (textData) =>
        {
            if (!string.IsNullOrEmpty(textData))
            {
                callback.Invoke(new DeserializerBuilder().Build().Deserialize<T>(textData));
            }
            else
            {
                Debug.LogWarning($"File from path => {path} not found");
                callback.Invoke(default(T));
            }
        });
    }

    /// <summary>
    /// Wraps the data loader's routine so it can be started with StartCoroutine on the controller.
    /// </summary>
    private IEnumerator GetAudioClip(string path, Action<AudioClip> callback, Action onFallback)
    {
        yield return dataLoader.GetAudioClip(path, callback, onFallback);
    }

    /// <summary>
    /// On a hit the callback runs synchronously with the stored sprite, which may be a default one,
    /// and true tells the caller to stop; a null callback still counts as a hit.
    /// </summary>
    private bool LookupImageCache(Dictionary<string, Sprite> cache, string key, Action<Sprite> callback)
    {
        if (cache.ContainsKey(key))
        {
            callback?.Invoke(cache[key]);
            return true;
        }

        return false;
    }

    private bool LookupCharacterCache(string key, Action<Sprite> callback) => LookupImageCache(characterCache, key, callback);
    private bool LookupAvatarCache(string key, Action<Sprite> callback) => LookupImageCache(avatarCache, key, callback);
    private bool LookupStickerCache(string key, Action<Sprite> callback) => LookupImageCache(stickerCache, key, callback);
    private bool LookupCGCache(string key, Action<Sprite> callback) => LookupImageCache(cgCache, key, callback);
    private bool LookupMiniCGCache(string key, Action<Sprite> callback) => LookupImageCache(miniCGCache, key, callback);
    private bool LookupBackgroundCache(string key, Action<Sprite> callback) => LookupImageCache(backgroundCache, key, callback);
    private bool LookupCoverCache(string key, Action<Sprite> callback) => LookupImageCache(coverCache, key, callback);

    /// <summary>
    /// Holds no cleanup, so the caches and the GameController reference remain until the loader
    /// itself is released.
    /// </summary>
    public void Dispose()
    {
    }

}
