using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's texts in the chosen language, read from Resources/Lang/&lt;code&gt;, one "key = value"
/// a line. The language is kept in PlayerPrefs.
/// </summary>
public class I18N : MonoBehaviour
{
	public static I18N instance;

	public static event Action<LanguageCode> OnLanguageChanged;
	public static event Action<I18NFonts> OnFontChanged;

	public I18NFonts[] fonts = new I18NFonts[0];

	private LanguageCode _lang;
	private Dictionary<string, string> _texts = new Dictionary<string, string>();

	void Awake()
	{
		instance = this;
		_lang = (LanguageCode)Enum.Parse(typeof(LanguageCode), PlayerPrefs.GetString("gameLang", LanguageCode.EN.ToString()));
		_load();
	}

	void Start()
	{
		// The texts that wait for a language get the saved one.
		gameLang = _lang;
	}

	public LanguageCode gameLang
	{
		get { return _lang; }
		set
		{
			_lang = value;
			PlayerPrefs.SetString("gameLang", value.ToString());
			_load();
			if (OnLanguageChanged != null)
				OnLanguageChanged(value);
			if (OnFontChanged != null)
				OnFontChanged(customFont);
		}
	}

	public bool useCustomFonts
	{
		get { return customFont != null; }
	}

	public I18NFonts customFont
	{
		get { return fonts.FirstOrDefault(f => f.lang == _lang); }
	}

	/// <summary>
	/// The text for a "^" key; anything else, or a key with no text, comes back as it is.
	/// </summary>
	public string getValue(string key)
	{
		string value;
		if (key != null && key.StartsWith("^") && _texts.TryGetValue(key.Substring(1), out value))
			return value;
		return key;
	}

	void _load()
	{
		_texts.Clear();
		TextAsset asset = Resources.Load<TextAsset>("Lang/" + _lang);
		if (asset == null)
			return;
		foreach (string line in asset.text.Split('\n'))
		{
			int i = line.IndexOf('=');
			if (i > 0)
				_texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
		}
	}
}
