/*
 * Settings window that shows the player name for editing and locks the accept toggle while a
 * multiplayer game is running.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsWindow : MonoBehaviour {

	public InputField PlayerNick;
	public Toggle AcceptToggle;

	void OnEnable()
	{
		AcceptToggle.interactable = !(GameController.instance.IsMultiplayer && GameController.instance.isPlaying);
		PlayerNick.text = GameController.instance.PlayerName;
		// The listener is removed again in OnDisable, so repeated enables do not stack listeners.
		PlayerNick.onEndEdit.AddListener(_changeNick);
	}

	void OnDisable()
	{
		PlayerNick.onEndEdit.RemoveListener(_changeNick);
	}

	void _changeNick(string s)
	{
		if(!string.IsNullOrEmpty(s))
			GameController.instance.PlayerName = s;
	}
}
