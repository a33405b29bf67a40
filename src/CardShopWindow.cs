/*
 * Shop screen listing card skins and cheers. Each time it is enabled, it clears both containers
 * and rebuilds them with the random entry first, then unlocked items, then locked ones, and
 * refreshes the gold and unlocked-count labels. Purchase, consumed in-app purchase and
 * player-change events lead back into the same rebuild or label updates. The rewarded-ad button
 * follows AdController's availability.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class CardShopWindow : MonoBehaviour {

	public CardSkinShopControl CardSkinPrefab;
	public CheerShopControl CheerPrefab;

	public ButtonHotkey BackButton;

	public Transform CardSkinContainer;
	public Transform CheerContainer;

	public BuyCardPopup BuyCardPopup;
	public BuyCheerPopup BuyCheerPopup;

	public GameObject MissingGoldPopup;

	public Text GoldText;
	public Text AdForGoldText;
	public Text UnlockedText;

	public Button AdForGoldButton;

	public int AdValue;

	public void OnEnable()
	{

		GameController.instance.RandomSkin.Reset();
		GameController.instance.RandomCheer.Reset();

		// AdValue is only shown in this label; nothing in this class grants it.
		AdForGoldText.text = string.Format(I18N.instance.getValue("^text_adforgold"),AdValue);

		_updateUnlockedCount();

		GoldText.text = GameController.instance.Player.Gold.ToString();

		// Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
		// walks the old children by index.
		for(int i = 0; i < CardSkinContainer.childCount; i++)
			Destroy(CardSkinContainer.GetChild(i).gameObject);
		for(int i = 0; i < CheerContainer.childCount; i++)
			Destroy(CheerContainer.GetChild(i).gameObject);

		// The random entry is added first so it heads each list.
		var random = Instantiate(CardSkinPrefab.gameObject).GetComponent<CardSkinShopControl>();
		random.CardSkin = GameController.instance.RandomSkin;
		random.transform.SetParent(CardSkinContainer,false);

		var randomCheer = Instantiate(CheerPrefab.gameObject).GetComponent<CheerShopControl>();
		randomCheer.Cheer = GameController.instance.RandomCheer;
		randomCheer.transform.SetParent(CheerContainer,false);

		// Each list gets two passes, so unlocked items come before locked ones, and each group
		// keeps its array order.
		for(int i = 0; i < GameController.instance.CardSkins.Length; i ++)
		{
			if(!GameController.instance.CardSkins[i].IsUnlocked)
				continue;
			var skin = Instantiate(CardSkinPrefab.gameObject).GetComponent<CardSkinShopControl>();
			skin.CardSkin = GameController.instance.CardSkins[i];
			skin.transform.SetParent(CardSkinContainer,false);
		}

		for(int i = 0; i < GameController.instance.Cheers.Length; i ++)
		{
			if(!GameController.instance.Cheers[i].IsUnlocked)
				continue;
			var skin = Instantiate(CheerPrefab.gameObject).GetComponent<CheerShopControl>();
			skin.Cheer = GameController.instance.Cheers[i];
			skin.transform.SetParent(CheerContainer,false);
		}

		for(int i = 0; i < GameController.instance.CardSkins.Length; i ++)
		{
			if(GameController.instance.CardSkins[i].IsUnlocked)
				continue;
			var skin = Instantiate(CardSkinPrefab.gameObject).GetComponent<CardSkinShopControl>();
			skin.CardSkin = GameController.instance.CardSkins[i];
			skin.transform.SetParent(CardSkinContainer,false);
		}
		for(int i = 0; i < GameController.instance.Cheers.Length; i ++)
		{
			if(GameController.instance.Cheers[i].IsUnlocked)
				continue;
			var skin = Instantiate(CheerPrefab.gameObject).GetComponent<CheerShopControl>();
			skin.Cheer = GameController.instance.Cheers[i];
			skin.transform.SetParent(CheerContainer,false);
		}

		// This is re-read on every rebuild; DisplayAd turns the button off and
		// AdController_OnRewardedLoaded turns it back on.
		AdForGoldButton.interactable = AdController.Instance.CanShowRewarded;

	}

	public void OnDisable()
	{
		// Clears the entries so a hidden shop holds no item objects; OnEnable builds them again.
		for(int i = 0; i < CardSkinContainer.childCount; i++)
			Destroy(CardSkinContainer.GetChild(i).gameObject);
		for(int i = 0; i < CheerContainer.childCount; i++)
			Destroy(CheerContainer.GetChild(i).gameObject);

	}

	void OpenIABEventManager_consumePurchaseSucceededEvent (OnePF.Purchase obj)
	{

		// A consumed purchase is handled like a card purchase, so the lists are rebuilt.
		BuyCardPopup_OnCardBought();
	}

	void AdController_OnRewardedLoaded ()
	{
		AdForGoldButton.interactable = true;
	}

	public void DisplayAd()
	{
		AdController.Instance.ShowRewardedVideo();
		// The button stays off until the next rewarded ad reports that it has loaded.
		AdForGoldButton.interactable = false;
	}

	/// <summary>
	/// Subscriptions live for the component's lifetime, not just while enabled, so events arriving
	/// while hidden still update labels; OnDestroy removes them.
	/// </summary>
	void Start()
	{
		GameController.OnPlayerChanged += GameController_OnPlayerChanged;
		I18N.OnLanguageChanged += I18N_OnLanguageChanged;
		OpenIABEventManager.consumePurchaseSucceededEvent += OpenIABEventManager_consumePurchaseSucceededEvent;
		BuyCardPopup.OnCardBought += BuyCardPopup_OnCardBought;
		BuyCheerPopup.OnCheerBought += BuyCheerPopup_OnCheerBought;
		AdController.OnRewardedLoaded += AdController_OnRewardedLoaded;
		TabGemSorter.OnTabChaged += _updateUnlockedCount;
	}

	void OnDestroy()
	{
		GameController.OnPlayerChanged -= GameController_OnPlayerChanged;
		I18N.OnLanguageChanged -= I18N_OnLanguageChanged;
		OpenIABEventManager.consumePurchaseSucceededEvent -= OpenIABEventManager_consumePurchaseSucceededEvent;
		BuyCardPopup.OnCardBought -= BuyCardPopup_OnCardBought;
		BuyCheerPopup.OnCheerBought -= BuyCheerPopup_OnCheerBought;
		AdController.OnRewardedLoaded -= AdController_OnRewardedLoaded;
		TabGemSorter.OnTabChaged -= _updateUnlockedCount;
	}

	void BuyCardPopup_OnCardBought()
	{

		// Rebuilds the lists and labels by re-running OnEnable, but only while this component is
		// enabled.
		if(enabled)
			OnEnable();
	}
	void BuyCheerPopup_OnCheerBought()
	{
		if(enabled)
			OnEnable();
	}
	
	/// <summary>
	/// The count label's format string is localized, so it is rebuilt in the new language.
	/// </summary>
	void I18N_OnLanguageChanged (LanguageCode newLanguage)
	{
		_updateUnlockedCount();
	}

	private void GameController_OnPlayerChanged ()
	{
		GoldText.text = GameController.instance.Player.Gold.ToString();
		_updateUnlockedCount();
	}

	private void _updateUnlockedCount()
	{
		// Tab 0 counts card skins and tab 1 counts cheers; for example, 3 unlocked of 10 formats
		// with (3, 10). Any other tab leaves the label unchanged.
		switch(TabGemSorter.Tab)
		{
			case 0:
				UnlockedText.text = string.Format(I18N.instance.getValue("^text_cards_unlocked"),GameController.instance.CardSkins.Count(e=>e.IsUnlocked), GameController.instance.CardSkins.Length);
				break;
			case 1:
				UnlockedText.text = string.Format(I18N.instance.getValue("^text_sounds_unlocked"),GameController.instance.Cheers.Count(e=>e.IsUnlocked),GameController.instance.Cheers.Length);
				break;
		}
	}
}
