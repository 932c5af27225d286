/*
 * A button that shows an amount, a price and a description and forwards its click to a
 * caller-supplied handler; each of the three texts is optional.
 */
using System;
using gameindy;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPopupButton : ButtonManager
{
    public struct Param
    {
        public Action<Action> OnClicked;
        public string description;
        public string price;
        public float amount;
    }

    [SerializeField]
    private UIText _amountText;

    [SerializeField]
    private UIText _priceText;

    [SerializeField]
    private UIText _descriptionText;

    public void Setup(Param param)
    {
        // Replacing rather than adding the listener keeps repeated Setup calls from stacking
        // handlers.
        AddAndReplaceListener(() =>
        {
            param.OnClicked?.Invoke(null);
        });

        if (_amountText)
        {
            // Uses the float's default formatting in the current culture, so 100 shows "100" and
            // 2.5 shows "2.5" or "2,5".
            _amountText.text = param.amount.ToString();
        }

        if (_priceText)
        {
            _priceText.text = param.price;
        }

        if (_descriptionText)
        {
            _descriptionText.text = param.description;
        }
    }
}
