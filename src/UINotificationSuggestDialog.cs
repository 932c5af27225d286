/*
 * Dialog that loads an image through the given loader. Confirming runs onConfirm and then closes.
 * onClose is registered as a close event.
 */
using System;
using UnityEngine;

public class UINotificationSuggestDialog : UIDialogBase
{
    [SerializeField] private UIAssetLoading storyImage;
    [SerializeField] private ButtonManager confirmButton;

    public void Setup(Action onConfirm, Action<Action<Sprite>> loadImage, Action onClose)
    {
        if (storyImage)
        {
            storyImage.LoadImage(loadImage);
        }
        
        if(confirmButton != null)
            confirmButton.AddAndReplaceListener(() =>
            {
                onConfirm?.Invoke();
                DoClose();
            }, false);

        AddCloseEvent(() =>
        {
            onClose?.Invoke();
        });
    }
}
