/*
 * Loads an avatar sprite through UIAssetLoading using the caller's loader, without adjusting the
 * image's aspect ratio.
 */
using System;
using UnityEngine;

public class UIAvatarToggle : MonoBehaviour
{
    [SerializeField] private UIAssetLoading avatar;
    
    public  void Setup(Action<Action<Sprite>> callback)
    {
        if (avatar != null)
            avatar.LoadImage(callback, false);
    }
}
