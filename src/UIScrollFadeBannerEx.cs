/*
 * Extends the scroll-fade banner so that fading starts only after the first drag. It also fades a
 * set of images, and it judges collapse from the content's scroll position instead of the alpha. A
 * shadow object, shown while the content is scrolled past the banner height minus the header
 * height, decides whether the currency groups are visible and clickable. ResetToDefault switches
 * to the collapsed look until the next drag.
 */
using YamlDotNet.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScrollFadeBannerEx : UIScrollFadeBanner, IBeginDragHandler
{
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Image[] images;
    [SerializeField]
    private CanvasGroup[] currencies;
    [SerializeField]
    private GameObject shadow;
    [SerializeField]
    private RectTransform header;
    [SerializeField]
    private RectTransform content;

    private RectTransform bannerRect;
    private float bannerHeight;
    private float headerHeight;
    /// <summary>
    /// Stays false until a drag begins or IsScroll(true) is called, so scrollbar and scroll changes
    /// before then leave the banner and shadow untouched.
    /// </summary>
    private bool isScroll = false;

    public override void Setup()
    {
        if(shadow != null)
        {
            shadow.SetActive(false);
        }

        if(banner != null)
        {
            bannerRect = banner.GetComponent<RectTransform>();
        }

        Fade(1f);
        if (scrollbar != null)
        {
            scrollbar.onValueChanged.RemoveAllListeners();
            scrollbar.onValueChanged.AddListener((float value) =>
            {
                if (!isScroll)
                    return;
                if (value > 1f)
                {
                    Fade(1f);
                    return;
                }
                Fade(Mathf.Pow(value, speed));
            });
        }

        // scrollRect must be assigned, because it is used here without a null check.
        scrollRect.onValueChanged.RemoveAllListeners();
        scrollRect.onValueChanged.AddListener((Vector2 value) => 
        {
            if (isScroll && shadow != null)
            {
                shadow.SetActive(IsCollapse());
            }
        });
    }

    protected override void Fade(float alpha)
    {
        if (banner != null)
        {
            banner.alpha = alpha;
            // Unlike the base class, the header background follows IsCollapse rather than the
            // alpha threshold.
            ActiveHeaderBG(IsCollapse());
        }
        foreach (var image in images)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha); 
        }
        // The currencies mirror the shadow's current state and are left unchanged when shadow is
        // null; the images and currencies arrays must be assigned, because foreach over null
        // throws.
        foreach (var currency in currencies)
        {
            if (shadow != null)
            {
                currency.alpha = shadow.activeSelf ? 1 : 0;
                currency.blocksRaycasts = shadow.activeSelf;
            }
        }
    }

    /// <summary>
    /// Sets the collapsed look: shadow and header background on, images fully transparent, and
    /// currencies visible and clickable. It does not clear isScroll.
    /// </summary>
    public void ResetToDefault()
    {
        if (shadow != null)
        {
            shadow.SetActive(true);
        }
        foreach (var image in images)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        }
        foreach (var currency in currencies)
        {
            currency.alpha = 1;
            currency.blocksRaycasts = true;
        }
        ActiveHeaderBG(true);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsScroll(true);
    }

    public void IsScroll(bool value)
    {
        isScroll = value;
    }

    /// <summary>
    /// The banner and header heights are re-read on every call; e.g. a banner 600 high with a
    /// header 150 high counts as collapsed once the content's anchored y reaches 450.
    /// </summary>
    private bool IsCollapse()
    {
        if (content != null &&
            bannerRect != null &&
            header != null)
        {
            bannerHeight = bannerRect.rect.height;
            headerHeight = header.rect.height;
            return content.anchoredPosition.y >= (bannerHeight - headerHeight);
        }
        return false;
    }
}
