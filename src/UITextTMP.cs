using TMPro;
using UnityEngine;

/// <summary>
/// Sets and reads the TMP_Text on the same object. With wordCut, the message is first broken into
/// lines at its word marks for the current width (TextHelper), since TMP finds no word breaks in
/// Thai.
/// </summary>
public class UITextTMP : MonoBehaviour
{
    private TMP_Text _tmpText;

    public TMP_Text tmpText
    {
        get
        {
            if (!_tmpText)
            {
                _tmpText = GetComponent<TMP_Text>();
            }
            return _tmpText;
        }
    }

    public string text => tmpText.text;

    public RectTransform rectTransform => tmpText.rectTransform;

    public float preferredWidth => tmpText.preferredWidth;

    public TextAlignmentOptions alignment
    {
        set => tmpText.alignment = value;
    }

    /// <summary>
    /// TMP's ratio between word wrapping and character wrapping for a line.
    /// </summary>
    public float wordWrapping
    {
        set => tmpText.wordWrappingRatios = value;
    }

    public void SetMessage(string message, bool wordCut = false)
    {
        var target = tmpText;
        if (!target)
        {
            return;
        }

        if (!wordCut || string.IsNullOrEmpty(message))
        {
            target.text = message;
            return;
        }

        // Before the first layout pass the width is 0; the word marks are still removed, but no
        // line break is added.
        var width = target.rectTransform != null ? target.rectTransform.rect.width : 0f;
        var canvas = target.GetComponentInParent<Canvas>();
        target.text = TextHelper.GetArrangeTextTMP(
            message,
            width,
            target.font,
            Mathf.CeilToInt(target.fontSize),
            target.textStyle,
            canvas ? canvas.scaleFactor : 1f,
            width <= 0f,
            default);
    }

    public void SetLineSpace(float lineSpace)
    {
        tmpText.lineSpacing = lineSpace;
    }
}
