// Stand-in for the in-app billing service (outside store): product data arrives a frame after it
// is asked for, with the full game's display price from the setting IAP_FULLGAME_PRICE (an
// environment variable, default "$4.99"); with the setting IAP_STORE_OFFLINE=1 the request fails and no
// product data arrives (no connection to the store). The store answers unpaid: restore and purchase call back
// with false; only a test's own call (MarkPurchasedForTest) marks the full game bought.
using System;
using UnityEngine;

public class IAPProduct
{
	public string price;
}

public class IAPManager : Singleton<IAPManager>
{
	const string PriceSetting = "IAP_FULLGAME_PRICE";
	const string DefaultPrice = "$4.99";
	const string OfflineSetting = "IAP_STORE_OFFLINE";

	bool m_FullgamePurchased;
	bool m_HasProductsData;
	bool m_RequestingProductsData;
	IAPProduct m_ProductFullgameProduct;

	public bool IsFullgamePurchased { get { return m_FullgamePurchased; } }

	public bool HasProductsData { get { return m_HasProductsData; } }

	public bool IsRequestingProductsData { get { return m_RequestingProductsData; } }

	/// <summary>Null until the product data has arrived.</summary>
	public IAPProduct ProductFullgameProduct { get { return m_ProductFullgameProduct; } }

	public void RequestProductsData()
	{
		m_RequestingProductsData = true;
		Invoke("ProductsDataReceived", 0f);
	}

	void ProductsDataReceived()
	{
		if (Environment.GetEnvironmentVariable(OfflineSetting) == "1")
		{
			m_RequestingProductsData = false;
			return;
		}
		string price = Environment.GetEnvironmentVariable(PriceSetting);
		m_ProductFullgameProduct = new IAPProduct { price = string.IsNullOrEmpty(price) ? DefaultPrice : price };
		m_HasProductsData = true;
		m_RequestingProductsData = false;
	}

	public void RestoreFullgamePurchase(Action<bool> callback)
	{
		callback(m_FullgamePurchased);
	}

	public void PurchaseFullgame(Action<bool> callback)
	{
		callback(false);
	}

	/// <summary>For tests only: marks the full game bought.</summary>
	public void MarkPurchasedForTest()
	{
		m_FullgamePurchased = true;
	}
}
