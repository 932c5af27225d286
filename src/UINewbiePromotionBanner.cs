/*
 * Fills the banner's prefab texts with an amount and a price, and routes a click on the banner's
 * own Button to a callback with this banner's index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UINewbiePromotionBanner : MonoBehaviour
{
    [SerializeField] private Text diamonAmountText;
    [SerializeField] private Text priceText;
    
    public void Setup(int diamonAmount, string price, Action<int> onClicked, int buttonIndex)
    {
        if (diamonAmountText)
        {
            // The placeholder is replaced in place, so later calls find no placeholder and leave
            // the text unchanged.
            diamonAmountText.text = diamonAmountText.text.Replace("{amount}", diamonAmount.ToString());
        }

        if (priceText)
        {
            priceText.text = priceText.text.Replace("{price}", price);
        }
        
        if(gameObject.TryGetComponent(out Button selfButton))
        {
            // Each Setup call adds a listener.
            selfButton.onClick.AddListener(() => { onClicked?.Invoke(buttonIndex); });
        }
    }
}
