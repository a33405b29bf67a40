/*
 * Holds a Cheer and forwards Play calls to that cheer's own Play.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheerUnlockWindow : MonoBehaviour {
	public Cheer Cheer;
	
	private void OnEnable ()
	{

	}

	public void Play ()
	{
		Cheer.Play ();
	}
}
