/*
 * Shows a currency icon with its amount prefixed by x, so an amount of 5 appears as x5; each part
 * is skipped when its component is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrencyWithAmount : MonoBehaviour
{
    [SerializeField] private Image currencyImage;
    [SerializeField] private UITextTMP amountText;

    public void Setup(Sprite image, ulong amount)
    {
        if (currencyImage)
        {
            currencyImage.sprite = image;
        }

        if (amountText)
        {
            amountText.SetMessage($"x{amount}");
        }
    }
}
