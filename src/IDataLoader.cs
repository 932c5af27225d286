/*
 * Declares path-based loading of sprites and text, and an IEnumerator audio load that also takes a
 * fallback action.
 */
using System;
using System.Collections;
using UnityEngine;

public interface IDataLoader
{
    void LoadSprite(string fileName, string path, Action<Sprite> callback);

    void LoadTextAsset(string path, Action<string> callback);

    IEnumerator GetAudioClip(string path, Action<AudioClip> callback, Action onFallback);
}
