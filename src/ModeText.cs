/*
 * On enable, shows the translated label for elimination or standard mode, chosen from
 * GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeText : MonoBehaviour {
	Text _text;

	void OnEnable () {	
		_text = GetComponent<Text>();

		if(_text) {
			_text.text = I18N.instance.getValue("^text_mode_"+(GameController.instance.isElimination?"elimination":"standard"));
		}
	}
}
