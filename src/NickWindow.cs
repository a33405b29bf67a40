/*
 * Name entry window that keeps the OK button enabled only for a non-empty name. On OK, it stores
 * the name, shows the waiting object and starts the connect-or-select-nick step.
 */
using UnityEngine;
using UnityEngine.UI;

public class NickWindow : MonoBehaviour {

	public InputField NameField;
	public Button ButtonOk;

	// Use this for initialization
	void Start () {
		NameField.onValueChanged.AddListener (_nameChanged);
		ButtonOk.onClick.AddListener(_onAccept);
		NameField.text = GameController.instance.PlayerName;
		// On first activation OnEnable runs before Start adds the listener, so this invoke sets
		// the initial button state.
		NameField.onValueChanged.Invoke(GameController.instance.PlayerName);
	}


	void OnEnable()
	{
		NameField.text = GameController.instance.PlayerName;
		NameField.onValueChanged.Invoke (GameController.instance.PlayerName);
	}

	void _onAccept()
	{
		GameController.instance.PlayerName = NameField.text;
		MultiplayerController.Instance.goWaiting.SetActive(true);
		GameController.instance.gui.ConnectOrSelectNick ();

	}

	void _nameChanged(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			ButtonOk.interactable = false;
		}
		else
		{
			ButtonOk.interactable = true;
		}

	}

}
