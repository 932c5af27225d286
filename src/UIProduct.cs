/*
 * Displays one shop product (image, description, quantity, price, saving badge, struck-through old
 * price) and routes its buy button to a callback that can be set or swapped at any time after
 * Awake. Setup fills the assigned widgets from a Param, and UpdateProductState can be called again
 * later to toggle the purchased look without redoing the rest.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIProduct : MonoBehaviour
{
    public struct Param
    {
        public string Desc;
        public bool ShowDesc;
        public string Quantity;
        public string Currency;
        public string Price;
        public double PriceAmount;
        public float SavingValue;
        public bool Purchased;
        public Action<Action<Sprite>> LoadProduct;
        public int OldPrice;

        public string ProductId;
        public int Index;
    }

    [SerializeField] private UIAssetLoading product;
    [SerializeField] private UITextTMP desc;
    [SerializeField] private Text quantity;
    [SerializeField] private Text price;
    [SerializeField] private GameObject savingNoticeObj;
    [SerializeField] private TMP_Text savingValueText;
    [SerializeField] private TMP_Text oldPriceText;
    [SerializeField] private ButtonManager button;
    [SerializeField] private GameObject[] blockers;

    /// <summary>
    /// Read at click time by the listener added in Awake, so SetOnBuyProduct may be called before
    /// or after Setup.
    /// </summary>
    private Action onBuyProduct = null;

    public void Setup(Param param)
    {
        if (product != null)
        {
            product.LoadImage(param.LoadProduct);
        }

        if (desc != null)
        {
            desc.SetMessage(param.Desc);
            desc.gameObject.SetActive(param.ShowDesc);
        }

        if (quantity != null)
        {
            quantity.text = param.Quantity;
        }

        SetPrice(param.Price);

        if (savingValueText)
        {
            // A SavingValue of 15 gives "15%"; the notice object is toggled only when this text
            // field is assigned, and is hidden for values of 0 or less.
            savingValueText.text = string.Format("{0}%", param.SavingValue);

            if (savingNoticeObj)
            {
                savingNoticeObj.SetActive(param.SavingValue > 0);
            }
        }

        UpdateProductState(param.Purchased);
        
        if (oldPriceText)
        {
            oldPriceText.gameObject.SetActive(param.OldPrice > 0);
            
            // Strips digits, dots, commas and whitespace to keep only the currency marks, so
            // "$4.99" becomes "$", and with OldPrice 9 the text reads "<s>$ 9.00".
            string newPriceString = System.Text.RegularExpressions.Regex.Replace(param.Price, @"[\d.,\s]+", "").Trim();
            oldPriceText.text = "<s>" + newPriceString + " " + param.OldPrice.ToString("F2");
        }
    }

    public void UpdateProductState(bool purchased)
    {
        // A purchased product shows every blocker and makes the button non-interactable; an
        // unpurchased one hides the blockers and re-enables the button.
        foreach (var obj in blockers)
        {
            if (obj)
            {
                obj.SetActive(purchased);
            }
        }

        if (button)
        {
            button.Interatable(!purchased);
        }
    }

    public void SetOnBuyProduct(Action callback)
    {
        onBuyProduct = callback;
    }

    protected void Awake()
    {
        if (button != null)
        {
            button.AddListener(() =>
                {
                    onBuyProduct?.Invoke();
                }
                , false
            );
        }
    }

    public void SetPrice(string priceText)
    {
        // A null price leaves the previous text unchanged.
        if (priceText == null)
        {
            return;
        }

        price.text = priceText;
    }
}
