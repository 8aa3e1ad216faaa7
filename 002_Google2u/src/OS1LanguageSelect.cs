/*
 * Lists the localization languages as selectable options, each labelled in its own language, and
 * wraps a language name in a value type that compares by name.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

public class OS1LanguageSelect : MonoBehaviour
{
    public static string GetCurrentLanguage ()
    {
		return LocalizationManager.CurrentLanguage;
    }

	/// <summary>
	/// Temporarily switches CurrentLanguage to each language to read that language's own
	/// translation of Menus/MY_LANGUAGE, skips the Description column, and then restores the
	/// language that was active.
	/// </summary>
	public static List<OS1Option<OS1Language>> GetLanguageOptions ()
	{
		List<OS1Option<OS1Language>> options = new List<OS1Option<OS1Language>>();
		
		List<string> languages = LocalizationManager.GetAllLanguages(true);
		string current = LocalizationManager.CurrentLanguage;
		
		for (int i = 0; i < languages.Count; i++)
		{
			if (languages[i] != "Description")
			{
				OS1Option<OS1Language> o = new OS1Option<OS1Language>();
				LocalizationManager.CurrentLanguage = languages[i];
				o.nameValue = LocalizationManager.GetTranslation("Menus/MY_LANGUAGE");
				o.value = new OS1Language(languages[i]);
				options.Add(o);
			}
		}

		LocalizationManager.CurrentLanguage = current;
		return options;
	}
}

public class OS1Language
{
	public string language;

	public OS1Language (string l)
	{
		language = l;
	}

	/// <summary>
	/// Equality and hash both use the language string, so two separately created instances for the
	/// same language match in lists and dictionary keys.
	/// </summary>
	public override bool Equals(System.Object obj)
	{
		if (obj == null || GetType() != obj.GetType())
		{
			return false;
		}

		OS1Language l = (OS1Language)obj;
		return language == l.language;
	}
	
	public override int GetHashCode()
	{
		return language.GetHashCode();
	}
}
