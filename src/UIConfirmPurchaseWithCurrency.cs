/*
 * Extends the confirm dialog: it runs the base Setup, then shows the currencySelecter page whose
 * index is the currency enum's integer value.
 */
using Pritaza.UIKit;
using UnityEngine;

public class UIConfirmPurchaseWithCurrency : UIConfirm
{
    [SerializeField] private PageSelecter currencySelecter = null;

    public void Setup(SetupParam param, GameType.CurrencyType currency)
    {
        Setup(param);
        if (currencySelecter)
        {
            currencySelecter.SetSelectPage((int)currency);
        }
    }
}
