/*
 * Main menu showing the current player and a trophy count. These are refreshed on start, on each
 * enable, and when saved data arrives from SocketController.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class MenuWindow : MonoBehaviour {


	public PlayerStatusControl PlayerControl;

	public UnityEngine.UI.Text TrophyText;

	void Awake(){
		SocketController.OnGetSavedData += new SocketController.GetSavedData (SocketController_OnGetSavedData);
	}

	void OnDestroy(){
		SocketController.OnGetSavedData -= SocketController_OnGetSavedData;
	}

	void SocketController_OnGetSavedData (OnlinePlayer savedData)
	{
		PlayerControl.Player = GameController.instance.Player;
	}

	private IEnumerator _loadPlayer(){
		yield return null;
		PlayerControl.Player = GameController.instance.Player;
	}

	void OnEnable()
	{
		// Setup is skipped while no GameController exists yet; Start repeats the same setup.
		if(!GameController.instance)
			return;
		PlayerControl.Player = GameController.instance.Player;
		// Trophies are unlocked skins plus unlocked cheers over the total of both: 2 of 5 skins
		// and 1 of 3 cheers give (3, 8).
		TrophyText.text = string.Format(I18N.instance.getValue("^text_trophies"),(GameController.instance.CardSkins.Count(e=>e.IsUnlocked)+GameController.instance.Cheers.Count(e=>e.IsUnlocked)), (GameController.instance.CardSkins.Length+GameController.instance.Cheers.Length));
		
	}

	void Start()
	{
		PlayerControl.Player = GameController.instance.Player;
		TrophyText.text = string.Format(I18N.instance.getValue("^text_trophies"),(GameController.instance.CardSkins.Count(e=>e.IsUnlocked)+GameController.instance.Cheers.Count(e=>e.IsUnlocked)), (GameController.instance.CardSkins.Length+GameController.instance.Cheers.Length));
	}

}
