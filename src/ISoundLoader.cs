/*
 * Declares loading an AudioClip by file name, delivered through a callback.
 */
using System;
using UnityEngine;

public interface ISoundLoader {
    void LoadSound(string fileName, Action<AudioClip> callback);
}
