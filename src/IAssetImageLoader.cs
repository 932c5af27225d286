/*
 * Declares callback-based loading of full and mini CG sprites from a path.
 */
using System;
using UnityEngine;

public interface IAssetImageLoader
{
    void LoadCG(string path, Action<Sprite> callback);
    void LoadMiniCG(string path, Action<Sprite> callback);
}
