/*
 * Each enable starts a ping and a deadline; if the ping is unfinished once the deadline passes,
 * this screen hides and the not-responding object shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingScreen : MonoBehaviour {

    public GameObject goNotRespondong;
    public float Timeout;

    private float _timeout;
    private Ping _ping;

	// Use this for initialization
	private void OnEnable () {

        // Unscaled real time keeps the deadline running even when the game's time scale is changed
        // or paused.
        _timeout = Time.realtimeSinceStartup + Timeout;
        _ping = new Ping("www.studio.example");
	}
	
	// Update is called once per frame
	private void Update () {

        if (_ping.isDone == false && _timeout < Time.realtimeSinceStartup) {

            goNotRespondong.SetActive(true);
            gameObject.SetActive(false);
        }
	}
}
