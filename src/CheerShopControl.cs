/*
 * Drives one shop row for a cheer: shows its price or use toggle, buys it through popups, previews
 * its audio clip and marks it as used. A static reference makes sure only one row previews at a
 * time on the shared parent AudioSource.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CheerShopControl : MonoBehaviour
{
	/// <summary>
	/// The row that last started a preview; Play stops it before starting another.
	/// </summary>
	public static CheerShopControl PlayingControl;

	public GameObject goDefault, goRandom;
	public Text PriceText, NameText;
	public Image PriceImage, StateImage;
	public Button BuyButton;
	public Toggle UseToggle;
	public Sprite PlayIcon, StopIcon;

	private Cheer _cheer;

	private Coroutine _stopCoroutine;

	public Cheer Cheer
	{
		get { return _cheer; }
		set
		{
			_cheer = value;

			// A random cheer shows the alternate layout and hides the play/stop icon by making it
			// transparent.
			if (_cheer is RandomCheer)
			{
				goRandom.SetActive (true);
				goDefault.SetActive (false);
                StateImage.color = Color.clear;
            }
			else
			{
				goRandom.SetActive (false);
				goDefault.SetActive (true);
            }
				
			PriceText.text = _cheer.Price.ToString ();
			NameText.text = _cheer.DisplayName;
			PriceImage.sprite = _cheer.QualityImage;
			// Locked cheers show price and buy button, while unlocked ones show the use toggle
			// instead.
			PriceImage.gameObject.SetActive (!_cheer.IsUnlocked);
			BuyButton.gameObject.SetActive (!_cheer.IsUnlocked);
			UseToggle.gameObject.SetActive (_cheer.IsUnlocked);
			UseToggle.interactable = _cheer.IsUnlocked;

			UseToggle.isOn = _cheer.IsUsed;
			UseToggle.onValueChanged.AddListener (_onToggleClick);
		}
	}

	private void Start ()
	{
		BuyButton.onClick.AddListener (_onClick);
		// Putting the toggle in the parent group lets the group manage it together with the other
		// rows' toggles.
		UseToggle.group = GetComponentInParent<ToggleGroup> ();
		if (_cheer)
			UseToggle.isOn = _cheer.IsUsed;

		StateImage.sprite = PlayIcon;
	}

	public void Play ()
	{
		if (_cheer is RandomCheer)
			return;

		// A second Play while a preview is running acts as a stop.
		if (_stopCoroutine != null)
		{
			Stop ();
			return;
        }

		if (PlayingControl != null)
		{
			PlayingControl.Stop ();
		}

		AudioSource player = GetComponentInParent<AudioSource> ();
		player.clip = _cheer.Clip;
		player.Play ();
		StateImage.sprite = StopIcon;
		// The coroutine calls Stop once the clip length has elapsed.
		_stopCoroutine = StartCoroutine (_stop ());

		PlayingControl = this;
	}

	public void Stop ()
	{
		if (_cheer is RandomCheer)
			return;

		if (_stopCoroutine != null)
		{
			StopCoroutine (_stopCoroutine);
			_stopCoroutine = null;
        }

		AudioSource player = GetComponentInParent<AudioSource> ();
		player.Stop ();
		StateImage.sprite = PlayIcon;
	}

	private void _onToggleClick (bool b)
	{
		// The sound plays only when switching a cheer on that was not already in use.
		if (b && !_cheer.IsUsed)
		{
			SoundManager.Play ("uiButton");
		}

		_cheer.IsUsed = b;
		// PlayerCheer is updated only when this cheer is the player's current one.
		if (GameController.instance.Player.Cheer == _cheer)
			GameController.instance.PlayerCheer = b ? _cheer : null;
	}

	private void _onClick ()
	{
		SoundManager.Play ("uiButton");

		// The popup gets its Cheer before being activated.
		if (GameController.instance.Player.Gold >= _cheer.Price)
		{
			var popup = GetComponentInParent<CardShopWindow> ().BuyCheerPopup;
			popup.Cheer = _cheer;
			popup.gameObject.SetActive (true);
		}
		else
		{
			GetComponentInParent<CardShopWindow> ().MissingGoldPopup.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Clearing _stopCoroutine happens inside Stop, so Play treats the next call as a fresh start.
	/// </summary>
	private IEnumerator _stop ()
	{
		yield return new WaitForSeconds (_cheer.Clip.length);
		Stop ();
	}
}
