// Stand-in for the billing plug-in (OnePF). There is no store: it answers unpaid, so every
// purchase fails. Pay decides each purchase; it refuses unless code among the tests replaces it.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public class Purchase
	{
		public string Sku, OrderId;
	}

	public class Inventory
	{
		readonly List<Purchase> _purchases;
		public Inventory(List<Purchase> purchases) { _purchases = purchases; }
		public List<Purchase> GetAllPurchases() { return new List<Purchase>(_purchases); }
	}

	public static class OpenIAB
	{
		public static Func<string, bool> Pay = sku => false;
		static readonly List<Purchase> _owned = new List<Purchase>();

		public static void purchaseProduct(string sku)
		{
			if (!Pay(sku))
			{
				OpenIABEventManager.purchaseFailedEvent?.Invoke(6, "unpaid");
				return;
			}
			var purchase = new Purchase { Sku = sku, OrderId = Guid.NewGuid().ToString() };
			_owned.Add(purchase);
			OpenIABEventManager.purchaseSucceededEvent?.Invoke(purchase);
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (_owned.Remove(purchase)) OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
		}

		public static void queryInventory()
		{
			OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(_owned));
		}
	}
}

public static class OpenIABEventManager
{
	public static Action<OnePF.Purchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
	public static Action<int, string> purchaseFailedEvent;
	public static Action<OnePF.Inventory> queryInventorySucceededEvent;
}
