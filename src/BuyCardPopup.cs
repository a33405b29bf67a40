/*
 * Confirmation popup for one card skin: setting CardSkin fills the price label, and Buy unlocks
 * and equips the skin, charges its price, closes the popup and raises OnCardBought. While the
 * popup is shown, the parent shop's back button is turned off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BuyCardPopup : MonoBehaviour {

	private CardSkin _cardSkin;
	public Text PriceText;


	public CardSkin CardSkin
	{
		get
		{
			return _cardSkin;
		}
		set
		{
			_cardSkin = value;
			PriceText.text = string.Format(I18N.instance.getValue("^text_unlockcardforgold"), _cardSkin.Price);
		}
	}

	public static event Action OnCardBought;

	public void Buy()
	{
		_cardSkin.IsUnlocked = true;
		_cardSkin.IsUsed = true;

		GameController.instance.Player.skin = _cardSkin;

		// Buy does not check gold itself, so callers must open the popup only when the player can
		// pay.
		GameController.instance.Gold -= _cardSkin.Price;
		gameObject.SetActive(false);
		if(OnCardBought != null)
		{
			OnCardBought();
		}

		GameController.instance.gui.CardUnlockWindow.skin = _cardSkin;
		GameController.instance.gui.CardUnlockWindow.gameObject.SetActive(true);
	}

	void OnEnable()
	{
		GetComponentInParent<CardShopWindow>().BackButton.enabled = false;
	}

	void OnDisable()
	{
		GetComponentInParent<CardShopWindow>().BackButton.enabled = true;
	}
}
