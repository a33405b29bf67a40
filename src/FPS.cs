/*
 * Shows frames per second in the attached Text, averaged over windows of 1/_updateRate seconds of
 * unscaled time (0.25 s at 4).
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    private Text _text;
    private float _frameCount = 0;
    private float _dt = 0.0f;
    private float _fps = 0.0f;
    private float _updateRate = 4.0f;  // 4 updates per sec.

    void Start()
    {
        _text = GetComponent<Text>();
    }

    void Update()
    {
        _frameCount++;
        _dt += Time.unscaledDeltaTime;
        if (_dt > 1.0 / _updateRate)
        {
            _fps = _frameCount / _dt;
            _frameCount = 0;
            // Subtracting one period instead of zeroing keeps the overshoot, so 0.27 s leaves 0.02
            // s toward the next window.
            _dt -= 1.0f / _updateRate;
            _text.text = string.Format("{0:#.#}", _fps);
        }
    }
}
