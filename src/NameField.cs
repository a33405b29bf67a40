/*
 * Binds a text field to a player's name: typing writes the name, an empty entry restores a
 * localized default ending in the number, and the toggle sets whether the player is AI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NameField : MonoBehaviour
{
    public InputField field;
    public Toggle aiToggle;

    [System.NonSerialized]
    public Player player;

    int _number;

    public int number
    {
        get { return _number; }
        // Until the user enters a name, changing the number rewrites the default, e.g. number 3
        // gives the localized player label followed by " 3".
        set { _number = value; if (!_isChanged) field.onEndEdit.Invoke(string.Empty); }
    }

    bool _isChanged = false;

    public int charLimit = 12;

    void Awake()
    {
        if(field)
        {
            field.onEndEdit.AddListener(_endEdit);
            field.onValueChanged.AddListener(_valueChanged);
        }
    }

    void Start()
    {
        aiToggle.onValueChanged.AddListener(_toggle);
    }

    void _toggle(bool val)
    {
        player.isAI = val;
    }

    void OnDestroy()
    {
        if (field)
        {
            field.onEndEdit.RemoveListener(_endEdit);
        }
    }

    void OnEnable()
    {
        if(!_isChanged)
            field.onEndEdit.Invoke(string.Empty);

        StartCoroutine(_refresh());
    }

    IEnumerator _refresh()
    {
        yield return null;
    }

    void _valueChanged(string text)
    {
        // A charLimit of 0 or less disables truncation.
        if(charLimit>0)
        {
            // Truncating re-triggers this handler with the shortened text, which then becomes the
            // player name; this call stops there.
            if (text.Length > charLimit)
            {
                field.text = text.Remove(charLimit);
                return;
            }
        }

        if(player!=null)
            player.name = text;
    }

    void _endEdit(string text)
    {
        if(string.IsNullOrEmpty(text))
        {
            _isChanged = false;
            // Setting field.text fires _valueChanged, which copies this default into player.name.
            field.text = I18N.instance.getValue("^text_player") + " " + number;
        }
        else
            _isChanged = true;

    }

}
