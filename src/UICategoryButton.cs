/*
 * Styles a category button and reports the width it needs, measured from the text's preferred
 * width plus any LayoutGroup horizontal padding.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICategoryButton : MonoBehaviour
{
    [SerializeField]
    private Image buttonBackground;
    [SerializeField]
    private TMP_Text buttonText;

    public void Setup(string text, Color bgColor, Color textColor, Action<float> onWidthChange, float fontSize = 53f)
    {
        if (buttonBackground)
        {
            buttonBackground.color = bgColor;
        }

        if (buttonText)
        {
            buttonText.text = text;
            buttonText.color = textColor;
            buttonText.fontSize = fontSize;
        }

        // Dynamically set width
        Canvas.ForceUpdateCanvases(); // ensure preferredWidth is updated
        var width = buttonText.preferredWidth;
        if (gameObject.TryGetComponent(out LayoutGroup layout))
        {
            // For example, text 200 wide with 20 padding on each side reports 240.
            width += layout.padding.left + layout.padding.right; 
        }
        // The width is only reported; nothing here applies it to the button.
        onWidthChange?.Invoke(width);
    }
}
