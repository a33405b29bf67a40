using System.Linq;
using UnityEngine;

/// <summary>
/// Promo packs of gold; a bought pack is marked by the PlayerPrefs key "purchased_gold_&lt;name&gt;".
/// </summary>
[CreateAssetMenu]
public class GoldPromoProduct : GoldProduct
{
	public static string[] BoughtPacks
	{
		get
		{
			return MultiplayerController.Instance.PromoGold.Variants
				.Where(v => PlayerPrefs.HasKey(string.Format("purchased_gold_{0}", v.Name)))
				.Select(v => v.Name).ToArray();
		}
	}
}
