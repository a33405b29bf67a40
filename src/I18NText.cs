/*
 * Replaces a UI Text's content with the translation of a key read from that text. On first enable
 * it records the default font, spacing and size so a null font setting can restore them, and it
 * stays subscribed to language and font changes until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class I18NText : MonoBehaviour {
	public bool ignoreSizeOverride = false;
	string _key = string.Empty;
	Text _text;

	bool _initialized = false;
	bool _isValidKey = false;

	Font _defaultFont;
	float _defaultLineSpacing;
	int _defaultFontSize;

	void OnEnable() {		
		if (!_initialized) {
			_init();
		}
		updateTranslation();
	}

	void OnDestroy() {
		if (_initialized) {
			I18N.OnLanguageChanged -= _onLanguageChanged;
            I18N.OnFontChanged -= _onFontChanged;
        }
	}

	void _updateTranslation() {
		if (_text) {
			// Until a caret-prefixed key is found, the current text is read again as the key on
			// each update. After that the stored key is reused, so translated text is never taken
			// for a key.
			if (!_isValidKey) {
				_key = _text.text;
				if(_key.StartsWith("^")) {
					_isValidKey = true;
				}
			}
			_text.text = I18N.instance.getValue(_key);
		}
	}

	/// <summary>
	/// Pass true after code writes a new key into the Text so that key is read on the next update.
	/// </summary>
	public void updateTranslation(bool invalidateKey = false) {
		if(invalidateKey) {
			_isValidKey = false;
		}
		_updateTranslation();	
	}

	void _init() {
		_text = GetComponent<Text>();

		_defaultFont = _text.font;
		_defaultLineSpacing = _text.lineSpacing;
		_defaultFontSize = _text.fontSize;

		_key = _text.text;

		_initialized = true;

		if(I18N.instance.useCustomFonts) {
			_changeFont(I18N.instance.customFont);
		}
		I18N.OnLanguageChanged += _onLanguageChanged;
        I18N.OnFontChanged += _onFontChanged;

		if (!_key.StartsWith("^")) {
			Debug.LogWarning(string.Format("{0}: Translation key was not found! Found {1}", this, _key));
			_isValidKey = false;
		} else {
			_isValidKey = true;
		}
		if (!_text) {
			Debug.LogWarning(string.Format("{0}: Text component was not found!", this));
		}
	}

	void _onLanguageChanged(LanguageCode newLang) {
		_updateTranslation();
	}

	void _onFontChanged(I18NFonts newFont) {
		_changeFont(newFont);
	}

	void _changeFont(I18NFonts f) {
		if(f != null) {
			_text.font = f.font;
            if(f.customLineSpacing)
                _text.lineSpacing = f.lineSpacing;
            if (f.customFontSizeOffset && !ignoreSizeOverride) {
				// Scales from the recorded default size, not the current one, so repeated font
				// changes do not compound; a size of 20 with a 10 percent offset gives 22.
				_text.fontSize = _defaultFontSize + (_defaultFontSize * f.fontSizeOffsetPercent / 100);
			}
		} else {
			_text.font = _defaultFont;
			_text.lineSpacing = _defaultLineSpacing;
			_text.fontSize = _defaultFontSize;
		}
	}
}
