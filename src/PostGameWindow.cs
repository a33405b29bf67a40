/*
 * Post-game screen: enabling it ends a multiplayer match, sets isPost and listens for rewarded ads
 * until it is disabled. A reward hides the double-XP button, adds XP to the player display, and
 * saves the player both to a local binary file and through MultiplayerController.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class PostGameWindow : MonoBehaviour {
	public Text GameStatusText;

	public PlayerStatusControl playerControl;

	public Button DoubleExpButton;

	public void OnEnable()
	{
		if(GameController.instance.IsMultiplayer)
			MultiplayerController.Instance.EndGame();
		GameController.instance.isPost = true;
		// Subscribing here and unsubscribing in OnDisable means rewards are handled only while
		// this window is shown.
		AdController.OnRewarded += AdController_OnRewarded;
	}

	public void ShowAd(){

		AdController.Instance.ShowRewardedVideo();
	}

	public void OnDisable()
	{
		GameController.instance.isPost = false;
		AdController.OnRewarded -= AdController_OnRewarded;
	}

	void AdController_OnRewarded (GoogleMobileAds.Api.Reward obj)
	{
		DoubleExpButton.gameObject.SetActive(false);
		playerControl.AddXpAndGold(5,0,"progressFillLong",2.5f);
		
		BinaryFormatter bf = new BinaryFormatter();
		using (FileStream file = File.Create (Application.persistentDataPath+"/player.player"))
		{
			bf.Serialize(file, GameController.instance.Player);
		}
		MultiplayerController.Instance.saveData();
	}

}
