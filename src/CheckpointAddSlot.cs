/*
 * Sets up the slot that buys another checkpoint slot: the base click setup gets true, and the
 * price is shown as text.
 */
using System;
using TMPro;
using UnityEngine;
using Pritaza.UIKit;

public class CheckpointAddSlot : CheckpointSlot
{
    [SerializeField] private TMP_Text priceText;
    [SerializeField] private PageSelecter currencySelecter;

    public void Setup(Action onClick, int price, GameType.CurrencyType currency = GameType.CurrencyType.Diamond)
    {
        base.Setup(onClick,true);

        if (priceText)
        {
            priceText.text = price.ToString();
        }

        if (currencySelecter)
        {
            // The page is the currency value minus one, floored at 0. Value 2 gives page 1, and
            // values 0 and 1 both give page 0.
            currencySelecter.SetSelectPage(Mathf.Max((int)currency - 1, 0));
        }
    }
}
