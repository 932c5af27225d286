/*
 * Shows a list of referral rewards through a DataViewController, which clones the product template
 * under this transform for each item. Setup stores the template and the click handler, then wires
 * CreateView to build rows and UpdateData to fill each row's UIReferralProduct. A row's get-item
 * click reports that item's Id back through the stored handler.
 */
using Pritaza.UIKit;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReferralShopDataView : MonoBehaviour
{
    public class ReferralShopData
    {
        public int Id { get; }
        public int Person { get; }
        public bool IsBuy { get; set; }
        public ObtainData[] ObtainData { get; }
        public Func<int, string> PersonText { get; }
        public Action<Action<Sprite>> LoadProduct { get; }

        public ReferralShopData(int id, int person, bool isBuy, ObtainData[] obtainData, Func<int, string> personText, Action<Action<Sprite>> loadProduct)
        {
            Id = id;
            Person = person;
            IsBuy = isBuy;
            ObtainData = obtainData;
            PersonText = personText;
            LoadProduct = loadProduct;
        }

        /// <summary>
        /// Returns a new object in which only IsBuy differs; the array and delegates are shared
        /// with this instance by reference.
        /// </summary>
        public ReferralShopData UpdateIsBuy(bool isBuy)
        {
            return new ReferralShopData(Id, Person, isBuy, ObtainData, PersonText, LoadProduct);
        }
    }

    public class ObtainData
    {
        public GameType.ShopObtainType Type { get; }
        public string Name { get; }
        public int Quantity { get; }
        public Action<Action<Sprite>> LoadCurrency { get; }

        public ObtainData(GameType.ShopObtainType type, string name, int qunatity, Action<Action<Sprite>> loadCurrency)
        {
            Type = type;
            Name = name;
            Quantity = qunatity;
            LoadCurrency = loadCurrency;
        }
    }

    private GameObject productTemplate;
    private Action<int> onGetItem;

    public void Setup<T>(T model, GameObject template, Action<int> onGetItem) where T : IDataModel<ReferralShopData>, IDataModelEvent<ReferralShopData>
    {
        this.productTemplate = template;

        DataViewController<ReferralShopData> dataViewController = new(transform);
        dataViewController.SetDataViewFactory(CreateView);
        dataViewController.SetDataViewUpdate(UpdateData);
        dataViewController.SetDataModel(model);

        // If the controller builds rows during SetDataModel, their click handlers still reach this
        // callback, because the lambda reads the field at click time.
        this.onGetItem = onGetItem;
    }

    private GameObject CreateView(Transform transform)
    {
        return Instantiate(productTemplate, transform);
    }

    private void UpdateData(GameObject gameObject, ReferralShopData data)
    {
        // Clones without a UIReferralProduct component are left untouched.
        if (!gameObject.TryGetComponent(out UIReferralProduct product))
        {
            return;
        }

        //Obtain data
        List<UIReferralProduct.ObtainData> obtainList = new();
        // Each reward becomes one display entry holding only its quantity as text and its icon
        // loader; Type and Name are not passed on. For example, Quantity 50 becomes "50".
        foreach (var i in data.ObtainData)
        {
            obtainList.Add(new UIReferralProduct.ObtainData($"{i.Quantity}", i.LoadCurrency));
        }

        product.Setup(new UIReferralProduct.Param
        {
            Person = data.PersonText?.Invoke(data.Person),
            IsBuy = data.IsBuy,
            ObtainData = obtainList.ToArray(),
            LoadProduct = data.LoadProduct
        });

        // data is captured per call, so a row reports the Id of the data it was last updated with.
        product.SetOnGetItem(() =>
        {
            onGetItem?.Invoke(data.Id);
        });
    }
}
