/*
 * Passes a button's purchase of the chosen variant to InAppPurchase.
 */
using UnityEngine;

public class PurchaseMediator : MonoBehaviour {
    public Product product;

    public void Buy(string variant)
    {
        InAppPurchase.instance.PurchaseProduct(product, variant);
    }
}
