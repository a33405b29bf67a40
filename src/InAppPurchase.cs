/*
 * Buys products through the OpenIAB billing plug-in. PurchaseProduct remembers the pending product
 * and variant. The success event credits gold only when the purchased SKU matches that variant,
 * and then consumes the purchase. ConsumeAll consumes every purchase in the inventory and credits
 * no gold.
 */
using OnePF;
using UnityEngine;

/// <summary>
/// Buys products through the billing plug-in; a paid pack adds its gold and is consumed.
/// </summary>
public class InAppPurchase : MonoBehaviour
{
	public static InAppPurchase instance;

	private Product _product;
	private Product.Variant _variant;

	void Awake()
	{
		instance = this;
		OpenIABEventManager.purchaseSucceededEvent += _onPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += _onPurchaseFailed;
		OpenIABEventManager.queryInventorySucceededEvent += _onInventory;
	}

	void OnDestroy()
	{
		OpenIABEventManager.purchaseSucceededEvent -= _onPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= _onPurchaseFailed;
		OpenIABEventManager.queryInventorySucceededEvent -= _onInventory;
	}

	public void PurchaseProduct(Product product, string variant)
	{
		_product = product;
		_variant = product.GetVariant(variant);
		OpenIAB.purchaseProduct(_variant.Sku);
	}

	public void ConsumeAll()
	{
		OpenIAB.queryInventory();
	}

	void _onPurchaseSucceeded(Purchase purchase)
	{
		// Only the variant still waiting from PurchaseProduct is credited. A success event for
		// another SKU, or one that arrives after success or failure has cleared _variant, is
		// ignored.
		if (_variant == null || purchase.Sku != _variant.Sku)
			return;
		int gold = GameController.instance.Gold;
		GoldProduct.GoldToAdd += _variant.Amount;
		if (_product is GoldPromoProduct)
			PlayerPrefs.SetInt(string.Format("purchased_gold_{0}", _variant.Name), 1);
		// The setter adds GoldToAdd to the gold, saves and shows the gained gold.
		GameController.instance.Gold = gold;
		// Cleared before consuming, so a repeated success event for the same SKU cannot credit the
		// amount twice.
		_variant = null;
		OpenIAB.consumeProduct(purchase);
	}

	void _onPurchaseFailed(int code, string message)
	{
		Debug.Log(string.Format("purchase failed: {0} {1}", code, message));
		_variant = null;
	}

	void _onInventory(Inventory inventory)
	{
		foreach (Purchase purchase in inventory.GetAllPurchases())
			OpenIAB.consumeProduct(purchase);
	}
}
