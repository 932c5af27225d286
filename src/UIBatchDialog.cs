/*
 * Shows a message with one button that runs the optional onConfirm and then closes the dialog;
 * with no content label or button, the matching step is skipped.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.UI;

public class UIBatchDialog : CloseUIEvent
{
    [SerializeField]
    private Text content;
    [SerializeField]
    private ButtonManager buttonManager;

    public void Setup(string content, Action onConfirm = null)
    {
        if (this.content != null)
            this.content.text = content;

        if (buttonManager != null)
            buttonManager.AddListener(() =>
            {
                onConfirm?.Invoke();
                DoClose();
            });
    }
}
