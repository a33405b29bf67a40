/*
 * Shows a cheer's price; Buy unlocks and equips the cheer, deducts the gold, raises OnCheerBought
 * and opens the unlock window. The parent shop's back button stays disabled while the popup is
 * active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyCheerPopup : MonoBehaviour {
	public Text PriceText;

	private Cheer _cheer;

	public static event Action OnCheerBought;

	public Cheer Cheer
	{
		get
		{
			return _cheer;
		}
		set
		{
			_cheer = value;
			// Assigning Cheer refreshes the price text from a localized format string.
			PriceText.text = string.Format(I18N.instance.getValue("^text_unlocksoundforgold"), _cheer.Price);
		}
	}

	public void Buy()
	{
		_cheer.IsUnlocked = true;
		_cheer.IsUsed = true;
		GameController.instance.PlayerCheer = _cheer;
		GameController.instance.Gold -= _cheer.Price;
		gameObject.SetActive(false);

		if (OnCheerBought != null)
			OnCheerBought();

		GameController.instance.gui.CheerUnlockWindow.Cheer = _cheer;
		GameController.instance.gui.CheerUnlockWindow.gameObject.SetActive(true);
	}

	private void OnEnable()
	{
		GetComponentInParent<CardShopWindow>().BackButton.enabled = false;
	}

	private void OnDisable()
	{
		GetComponentInParent<CardShopWindow>().BackButton.enabled = true;
	}
}
