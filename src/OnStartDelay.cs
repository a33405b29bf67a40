/*
 * On each enable, invokes OnStart at once and OnDelayExpired after Delay seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class OnStartDelay : MonoBehaviour {
    public UnityEvent OnStart;
    public UnityEvent OnDelayExpired;
    public float Delay;

    private void OnEnable()
    {
        if(OnStart != null)
            OnStart.Invoke();
        StartCoroutine(_delay());
    }

    IEnumerator _delay()
    {
        float elapsed = 0;
        while(elapsed < Delay)
        {
            // Using unscaled time lets the delay expire even when Time.timeScale is zero.
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        if(OnDelayExpired != null)
            OnDelayExpired.Invoke();
    }
}
