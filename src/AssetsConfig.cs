/*
 * Loads YAML configuration text for characters, avatars, stickers, gallery entries, chat themes
 * and chat frame objects into in-memory lookup tables, and answers lookups against them. Each
 * loader gets text through the assets loader, parses it with YamlDotNet into untyped dictionaries
 * and fills its table. It then returns its completion action to ReadData, so that action runs only
 * after parsing succeeds. Some configs fall back to a global addressable asset when the assets
 * loader has none; others pass null and are skipped. LoadChatConfig hands five loaders and one
 * final callback to a LoadQueue, LoadNovelConfig runs only the character loader, and LoadGallery
 * is called on its own. The getters are meant for use after the matching loader finishes: the
 * gallery, avatar, sticker and character getters fall back to a default entry, log a warning, and
 * throw when even that entry is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Pritaza;
using UnityEngine;
using YamlDotNet.Serialization;

/// <summary>
/// Each instance owns its tables. Every loader inserts with Dictionary.Add, so running the same
/// loader twice on one instance throws on the first repeated key instead of refreshing the data.
/// </summary>
public class AssetsConfig
{
    /// <summary>
    /// One gallery item. LoadGallery sets Type from whichever item key it used: image gives IMAGE,
    /// cg gives BACKGROUND and mini_cg gives MINICG. Image is that key's value and Thumb is the
    /// thumbnail name derived from it.
    /// </summary>
    public struct ImageWithThumb
    {
        public enum ImageType
        {
            NONE, IMAGE, MINICG, BACKGROUND
        }

        public ImageType Type { get; }
        public string Thumb { get; }
        public string Image { get; }

        public ImageWithThumb(ImageType type, string thumb, string image)
        {
            Type = type;
            Thumb = thumb;
            Image = image;
        }
    }
    
    /// <summary>
    /// LoadGallery fills Title from the entry's title key and Image from its image key. Collection
    /// keeps the collect items in file order. LoadGallery also adds a fallback entry whose three
    /// strings are all default and whose collection is empty.
    /// </summary>
    public struct GalleryData
    {
        public string Label { get; }
        public string Title { get; }
        public string Image { get; }
        public List<ImageWithThumb> Collection { get; }

        public GalleryData(string label, string title, string image, List<ImageWithThumb> collection)
        {
            Label = label;
            Title = title;
            Image = image;
            Collection = collection;
        }
    }

    /// <summary>
    /// Name is already resolved for the language passed to LoadAvatar. Showing another language
    /// therefore needs a fresh load into an empty table.
    /// </summary>
    public struct AvatarData
    {
        public string Key { get; }
        public string Name { get; }
        public string Sprite { get; }

        public AvatarData(string key, string name, string sprite)
        {
            Key = key;
            Name = name;
            Sprite = sprite;
        }
    }

    /// <summary>
    /// Stickers holds the names listed under one avatar's stickers key. In default(AnimateSticker)
    /// this set is null, which is why IsAnimateSticker checks for the default value before calling
    /// Contains.
    /// </summary>
    public struct AnimateSticker
    {
        public string Key { get; }
        public HashSet<string> Stickers { get; }

        public AnimateSticker(string key, HashSet<string> stickers)
        {
            Key = key;
            Stickers = stickers;
        }
    }

    /// <summary>
    /// Both colors are converted from hex text by HtmlColorToColor at load time. Action holds the
    /// action list's items as strings and is empty when the action value was not a sequence.
    /// </summary>
    public struct CharacterData
    {
        public string Key { get; }
        public string Name { get; }
        public string Model { get; }
        public HashSet<string> Action { get; }
        public Color MessageColor { get; }
        public Color NameBGColor { get; }
        public bool HaveAnimation { get; }

        public CharacterData(string key, string name, string model, HashSet<string> action, Color msgColor, Color namebgColor, bool haveAnimation)
        {
            Key = key;
            Name = name;
            Model = model;
            Action = action;
            MessageColor = msgColor;
            NameBGColor = namebgColor;
            HaveAnimation = haveAnimation;
        }
    }

    /// <summary>
    /// Built by ReadChatThemeData from one YAML mapping. Error is the only settable member. It is
    /// set to true only on the fallback theme made when that mapping is null, and LoadChatThemeV2
    /// leaves such themes out of its table.
    /// </summary>
    public struct ChatThemeData
    {
        public string Name { get; }
        public string ScreenType { get; }
        public HeaderData Header { get; }
        public BubbleDatas Bubbles { get; }
        public ChoiceColorData ChoiceColor { get; }
        public string Background { get; }
        public bool Error { get; set; }

        public ChatThemeData(string name, string screenType, HeaderData header, BubbleDatas bubbleDatas, ChoiceColorData choiceColorData, string background)
        {
            Name = name;
            ScreenType = screenType;
            Header = header;
            ChoiceColor = choiceColorData;
            Background = background;
            Bubbles = bubbleDatas;
            Error = false;
        }
        
        public struct HeaderData
        {
            /// <summary>
            /// สีพื้นหลัง
            /// </summary>
            public string Color { get; }
            /// <summary>
            /// อัลฟ่าของสีพื้นหลัง
            /// </summary>
            public float Alpha { get; }
            /// <summary>
            /// ชื่อไฟล์รูปภาพ
            /// </summary>
            public string ImageName { get; }
            /// <summary>
            /// เวลา header ไม่ใช้รูป (ImageName == null) จะใช้ตอนนี้
            /// </summary>
            public HeaderButtonComponentData HeaderButtonComponent { get; }

            /// <summary>
            /// Alpha arrives as an integer from 0 to 255 and is clamped, then divided by 255: 255
            /// gives 1.0 and 128 gives about 0.502. GetHeaderData already rejects values outside
            /// that range before calling this.
            /// </summary>
            public HeaderData(string color, string imageName, int alpha, HeaderButtonComponentData headerComponent)
            {
                this.Color = color;
                this.ImageName = imageName;
                this.HeaderButtonComponent = headerComponent;
                this.Alpha = Mathf.Clamp(alpha, 0, 255) / 255f;
            }
        }

        public struct HeaderButtonData
        {
            public string Image;
            public string Color;

            /// <summary>
            /// Color starts as white. readButtonData overwrites Color or Image only when the YAML
            /// supplies them.
            /// </summary>
            public HeaderButtonData(string image)
            {
                this.Image = image;
                Color = "#FFFFFF";
            }
        }

        /// <summary>
        /// HeaderText receives the header_components text value, or #FFFFFF when the theme gives
        /// none. The five buttons come from readButtonData.
        /// </summary>
        public struct HeaderButtonComponentData
        {
            public string HeaderText;
            public HeaderButtonData BackButton;
            public HeaderButtonData ExitButton;
            public HeaderButtonData PlayButton;
            public HeaderButtonData PauseButton;
            public HeaderButtonData SkipButton;

            public HeaderButtonComponentData(string headerText, 
                HeaderButtonData backButton, HeaderButtonData exitButton, 
                HeaderButtonData playButton, HeaderButtonData pauseButton, HeaderButtonData skipButton)
            {
                this.HeaderText = headerText;

                this.BackButton = backButton;
                this.ExitButton = exitButton;
                this.PlayButton = playButton;
                this.PauseButton = pauseButton;
                this.SkipButton = skipButton;
            }
        }

        public struct ChoiceColorData
        {
            /// <summary>
            /// ไฮไลท์สีตัวอักษร
            /// </summary>
            public string HighlightChoice;
            /// <summary>
            /// สีตัวอักษรที่มีกดไปแล้ว
            /// </summary>
            public string SelectChoice;

            public ChoiceColorData(string highlightChoice, string selectChoice)
            {
                HighlightChoice = highlightChoice;
                SelectChoice = selectChoice;
            }
        }

        public struct MessageColorData
        {
            public string Frame { get; }
            public string Text { get; }

            public MessageColorData(string frame, string text)
            {
                Frame = frame;
                Text = text;
            }
        }

        /// <summary>
        /// The constructor takes nameColor first, ahead of the frame and text colors, so its
        /// argument order differs from the property order above.
        /// </summary>
        public struct ChatBubbleData {
            /// <summary>
            /// สี Frame
            /// </summary>
            public string FrameColor { get; }
            /// <summary>
            /// สี Text
            /// </summary>
            public string TextColor { get; }
            /// <summary>
            /// ลูกเล่น
            /// </summary>
            public BubbleDecoration Decoration { get; }

            public string NameColor { get; }

            public ChatBubbleData(string nameColor, string frameColor, string textColor, BubbleDecoration bubbleDecor)
            {
                this.FrameColor = frameColor;
                this.TextColor = textColor;
                this.Decoration = bubbleDecor;
                this.NameColor = nameColor;
            }
        }

        /// <summary>
        /// ReadChatThemeData builds MeBubble from the me colors and the Side.Right decoration, and
        /// OtherBubble from the other colors and the Side.Left decoration.
        /// </summary>
        public struct BubbleDatas {
            /// <summary>
            /// ข้อมูลของ"Me"
            /// </summary>
            public ChatBubbleData MeBubble;
            /// <summary>
            /// ข้อมูลของ "Other"
            /// </summary>
            public ChatBubbleData OtherBubble;
            public BubbleDatas(ChatBubbleData me, ChatBubbleData other)
            {
                MeBubble = me;
                OtherBubble = other;
            }
        }

        /// <summary>
        /// Each corner holds the name given under bubble_decorations, or the text default when the
        /// theme does not set that corner.
        /// </summary>
        public struct BubbleDecoration
        {
            public string TopLeft;
            public string TopRight;
            public string BottomLeft;
            public string BottomRight;
        }
    }

    /// <summary>
    /// The source of config text for both LoadDatabaseFile overloads.
    /// </summary>
    private readonly AssetsLoader assetsLoader;
    /// <summary>
    /// Used only by LoadDatabaseFileFromGlobal, which is the fallback for a required config that
    /// assetsLoader did not find.
    /// </summary>
    private AddressableBundleInternal addressable;
    /// <summary>
    /// The theme from the single-mapping chat config. GetChatThemeData returns it for an empty key
    /// and as its last fallback.
    /// </summary>
    private ChatThemeData chatTheme;
    private readonly Dictionary<string, AvatarData> avatar = new Dictionary<string, AvatarData>();
    private readonly Dictionary<string, AnimateSticker> sticker = new Dictionary<string, AnimateSticker>();
    private readonly Dictionary<string, CharacterData> character = new Dictionary<string, CharacterData>();
    private readonly Dictionary<string, GalleryData> gallery = new Dictionary<string, GalleryData>();
    /// <summary>
    /// Frame names in file order. Duplicates are kept, and lookups are exact linear matches.
    /// </summary>
    private readonly List<string> chatFrames = new List<string>();
    /// <summary>
    /// Themes from chat-theme, keyed by each theme's name.
    /// </summary>
    private readonly Dictionary<string, ChatThemeData> chatThemes = new Dictionary<string, ChatThemeData>();
    
    /// <summary>
    /// Nothing is loaded here; every table stays empty until its loader runs.
    /// </summary>
    public AssetsConfig(AssetsLoader assetsLoader, AddressableBundleInternal internalBundle)
    {
        this.assetsLoader = assetsLoader;
        addressable = internalBundle;
    }

    /// <summary>
    /// Novel mode needs only the character table. The callback is passed on unchanged as that
    /// loader's completion.
    /// </summary>
    public void LoadNovelConfig(string language, Action callback)
    {
        LoadCharacter(language, callback);
    }
    
    /// <summary>
    /// The avatar loader also needs the language, so it is wrapped in a lambda to fit the
    /// Action&lt;Action&gt; shape that the other four method groups already have. The list order is
    /// the order handed to LoadQueue.
    /// </summary>
    public void LoadChatConfig(string language, Action callback)
    {
        var arg = new List<Action<Action>>
        {
            onComp => LoadAvatar(language, onComp),
            LoadSticker,
            LoadChatTheme,
            LoadChatThemeV2,
            LoadChatFrame,
        };

        var loadQueue = new LoadQueue(arg, callback);
        loadQueue.StartLoad();
    }

    /// <summary>
    /// Fallback example: if label ep3 is missing and a default exists, this logs a warning and
    /// returns the default entry with its empty collection. That default exists only after
    /// LoadGallery has finished. A null label makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public GalleryData GetGallery(string label)
    {
        if (!gallery.TryGetValue(label, out var galleryData))
        {
            if (!gallery.TryGetValue("default", out galleryData))
            {
                throw new Exception("gallery data " + label + " not found");
            }

            Debug.LogWarningFormat("gallery data {0} not found", label);
        }
        
        return galleryData;
    }
    
    /// <summary>
    /// LoadAvatar adds no default entry of its own. The fallback therefore works only if the avatar
    /// YAML contains an entry whose avatar key is default; otherwise any unknown key throws.
    /// </summary>
    public AvatarData GetAvatarData(string key)
    {
        if (!avatar.TryGetValue(key, out var avatarData))
        {
            if (!avatar.TryGetValue("default", out avatarData))
            {
                throw new Exception("avatar data " + key + " not found");
            }

            Debug.LogWarningFormat("avatar data {0} not found", key);
        }
        
        return avatarData;
    }
    
    /// <summary>
    /// The key me is replaced by the avatarId when one is given. For example, key me with avatarId
    /// a2 looks up a2, while a null or empty avatarId keeps me. A finished LoadSticker always
    /// leaves a default entry with an empty set, so an unknown key returns that entry instead of
    /// throwing.
    /// </summary>
    public AnimateSticker GetAnimateSticker(string key, string avatarId)
    {
        string key2use = key;
        if (key.Equals("me"))
        {
            key2use = string.IsNullOrEmpty(avatarId) ? key : avatarId;
        }
      
        if (!sticker.TryGetValue(key2use, out var slipData))
        {
            if (!sticker.TryGetValue("default", out slipData))
            {
                throw new Exception("animate sticker data " + key2use + " not found");
            }

            Debug.LogWarningFormat("animate sticker data {0} not found", key2use);
        }
        
        return slipData;
    }

    /// <summary>
    /// Comparing against default(AnimateSticker) protects the Contains call, because that value's
    /// Stickers set is null. The parameter named sticker hides the sticker field inside this
    /// method.
    /// </summary>
    public bool IsAnimateSticker(AnimateSticker data, string sticker)
    {
        // Check empty struct
        if (data.Equals(default(AnimateSticker)))
        {
            return false;
        }
        
        return data.Stickers.Contains(sticker);
    }

    /// <summary>
    /// Exact, case-sensitive match against the frame list. It returns false for every key when the
    /// chat-frame-object config was absent or had no frames sequence.
    /// </summary>
    public bool IsChatFrameObject(string key)
    {
        return chatFrames.Contains(key);
    }

    /// <summary>
    /// If LoadChatTheme has not run, this returns default(ChatThemeData), whose strings are null.
    /// </summary>
    public ChatThemeData GetChatThemeData()
    {
        return chatTheme;
    }

    /// <summary>
    /// Lookup order is: an empty key gives the old chatTheme, then an exact theme name, then a
    /// chat-theme entry named default, then chatTheme again. For example, key night missing while
    /// chat-theme has a default entry returns that entry, not chatTheme.
    /// </summary>
    public ChatThemeData GetChatThemeData(string key)
    {
        if (string.IsNullOrEmpty(key)) {
            return chatTheme;
        }
        else
        if (chatThemes.ContainsKey(key)) {
            return chatThemes[key];
        }
        else 
        if (chatThemes.ContainsKey("default")) {
            return chatThemes["default"];
        }

        return chatTheme;
    }

    /// <summary>
    /// For a missing key, the default entry is copied with Key and Name both replaced by the
    /// requested key. Asking for guard when only default exists gives a character named guard that
    /// uses the default's model, actions, colors and animation flag.
    /// </summary>
    public CharacterData GetCharacterData(string key)
    {
        if (!character.TryGetValue(key, out var characterData))
        {
            if (!character.TryGetValue("default", out characterData))
            {
                throw new Exception("character data " + key + " not found");
            }

            characterData = new CharacterData(key, key, characterData.Model, characterData.Action, characterData.MessageColor, characterData.NameBGColor, characterData.HaveAnimation);
            Debug.LogWarningFormat("character data {0} not found", key);
        }
        
        return characterData;
    }

    /// <summary>
    /// Entries without avatar, image or name are skipped silently. For any language other than th
    /// (compared in lower case), a nested alt_name mapping replaces the name. It is looked up with
    /// the language string exactly as passed, so EN checks alt_name EN, not en.
    /// </summary>
    private void LoadAvatar(string language, Action onComplete)
    {
        LoadDatabaseFile("avatar", (result) =>
        {
            ReadData(() =>
            {
                // Parsing into untyped maps gives YamlDotNet's generic values: scalars as strings,
                // sequences as List<object> and mappings as Dictionary<object, object>. The type
                // checks below depend on those shapes.
                List<Dictionary<object, object>> dictionaries = new DeserializerBuilder().Build()
                    .Deserialize<List<Dictionary<object, object>>>(result);
                // A null parse result, as from an empty document, is treated as having no entries.
                foreach (var dictionary in dictionaries ?? new List<Dictionary<object, object>>())
                {
                    if (!dictionary.TryGetValue("avatar", out var avatarKey))
                    {
                        continue;
                    }

                    if (!dictionary.TryGetValue("image", out var avatarImg))
                    {
                        continue;
                    }

                    if (!dictionary.TryGetValue("name", out var avatarName))
                    {
                        continue;
                    }
                    
                    if (language.ToLower() != "th")
                    {
                        if (dictionary.TryGetValue("alt_name", out var altAvatarNameObj))
                        {
                            if (altAvatarNameObj is Dictionary<object, object> altAvatarNameDict)
                            {
                                if (altAvatarNameDict.TryGetValue(language, out var altAvatarName))
                                {
                                    avatarName = altAvatarName;
                                }
                            }
                        }
                    }
                
                    // Add throws on a repeated avatar key. That exception leaves ReadData before
                    // onComplete is returned, so the completion never runs.
                    avatar.Add(avatarKey.ToString(), new AvatarData(avatarKey.ToString(), avatarName.ToString(), avatarImg.ToString()));
                }

                // The completion is returned instead of called so that ReadData runs it only after
                // the parse above completes.
                return onComplete;
            });
        });
    }
    
    /// <summary>
    /// An entry needs both avatar and stickers to register. A stickers value that is not a sequence
    /// still registers the avatar, but with an empty set.
    /// </summary>
    private void LoadSticker(Action onComplete)
    {
        LoadDatabaseFile("sticker", (result) =>
        {
            ReadData(() =>
            {
                List<Dictionary<object, object>> dictionaries = new DeserializerBuilder().Build()
                    .Deserialize<List<Dictionary<object, object>>>(result);
                // After the loop, a default entry with an empty set is added even when the file
                // had no entries. A YAML entry whose avatar is default would collide with it on
                // Add and throw.
                if (dictionaries != null)
                {
                    foreach (var dictionary in dictionaries)
                    {
                        HashSet<string> stickers = new HashSet<string>();
                        if (dictionary.TryGetValue("avatar", out var key) && dictionary.TryGetValue("stickers", out var stickerObj))
                        {
                            if (stickerObj is List<object> stickerList)
                            {
                                foreach (var val in stickerList)
                                {
                                    stickers.Add(val.ToString());
                                }
                            }
                            
                            sticker.Add(key.ToString(), new AnimateSticker(key.ToString(), stickers));
                        }
                    }
                }
                
                // Default
                sticker.Add("default", new AnimateSticker("default", new HashSet<string>()));

                return onComplete;
            });
        });
    }

    /// <summary>
    /// An entry is skipped unless it has all six keys: character, model, name, action, msg_color
    /// and name_bgcolor. have_animation is optional and defaults to false.
    /// </summary>
    private void LoadCharacter(string language, Action onComplete)
    {
        LoadDatabaseFile("character", (result) =>
        {
            ReadData(() =>
            {
                List<Dictionary<object, object>> dictionaries = new DeserializerBuilder().Build()
                    .Deserialize<List<Dictionary<object, object>>>(result);
                foreach (var dictionary in dictionaries ?? new List<Dictionary<object, object>>())
                {
                    HashSet<string> actions = new HashSet<string>();
                    bool haveAnimation = false;
                    if (!dictionary.TryGetValue("character", out var characterKey))
                    {
                        continue;
                    }

                    if (!dictionary.TryGetValue("model", out var modelKey))
                    {
                        continue;
                    }

                    if (!dictionary.TryGetValue("name", out var nameKey))
                    {
                        continue;
                    }
                    
                    if (!dictionary.TryGetValue("action", out var actionSub))
                    {
                        continue;
                    }
                    
                    if (!dictionary.TryGetValue("msg_color", out var msgColor))
                    {
                        continue;
                    }

                    if (!dictionary.TryGetValue("name_bgcolor", out var nameBgColor))
                    {
                        continue;
                    }

                    // Same language rule as LoadAvatar: the alt_name lookup uses the language
                    // string as passed, and only th skips it.
                    if (language.ToLower() != "th")
                    {
                        if (dictionary.TryGetValue("alt_name", out var altNameObj))
                        {
                            if (altNameObj is Dictionary<object, object> altNameDict)
                            {
                                if (altNameDict.TryGetValue(language, out var altName))
                                {
                                    nameKey = altName;
                                }
                            }
                        }
                    }

                    // Convert.ToBoolean on a string accepts true or false in any letter case and
                    // throws FormatException for anything else, such as yes.
                    if (dictionary.TryGetValue("have_animation", out var haveAnim))
                    {
                        haveAnimation = Convert.ToBoolean(haveAnim.ToString());
                    }

                    // An action value that is not a sequence leaves the action set empty but still
                    // adds the character.
                    if (actionSub is List<object> actionObjs)
                    {
                        foreach (var actionObj in actionObjs)
                        {
                            actions.Add(actionObj.ToString());
                        }
                        
                    }
                    
                    // Both colors go through HtmlColorToColor here, once per character. A repeated
                    // character key makes Add throw.
                    character.Add(characterKey.ToString(), new CharacterData(characterKey.ToString(), nameKey.ToString(), modelKey.ToString(), actions, HtmlColorToColor(msgColor.ToString()), HtmlColorToColor(nameBgColor.ToString()), haveAnimation));
                }

                return onComplete;
            });
        });
    }

    /// <summary>
    /// This uses the two-argument LoadDatabaseFile, so a missing gallery config throws
    /// FileNotFoundException inside the loader callback and the completion never runs. After the
    /// entries, a default entry is added whether or not any were read.
    /// </summary>
    public void LoadGallery(Action onComplete)
    {
        LoadDatabaseFile("gallery", (result) =>
        {
            ReadData(() =>
            {
                // Read as an array of mappings, with the same untyped values as the other loaders.
                Dictionary<object, object>[] dictionaries = new DeserializerBuilder().Build()
                    .Deserialize<Dictionary<object, object>[]>(result);
                if (dictionaries != null)
                {
                    for (int p = 0; p < dictionaries.Length; ++p)
                    {
                        // The IDictionary view is used because its indexer returns null for a
                        // missing key, while the generic indexer throws. That lets the collect
                        // test treat an absent key and a null value the same way.
                        IDictionary dictionary = dictionaries[p];
                        List<ImageWithThumb> images = new List<ImageWithThumb>();
                        if (!dictionaries[p].TryGetValue("label", out var label))
                        {
                            continue;
                        }

                        // label, title and image are all required. The title value is held in
                        // image and the image value in thumb; they end up in GalleryData's Title
                        // and Image respectively.
                        if (!dictionaries[p].TryGetValue("title", out var image))
                        {
                            continue;
                        }
                        
                        if (!dictionaries[p].TryGetValue("image", out var thumb))
                        {
                            continue;
                        }
                        
                        // An entry with no collect value is not added at all, so GetGallery
                        // returns the default entry for its label.
                        if (dictionary["collect"] != null)
                        {
                            var collect = dictionary["collect"] as List<object>;

                            var type = ImageWithThumb.ImageType.NONE;
                            string img = null;
                            string imgThumb = null;
                            for (int q = 0; q < collect.Count; ++q)
                            {
                                // Item keys are tried in the order image, then cg, then mini_cg,
                                // using the null-on-missing IDictionary indexer.
                                IDictionary bin = collect[q] as IDictionary;
                                if (bin["image"] != null)
                                {
                                    type = ImageWithThumb.ImageType.IMAGE;
                                    img = bin["image"].ToString();
                                    // Thumbnail naming: image cg01 gives thumb cg01_thumb. A cg
                                    // item is named the same way, while a mini_cg item uses its
                                    // own name as its thumbnail.
                                    imgThumb = img + "_thumb";
                                }
                                else if (bin["cg"] != null)
                                {
                                    type = ImageWithThumb.ImageType.BACKGROUND;
                                    img = bin["cg"].ToString();
                                    imgThumb = img + "_thumb";
                                }
                                else if (bin["mini_cg"] != null)
                                {
                                    type = ImageWithThumb.ImageType.MINICG;
                                    img = bin["mini_cg"].ToString();
                                    imgThumb = img;
                                }
                                
                                images.Add(new ImageWithThumb(type, imgThumb, img));
                            }
                            
                            var galleryData = new GalleryData(label.ToString(), image.ToString(), thumb.ToString(), images);
                            // A repeated label makes Add throw, and the completion below is then
                            // never returned.
                            gallery.Add(label.ToString(), galleryData);
                        }
                    }
                }
                
                // Default
                gallery.Add("default", new GalleryData("default", "default", "default", new List<ImageWithThumb>()));

                return onComplete;
            });
        });
    }

    /// <summary>"Old" Chat theme. Set Theme</summary>
    public void LoadChatTheme(Action onComplete) {
        // A required config: when assetsLoader has no chat config, configs/chat is loaded from the
        // global addressable bundle instead. The single mapping is read without a name check, so
        // an unnamed theme is called default.
        LoadDatabaseFile("chat", "configs/chat", (result) => {
            ReadData(() => {
                var deserializeResult = new DeserializerBuilder().Build().Deserialize<Dictionary<object, object>>(result);
                // A null mapping produces the fallback theme with Error set, and it is still
                // stored. A key that is present but null throws inside ReadChatThemeData, and
                // onComplete is then never returned.
                chatTheme = ReadChatThemeData(deserializeResult);
                
                return onComplete;
            });
        }, required: true);
    }

    /// <summary>Load config from chat-theme.yaml. Add to chatThemes Collection</summary>
    public void LoadChatThemeV2(Action onComplete) {
        // Optional config: a null result calls onComplete right away without parsing, leaving
        // chatThemes empty.
        LoadDatabaseFile("chat-theme", "configs/chat-theme", (result) => {
            if (result == null) {
                onComplete?.Invoke();
                return;
            }
            
            ReadData(() => {
                var deserializeResult = new DeserializerBuilder().Build()
                    .Deserialize<Dictionary<object, object>[]>(result);
                if (deserializeResult != null) {
                    if (deserializeResult != null) {
                        try {
                            // Names are optional because checkName is left false, so two unnamed
                            // themes both become default and the second Add throws. The catch logs
                            // the message and stops at that point. Themes added earlier stay in
                            // the table and onComplete still runs.
                            foreach(Dictionary<object, object> themeData in deserializeResult) {
                                ChatThemeData chatThemeData = ReadChatThemeData(themeData);
                                
                                if (!chatThemeData.Error) {
                                    // เพิ่มเข้าไปในชุดข้อมูล
                                    chatThemes.Add(chatThemeData.Name, chatThemeData);
                                }
                            }
                        }
                        catch (Exception e) {
                            Debug.LogError("พบข้อผิดพลาดในการโหลด chat-theme.yaml\nerror: " + e.Message);
                        }
                    }
                }

                return onComplete;
            });
        }, required: false);
    }

    /// <summary>
    /// Starts from built-in values and lets each matching key override one of them. Every key is
    /// optional, but a key that is present with a null value (written as key: with nothing after
    /// it) throws a message naming that key and the theme. Example: a mapping with name night and
    /// me_frame #222222 gives theme night with that me frame and every other value at its default.
    /// </summary>
    private ChatThemeData ReadChatThemeData(Dictionary<object, object> data, bool checkName = false) {
        string defaultMeFrameColor = "#D9FFFF";
        string defaultMeTextColor = "#202124"; // option
        string defaultOtherFrameColor = "#FFFFFF";
        string defaultOtherTextColor = "#202124"; // option
        string highlightTextColor = "#B1F5FF";
        string selectTextColor = "#81F5FF";
        string defaultBackground = ""; // string.Empty
        string screenType = "default";
        string chatThemeName = "default";
        string defaultMeNameColor = "#3C3C3C";
        string defaultOtherNameColor = "#3C3C3C";

        // A null mapping skips all parsing and returns the default theme marked with Error.
        if (data != null) {
            // ไม่ต้องใส่ก็ได้
            if (data.ContainsKey("name")) {
                // มีแต่ว่าง
                if (data["name"] == null) {
                    throw new Exception("ข้อมูล name ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                // The name is read first so that the error messages for later keys include it; an
                // unnamed theme is reported as default.
                chatThemeName = data["name"].ToString();
            } else if (checkName) {
                // เช็คชื่อไหม?
                throw new Exception("ไม่พบ name โปรดตั้งชื่อ name สำหรับ theme");
            }

            // ไม่ต้องใส่ก็ได้
            if (data.ContainsKey("screen_type")) {
                // มีแต่ว่าง
                if (data["screen_type"] == null) {
                    throw new Exception("ข้อมูล screen_type ของ theme " + chatThemeName + " ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                screenType = data["screen_type"].ToString();
            }

            if (data.ContainsKey("me_frame")) {
                // มีแต่ว่าง
                if (data["me_frame"] == null) {
                    throw new Exception($"ข้อมูล me_frame ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                defaultMeFrameColor = data["me_frame"].ToString();
            }
            if (data.ContainsKey("me_text_color")) {
                // มีแต่ว่าง
                if (data["me_text_color"] == null) {
                    throw new Exception($"ข้อมูล me_text_color ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                defaultMeTextColor = data["me_text_color"].ToString();
            }

            if (data.ContainsKey("other_frame")) {
                // มีแต่ว่าง
                if (data["other_frame"] == null) {
                    throw new Exception($"ข้อมูล other_frame ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                defaultOtherFrameColor = data["other_frame"].ToString();
            }
            if (data.ContainsKey("other_text_color")) {
                // มีแต่ว่าง
                if (data["other_text_color"] == null) {
                    throw new Exception($"ข้อมูล other_text_color ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                defaultOtherTextColor = data["other_text_color"].ToString();
            }

            if (data.ContainsKey("me_name_color")) {
                // มีแต่ว่าง
                if (data["me_name_color"] == null) {
                    throw new Exception($"ข้อมูล me_name_color ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                defaultMeNameColor = data["me_name_color"].ToString();
            }

            if (data.ContainsKey("other_name_color")) {
                // มีแต่ว่าง
                if (data["other_name_color"] == null) {
                    throw new Exception($"ข้อมูล other_name_color ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                defaultOtherNameColor = data["other_name_color"].ToString();
            }

            if (data.ContainsKey("highlight_choice")) {
                // มีแต่ว่าง
                if (data["highlight_choice"] == null) {
                    throw new Exception($"ข้อมูล highlight_choice ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                highlightTextColor = data["highlight_choice"].ToString();
            }
            if (data.ContainsKey("select_choice")) {
                // มีแต่ว่าง
                if (data["select_choice"] == null) {
                    throw new Exception($"ข้อมูล select_choice ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                selectTextColor = data["select_choice"].ToString();
            }

            // ไม่ต้องก็ได้
            if (data.ContainsKey("background")) {
                // มีแต่ว่าง
                if (data["background"] == null) {
                    throw new Exception($"ข้อมูล background ของ theme {chatThemeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
                }
                defaultBackground = data["background"].ToString();
            }
            
            // Right maps to the me side and Left to the other side, matching MeBubble and
            // OtherBubble.
            ChatThemeData.BubbleDecoration meDecoration = GetChatBubbleDecoration(Side.Right, data);
            ChatThemeData.BubbleDecoration otherDecoration = GetChatBubbleDecoration(Side.Left, data);
            
            // Bubbles
            ChatThemeData.ChatBubbleData meBubbleData = new ChatThemeData.ChatBubbleData(defaultMeNameColor, defaultMeFrameColor, defaultMeTextColor, meDecoration);
            ChatThemeData.ChatBubbleData otherBubbleData = new ChatThemeData.ChatBubbleData(defaultOtherNameColor, defaultOtherFrameColor, defaultOtherTextColor, otherDecoration);
            
            // Header fields are read by GetHeaderData, which can also throw for a key that is
            // present but null or holds a bad header_alpha value.
            ChatThemeData.BubbleDatas bubbleData = new ChatThemeData.BubbleDatas(meBubbleData, otherBubbleData);
            
            // Header
            ChatThemeData.HeaderData chatThemeHeader = GetHeaderData(chatThemeName, data);

            // Choice
            ChatThemeData.ChoiceColorData choiceColorData = new ChatThemeData.ChoiceColorData(highlightTextColor, selectTextColor);

            return new ChatThemeData(chatThemeName, screenType, chatThemeHeader, bubbleData, choiceColorData, defaultBackground);
        } else {
            ChatThemeData chatThemeData = GetChatThemeDefaultData();
            chatThemeData.Error = true;
            
            return chatThemeData;
        }
    }

    /// <summary>
    /// Each side starts with all four corners set to default, and only the corners named under that
    /// side's mapping change. Example: bubble_decorations with me having top_left star gives me a
    /// TopLeft of star and three default corners, and gives other four default corners.
    /// </summary>
    private ChatThemeData.BubbleDecoration GetChatBubbleDecoration(Side side, Dictionary<object, object> themeData) {
        ChatThemeData.BubbleDecoration defaultDecoration = new ChatThemeData.BubbleDecoration() {
            TopLeft = "default",
            TopRight = "default",
            BottomLeft = "default",
            BottomRight = "default"
        };

        // A missing bubble_decorations key, or one that is not a mapping, leaves both sides at
        // default.
        if (themeData == null
            || !themeData.ContainsKey("bubble_decorations")
            || !(themeData["bubble_decorations"] is Dictionary<object, object>)) {
            return defaultDecoration;
        }

        Dictionary<object, object> bubbleDecorations = themeData["bubble_decorations"] as Dictionary<object, object>;
        Dictionary<object, object> targetSide;

        // Any side value other than Left or Right returns all default corners.
        switch(side) {
            case Side.Left: {
                if (!bubbleDecorations.ContainsKey("other")) {
                    return defaultDecoration;
                }

                targetSide = bubbleDecorations["other"] as Dictionary<object, object>;
            }
            break;

            case Side.Right: {
                if (!bubbleDecorations.ContainsKey("me")) {
                    return defaultDecoration;
                }

                targetSide = bubbleDecorations["me"] as Dictionary<object, object>;
            }
            break;

            default:
                return defaultDecoration;
        }

        if (targetSide.ContainsKey("top_left")) { defaultDecoration.TopLeft = targetSide["top_left"].ToString(); }
        if (targetSide.ContainsKey("top_right")) { defaultDecoration.TopRight = targetSide["top_right"].ToString(); }
        if (targetSide.ContainsKey("bottom_left")) { defaultDecoration.BottomLeft = targetSide["bottom_left"].ToString(); }
        if (targetSide.ContainsKey("bottom_right")) { defaultDecoration.BottomRight = targetSide["bottom_right"].ToString(); }
        
        return defaultDecoration;
    }

    /// <summary>
    /// A header value containing # is treated as a color; any other value is an image name and sets
    /// the color to white. header_color, when present, overrides the color either way. Example:
    /// header banner with header_color #000000 gives ImageName banner and Color #000000. With
    /// neither key the color is #0194BC and there is no image.
    /// </summary>
    private ChatThemeData.HeaderData GetHeaderData(string themeName, Dictionary<object, object> themeData) {
        string headerColorCode = "#FFFFFF"; // default กัน error
        string headerPath = "#0194BC"; // default กัน error
        string headerImageName = null;
        int headerAlpha = 255;

        // GetChatThemeDefaultData passes an empty map, so none of the keys below match and the
        // starting values above are used.
        if (themeData.ContainsKey("header")) {
            // มีแต่ว่าง
            if (themeData["header"] == null) {
                throw new Exception($"ข้อมูล header ของ theme {themeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
            }

            string headerValue = themeData["header"].ToString();

            // มี # = สี hex นำหน้า
            if (headerValue.Contains("#")) {
                // สี
                headerPath = headerValue;
            } else {
                // รูป
                headerImageName = headerValue;
                headerPath = "#FFFFFF";
            }
        }

        // ไม่ต้องสนที่บน
        if (themeData.ContainsKey("header_color")) {
            // มีแต่ว่าง
            if (themeData["header_color"] == null) {
                throw new Exception($"ข้อมูล header_color ของ theme {themeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
            }
            headerPath = themeData["header_color"].ToString();
        }

        if (themeData.ContainsKey("header_alpha")) {
            // มีแต่ว่าง
            object headerAlphaObjValue = themeData["header_alpha"];
            if (headerAlphaObjValue == null) {
                throw new Exception($"ข้อมูล header_alpha ของ {themeName} ว่างเปล่า โปรดแก้ไขและลองใหม่อีกครั้ง");
            }

            int headerAlphaIntValue;
            // The value arrives as a YAML string, so 128 parses. Values such as 300, -1 or 0.5
            // throw, with a message asking for a whole number from 0 to 255.
            if (!(int.TryParse(headerAlphaObjValue.ToString(), out headerAlphaIntValue) && headerAlphaIntValue >= 0 && headerAlphaIntValue <= 255)) {
                throw new Exception($"ข้อมูล header_alpha ของ {themeName} ไม่ถูกต้อง โปรดตั้งค่าให้ถูกต้อง *จำเป็นต้องเป็น จำนวนเต็ม 0 - 255");
            }
            headerAlpha = headerAlphaIntValue;
        }
        
        // Readjust For Button and HeaderText
        ChatThemeData.HeaderButtonData headerBackButtonData = new ChatThemeData.HeaderButtonData("default");
        ChatThemeData.HeaderButtonData headerExitButtonData = new ChatThemeData.HeaderButtonData("default");
        ChatThemeData.HeaderButtonData headerPlayButtonData = new ChatThemeData.HeaderButtonData("default");
        ChatThemeData.HeaderButtonData headerPauseButtonData = new ChatThemeData.HeaderButtonData("default");
        ChatThemeData.HeaderButtonData headerSkipButtonData = new ChatThemeData.HeaderButtonData("default");

        // Dict Header Component
        if (themeData.ContainsKey("header_components")) {
            // Convert
            Dictionary<object, object> headerComponents = themeData["header_components"] as Dictionary<object, object>;

            // ถ้ามี
            if (headerComponents != null) {
                // Text
                if (headerComponents.ContainsKey("text")) {
                    headerColorCode = headerComponents["text"].ToString();
                }
                
                // ทีนี้เช็ค Button
                if (headerComponents.ContainsKey("buttons")) {
                    // เปลี่ยน
                    Dictionary<object, object> headerButtonDatas = headerComponents["buttons"] as Dictionary<object, object>;
                    
                    // Every button except exit starts from headerBackButtonData before back is
                    // overwritten, so play, pause, skip and back all build on the plain default.
                    // Exit is read after back and starts from back's result, so any field exit
                    // leaves unset takes back's value. Reordering these calls changes that.
                    if (headerButtonDatas != null) {
                        // Read
                        headerPlayButtonData = readButtonData(headerBackButtonData, headerButtonDatas, "play");
                        headerPauseButtonData = readButtonData(headerBackButtonData, headerButtonDatas, "pause");
                        headerSkipButtonData = readButtonData(headerBackButtonData, headerButtonDatas, "skip");
                        
                        headerBackButtonData = readButtonData(headerBackButtonData, headerButtonDatas, "back");
                        headerExitButtonData = readButtonData(headerBackButtonData, headerButtonDatas, "exit");
                    }
                }
            }
        }

        ChatThemeData.HeaderButtonComponentData headerButtonComponentData = new ChatThemeData.HeaderButtonComponentData(headerColorCode, headerBackButtonData, headerExitButtonData, headerPlayButtonData, headerPauseButtonData, headerSkipButtonData);
            
        return new ChatThemeData.HeaderData(headerPath, headerImageName, headerAlpha, headerButtonComponentData);
    }

    /// <summary>อ่านข้อมูลเพิ่มเติม แต่จะเติมความข้อมูลเดิมให้ไม่ให้ Error</summary>
    private ChatThemeData.HeaderButtonData readButtonData(ChatThemeData.HeaderButtonData d, Dictionary<object, object> headerButtonDatas, string buttonKey) {
        // d is a struct copy, so the caller's variable changes only by assigning the returned
        // value. color sets Color and image_name sets Image. A missing key, or a value that is not
        // a mapping, returns d unchanged.
        if (headerButtonDatas.ContainsKey(buttonKey)) {
            Dictionary<object, object> headerSkipButton = headerButtonDatas[buttonKey] as Dictionary<object, object>;
            if (headerSkipButton != null) {
                if (headerSkipButton.ContainsKey("color")) {
                    d.Color = headerSkipButton["color"].ToString();
                }
                if (headerSkipButton.ContainsKey("image_name")) {
                    d.Image = headerSkipButton["image_name"].ToString();
                }
            }
        }

        return d;
    }

    /// <summary>
    /// Uses the same starting values as ReadChatThemeData. The empty map sends
    /// GetChatBubbleDecoration and GetHeaderData down their no-key paths, giving four default
    /// corners on each side, a #0194BC header with no image, alpha 1.0, white header text and
    /// default buttons.
    /// </summary>
    private ChatThemeData GetChatThemeDefaultData() {
        string defaultMeFrameColor = "#D9FFFF";
        string defaultMeTextColor = "#202124"; // option
        string defaultOtherFrameColor = "#FFFFFF";
        string defaultOtherTextColor = "#202124"; // option
        string highlightTextColor = "#B1F5FF";
        string selectTextColor = "#81F5FF";
        string defaultBackground = ""; // string.Empty
        string defaultMeNameColor = "#3C3C3C";
        string defaultOtherNameColor = "#3C3C3C";

        Dictionary<object, object> data = new Dictionary<object, object>();

        ChatThemeData.BubbleDecoration meDecoration = GetChatBubbleDecoration(Side.Right, data);
            ChatThemeData.BubbleDecoration otherDecoration = GetChatBubbleDecoration(Side.Left, data);
            
            // Bubbles
            ChatThemeData.ChatBubbleData meBubbleData = new ChatThemeData.ChatBubbleData(defaultMeNameColor, defaultMeFrameColor, defaultMeTextColor, meDecoration);
            ChatThemeData.ChatBubbleData otherBubbleData = new ChatThemeData.ChatBubbleData(defaultOtherNameColor, defaultOtherFrameColor, defaultOtherTextColor, otherDecoration);
            
            ChatThemeData.BubbleDatas bubbleData = new ChatThemeData.BubbleDatas(meBubbleData, otherBubbleData);
            
            // Header
            ChatThemeData.HeaderData chatThemeHeader = GetHeaderData("default", data);

            // Choice
            ChatThemeData.ChoiceColorData choiceColorData = new ChatThemeData.ChoiceColorData(highlightTextColor, selectTextColor);

        return new ChatThemeData("default", "default", chatThemeHeader, bubbleData, choiceColorData, defaultBackground);
    }

    /// <summary>
    /// Optional config. It expects a mapping with a frames sequence; any other shape leaves the
    /// list unchanged. Each frame is appended, so a repeated name or a second load adds duplicates.
    /// </summary>
    public void LoadChatFrame(Action onComplete)
    {
        LoadDatabaseFile("chat-frame-object", "configs/chat-frame-object", (result) =>
        {
            if (result == null) {
                onComplete?.Invoke();
                return;
            }

            ReadData(() =>
            {
                var deserializeResult = new DeserializerBuilder().Build()
                    .Deserialize<Dictionary<object, object>>(result);

                if (deserializeResult != null)
                {
                    if (deserializeResult.TryGetValue("frames", out var frames))
                    {
                        if (frames is List<object> framesList)
                        {
                            foreach (var frame in framesList)
                            {
                                chatFrames.Add(frame.ToString());
                            }
                        }
                    }
                }

                return onComplete;
            });
        }, required: false);
    }

    /// <summary>
    /// Runs the parse step, then calls the action it returns. A null function or a null returned
    /// action is skipped. An exception in the parse step prevents the second call, so a completion
    /// runs only after a successful parse.
    /// </summary>
    private void ReadData(Func<Action> action) {
        action?.Invoke()?.Invoke();
    }

    /// <summary>
    /// The FileNotFoundException is thrown inside the LoadConfigs callback, so the caller's
    /// callback, and the completion chained to it, never run.
    /// </summary>
    private void LoadDatabaseFile(string fileName, Action<string> callback)
    {
        assetsLoader.LoadConfigs(fileName, (x) =>
        {
            if (x == null)
            {
                throw new FileNotFoundException(fileName);
            }
            
            callback?.Invoke(x.text);
        });
    }
    
    /// <summary>
    /// Takes the first loaded TextAsset's text and passes it on before releasing the handle, so the
    /// callback already holds the string when Release is called.
    /// </summary>
    private void LoadDatabaseFileFromGlobal(string fileName, Action<string> callback)
    {
        addressable.Load<TextAsset>(fileName, x =>
        {
            if (x == null)
            {
                throw new FileNotFoundException(fileName);   
            }
            
            callback?.Invoke(x.Data.Result[0].text);
            x.Data.Release();
        });
    }
    
    /// <summary>
    /// Missing text is handled according to required. When required is true, the defaultPath asset
    /// is loaded from the global bundle, and that load throws if it is missing too. When required
    /// is false, the callback receives null and decides for itself, as LoadChatThemeV2 and
    /// LoadChatFrame do.
    /// </summary>
    private void LoadDatabaseFile(string fileName, string defaultPath, Action<string> callback, bool required = true)
    {
        assetsLoader.LoadConfigs(fileName, (x) =>
        {
            if (x == null)
            {
                if (required) {
                    LoadDatabaseFileFromGlobal(defaultPath, callback);
                } else {
                    callback?.Invoke(null);
                }
                return;
            }
            callback?.Invoke(x.text);
        });
    }
    /// <summary>
    /// Reads hex digits as RRGGBB or RRGGBBAA. Example: FF8000 is shifted to FF800000, giving red
    /// 255, green 128, blue 0 and alpha 255, while FF800080 gives alpha 128. Short text is not
    /// expanded: FFF becomes 000FFF00, giving red 0, green 15 and blue 255.
    /// </summary>
    private static Color HtmlColorToColor(string data)
    {
        // TryParse leaves hex at 0 when the text is not plain hex digits, so such text yields
        // black.
        uint.TryParse(data, NumberStyles.HexNumber,
            CultureInfo.InvariantCulture, out var hex);

        // Six characters or fewer count as a color without alpha, so the value is moved up one
        // byte to line red, green and blue up with the top three bytes.
        if (data.Length <= 6)
        {
            hex <<= 8;
        }
        
        uint mask = 0xFF;
        uint red = (hex & (mask << 24)) >> 24;
        uint green = (hex & (mask << 16)) >> 16;
        uint blue = (hex & (mask << 8)) >> 8;
        uint alpha = (hex & (mask << 0)) >> 0;

        // Text without an alpha byte is made fully opaque.
        if (data.Length <= 6)
        {
            alpha = 255;
        }
        
        // Casting Color32 to Color divides each byte by 255, so 128 becomes about 0.502.
        return (Color) new Color32((byte) red, (byte) green, (byte) blue, (byte) alpha);
    }
}
