/*
 * Shows a referral product: currency icons with quantities, a product image and a required-person
 * label. Purchase state shows a blocking overlay and disables the button. Awake attaches one click
 * listener that calls whatever callback SetOnGetItem last stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIReferralProduct : MonoBehaviour
{
    /// <summary>
    /// One reward line: a quantity text and a loader for its currency icon.
    /// </summary>
    public struct ObtainData
    {
        public string Quantity;
        public Action<Action<Sprite>> LoadCurrency;
        public ObtainData(string quantity, Action<Action<Sprite>> loadCurrency)
        {
            Quantity = quantity;
            LoadCurrency = loadCurrency;
        }
    }

    public struct Param
    {
        public string Person;
        public bool IsBuy;
        public ObtainData[] ObtainData;
        public Action<Action<Sprite>> LoadProduct;
    }

    [SerializeField]
    private UIAssetLoading[] currencies;

    [SerializeField]
    private Text[] quantities;

    [SerializeField]
    private UIAssetLoading product;

    [SerializeField]
    private Text person;

    [SerializeField]
    private ButtonManager button;

    [SerializeField]
    private GameObject blocking;

    private Action onGetItem;

    public void Setup(Param param)
    {
        if (currencies != null)
        {
            // ObtainData, and quantities if assigned, must have at least as many entries as
            // currencies, because all three are read at the same index.
            for (int i = 0; i < currencies.Length; i++)
            {
                var currency = currencies[i];
                var obtainData = param.ObtainData[i];

                if (quantities != null)
                {
                    quantities[i].text = obtainData.Quantity;
                }

                currency.LoadImage(obtainData.LoadCurrency);
            }
        }

        if (product != null)
        {
            product.LoadImage(param.LoadProduct);
        }

        if (person != null)
        {
            person.text = param.Person;
        }

        if (blocking != null)
        {
            // Once the product is bought, the overlay is shown and the button is disabled.
            blocking.SetActive(param.IsBuy);
        }

        if (button != null)
        {
            button.Interatable(!param.IsBuy);
        }
    }

    public void SetOnGetItem(Action callback)
    {
        // Swapping the callback here needs no listener changes, because the Awake listener reads
        // this field on each click.
        onGetItem = callback;
    }

    protected void Awake()
    {
        if (button != null)
        {
            // Added once in Awake, so clicks before SetOnGetItem do nothing.
            button.AddListener(() =>
            {
                onGetItem?.Invoke();
            });
        }
    }
}
