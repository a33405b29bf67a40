/*
 * Clicks the button when its key is pressed, but only for the most recently enabled instance and
 * at most once per frame, since LateUpdate clears the shared flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Button))]
public class ButtonHotkey : MonoBehaviour
{
	private static bool _isUsed = false;
	private static List<ButtonHotkey> _list = new List<ButtonHotkey>();

	public KeyCode key;

	private void OnEnable()
	{
		_list.Add(this);
	}

	private void OnDisable()
	{
		_list.Remove(this);
	}

	private void Update()
	{
		if(_list[_list.Count - 1] != this)
			return;

		Button b = GetComponent<Button>();
		if(Input.GetKeyDown(key) && !_isUsed && b.interactable)
		{
			_isUsed = true;
			b.onClick.Invoke();
		}
	}

	private void LateUpdate()
	{
		_isUsed = false;
	}
}
