/*
 * Calls shake on every child Gem when S is pressed or the accelerometer magnitude rises by over
 * 0.5 between frames, then waits 0.5 s.
 */
using UnityEngine;

public class GemShaker : MonoBehaviour
{
    private float _shakeAngle;
    private float _shakeDelay = 0.5f;
    private float _shakeCooldown = 0.5f;

    private void Update ()
	{
	    _shakeCooldown -= Time.deltaTime;
		if (_shakeCooldown <= 0)
		{
			if (Input.GetKeyDown(KeyCode.S) || Input.acceleration.magnitude - _shakeAngle > 0.5f)
			    {
			        _shakeCooldown = _shakeDelay;
			        var gems = GetComponentsInChildren<Gem>();
			        foreach (var gem in gems)
			        {
			            gem.shake();
			        }
			    }
		}
        // Sampled every frame, even during the cooldown, so the test always compares consecutive
        // frames.
        _shakeAngle = Input.acceleration.magnitude;
	}
}
