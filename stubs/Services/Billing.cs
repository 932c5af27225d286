// Stand-in for the vendor in-app billing library (Dml.IAPAsync): an unpaid store with no products; purchases fail.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dml.IAPAsync
{
    public enum IapRequestProductResult
    {
        OK = 0
    }

    public enum IapPurchaseResult
    {
        Success = 0,
        Cancelled,
        UserCancel,
        Failure,
        NotFindProduct,
        Pending
    }

    public class ProductData
    {
        public string ProductId { get; set; }
        public string Price { get; set; }
        public double PriceAmount { get; set; }
        public string CurrencyCode { get; set; }
        public string Description { get; set; }
    }

    public class PurchaseData
    {
        public string ProductId { get; set; }
    }

    public class IapCore
    {
        public struct Param
        {
            public string GameId;
            public string GooglePlayKey;
            public string FBProductUrl;
        }

        public IapCore(Param param)
        {
        }

        public void Setup(Action onReady)
        {
            EngineLoop.Post(() => onReady?.Invoke());
        }

        public void SetGameUserIdAndServerId(uint userId, int serverId)
        {
            Debug.Log($"IapCore: user {userId}, server {serverId}");
        }

        // The store knows no products: the answer is OK with an empty list.
        public void RequestProductDetails(IReadOnlyList<string> productIds, Action<(IapRequestProductResult, string, ProductData[])> onResult)
        {
            EngineLoop.Post(() => onResult?.Invoke((IapRequestProductResult.OK, "no products", new ProductData[0])));
        }

        // Unpaid: every purchase fails.
        public void Purchase(string productId, Action<(IapPurchaseResult, string, PurchaseData)> onResult)
        {
            EngineLoop.Post(() => onResult?.Invoke((IapPurchaseResult.Failure, "billing is not available: " + productId, null)));
        }
    }
}
