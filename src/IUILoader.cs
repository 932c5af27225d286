/*
 * Declares loading a named UI object under an optional parent, and typed resource loads delivered
 * as ILoadedAsset.
 */
using UnityEngine;
using System;
using Pritaza.UIKit;

public interface IUILoader {
    void LoadAndNewUI(string name, Action<GameObject> callback, Transform parent = null);
    void LoadResources<T>(string targetResource, Action<ILoadedAsset<T>> actionCallback) where T : UnityEngine.Object;
}
