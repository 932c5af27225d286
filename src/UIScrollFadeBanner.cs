/*
 * Fades a banner as its scrollbar moves, using the scrollbar value raised to speed as the banner's
 * alpha. A header background is shown once the banner is almost invisible. Setup must be called to
 * install the listener.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using YamlDotNet.Core;

public class UIScrollFadeBanner : MonoBehaviour
{
    [SerializeField]
    protected Scrollbar scrollbar;
    [SerializeField]
    protected float speed = 30f;
    [SerializeField]
    protected CanvasGroup banner;
    [SerializeField]
    protected GameObject headerBG;

    public virtual void Setup()
    {
        Fade(1f);
        if(scrollbar != null)
        {
            scrollbar.onValueChanged.RemoveAllListeners();
            // With speed 30, a value of 0.9 gives an alpha of about 0.04, so the banner stays dim
            // until the scrollbar is near 1; values above 1 are pinned to full opacity.
            scrollbar.onValueChanged.AddListener((float value) =>
            {
                if(value > 1f)
                {
                    Fade(1f);
                    return;
                }
                Fade(Mathf.Pow(value, speed));
            });
        }
    }

    protected virtual void Fade(float alpha)
    {
        if(banner != null)
        {
            banner.alpha = alpha;
            // The header background shows only when alpha is below 0.001.
            ActiveHeaderBG(banner.alpha < 0.001);
        }
    }

    protected void ActiveHeaderBG(bool value)
    {
        if(headerBG != null)
        {
            headerBG.SetActive(value);
        }
    }
}
