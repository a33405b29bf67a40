using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A store product and its variants, each with its store id, price text and amount.
/// </summary>
[CreateAssetMenu]
public class Product : ScriptableObject
{
	[Serializable]
	public class Variant
	{
		public string Name;
		public string Sku;
		public string Price;
		public int Amount;
	}

	public Variant[] Variants = new Variant[0];

	public Variant GetVariant(string name)
	{
		return Variants.FirstOrDefault(v => v.Name == name);
	}
}
