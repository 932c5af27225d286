/*
 * Shows video-ad shop products from a data model. Setup gives a DataViewController this view's
 * transform, a factory that clones the product template and an updater that fills each clone's
 * UIProduct. The records are immutable, and UpdateLimit returns a new record with only the limit
 * changed.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;

public class VideoAdsShopDataView : MonoBehaviour
{
    public class VideoAdsShopData
    {
        public VideoAdsShopData(int id, int limit, int price, string currency, ObtainData[] obtain, Func<int, string> limitText, Action<Action<Sprite>> loadProduct)
        {
            Id = id;
            Limit = limit;
            Obtain = obtain;
            Price = price;
            LimitText = limitText;
            Currency = currency;
            LoadProduct = loadProduct;
        }

        public int Id { get; }
        public int Limit { get; }
        public int Price { get; }
        public string Currency { get; }
        public ObtainData[] Obtain { get; }
        public Func<int, string> LimitText { get; }
        public Action<Action<Sprite>> LoadProduct { get; }

        public VideoAdsShopData UpdateLimit(int limit)
        {
            return new VideoAdsShopData(Id, limit, Price, Currency, Obtain, LimitText, LoadProduct);
        }
    }

    public class ObtainData
    {
        public ObtainData(GameType.ShopObtainType type, string name, int quantity)
        {
            Type = type;
            Name = name;
            Quantity = quantity;
        }

        public GameType.ShopObtainType Type { get; }
        public string Name { get; }
        public int Quantity { get; }
    }

    public BasicDataModel<VideoAdsShopData> model;   

    private GameObject productTemplate;
    private Action<int> onTradeProduct;

    /// <summary>
    /// The model argument goes straight to the controller; the public model field is not assigned
    /// here.
    /// </summary>
    public void Setup<T>(T model, GameObject template, Action<int> onTradeProduct) where T : IDataModel<VideoAdsShopData>, IDataModelEvent<VideoAdsShopData>
    {
        productTemplate = template;

        var adapter = new DataViewController<VideoAdsShopData>(transform);
        
        adapter.SetDataViewFactory(CreateView);
        adapter.SetDataViewUpdate(UpdateData);
        adapter.SetDataModel(model);

        // The buy handler reads this field when clicked, so setting it after SetDataModel still
        // reaches views created earlier.
        this.onTradeProduct = onTradeProduct;
    }

    GameObject CreateView(Transform transform)
    {
        return Instantiate(productTemplate, transform);
    }

    void UpdateData(GameObject gameObject, VideoAdsShopData data)
    {
        var product = gameObject.GetComponent<UIProduct>();

        // Clones without a UIProduct are left untouched.
        if (product == null)
            return;
        
        var quantity = 0;
        // Sums every obtain entry: quantities 50 and 20 with Currency "gem" show as "70 gem".
        foreach (var item in data.Obtain)
        {
            quantity += item.Quantity;
        }
            
        // Desc is null when no LimitText formatter was given; Price is the integer as text.
        product.Setup(new UIProduct.Param()
        {                
            Desc = data.LimitText?.Invoke(data.Limit),
            ShowDesc = true,
            Quantity = $"{quantity} {data.Currency}",
            Price = data.Price.ToString(),
            LoadProduct = data.LoadProduct,
        });
        
        // The handler sends the record's Id, not a position in the list.
        product.SetOnBuyProduct(() =>
        {
            onTradeProduct?.Invoke(data.Id);
        });
    }
}
