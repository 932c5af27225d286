/*
 * Displays one block of a chapter, either a text paragraph through ShowMessage or an image through
 * ShowImage.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILightNovelContent : MonoBehaviour
{
    [Header("Message Part")]
    [SerializeField] private UITextTMP text;

    [Space(5),Header("Image Part")]
    [SerializeField] private GameObject imageObj;
    [SerializeField] private Image image;
    [SerializeField] private ButtonManager imageButton;

    public struct MessageOption
    {
        public float LineSpace;
        public int ParagraphSpace;
        public TextAlignmentOptions Alignment;
    }

    /// <summary>
    /// Line spacing is always set. Alignment and wrapping are applied only when this object has a
    /// VerticalLayoutGroup, and ParagraphSpace becomes its top padding, giving the gap before each
    /// paragraph.
    /// </summary>
    public void ShowMessage(string message, MessageOption option = new MessageOption())
    {
        if (!text)
            return;

        text.SetMessage(message, true);
        text.SetLineSpace(option.LineSpace);

        if (TryGetComponent(out VerticalLayoutGroup vertical))
        {
            vertical.padding.top = option.ParagraphSpace;
            vertical.childForceExpandWidth = true;
            text.alignment = option.Alignment;
            text.wordWrapping = 0.55f;
        }

        text.gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing without the image reference; the size is applied only when imageObj has a
    /// LayoutElement.
    /// </summary>
    public void ShowImage(Sprite image, float width, float height, Action callback)
    {
        if (!this.image)
            return;

        this.image.sprite = image;
        imageObj.SetActive(true);

        if (imageButton)
            imageButton.AddAndReplaceListener(() => callback?.Invoke(), false);

        if (imageObj.TryGetComponent(out LayoutElement layout))
        {
            layout.preferredHeight = height;
            layout.preferredWidth = width;
        }
    }
}
