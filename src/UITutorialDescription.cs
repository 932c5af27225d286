/*
 * Lays out one tutorial callout. It sizes and shifts the pointer rect, sets the text with literal
 * "\n" turned into <br> and passed through ThaiFontAdjuster, sets the text's pivot and alignment
 * from side and position, and can hide the indicator images.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITutorialDescription : MonoBehaviour
{
    [SerializeField] private List<Image> images = new List<Image>();
    [SerializeField] private RectTransform rect;
    [SerializeField] TMP_Text descriptionText;

    public void Setup(string description, Side descriptionSide, TutorialDescriptionPosition pointerPosition, float length, Vector2 pointerOffset, bool showIndicator = true)
    {
        // A missing rect throws before anything is changed.
        if (rect == null)
        {
            throw new System.Exception("rect property not set, please add in inspector.");
        }

        // set length
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, length);

        // set offset
        rect.anchoredPosition += pointerOffset;

        // set description
        var descText = ThaiFontAdjuster.Adjust(description.Replace("\\n", "<br>"));
        descriptionText.text = descText;

        // set pivot
        var pivotx = descriptionSide switch
        {
            Side.Right => 0.0f,
            Side.Left => 1f,
            _ => 0.5f,
        };
        var pivoty = pointerPosition == TutorialDescriptionPosition.Top ? 0 : 1;

        // set text pivot
        descriptionText.rectTransform.pivot = new Vector2(pivotx, pivoty);
        descriptionText.alignment = descriptionSide switch
        {
            Side.Right => TextAlignmentOptions.MidlineLeft,
            Side.Left => TextAlignmentOptions.MidlineRight,
            _ => TextAlignmentOptions.Center,
        };

        // Rebuilds the text mesh now, even if the object is inactive, so the new text and
        // alignment take effect before the next render.
        descriptionText.ForceMeshUpdate(true, true);

        if (!showIndicator)
        {
            // Only alpha changes; the images stay enabled.
            foreach (var image in images)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
            }
        }
    }
}
