/*
 * One shop entry for a card skin. Setting CardSkin replaces the preview with a copy of the skin's
 * Look, then shows either the price and buy button (when locked) or a use toggle (when unlocked).
 * Buying opens the shop's BuyCardPopup when the player has enough gold, otherwise the shop's
 * missing-gold popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSkinShopControl : MonoBehaviour {

	public Transform Preview;
	private CardSkin _cardSkin;

	public Text PriceText;
	public Image PriceImage;

	public CardSkin CardSkin
	{
		get
		{
			return _cardSkin;
		}
		set
		{
			_cardSkin = value;

			for(int i = 0; i < Preview.childCount; i ++)
				Destroy(Preview.GetChild(i).gameObject);

			var gem = Instantiate(_cardSkin.Look);
			gem.transform.SetParent(Preview,false);

			PriceText.text = _cardSkin.Price.ToString();

			PriceImage.sprite = _cardSkin.PriceImage;
			PriceImage.gameObject.SetActive(!_cardSkin.IsUnlocked);
			BuyButton.gameObject.SetActive(!_cardSkin.IsUnlocked);
			UseToggle.gameObject.SetActive(_cardSkin.IsUnlocked);
			UseToggle.interactable = _cardSkin.IsUnlocked;

			// isOn is set before the listener is added, so filling the entry does not count as a
			// click.
			UseToggle.isOn = _cardSkin.IsUsed;
			UseToggle.onValueChanged.AddListener(_onToggleClick);

		}
	}

	public Button BuyButton;

	public Toggle UseToggle;


	// Use this for initialization
	void Start () {
		BuyButton.onClick.AddListener(_onClick);

		// Sharing the parent's ToggleGroup keeps one skin in use: switching another on turns this
		// one off, which calls _onToggleClick(false) and clears IsUsed.
		UseToggle.group = GetComponentInParent<ToggleGroup>();

		if(_cardSkin){
			UseToggle.isOn = _cardSkin.IsUsed;
		}


	}

	void _onToggleClick(bool b)
	{
		if(b)
		{

			if(!_cardSkin.IsUsed)SoundManager.Play("uiButton");
			MultiplayerController.Instance.saveData();
		}
			_cardSkin.IsUsed = b;
	}

	void _onClick()
	{
		SoundManager.Play("uiButton");
		if(GameController.instance.Player.Gold >= _cardSkin.Price)
		{
			var popup = GetComponentInParent<CardShopWindow>().BuyCardPopup;
			popup.CardSkin = _cardSkin;
			popup.gameObject.SetActive(true);
		}
		else
		{
			GetComponentInParent<CardShopWindow>().MissingGoldPopup.gameObject.SetActive(true);
		}
	}
}
