/*
 * Builds one chat row in one of four forms: a text balloon, a system message, a sticker or an
 * image. Each form clones a frame or sticker prefab into its container, or fills the image, and
 * then sets the row's LayoutElement height. Awake hides every part, so each Show method only
 * reveals the parts its form uses. Awake also records two values that the sizing code relies on:
 * padding, taken from the root's height, and a minimum height, taken from the layout's starting
 * preferred height. Text forms get their measured size from TextBalloon.Do. Stickers and images
 * use their RectTransform height instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIChatMessage : MonoBehaviour
{
    /// <summary>
    /// Required; Awake throws without it. The absolute height of its RectTransform becomes padding.
    /// </summary>
    [SerializeField] protected Transform            root;
    /// <summary>
    /// Required; Awake throws without it. Its preferredHeight at Awake time becomes minHight, and
    /// the sizing methods later overwrite it.
    /// </summary>
    [SerializeField] protected LayoutElement        layout;
    [SerializeField] protected BoxChatTransition    transition;
    [SerializeField] protected UIText               textName;
    [SerializeField] protected Image                imageAvatar;
    [SerializeField] protected Transform            messageContainer;

    [SerializeField]
    private Image imageImage;
    [SerializeField]
    private Transform stickerContainer;
    [SerializeField]
    private Button button;

    /// <summary>
    /// Added to every computed row height. It stays 0 if root has no RectTransform.
    /// </summary>
    protected float padding;
    /// <summary>
    /// SetMessageSize only sets a height greater than this value, so a row never shrinks below its
    /// prefab height through that path.
    /// </summary>
    protected float minHight;

    /// <summary>
    /// Does nothing when no transition is assigned.
    /// </summary>
    public void PlayTransition()
    {
        if (transition)
            transition.Do();
    }

    /// <summary>
    /// Runs in order: name, then avatar, then balloon. Each step quietly skips itself if its target
    /// reference is unassigned, so a partly wired prefab still shows what it can.
    /// </summary>
    public void ShowMessage(string name
        , Sprite avatar
        , string message
        , UIChat.ChatFrameParam frameParam
        , bool right
        , ColorData colorData
        , bool visualNovel)
    {
        SetName(name);
        SetAvatar(avatar);
        SetMessage(frameParam, message, right, colorData, visualNovel);

    }

    public void ShowSystemMessage(string message
        , GameObject frame
        , Font font)
    {
        SetSystemMessage(frame, font, message);
    }

    public void ShowSystemMessageTMP(string message, GameObject frame, TMPro.TMP_FontAsset font)
    {
        SetSystemMessageTMP(frame, message, font);
    }

    public void ShowSticker(string name
        , Sprite avatar
        , GameObject sticker
        , bool right
        , bool isAnimateSticker
        , Action<Image> loadSprite)
    {
        SetName(name);
        SetAvatar(avatar);
        SetSticker(sticker, right, isAnimateSticker, loadSprite);
    }

    /// <summary>
    /// The listener is added, not replaced. On a row shown more than once, a click runs every zoom
    /// callback added so far.
    /// </summary>
    public void ShowImage(string name, Sprite avatar, Sprite image, bool right, Action onZoomCallback)
    {
        SetName(name);
        SetAvatar(avatar);
        SetImage(image, right);

        if (button)
        {
            button.onClick.AddListener(() =>
            {
                onZoomCallback?.Invoke();
            });
        }
    }

    /// <summary>
    /// Name and avatar stay hidden from Awake, and the image keeps the prefab's left-side
    /// anchoring.
    /// </summary>
    public void ShowImage(Sprite image, Action onZoomCallback)
    {
        SetImage(image, false);

        if (button)
        {
            button.onClick.AddListener(() =>
            {
                onZoomCallback?.Invoke();
            });
        }
    }

    /// <summary>
    /// Reveals the label that Awake hid, then sets its text.
    /// </summary>
    protected void SetName(string name)
    {
        if (!textName)
            return;
        textName.gameObject.SetActive(true);
        textName.text = name;
    }

    protected void SetAvatar(Sprite avatar)
    {
        if (!imageAvatar)
            return;
        imageAvatar.gameObject.SetActive(true);
        imageAvatar.sprite = avatar;
    }

    /// <summary>
    /// The clone is guaranteed a TextBalloon, set up left-aligned with default colors and no
    /// decors, and laid out with mode 2. The height is set directly as padding plus size, skipping
    /// minHight and the container offset. For example, padding 20 and size 48 give 68.
    /// </summary>
    private void SetSystemMessage(GameObject frame
        , Font font
        , string message)
    {
        if ((!messageContainer) || (!frame))
            return;
        messageContainer.gameObject.SetActive(true);
        GameObject clone = Instantiate(frame, messageContainer);
        if (!clone.GetComponent<TextBalloon>())
            clone.AddComponent<TextBalloon>();
        TextBalloon balloon = clone.GetComponent<TextBalloon>();
        balloon.Setup(false, new ColorData(), null);
        float size = balloon.Do(message, font, 2);        
        float preferredSize = padding + size;
        layout.preferredHeight = preferredSize;
    }

    private void SetSystemMessageTMP(GameObject frame
        , string message
        , TMPro.TMP_FontAsset font)
    {
        if ((!messageContainer) || (!frame))
            return;
        messageContainer.gameObject.SetActive(true);
        GameObject clone = Instantiate(frame, messageContainer);
        if (!clone.GetComponent<TextBalloon>())
            clone.AddComponent<TextBalloon>();
        TextBalloon balloon = clone.GetComponent<TextBalloon>();
        // Unlike the legacy-font version, the text color here is white rather than the all-zero
        // default.
        balloon.Setup(false, new ColorData(new Color(), Color.white), null);
        float size = balloon.Do(message, font, 2);
        float preferredSize = padding + size;
        layout.preferredHeight = preferredSize;
    }

    /// <summary>
    /// Message with text
    /// </summary>
    private void SetMessage(UIChat.ChatFrameParam frameParam
        , string message
        , bool right
        , ColorData colorData
        , bool visualNovel = false)
    {
        // Without a container or frame prefab the row stays hidden, because messageContainer is
        // still inactive from Awake.
        if ((!messageContainer) || (!frameParam.FrameObj))
            return;
        messageContainer.gameObject.SetActive(true);
        GameObject clone = Instantiate(frameParam.FrameObj, messageContainer);
        TextBalloon balloon = clone.GetComponent<TextBalloon>();
        // A sprite is applied only to sprite frames; object frames keep their own look. A frame
        // without a balloon gets one below, which has no frame image to take the sprite.
        if (!frameParam.IsObject && frameParam.FrameSprite && balloon)
            balloon.SetFrameSprite(frameParam.FrameSprite);
        // The frame prefab must contain a child named Text at some depth. Otherwise an error is
        // logged and the clone is left without setup or sizing.
        var textTransform = FindChildRecursively(clone.transform, "Text");
        if (!textTransform)
        {
            Debug.LogError("Cannot found Text in frame object.");
            return;
        }

        bool isTmp;
        Font textFont = null;
        TMPro.TMP_FontAsset textTmpFont = null;
        // Legacy Text is checked first, so a child carrying both components is treated as legacy.
        // A child with neither leaves the clone unsized.
        if (textTransform.TryGetComponent(out Text text))
        {
            textFont = text.font;
            isTmp = false;
        }
        else if (textTransform.TryGetComponent(out TMPro.TextMeshProUGUI textMeshProUGUI))
        {
            textTmpFont = textMeshProUGUI.font;
            isTmp = true;
        }
        else
        {
            return;
        }

        // True only when the balloon is added here rather than coming from the prefab. It is
        // passed on to Do.
        bool initialize = false;
        if (!balloon)
        {
            balloon = clone.AddComponent<TextBalloon>();
            initialize = true;
        }
        // Decors come from the frame parameters. Colors and side come from the caller.
        balloon.Setup(right, colorData, frameParam.Decors);

        float size;
        if (isTmp)
        {
            // The alignment argument is 1 for right-side messages and 0 for left. System messages
            // use 2. The visualNovel flag is only passed to the legacy-font overload.
            size = balloon.Do(message, textTmpFont, right ? 1 : 0, initialize);
        }
        else
        {
            size = balloon.Do(message, textFont, right ? 1 : 0, initialize, visualNovel);    
        }
        // The height is measured against messageContainer's anchored y, so the container's offset
        // inside the row is counted.
        SetMessageSize(size, messageContainer.GetComponent<RectTransform>());
    }

    /// <summary>
    /// First looks at the direct children with Transform.Find. Then it calls FindDeepChild on each
    /// direct child in turn and returns the first match. It returns null when nothing matches.
    /// </summary>
    Transform FindChildRecursively(Transform parent, string name)
    {
        // Find the first child
        Transform child = parent.Find(name);
        if (child != null)
        {
            return child;
        }
        else
        {
            // Find the grand child
            foreach (Transform item in parent)
            {
                child = item.FindDeepChild(name);
                if (child != null)
                {
                    return child;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// With an AspectRatioFitter and a sprite, the fitter gets the sprite's width-to-height ratio.
    /// The width is capped at the rect's current width and the height is zeroed for the fitter to
    /// derive.
    /// </summary>
    private void SetImage(Sprite image, bool right)
    {
        if (!imageImage)
            return;
        imageImage.gameObject.SetActive(true);
        imageImage.sprite = image;
        var rect = imageImage.GetComponent<RectTransform>();
        if (!rect)
            return;
        var aspectFitter = imageImage.GetComponent<AspectRatioFitter>();
        if (aspectFitter && image)
        {
            // Read before sizeDelta is overwritten, so the cap uses the prefab's width.
            float rectWidth = rect.sizeDelta.x;
            aspectFitter.aspectRatio = image.rect.width / image.rect.height;
            // For example, a 400-wide rect and an 800x600 sprite give a ratio of about 1.333 and a
            // width of 400. A 300x300 sprite keeps width 300.
            rect.sizeDelta = new Vector2(image.rect.width > rectWidth ? rectWidth : image.rect.width, 0);
        }
        SetMessagePosition(imageImage.transform, right);
        // The image's own rect is both the size source and the offset container here.
        SetMessageSize(rect.sizeDelta.y, rect);
    }

    /// <summary>
    /// The sticker prefab is cloned into stickerContainer. For a non-animated sticker, the Image on
    /// its child "src" is handed to loadSprite, but only if src has no Animator. That Image may be
    /// null if src has none.
    /// </summary>
    private void SetSticker(GameObject sticker
        , bool right
        , bool isAnimateSticker
        , Action<Image> loadSprite)
    {
        if ((!stickerContainer) || (!sticker))
            return;

        stickerContainer.gameObject.SetActive(true);
        GameObject clone = Instantiate(sticker, stickerContainer);

        if (!isAnimateSticker)
        {
            var src = clone.transform.Find("src");
            if (src && src.GetComponent<Animator>() == null)
            {
                var image = src.GetComponent<Image>();
                loadSprite?.Invoke(image);
            }
        }

        SetMessagePosition(clone.transform, right);

        RectTransform rect = clone.transform.GetComponent<RectTransform>();
        // The height comes from the clone's own height, measured against stickerContainer's
        // anchored y.
        if (rect != null)
            SetMessageSize(rect.sizeDelta.y, stickerContainer.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Right-side content is anchored and pivoted to the top-right corner (1,1). Left-side content
    /// keeps the prefab's anchors.
    /// </summary>
    private void SetMessagePosition(Transform content, bool right)
    {
        var rect = content.GetComponent<RectTransform>();
        if (!rect)
            return;

        if (right)
        {
            rect.anchorMin = Vector2.one;
            rect.anchorMax = Vector2.one;
            rect.pivot = Vector2.one;
        }
    }

    /// <summary>
    /// Height equals padding minus the container's anchored y plus size. For example, padding 20, y
    /// -30 and size 100 give 150, which is applied only if it exceeds minHight, such as 80.
    /// Otherwise preferredHeight keeps its current value.
    /// </summary>
    private void SetMessageSize(float size, RectTransform container)
    {
        if (container == null)
            return;

        var containerPos = container.anchoredPosition.y;        
        float height = padding - containerPos + size;
        if (height > minHight)
        {
            layout.preferredHeight = height;
        }
    }

    /// <summary>
    /// Hiding happens before the reference checks, so parts are hidden even when Awake then throws.
    /// </summary>
    private void Awake()
    {
        if (textName)
            textName.gameObject.SetActive(false);
        if (imageAvatar)
            imageAvatar.gameObject.SetActive(false);
        if (messageContainer)
            messageContainer.gameObject.SetActive(false);
        if (imageImage)
            imageImage.gameObject.SetActive(false);
        if (stickerContainer)
            stickerContainer.gameObject.SetActive(false);
        

        if (!root)
            throw new MissingReferenceException(nameof(root));

        if (!layout)
            throw new MissingReferenceException(nameof(layout));

        var rootRect = root.GetComponent<RectTransform>();
        // Without a RectTransform, padding and minHight stay 0, so any positive computed height is
        // applied.
        if (!rootRect)
            return;
        padding = Mathf.Abs(rootRect.sizeDelta.y);
        minHight = layout.preferredHeight;
    }

    /// <summary>
    /// Frame and text colors passed to TextBalloon.Setup. The default struct has both colors
    /// all-zero.
    /// </summary>
    public struct ColorData
    {
        public Color Frame { get; }
        public Color Text { get; }

        public ColorData(Color frame, Color text)
        {
            Frame = frame;
            Text = text;
        }
    }
}
