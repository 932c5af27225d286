/*
 * Sets up one saved-checkpoint entry. On top of the base click binding, it gives the delete button
 * the same handler and fades the label and thumbnail to 70% opacity when mode is 1. It also
 * switches the mode page and which of the two buttons can be pressed, starts the thumbnail load
 * and writes a one-based slot number.
 */
using System;
using dml.Utils;
using UnityEngine;
using UnityEngine.UI;
using Pritaza.UIKit;
using TMPro;

public class CheckpointSavedSlot : CheckpointSlot
{
    [SerializeField]
    private ButtonManager deleteButton;
    [SerializeField]
    private UIAssetLoading thumbnail;
    [SerializeField]
    private Image thumbnailSprite;
    [SerializeField]
    private UITextTMP labelText;
    [SerializeField]
    private TMP_Text slotIndexText;
    [SerializeField]
    private PageSelecter modeSelecter;

    public void Setup(Action onClick, string label, int index, int mode, Action<Action<Sprite>> loadImage)
    {
        base.Setup(onClick);

        if (deleteButton)
        {
            deleteButton.AddAndReplaceListener(onClick);
        }

        // Mode 1 is the only dimmed state; every other mode draws at full opacity.
        float alpha = mode == 1 ? 0.7f : 1f;

        if (labelText)
        {
            labelText.SetMessage(label);
            labelText.tmpText.color = new Color(labelText.tmpText.color.r, labelText.tmpText.color.g, labelText.tmpText.color.b, alpha);
        }
        if (thumbnail)
        {
            thumbnail.LoadImage(loadImage);
        }
        if (thumbnailSprite)
        {
            thumbnailSprite.color = new Color(thumbnailSprite.color.r, thumbnailSprite.color.g, thumbnailSprite.color.b, alpha);
        }

        // Mode 0 leaves only the delete button usable; any other mode, for example 1 or 2, enables
        // the main button and disables delete.
        if (modeSelecter)
        {
            modeSelecter.SetSelectPage(mode);
            button.Interatable(mode != 0);
            deleteButton.Interatable(mode == 0);
        }

        if (slotIndexText)
        {
            // The index is zero-based, so index 2 shows as 3. The placeholder is gone after the
            // first replacement, so later Setup calls on the same instance keep the first number.
            slotIndexText.text = slotIndexText.text.Replace("{index}", (index + 1).ToString());
        }
    }
}
