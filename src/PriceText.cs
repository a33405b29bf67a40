/*
 * Shows a product variant's price on enable and keeps the existing text when the price is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceText : MonoBehaviour {
    public Product Product;
    public string Variant;

	void OnEnable () {
        if(string.IsNullOrEmpty(Product.GetVariant(Variant).Price))
            return;
        GetComponent<Text>().text = Product.GetVariant(Variant).Price;
	}
}
