/*
 * Sizes and places a chat speech balloon around a message. Setup must run first: it finds Root/BG
 * and Root/Text, records the BG's starting size, turns on decor sprites and applies optional
 * colours. Each Do overload (legacy Text or TextMeshPro) wraps the message via TextHelper to a
 * maximum width and forces a canvas update to read the text's preferred size. It then resizes the
 * BG to fit and places it by pos. Do returns the height the caller should use for the balloon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextBalloon : MonoBehaviour {
    /// <summary>
    /// Extra width and height added around the legacy text's preferred size when sizing the BG.
    /// </summary>
    readonly float _BallOffSetX = 60.0f;
    readonly float _BallOffSetY = 46.0f;

    [SerializeField]
    Image frame;

    /// <summary>
    /// Returned by Do instead of the fitted height when no_ctrl is set.
    /// </summary>
    Vector2 _BallStartDelta;
    RectTransform _Rect;
    Text _Text;
    TMP_Text tmp_Text;

    public void Setup(bool right = false, UIChatMessage.ColorData colorData = default, UIChat.ChatBubbleDecors decors = null) {
        var root = transform.Find("Root/BG");
        _Rect = root.GetComponent<RectTransform>();
        _BallStartDelta = _Rect.sizeDelta;

        // For each property on decors, a child of BG named after it plus "Decor" is looked up. If
        // it has an Image and the property holds a non-null Sprite, it is shown with that sprite;
        // other decor children are left as they are.
        if (decors != null)
        {
            foreach (var prop in decors.GetType().GetProperties())
            {
                Transform decorTransform = root.Find($"{prop.Name}Decor");
                if (decorTransform && decorTransform.TryGetComponent(out Image decorImage))
                {
                    var decor = prop.GetValue(decors) as Sprite;
                    if (decor)
                    {
                        decorTransform.gameObject.SetActive(true);
                        decorImage.sprite = decor;
                    }
                }
            }
        }

        // Whichever text component Root/Text carries is kept; the other stays null and its Do
        // overload returns 0.
        transform.Find("Root/Text")?.TryGetComponent(out _Text);
        transform.Find("Root/Text")?.TryGetComponent(out tmp_Text);
        
        if (frame != null)
        {
            // A default Color (all zeros) means no override, so transparent black can never be
            // applied here.
            if (colorData.Frame != default)
            {
                frame.color = colorData.Frame;
            }
        }

        if (_Text)
        {
            if (colorData.Text != default)
            {
                _Text.color = colorData.Text;
            }
        }

        if (tmp_Text)
        {
            if (colorData.Text != default)
            {
                tmp_Text.color = colorData.Text;
            }
        }
    }

    public void SetFrameSprite(Sprite sprite)
    {
        if(frame)
        {
            frame.sprite = sprite;
        }
    }

    public float Do(string msg, Font font, int pos, bool no_ctrl = false, bool visual_novel = false) {
        if (!_Text) {
            return 0;
        }

        _Text.font = font;

        // text padding (x, y)
        var paddingX = 40f;
        var paddingY = 20f;

        var rect = _Text.GetComponent<RectTransform>();
        var contentSizeFitter = _Text.GetComponent<ContentSizeFitter>();

        // update rect
        Canvas.ForceUpdateCanvases();

        // set max width to text and calculator text preferred width
        var parentRect = rect.parent.GetComponent<RectTransform>();

        // visual_novel fixes the width at 724; with a ContentSizeFitter both paddings are
        // subtracted, so a 600-wide parent gives 540.
        var maxWidth = visual_novel ? 724f : contentSizeFitter != null
            ? parentRect.rect.width - (paddingX + paddingY)
            : parentRect.rect.width;
        var newText = TextHelper.GetArrangeText(
            msg,
            maxWidth,
            _Text.font,
            _Text.fontSize,
            _Text.fontStyle,
            scaleFactor: _Text.GetComponentInParent<Canvas>().scaleFactor,
            noAutoEnter: _Text.resizeTextForBestFit
        );
        _Text.text = newText;

        // update text
        Canvas.ForceUpdateCanvases();

        var diffWidth = _Text.preferredWidth;

        // adjust text was on left or right side
        if (contentSizeFitter != null) {
            // When the text's right inset is under 20 (offsetMax.x above -20), it is pulled to -20
            // and the width shrinks by the distance moved: -5 becomes -20, taking 15 off.
            if ((pos == 0 || pos == 1) && rect.offsetMax.x > -paddingY) {
                // strech width text to right side
                contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                var offsetMaxWidth = rect.offsetMax.x;
                rect.offsetMax = new Vector2(-paddingY, rect.offsetMax.y);
                diffWidth -= offsetMaxWidth - rect.offsetMax.x;
            } else if (pos == 2 && rect.offsetMax.x > -paddingY) {
                // strech width text to left side
                contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                var offsetMaxWidth = rect.offsetMax.x;
                rect.offsetMin = new Vector2(paddingX, rect.offsetMin.y);
                rect.offsetMax = new Vector2(-paddingY, rect.offsetMax.y);
                diffWidth -= (offsetMaxWidth - rect.offsetMax.x) * 2;
            }
        }

        if (!no_ctrl) {
            // The BG is the text size plus the fixed offsets: 200x40 text gives 260x86.
            _Rect.sizeDelta = new Vector2(diffWidth + _BallOffSetX, _Text.preferredHeight + _BallOffSetY);
        }

        if (pos == 0) {
            if (!no_ctrl) {
                var rr = _Rect.GetComponent<RectTransform>();
                // Moves the BG down by its own height.
                rr.anchoredPosition = new Vector2(rr.anchoredPosition.x, -rr.sizeDelta.y);
            }
        }
        else if (pos == 1) {
            if (!no_ctrl) {
                var rr = _Rect.GetComponent<RectTransform>();
                rr.anchoredPosition = new Vector2(rr.anchoredPosition.x, -rr.sizeDelta.y);
                // Mirrors the BG around Y and anchors it top-right. The text's x is reflected past
                // its own width: x 30 with width 200 becomes -230.
                _Rect.localRotation = Quaternion.Euler(0, 180, 0);
                _Rect.anchorMin = Vector2.one;
                _Rect.anchorMax = Vector2.one;
                rect.anchoredPosition = new Vector2(-(rect.sizeDelta.x + rect.anchoredPosition.x), rect.anchoredPosition.y);
            }
            else {
                // Without size control, the BG's grandparent is anchored and pivoted at its
                // top-right instead.
                var rtt = _Rect.parent.parent.GetComponent<RectTransform>();
                rtt.anchorMin = Vector2.one;
                rtt.anchorMax = Vector2.one;
                rtt.pivot = Vector2.one;
            }
        }

        if (!no_ctrl) {
            return _Rect.sizeDelta.y;
        }
        else {
            return _BallStartDelta.y;
        }
    }
    /// <summary>
    /// TextMeshPro counterpart with different paddings and no visual_novel width. Text margins on
    /// both sides are included in the size instead of fixed offsets: 200 wide with margin 10 gives
    /// 220. Only pos 2 moves the insets.
    /// </summary>
    public float Do(string msg, TMP_FontAsset font, int pos, bool no_ctrl = false)
    {
        if (!tmp_Text)
        {
            return 0;
        }

        tmp_Text.font = font;

        // text padding (x, y)
        var paddingX = 25f;
        var paddingY = 45f;

        var rect = tmp_Text.GetComponent<RectTransform>();
        var contentSizeFitter = tmp_Text.GetComponent<ContentSizeFitter>();

        // update rect
        Canvas.ForceUpdateCanvases();

        // set max width to text and calculator text preferred width
        var parentRect = rect.parent.GetComponent<RectTransform>();

        var maxWidth = contentSizeFitter != null
            ? parentRect.rect.width - (paddingX + paddingY)
            : parentRect.rect.width;

        // TMP font size is rounded up to an int for wrapping; 13.2 becomes 14.
        var newText = TextHelper.GetArrangeTextTMP(
            msg,
            maxWidth,
            tmp_Text.font,
            (int)Mathf.CeilToInt(tmp_Text.fontSize),
            tmp_Text.textStyle,
            tmp_Text.GetComponentInParent<Canvas>().scaleFactor, false, default
        );

        tmp_Text.text = newText;

        // update text
        Canvas.ForceUpdateCanvases();

        var diffWidth = tmp_Text.preferredWidth + tmp_Text.margin.x * 2f;
        var diffHeight = tmp_Text.preferredHeight + tmp_Text.margin.y * 2f;

        // adjust text was on left or right side
        if (contentSizeFitter != null)
        {
            // Any ContentSizeFitter here is always switched to unconstrained, whatever pos is.
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            if (pos == 2 && rect.offsetMax.x > -paddingY)
            {
                // strech width text to left side
                var offsetMaxWidth = rect.offsetMax.x;
                rect.offsetMin = new Vector2(paddingX, rect.offsetMin.y);
                rect.offsetMax = new Vector2(-paddingY, rect.offsetMax.y);
                diffWidth -= (offsetMaxWidth - rect.offsetMax.x) * 2;
            }
        }

        if (!no_ctrl)
        {
            _Rect.sizeDelta = new Vector2(diffWidth, diffHeight);
        }

        if (pos == 0)
        {
            if (!no_ctrl)
            {
                // Offsets the text by its margins, with 5 more in x on this side.
                tmp_Text.rectTransform.anchoredPosition = new Vector2(tmp_Text.margin.x + (5), -tmp_Text.margin.y);
                var rr = _Rect.GetComponent<RectTransform>();
                rr.anchoredPosition = new Vector2(rr.anchoredPosition.x, -rr.sizeDelta.y);
            }
        }
        else if (pos == 1)
        {
            if (!no_ctrl)
            {
                tmp_Text.rectTransform.anchoredPosition = new Vector2(tmp_Text.margin.x, -tmp_Text.margin.y);
                var rr = _Rect.GetComponent<RectTransform>();
                rr.anchoredPosition = new Vector2(rr.anchoredPosition.x, -rr.sizeDelta.y);
                _Rect.localRotation = Quaternion.Euler(0, 180, 0);
                _Rect.anchorMin = Vector2.one;
                _Rect.anchorMax = Vector2.one;
                rect.anchoredPosition = new Vector2(-(rect.sizeDelta.x + rect.anchoredPosition.x), rect.anchoredPosition.y);
            }
            else
            {
                var rtt = _Rect.parent.parent.GetComponent<RectTransform>();
                rtt.anchorMin = Vector2.one;
                rtt.anchorMax = Vector2.one;
                rtt.pivot = Vector2.one;
            }
        }

        if (!no_ctrl)
        {
            return _Rect.sizeDelta.y;
        }
        else
        {
            return _BallStartDelta.y;
        }
    }
}
