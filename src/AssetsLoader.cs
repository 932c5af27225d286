/*
 * Declares a callback-based contract for loading game assets by name. Each Load method takes an
 * asset name and passes the loaded Sprite, AudioClip, GameObject or TextAsset to its callback, and
 * Dispose ends the loader's use.
 */
using System;
using UnityEngine;

public interface AssetsLoader {
    void LoadAvatar(string name, Action<Sprite> callback);
    void LoadBG(string name, Action<Sprite> callback);
    void LoadBGM(string name, Action<AudioClip> callback);
    void LoadCG(string name, Action<Sprite> callback);
    void LoadMiniCG(string name, Action<Sprite> callback);
    /// <summary>
    /// Character, Sticker and ChatFrame each come in two forms: a GameObject load and a separate
    /// Sprite load.
    /// </summary>
    void LoadCharacter(string name, Action<GameObject> callback);
    void LoadCharacterSprite(string name, Action<Sprite> callback);
    void LoadSound(string name, Action<AudioClip> callback);
    void LoadSticker(string name, Action<GameObject> callback);
    void LoadStickerSprite(string name, Action<Sprite> callback);
    void LoadGallery(string name, Action<Sprite> callback);
    void LoadCover(string name, Action<Sprite> callback);
    void LoadChatFrame(string name, Action<GameObject> callback);
    void LoadChatFrameSprite(string name, Action<Sprite> callback);
    void LoadChatBackground(string name, Action<Sprite> callback);
    void LoadChatBackgroundV2(string name, Action<Sprite> callback);
    void LoadChatHeader(string name, Action<Sprite> callback);
    void LoadChatBubbleDecor(string name, Action<Sprite> callback);
    /// <summary>
    /// Configs come back as a raw TextAsset, so any parsing is left to the callback.
    /// </summary>
    void LoadConfigs(string name, Action<TextAsset> callback);
    void LoadRelationIcon(string name, Action<Sprite> callback);
    void Dispose();
}
