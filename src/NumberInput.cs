/*
 * Implements an integer stepper with minus and plus buttons around a label, kept within _min and
 * _max.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberInput:MonoBehaviour
{
    [SerializeField]
    private Button _minus;
    [SerializeField]
    private Button _plus;

    [SerializeField]
    private Text _text;

    public string text
    {
        get { return _text.text; }
        set
        {
            int val;
            // Text that is not an integer or lies outside the range is ignored, leaving the label
            // and buttons as they were.
            if (int.TryParse(value, out val) && val >= _min && val <= _max)
            {
                _text.text = value;

                if (val != _current)
                    _current = val;

                if (_current < _max && _current > _min)
                {
                    _plus.gameObject.SetActive(true);
                    _minus.gameObject.SetActive(true);
                }

                // A button at its limit is hidden; with _min equal to _max both are.
                if (_current >= _max)
                    _plus.gameObject.SetActive(false);

                if (_current <= _min)
                    _minus.gameObject.SetActive(false);
            }
        }
    }

    [SerializeField]
    private int _min = 0;

    int _current;

    [SerializeField]
    private int _step = 1;
    [SerializeField]
    private int _max = 20;

    void Start()
    {

        _minus.onClick.AddListener(() => _onMinusClicked());
        _plus.onClick.AddListener(() => _onPlusClicked());

        // The label's initial text must parse as an integer, or int.Parse throws.
        _current = int.Parse(_text.text);
        text = _current.ToString();
    }

    void _onMinusClicked()
    {
        if (_current - _step >= _min)
            text = (_current - _step).ToString();

    }

    void _onPlusClicked()
    {
        // Steps that overshoot are dropped, not clamped: with max 20 and step 3, 18 stays at 18.
        if (_current + _step <= _max)
            text = (_current + _step).ToString();
    }
}
