using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIStoryScroll : MonoBehaviour, IBeginDragHandler
{
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private RectTransform storyTitleObj;
    [SerializeField]
    private RectTransform title;
    [SerializeField]
    private RectTransform header;
    [SerializeField]
    private UIHomeMenu footer;

    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform bannerRect;
    [SerializeField]
    private Image banner;
    private UIHomeHeader homeHeader;
    private bool isScroll = false;
    private readonly float devideValue = 6;
    
    public void Setup(UIHomeHeader homeHeader)
    {
        // Resets the header to the fully scrolled-up state, with the banner shown and the reverse
        // layer hidden.
        homeHeader.SetHeaderAlpha(1f, 0f, 1f, 0f, false);
        var storyTitleHeight = storyTitleObj.rect.height;
        var titleHeight = title.rect.height;
        var headerHeight = header.rect.height;
        // This is the scroll distance over which the banner fades out. For example, a 900 story
        // title, 100 title and 200 header give a distance of 600.
        float targetYPos = storyTitleHeight - titleHeight - headerHeight;

        if (footer)
        {
            footer.GetBindAccountActive();
            footer.GetInBoxActive();
            footer.GetReferralActive();
        }

        if (banner != null)
        {
            banner.color = new Color(banner.color.r, banner.color.g, banner.color.b, 1f);
        }

        if (bannerRect != null)
        {
            bannerRect.transform.localPosition = new Vector2(bannerRect.transform.localPosition.x, 0);
        }

        // Clears old listeners so repeated Setup calls do not stack handlers.
        if (scrollRect != null)
        {
            scrollRect.onValueChanged.RemoveAllListeners();
            scrollRect.onValueChanged.AddListener((v) =>
            {
                // Scroll events are ignored until a drag has begun, so layout changes cannot fade
                // the banner.
                if (isScroll == false) return;
                // At content y = 300 with a target of 600, alpha is 0.5. Past the target, alpha
                // goes negative and reverseAlpha goes above 1, with no clamping.
                float alpha = 1f - (content.anchoredPosition.y / targetYPos);
                float reverseAlpha = content.anchoredPosition.y / targetYPos;
                if (banner != null)
                {
                    banner.color = new Color(banner.color.r, banner.color.g, banner.color.b, alpha);
                }

                if (homeHeader != null)
                {
                    homeHeader.SetHeaderAlpha(alpha, reverseAlpha, alpha, reverseAlpha, true);
                    // Currency buttons become interactable only once the header is more than 70%
                    // faded in.
                    homeHeader.SetCurrencyInteractable(reverseAlpha > 0.7f);
                }

                this.homeHeader = homeHeader;

                if (bannerRect != null)
                {
                    // The banner moves at one sixth of the scroll distance for a parallax effect.
                    // For example, content y = 600 moves it by 100. It is never moved below 0.
                    float checkPos = content.anchoredPosition.y / devideValue;
                    float bannerYPos = checkPos > 0 ? checkPos : 0;
                    bannerRect.transform.localPosition = new Vector2(bannerRect.transform.localPosition.x, bannerYPos);
                }
            });
        }
    }

    public void IsScroll(bool value)
    {
        isScroll = value;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsScroll(true);
    }
}
