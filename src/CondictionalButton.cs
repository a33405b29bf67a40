/*
 * On each enable, shows and enables this button when other's active state equals onTrue, and
 * otherwise hides and disables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CondictionalButton : MonoBehaviour {
	public GameObject other;
	public bool onTrue;

	private void OnEnable ()
	{
		if (other.activeSelf == onTrue)
		{
			// Every child Graphic is toggled, along with the Button on this object.
			Graphic[] list = GetComponentsInChildren<Graphic> ();
			for (int i = 0; i < list.Length; i++)
			{
				list [i].enabled = true;
				GetComponent<Button> ().interactable = true;
			}
		}
		else
		{
			Graphic[] list = GetComponentsInChildren<Graphic> ();
			for (int i = 0; i < list.Length; i++)
			{
				list [i].enabled = false;
				GetComponent<Button> ().interactable = false;
			}
		}
	}
}
