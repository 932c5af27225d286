/*
 * Wraps IapCore for the game. It builds IapCore from config at construction and sets IsReady once
 * the setup callback fires. Product lookups are narrowed to a single item or a dictionary, and
 * _PurchasePending lets only one purchase run at a time.
 */
using System;
using System.Collections.Generic;
using Pritaza;
using Dml.IAPAsync;
using UnityEngine;

public class RemoteIAP
{
	private IapCore _Iap;

	public PubSubValue<bool> IsReady = new PubSubValue<bool>(initialValue: false);

	public bool _PurchasePending;

	public RemoteIAP()
	{
		IapCore.Param param = default(IapCore.Param);
		param.GameId = PluginInfo.GAMEINDYGameID;
		param.GooglePlayKey = global::IAPConfig.IAPGooglePlayKey;
		param.FBProductUrl = global::IAPConfig.IAPFBProductURL;
		IapCore.Param param2 = param;
		_Iap = new IapCore(param2);
		// IsReady stays false until setup reports back through this callback.
		_Iap.Setup(delegate
		{
			IsReady.SetValue(value: true);
		});
	}

	public void SetGameUserIdAndServerId(uint userId, int serverId)
	{
		_Iap.SetGameUserIdAndServerId(userId, serverId);
	}

	public void RequestOneProductDetail(string productId, Action<ProductData> onData)
	{
		_Iap.RequestProductDetails(new string[1] { productId }, delegate(ValueTuple<IapRequestProductResult, string, ProductData[]> result)
		{
			// Yields null unless the request succeeded with exactly one product.
			onData?.Invoke((result.Item1 == IapRequestProductResult.OK && result.Item3 != null && result.Item3.Length == 1) ? result.Item3[0] : null);
		});
	}

	public void RequestManyProductDetails(IReadOnlyList<string> productIds, Action<Dictionary<string, ProductData>> onData)
	{
		_Iap.RequestProductDetails(productIds, delegate(ValueTuple<IapRequestProductResult, string, ProductData[]> result)
		{
			// Any nonzero result code, a null array or an empty array yields an empty dictionary,
			// never null.
			if (result.Item1 != 0 || result.Item3 == null || result.Item3.Length == 0)
			{
				onData?.Invoke(new Dictionary<string, ProductData>());
			}
			else
			{
				Dictionary<string, ProductData> obj = new Dictionary<string, ProductData>();
				ProductData[] item = result.Item3;
				foreach (ProductData productData in item)
				{
					// Products with no id are skipped, and for a repeated id the later entry wins.
					if (productData.ProductId != null)
					{
						obj[productData.ProductId] = productData;
					}
				}
				onData?.Invoke(obj);
			}
		});
	}

	public void Purchase(string productId, Action<ValueTuple<IapPurchaseResult, string, PurchaseData>> onPurchased)
	{
		// A purchase requested while another is in flight gets an immediate Pending result and
		// never reaches IapCore.
		if (_PurchasePending)
		{
			Debug.LogWarning("IAP purchase pending");
			onPurchased?.Invoke(new ValueTuple<IapPurchaseResult, string, PurchaseData>(IapPurchaseResult.Pending, "IAP purchase pending", null));
			return;
		}
		_PurchasePending = true;
		_Iap.Purchase(productId, delegate(ValueTuple<IapPurchaseResult, string, PurchaseData> result)
		{
			onPurchased?.Invoke(result);
			// A nonzero result is logged, as information for a user cancel and as an error with
			// its message otherwise.
			if (result.Item1 != 0)
			{
				if (result.Item1 == IapPurchaseResult.Cancelled)
				{
					Debug.Log("Purchase cancelled by user");
				}
				else
				{
					Debug.LogError($"PurchaseFailedType : {result.Item1}\n{result.Item2}");
				}
			}
			// Cleared only after onPurchased returns, so a Purchase started inside that callback
			// is still answered as pending.
			_PurchasePending = false;
		});
	}
}
