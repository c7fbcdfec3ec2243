// Stands in for the app store's in-app billing service: purchases are answered unpaid and restore answers what was bought paid; only a test's own call sets a purchase paid.
using System;
using System.Collections.Generic;

namespace Billing
{
	public class Product
	{
		public string sku;
		public string price;
		public string currency;
	}

	public static class Store
	{
		static readonly HashSet<string> s_paid = new HashSet<string>();
		static readonly List<string> s_bought = new List<string>();

		// Test-only: the next purchase of this SKU is paid; nothing in the game or stubs calls it.
		internal static void SetPaidForTest(string sku)
		{
			s_paid.Add(sku);
		}

		// Nothing to connect to here.
		public static void Init()
		{
		}

		// Details of the SKUs asked for; with no store catalogue here, no price is known.
		public static void QueryProducts(List<string> skus, Action<List<Product>> callback)
		{
			List<Product> products = new List<Product>();
			foreach (string sku in skus)
				products.Add(new Product { sku = sku, price = string.Empty, currency = string.Empty });
			callback(products);
		}

		public static void Purchase(string sku, Action<bool> callback)
		{
			bool paid = s_paid.Remove(sku);
			if (paid)
				s_bought.Add(sku);
			callback(paid);
		}

		public static void RestorePurchases(Action<List<string>> callback)
		{
			callback(new List<string>(s_bought));
		}
	}
}
