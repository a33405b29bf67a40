/*
 * Shows the device's internet reachability state in this object's Text at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectivityText : MonoBehaviour {
	void Start ()
	{
		GetComponent<Text>().text = Application.internetReachability.ToString ();
	}
}
