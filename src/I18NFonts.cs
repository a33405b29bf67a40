/*
 * Font settings for one language; the two flags decide whether lineSpacing and
 * fontSizeOffsetPercent are applied.
 */
using UnityEngine;

[System.Serializable]
public class I18NFonts {
	public LanguageCode lang;
	public Font font;
	public float lineSpacing = 1.0f;
	public int fontSizeOffsetPercent;
    public bool customLineSpacing;
    public bool customFontSizeOffset;
}
