/*
 * Builds a row per shop item through a DataViewController, fills each row's UIProduct, then asks
 * RemoteIAP for the store price. Rows whose UpdateIAPStatus is false are skipped on update, so an
 * item is refreshed by replacing it with SetUpdateIAPStatus(true). A buy click forwards the item's
 * Id and ProductId to OnBuyProduct subscribers only after price details arrive. Each processed
 * update also raises OnUpdateIAPStatus with false.
 */
using Dml.IAPAsync;
using Pritaza.UIKit;
using System;
using UnityEngine;

public class ShopDataView : MonoBehaviour
{
    public class ShopData
    {
        public string Id { get; }
        public string ProductId { get; }
        public string Desc { get; }
        public int Quantity { get; }
        public string Currency { get; }
        public float Saving { get; }

        public bool UpdateIAPStatus { get; }
        public Action<Action<Sprite>> LoadProduct { get; }


        /// <summary>
        /// Copies every field except UpdateIAPStatus into a new object; the loader delegate is
        /// shared.
        /// </summary>
        public ShopData SetUpdateIAPStatus(bool value)
        {
            return new ShopData(Id, ProductId, Desc, Quantity, Currency, Saving, value, LoadProduct);
        }

        public ShopData(string id, string productId, string desc, int quantity, string currency, float saving, bool updateIapStatus, Action<Action<Sprite>> loadProduct)
        {
            Id = id;
            ProductId = productId;
            Desc = desc;
            Currency = currency;
            Quantity = quantity;
            Saving = saving;
            UpdateIAPStatus = updateIapStatus;
            LoadProduct = loadProduct;
        }
    }

    public BasicDataModel<ShopData> model;
    private GameObject productTemplate;

    private RemoteIAP iap;

    private event Action<string, string> OnBuyProduct;
    private event Action<bool> OnUpdateIAPStatus;

    private GameObject CreateView(Transform transform)
    {
        var view = Instantiate(productTemplate, transform);

        return view;
    }

    private void UpdateData(GameObject gameObject, ShopData data)
    {
        if (!data.UpdateIAPStatus)
        {
            return;
        }

        var productUI = gameObject.GetComponent<UIProduct>();
        if (productUI == null)
        {
            return;
        }

        // The row is first shown with an empty price, which is filled in when the store reply
        // arrives.
        var price = "";

        productUI.Setup(new UIProduct.Param
        {
            Desc = data.Desc,
            Quantity = $"{data.Quantity} {data.Currency}",
            Price = price,
            LoadProduct = data.LoadProduct,
            SavingValue = data.Saving,
        });

        // The reply may come after this view or the row was destroyed; Unity's == null check on a
        // destroyed object skips it. If iap is null, no request is made and no price is set.
        iap?.RequestOneProductDetail(data.ProductId, productDetails =>
        {
            if (this != null && productUI != null)
            {
                if (productDetails != null)
                {
                    productUI.SetPrice(productDetails.Price);

                    productUI.SetOnBuyProduct(() =>
                    {
                        OnBuyProduct?.Invoke(data.Id, data.ProductId);
                    });
                }
                else
                {
                    // Without details, a buy click only logs a warning.
                    productUI.SetOnBuyProduct(() =>
                    {
                        Debug.LogWarning("Cannot load IAP price");
                    });
                }
            }
        });


        // Raised after the request is started, not when it completes.
        OnUpdateIAPStatus?.Invoke(false);
    }

    public void Setup<T>(T model, GameObject template, RemoteIAP iap, Action<string, string> onBuyProduct, Action<bool> onUpdateIAPStatus) where T : IDataModel<ShopData>, IDataModelEvent<ShopData>
    {
        productTemplate = template;
        this.iap = iap;
        // Subscribing adds to the events, so calling Setup twice with the same callbacks makes
        // them fire twice.
        SubscribeOnBuyProduct(onBuyProduct);
        SubscribeOnUpdateIAPStatus(onUpdateIAPStatus);

        DataViewController<ShopData> dataViewController = new(transform);
        dataViewController.SetDataViewFactory(CreateView);
        dataViewController.SetDataViewUpdate(UpdateData);
        dataViewController.SetDataModel(model);
    }

    public void SubscribeOnBuyProduct(Action<string, string> callback)
    {
        OnBuyProduct += callback;
    }

    public void UnsubscribeOnBuyProduct(Action<string, string> callback)
    {
        OnBuyProduct -= callback;
    }

    public void SubscribeOnUpdateIAPStatus(Action<bool> callback)
    {
        OnUpdateIAPStatus += callback;
    }

    public void UnsubscribeOnUpdateIAPStatus(Action<bool> callback)
    {
        OnUpdateIAPStatus -= callback;
    }
}
