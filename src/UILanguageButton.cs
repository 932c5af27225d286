/*
 * Sets up one language choice: it loads a flag sprite and calls onSelect when the toggle turns on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Pritaza.UIKit;

public class UILanguageButton : MonoBehaviour
{
    [SerializeField] private UIAssetLoading _flagImage;

    [SerializeField] private ToggleEx _toggle;

    public ToggleEx Toggle => _toggle;

    public void Setup(Action<Action<Sprite>> loadFlag, Action onSelect)
    {
        if (_flagImage)
        {
            _flagImage.LoadImage(loadImage: loadFlag);
        }

        if (_toggle)
        {
            // Only the switch to on calls onSelect; turning the toggle off is ignored.
            // UnityEvent.AddListener keeps earlier listeners, so calling Setup twice on one button
            // runs onSelect twice per selection.
            _toggle.onValueChanged.AddListener(v =>
            {
                if (v)
                {
                    onSelect?.Invoke();
                }
            });
        }
    }
}
