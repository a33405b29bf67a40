/*
 * Shows whether a saved PlayerPrefs integer equals the configured value. On enable it sets the
 * Toggle and raises update with that result, and the click methods fire a button only in the
 * matching state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class UnityEvent_b : UnityEvent<bool> { }

public class PlayerPrefsToggle : MonoBehaviour {

	public string key;
	public int value;
	public int def;

    public UnityEvent_b update;

	void OnEnable() {
		Toggle t = GetComponent<Toggle>();
		if(t != null) {
			// def is used when the key has not been saved yet.
			t.isOn = (PlayerPrefs.GetInt(key, def) == value);
		}

        if(update != null)
        {
            update.Invoke(PlayerPrefs.GetInt(key, def) == value);
        }
	}

	public void clickOnTrue(Button b) {
		if(PlayerPrefs.GetInt(key, def) == value) {
			b.onClick.Invoke();
		}
	}

	public void clickOnFalse(Button b) {
		if(PlayerPrefs.GetInt(key, def) != value) {
			b.onClick.Invoke();
		}
	}
}
