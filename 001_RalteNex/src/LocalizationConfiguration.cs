/*
 * Serializable list of supported languages, each with a language code and a display title.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationInfo
{
	public SystemLanguage language;
	public string code;
	public string title;
}

public class LocalizationConfiguration : ScriptableObject
{
	public LocalizationInfo[] locales;
}
