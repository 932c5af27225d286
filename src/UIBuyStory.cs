/*
 * Asks the user to confirm a story purchase at the shown cost. Confirming runs onConfirm and
 * closes the dialog, and onCancel is registered as a close event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBuyStory : UICloseable
{
    [SerializeField]
    private UIText _buyCostText;
    [SerializeField]
    private ButtonManager _confirmButton;

    public void Setup(int cost, Action onConfirm, Action onCancel)
    {
        if (_buyCostText)
        {
            _buyCostText.text = cost.ToString();
        }

        if (_confirmButton)
        {
            _confirmButton.AddAndReplaceListener(() =>
                {
                    onConfirm?.Invoke();
                    DoClose();
                }
            );
        }

        AddCloseEvent(() => { onCancel?.Invoke(); });
    }
}
