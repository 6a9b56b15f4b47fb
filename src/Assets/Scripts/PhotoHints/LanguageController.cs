/*
 * Picks a language code from the device's system language, applies it to SmartLocalization's
 * LanguageManager and serves localized strings through a static instance. Instance is set in
 * Awake, and GetString sets the language itself if it is called before Start has run.
 */
using System;
using SmartLocalization;
using timetrap.domain;
using UnityEngine;

public class LanguageController : MonoBehaviour
{
	public static LanguageController Instance;

	private string lang;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		CheckLanguage();
		if (lang != null)
		{
			LanguageManager.Instance.ChangeLanguage(lang);
		}
	}

	public string GetLanguage()
	{
		return lang;
	}

	private void CheckLanguage()
	{
		// The enum name is lower-cased, so Russian becomes "russian" and maps to "ru". Any
		// language not listed falls back to "en".
		lang = Application.systemLanguage.ToString().ToLower();
		switch (lang)
		{
		case "russian":
			lang = "ru";
			break;
		case "english":
			lang = "en";
			break;
		case "french":
			lang = "fr";
			break;
		case "german":
			lang = "de";
			break;
		case "italian":
			lang = "it";
			break;
		case "japanese":
			lang = "ja";
			break;
		case "korean":
		case "koreana":
			lang = "ko";
			break;
		case "portuguese":
		case "brazilian":
			lang = "pt";
			break;
		case "spanish":
			lang = "es";
			break;
		case "ukrainian":
			lang = "uk";
			break;
		case "dutch":
			lang = "nl";
			break;
		case "schinese":
		case "chinesesimplified":
		case "chinese":
			lang = "zh-CHS";
			break;
		default:
			lang = "en";
			break;
		}
		NortevikUtils.NortevikDebugOut("TIMETRAP LanguageController : systemLanguage - " + Application.systemLanguage.ToString() + " | lang - " + lang);
	}

	public string GetString(string key)
	{
		if (lang == null)
		{
			CheckLanguage();
			if (lang != null)
			{
				LanguageManager.Instance.ChangeLanguage(lang);
			}
		}
		// In debug builds, a missing key returns the marker "wrong key"; other builds go on to
		// look the key up.
		if (!LanguageManager.Instance.HasKey(key) && Debug.isDebugBuild)
		{
			Debug.LogWarning("Exeption: key " + key + " doesn't exists");
			return "wrong key";
		}
		string text = LanguageManager.Instance.GetTextValue(key);
		// An empty or null translation falls back to the key itself.
		if (text == null || text.Equals(string.Empty))
		{
			return key;
		}
		// For Japanese and Simplified Chinese, a space is added after the full-width comma, full
		// stop and enumeration comma. The full-width comma also becomes an ASCII comma.
		if (lang.Equals("ja") || lang.Equals("zh-CHS"))
		{
			text = text.Replace("，", ", ");
			text = text.Replace("。", "。 ");
			text = text.Replace("、", "、 ");
		}
		return text;
	}
}
