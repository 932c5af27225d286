/*
 * Collects the assets that a list of room commands will need and loads them ahead of time into a
 * keyed cache, then signals when all of them are done. Preload maps each command type to one or
 * more Load calls. Load skips keys already cached, picks the loader method for the asset type, and
 * registers the request with a ParallelLoader. When each request finishes, its result goes into
 * the dictionary under "paramName-name". Get reads that dictionary back by the same pair. Entries
 * stay until Clear, so later Preload calls reuse what earlier ones loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// "me" as a character or avatar name is replaced by avatarId when one was given. Without one, "me"
/// is looked up as it stands.
/// </summary>
public class RoomResourcePreloader
{
    private readonly AssetsLoader assetsLoader;
    private readonly AssetsConfig assetsConfig;
    private readonly string avatarId;
    /// <summary>
    /// Cache of loaded assets, keyed by MakeKey(paramName, name). Values are Sprite, AudioClip or
    /// GameObject depending on the asset type. Get casts them back.
    /// </summary>
    private readonly Dictionary<string, object> data = new();

    /// <summary>
    /// Progress callback of the most recent Preload call. Load reads it when it builds each proxy,
    /// so Preload must set it before the command loop.
    /// </summary>
    private Action<float> OnLoadedCallback;

    /// <summary>
    /// OnLoading fires at the start of each Preload. OnLoaded fires once that call's ParallelLoader
    /// has finished waiting, just before the caller's callback.
    /// </summary>
    public event Action OnLoading;
    public event Action OnLoaded;

    public RoomResourcePreloader(AssetsLoader assetsLoader, AssetsConfig assetsConfig)
    {
        this.assetsLoader = assetsLoader;
        this.assetsConfig = assetsConfig;
    }

    /// <summary>
    /// Use this overload when "me" should map to the player's own avatar. The other constructor
    /// leaves avatarId null, so "me" stays as it is.
    /// </summary>
    public RoomResourcePreloader(AssetsLoader assetsLoader, AssetsConfig assetsConfig, string avatarId) : this(
        assetsLoader, assetsConfig)
    {
        this.avatarId = avatarId;
    }

    /// <summary>
    /// Commands that have no matching case below are skipped. Several command types share a
    /// paramName (for example "Image" for on-exit images, chat images, conclusion and light-novel
    /// images), so an image already cached under one type is not loaded again for another.
    /// </summary>
    public void Preload(List<RoomCommand.ICommand> commands, Action preloadedCallback, Action<float> onAssetLoaded = null)
    {
        OnLoading?.Invoke();
        OnLoadedCallback = onAssetLoaded;
        var parallelLoader = new ParallelLoader();
        foreach (var command in commands)
        {
            switch (command)
            {
                case RoomCommand.ImageOnExit cast:
                {
                    foreach (var img in cast.Image)
                    {
                        Load(AssetsType.CG, "Image", img, parallelLoader);
                    }

                    break;
                }
                // Music, BG, FG, FGMini, NovelImage and ChatBG commands are only loaded when they
                // are not empty. Sound commands have no such check.
                case RoomCommand.MusicCommand { IsEmpty: false } cast:
                    Load(AssetsType.BGM, "Music", cast.Music, parallelLoader);
                    break;
                case RoomCommand.SoundCommand cast:
                    Load(AssetsType.Sound, "Sound", cast.Sound, parallelLoader);
                    break;
                case RoomCommand.BGCommand { IsEmpty: false } cast:
                    Load(AssetsType.BG, "BG", cast.BG, parallelLoader);
                    break;
                case RoomCommand.FGCommand { IsEmpty: false } cast:
                    Load(AssetsType.BG, "FG", cast.FG, parallelLoader);
                    break;
                case RoomCommand.FGMiniCommand { IsEmpty: false } cast:
                    Load(AssetsType.CG, "FGMini", cast.FGMini, parallelLoader);
                    break;
                case RoomCommand.NovelImageCommand { IsEmpty: false } cast:
                    Load(AssetsType.MiniCG, "Image", cast.Image, parallelLoader);
                    break;
                case RoomCommand.CGCommand cast:
                {
                    if (!cast.IsEmpty)
                    {
                        Load(AssetsType.CG, "CG", cast.CG, parallelLoader);
                    }

                    // Sound and music on a CG command are skipped when null, empty or equal to
                    // "empty" in any letter case.
                    if (!string.IsNullOrEmpty(cast.Sound) && !cast.Sound.ToLower().Equals("empty"))
                    {
                        Load(AssetsType.Sound, "Sound", cast.Sound, parallelLoader);
                    }

                    if (!string.IsNullOrEmpty(cast.Music) && !cast.Music.ToLower().Equals("empty"))
                    {
                        Load(AssetsType.BGM, "Music", cast.Music, parallelLoader);
                    }

                    break;
                }
                case RoomCommand.NovelCharacterCommand { IsEmpty: false } cast:
                {
                    var character = cast.Character;
                    // Only the exact lower-case string "me" is replaced.
                    if (character.Equals("me"))
                    {
                        //Override character to my avatar
                        character = string.IsNullOrEmpty(avatarId) ? character : avatarId;
                    }

                    var characterData = assetsConfig.GetCharacterData(character);
                    // Animated characters load their model directly. Others load the asset named
                    // "template" but cache it under the model's key. The pose is then loaded as a
                    // sprite named "model-act", for example "hero-smile" for model "hero" and Act
                    // "smile". It is only loaded if the character data lists that Act.
                    if (characterData.HaveAnimation)
                    {
                        Load(AssetsType.Character, "Character", characterData.Model, parallelLoader);
                    }
                    else
                    {
                        Load(AssetsType.Character, "Character", characterData.Model, parallelLoader, "template");

                        if (characterData.Action.Contains(cast.Act))
                        {
                            var load = $"{characterData.Model}-{cast.Act}";
                            Load(AssetsType.CharacterSprite, "Act", load, parallelLoader);
                        }
                    }

                    break;
                }
                case RoomCommand.ChatStickerCommand cast:
                {
                    Load(AssetsType.Avatar, "Avatar", cast.Avatar, parallelLoader);

                    // The avatar is loaded first under its own key. If the sticker is not
                    // animated, the "template" object is cached under the sticker's key, and the
                    // sticker's sprite is cached under "Avatar-sticker".
                    var animateSticker = assetsConfig.GetAnimateSticker(cast.Avatar, avatarId);
                    if (assetsConfig.IsAnimateSticker(animateSticker, cast.Sticker))
                    {
                        Load(AssetsType.Sticker, "Sticker", cast.Sticker, parallelLoader);
                    }
                    else
                    {
                        Load(AssetsType.Sticker, "Sticker", cast.Sticker, parallelLoader, "template");
                        Load(AssetsType.StickerSprite, "Avatar", cast.Sticker, parallelLoader);
                    }

                    break;
                }
                case RoomCommand.ChatImageCommand cast:
                    Load(AssetsType.Avatar, "Avatar", cast.Avatar, parallelLoader);
                    Load(AssetsType.CG, "Image", cast.Image, parallelLoader);
                    break;
                case RoomCommand.ChatSystemMessageCommand cast:
                    Load(AssetsType.ChatFrame, "Frame", cast.Frame, parallelLoader);
                    break;
                case RoomCommand.ChatMessageCommand cast:
                {
                    Load(AssetsType.Avatar, "Avatar", cast.Avatar, parallelLoader);

                    // The default frame is always loaded: "default-me" when the avatar is "me",
                    // otherwise "default". A frame named "default" or "default-me" then needs
                    // nothing more.
                    var defaultFrameName = $"default{(cast.Avatar == "me" ? "-me" : "")}";
                    Load(AssetsType.ChatFrame, "Frame", defaultFrameName, parallelLoader);

                    if (cast.Frame.Equals("default") || cast.Frame.Equals("default-me"))
                    {
                        //skip
                        break;
                    }

                    // Frames that the config marks as objects load as GameObjects. All others load
                    // as sprites. Both are cached under "Frame-name".
                    if (assetsConfig.IsChatFrameObject(cast.Frame))
                    {
                        Load(AssetsType.ChatFrame, "Frame", cast.Frame, parallelLoader);
                    }
                    else
                    {
                        Load(AssetsType.ChatFrameSprite, "Frame", cast.Frame, parallelLoader);
                    }

                    break;
                }
                case RoomCommand.ChatChoiceCommand cast:
                    Load(AssetsType.Avatar, "Avatar", cast.Avatar, parallelLoader);
                    break;
                case RoomCommand.ConclusionImageCommand cast:
                    Load(AssetsType.CG, "Image", cast.Image, parallelLoader);
                    break;
                case RoomCommand.ConclusionMessageCommand cast:
                    Load(AssetsType.Chat, "Frame", cast.Frame, parallelLoader);
                    break;
                case RoomCommand.ChatBG { IsEmpty: false } cast:
                    Load(AssetsType.BG, "BG", cast.BG, parallelLoader);
                    break;
                case RoomCommand.OverrideAvatarCommand cast:
                    Load(AssetsType.Avatar, "Avatar", cast.Avatar, parallelLoader);
                    break;
                case RoomCommand.LightNovelImgCommand cast:
                    Load(AssetsType.CG, "Image", cast.Image, parallelLoader);
                    break;
            }
        }

        //Wait for all loading task complete, then invoke callback
        parallelLoader.Wait(() =>
        {
            OnLoaded?.Invoke();
            preloadedCallback?.Invoke();
        });
    }

    /// <summary>
    /// Returns default(T) when the key is missing or holds another type, and logs an error in
    /// either case. Callers must use the same paramName and name that were used to load the asset.
    /// </summary>
    public T Get<T>(string paramName, string path)
    {
        if (data.TryGetValue(MakeKey(paramName, path), out var o))
        {
            if (o is T value)
            {
                return value;
            }
            
            Debug.LogErrorFormat("{0} {1} not invid type", paramName, path);
        }
        
        Debug.LogErrorFormat("{0} {1} not found", paramName, path);
        return default;
    }

    public void Clear()
    {
        data.Clear();
    }

    /// <summary>
    /// Null results are not stored, so a failed load leaves the key absent. A later Preload can
    /// then request it again.
    /// </summary>
    private void AddToData<T>(T value, string paramName, string name)
    {
        if (value == null)
        {
            return;
        }

        var key = MakeKey(paramName, name);
        // Keys are only recorded when a load finishes. Two requests for one key in the same
        // Preload both reach the loader, and the first result to arrive is kept.
        if (!data.ContainsKey(key))
        {
            data.Add(key, value);
        }
    }

    /// <summary>
    /// For example ("Image", "cg01") gives "Image-cg01".
    /// </summary>
    private string MakeKey(string param, string name)
    {
        return $"{param}-{name}";
    }

    /// <summary>
    /// Keyed by paramName and name. overrideName, when set, changes only which asset is fetched and
    /// not the cache key.
    /// </summary>
    private void Load(AssetsType type, string paramName, string name, ParallelLoader pl, string overrideName = "")
    {
        if (CheckExist(paramName, name))
        {
            return;
        }

        var assetToLoad = !string.IsNullOrEmpty(overrideName) ? overrideName : name;

        switch (type)
        {
            case AssetsType.Avatar:
                // Avatars resolve "me" and look up their sprite name through the config, so they
                // bypass assetToLoad.
                LoadAvatar(name, paramName, pl);
                break;
            case AssetsType.BG:
                assetsLoader.LoadBG(assetToLoad, pl.NewCallbackProxy<Sprite>(x => AddToData(x, paramName, name), 
                    OnLoadedCallback));
                break;
            case AssetsType.BGM:
                assetsLoader.LoadBGM(assetToLoad, pl.NewCallbackProxy<AudioClip>(x => AddToData(x, paramName, name), 
                    OnLoadedCallback));
                break;
            case AssetsType.CG:
                assetsLoader.LoadCG(assetToLoad, pl.NewCallbackProxy<Sprite>(x => AddToData(x, paramName, name), 
                    OnLoadedCallback));
                break;
            case AssetsType.MiniCG:
                assetsLoader.LoadMiniCG(assetToLoad, pl.NewCallbackProxy<Sprite>(x => AddToData(x, paramName, name), 
                    OnLoadedCallback));
                break;
            case AssetsType.Character:
                assetsLoader.LoadCharacter(assetToLoad, pl.NewCallbackProxy<GameObject>(x => AddToData(x, paramName, name), 
                    OnLoadedCallback));
                break;
            case AssetsType.CharacterSprite:
                assetsLoader.LoadCharacterSprite(assetToLoad, pl.NewCallbackProxy<Sprite>(x => AddToData(x, paramName, name), 
                    OnLoadedCallback));
                break;
            case AssetsType.Sound:
                assetsLoader.LoadSound(assetToLoad, pl.NewCallbackProxy<AudioClip>(x => AddToData(x, paramName, name), 
                    OnLoadedCallback));
                break;
            case AssetsType.Sticker:
                assetsLoader.LoadSticker(assetToLoad, pl.NewCallbackProxy<GameObject>(x => AddToData(x, paramName, name), 
                    OnLoadedCallback));
                break;
            case AssetsType.StickerSprite:
                assetsLoader.LoadStickerSprite(assetToLoad, pl.NewCallbackProxy<Sprite>(x => AddToData(x, paramName, name),
                    OnLoadedCallback));
                break;
            case AssetsType.ChatFrame:
                assetsLoader.LoadChatFrame(assetToLoad, pl.NewCallbackProxy<GameObject>(x => AddToData(x, paramName, name),
                    OnLoadedCallback));
                break;
            case AssetsType.ChatFrameSprite:
                assetsLoader.LoadChatFrameSprite(assetToLoad, pl.NewCallbackProxy<Sprite>(x => AddToData(x, paramName, name),
                    OnLoadedCallback));
                break;
            default:
                // Reached for asset types that have no loader branch here. Nothing is requested,
                // so nothing is cached.
                Debug.LogWarning($"Unhandled AssetsType: {type} for asset: {name}");
                break;
        }
    }

    private bool CheckExist(string paramName, string name)
    {
        return data.ContainsKey(MakeKey(paramName, name));
    }

    /// <summary>
    /// The result is cached under the resolved id. With avatarId set, "me" is stored as "Avatar-"
    /// plus that id.
    /// </summary>
    private void LoadAvatar(string key, string paramName, ParallelLoader pl)
    {
        var keyId = key;
        if (key.Equals("me"))
        {
            //Override character to my avatar
            keyId = string.IsNullOrEmpty(avatarId) ? key : avatarId;
        }

        var avatarData = assetsConfig.GetAvatarData(keyId);

        // No progress callback is passed, so avatar loads do not report progress.
        assetsLoader.LoadAvatar(avatarData.Sprite, pl.NewCallbackProxy<Sprite>(x => AddToData(x, paramName, keyId), null));
    }

    /// <summary>
    /// Loads the corner decorations of both the "me" and the "other" bubble from the chat theme,
    /// skipping corners with no name. These loads do not go through a ParallelLoader, so no Preload
    /// waits for them.
    /// </summary>
    public void LoadChatBubbleDecors()
    {
        var chatThemeData = assetsConfig.GetChatThemeData();
        var bubbles = chatThemeData.Bubbles;

        if (!string.IsNullOrEmpty(bubbles.MeBubble.Decoration.TopLeft))
        {
            LoadBubbleDecor("TopLeft", bubbles.MeBubble.Decoration.TopLeft);
        }

        bubbles = chatThemeData.Bubbles;
        if (!string.IsNullOrEmpty(bubbles.MeBubble.Decoration.TopRight))
        {
            LoadBubbleDecor("TopRight", bubbles.MeBubble.Decoration.TopRight);
        }

        bubbles = chatThemeData.Bubbles;
        if (!string.IsNullOrEmpty(bubbles.MeBubble.Decoration.BottomLeft))
        {
            LoadBubbleDecor("BottomLeft", bubbles.MeBubble.Decoration.BottomLeft);
        }

        bubbles = chatThemeData.Bubbles;
        if (!string.IsNullOrEmpty(bubbles.MeBubble.Decoration.BottomRight))
        {
            LoadBubbleDecor("BottomRight", bubbles.MeBubble.Decoration.BottomRight);
        }

        bubbles = chatThemeData.Bubbles;
        if (!string.IsNullOrEmpty(bubbles.OtherBubble.Decoration.TopLeft))
        {
            LoadBubbleDecor("TopLeft", bubbles.OtherBubble.Decoration.TopLeft);
        }

        bubbles = chatThemeData.Bubbles;
        if (!string.IsNullOrEmpty(bubbles.OtherBubble.Decoration.TopRight))
        {
            LoadBubbleDecor("TopRight", bubbles.OtherBubble.Decoration.TopRight);
        }

        bubbles = chatThemeData.Bubbles;
        if (!string.IsNullOrEmpty(bubbles.OtherBubble.Decoration.BottomLeft))
        {
            LoadBubbleDecor("BottomLeft", bubbles.OtherBubble.Decoration.BottomLeft);
        }

        bubbles = chatThemeData.Bubbles;
        if (!string.IsNullOrEmpty(bubbles.OtherBubble.Decoration.BottomRight))
        {
            LoadBubbleDecor("BottomRight", bubbles.OtherBubble.Decoration.BottomRight);
        }
    }

    /// <summary>
    /// Cached under the corner name and the decor key, for example "TopLeft-star". Me and other
    /// bubbles that use the same decor for a corner share one entry.
    /// </summary>
    private void LoadBubbleDecor(string paramName, string key)
    {
        assetsLoader.LoadChatBubbleDecor(key, x => AddToData(x, paramName, key));
    }
}
