/*
 * Uses the Text's first content as a translation key and formats the translation with Attributes.
 * While enabled, it redoes this on each language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class I18NTextSetter : MonoBehaviour
{
    string _key;
    public string[] Attributes;

    void Awake()
    {
        // Read in Awake, before OnEnable overwrites the text.
        _key = GetComponent<Text>().text;
    }

    void OnEnable()
    {
        GetComponent<Text>().text = string.Format(I18N.instance.getValue(_key), Attributes);
        I18N.OnLanguageChanged += I18N_OnLanguageChanged;
    }

    void OnDisable()
    {
        I18N.OnLanguageChanged -= I18N_OnLanguageChanged;
    }

    void I18N_OnLanguageChanged(LanguageCode newLanguage)
    {
        GetComponent<Text>().text = string.Format(I18N.instance.getValue(_key), Attributes);
    }
}
