/*
 * Loads one slide image through the caller's loader and makes a click on its button invoke
 * callback. Either part is skipped when its reference is unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISlideShowImage : MonoBehaviour
{
    [SerializeField] private UIAssetLoading image;
    [SerializeField] private ButtonManager buttonManager;

    public void Setup(Action<Action<Sprite>> loadImage, Action callback)
    {
        if (image != null)
        {
            image.LoadImage(loadImage, true);
        }

        if (buttonManager != null)
        {
            buttonManager.AddListener(() =>
            {
                callback?.Invoke();
            }, false);
        }
    }
}
