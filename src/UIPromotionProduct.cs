/*
 * Shows a promotion product by loading its image through the given loader, wiring the click
 * callback, and letting callers toggle a notice marker.
 */
using System;
using UnityEngine;

public class UIPromotionProduct : MonoBehaviour
{
    [SerializeField] UIAssetLoading _image;
    [SerializeField] ButtonManager _button;
    [SerializeField] GameObject _notice;

    public void Setup(
        Action<Action<Sprite>> loadImage,
        Action onClick)
    {
        if (_image)
        {
            _image.LoadImage(loadImage);
        }

        if (_button)
        {
            _button.AddAndReplaceListener(onClick);
        }
    }

    public void SetActiveNotice(bool active)
    {
        if (_notice)
        {
            _notice.SetActive(active);
        }
    }
}
