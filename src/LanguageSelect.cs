/*
 * Syncs seven language toggles with the current game language each time the panel is enabled,
 * turning on the matching one and off the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelect:MonoBehaviour
{
    public Toggle toggleEN;
    public Toggle togglePL;
    public Toggle toggleDE;
    public Toggle toggleFR;
    public Toggle toggleES;
    public Toggle toggleJP;
    public Toggle toggleKO;

    void OnEnable()
    {
        var lang = I18N.instance.gameLang;

        // Assigning isOn raises each toggle's onValueChanged when the value changes.
        toggleEN.isOn = lang == LanguageCode.EN;
        togglePL.isOn = lang == LanguageCode.PL;
        toggleDE.isOn = lang == LanguageCode.DE;
        toggleFR.isOn = lang == LanguageCode.FR;
        toggleES.isOn = lang == LanguageCode.ES;
        toggleJP.isOn = lang == LanguageCode.JP;
        toggleKO.isOn = lang == LanguageCode.KO;
    }
}
