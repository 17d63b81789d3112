/*
 * Picks the game's display language, keeps it in PlayerPrefs under "Lang", and serves translated
 * strings, fonts and font materials for it. The first access to Instance finds the scene's
 * Localization component and runs SetAutomatic. SetAutomatic takes the stored choice or maps the
 * system language, moves forward to an enabled entry through ChangeNextLanguage, then initialises
 * both the current and the default Language. Localize, GetFont and GetMaterial all read the
 * current language through Instance, so any of them can trigger that first setup. Font and
 * material are cached in static fields that only ResetFont clears, and ChangeNextLanguage calls it
 * before switching.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Localization:MonoBehaviour
{
    public string layerName;

    /// <summary>
    /// Filled lazily by Instance. It stays null while no Localization exists in the scene, and
    /// Instance then returns null.
    /// </summary>
    static Localization _instance = null;
	public static Localization Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(Localization)) as Localization;

				if (_instance != null) {
					_instance.SetAutomatic ();//after manager find and set Localize method
				}
			}
			return _instance;
		}
	}

    /// <summary>
    /// Read only at the end of SetAutomatic, where the matching entry from languages becomes
    /// defaultLanguage and is initialised alongside the current one.
    /// </summary>
    public Language.eLanguage defaultLanguageId = Language.eLanguage.English;
	[System.NonSerialized]
    public Language defaultLanguage;

    Language.eLanguage currentLanguageId;
    /// <summary>
    /// The entry Localize reads from; it is null until SetLanguage has run.
    /// </summary>
    Language currentLanguage;


    /// <summary>
    /// Searched in order by GetLanguage, and the first entry whose language field matches wins, so
    /// a duplicate id later in the list is never reached.
    /// </summary>
    public List<Language> languages = new List<Language>();

    /// <summary>
    /// Chooses the starting language. A stored "Lang" value wins. The fallback -1, which
    /// PlayerPrefs returns when the key is absent, means no choice yet, so the system language is
    /// mapped instead and any unlisted system language becomes English. For example, a device set
    /// to Portuguese yields eLanguage.Portugal.
    /// </summary>
    private void SetAutomatic()
    {
        int langId = PlayerPrefs.GetInt("Lang", -1);

        if (langId == -1)
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    {
                        langId = (int)Language.eLanguage.English;
                    }
                    break;

                case SystemLanguage.German:
                    {
                        langId = (int)Language.eLanguage.German;
                    }
                    break;

                case SystemLanguage.Russian:
                    {
                        langId = (int)Language.eLanguage.Russian;
                    }
                    break;

                case SystemLanguage.French:
                    {
                        langId = (int)Language.eLanguage.French;
                    }
                    break;

                case SystemLanguage.Chinese:
                    {
                        langId = (int)Language.eLanguage.Chinese;
                    }
                    break;

                case SystemLanguage.Japanese:
                    {
                        langId = (int)Language.eLanguage.Japanese;
                    }
                    break;

                case SystemLanguage.Spanish:
                    {
                        langId = (int)Language.eLanguage.Spanish;
                    }
                    break;

                case SystemLanguage.Portuguese:
                    {
                        langId = (int)Language.eLanguage.Portugal;
                    }
                    break;
                case SystemLanguage.Hungarian:
                    {
                        langId = (int)Language.eLanguage.Hungarian;
                    }
                    break;
                case SystemLanguage.Italian:
                    {
                        langId = (int)Language.eLanguage.Italian;
                    }
                    break;
                case SystemLanguage.Thai:
                    {
                        langId = (int)Language.eLanguage.Thai;
                    }
                    break;
                case SystemLanguage.Korean:
                    {
                        langId = (int)Language.eLanguage.Korean;
                    }
                    break;
                case SystemLanguage.Indonesian:
                    {
                        langId = (int)Language.eLanguage.Indonese;
                    }
                    break;
                case SystemLanguage.Turkish:
                    {
                        langId = (int)Language.eLanguage.Turkish;
                    }
                    break;
                default:                       
                        langId = (int)Language.eLanguage.English;
                    break;
            }
        }
        Debug.Log("Lang = " + ((Language.eLanguage)langId));

        //if chosen not enabled, pick the next enabled one
        if (!GetLanguage((Language.eLanguage)langId).Enabled)
        {
            // Setting the id to -1 makes ChangeNextLanguage's first increment land on enum value
            // 0, so the search for an enabled language starts at the beginning of the enum rather
            // than after the rejected one.
            this.currentLanguageId = (Language.eLanguage)(-1);
            this.ChangeNextLanguage();
            langId = (int)this.currentLanguageId;
        }


        PlayerPrefs.SetInt("Lang", langId);

        SetLanguage((Language.eLanguage)langId);
        // The default language is looked up and initialised separately from the current one, so
        // both are ready after setup.
        defaultLanguage = GetLanguage(defaultLanguageId);
        defaultLanguage.Init();
    }

    /// <summary>
    /// The setter changes only the id and neither looks up nor initialises a Language, so Localize
    /// keeps using the previous entry until SetLanguage runs.
    /// </summary>
    public Language.eLanguage CurrentLanguageId
    {
        get
        {
            return currentLanguageId;
        }
        set
        {
            currentLanguageId = value;
        }
    }

    /// <summary>
    /// Looks the id up in languages, initialises that entry and stores the id under "Lang", so
    /// SetAutomatic picks the same language on the next start.
    /// </summary>
    public void SetLanguage(Language.eLanguage language)
    {
        this.currentLanguageId = language;
        this.currentLanguage = this.GetLanguage(this.currentLanguageId);
        this.currentLanguage.Init();

        PlayerPrefs.SetInt("Lang", (int)currentLanguageId);
    }

    /// <summary>
    /// Returns null for an id with no entry in languages.
    /// </summary>
    Language GetLanguage(Language.eLanguage langId)
    {
        foreach (Language l in this.languages)
        {
            if (l.language == langId)
            {
                return l;
            }
        }
        return null;
    }

    /// <summary>
    /// Steps forward from the current id, wrapping from MAX back to English, until it reaches an
    /// enabled language. For example, with the current id one below MAX, the increment hits MAX and
    /// is replaced by English, and the loop stops there if English is enabled. The font cache is
    /// cleared before SetLanguage so the next GetFont and GetMaterial calls load the assets for the
    /// new language.
    /// </summary>
    public void ChangeNextLanguage()
    {
        do
        {
            this.currentLanguageId = (Language.eLanguage)((int)this.currentLanguageId + 1);
            //overflow
            if (this.currentLanguageId == Language.eLanguage.MAX)
                this.currentLanguageId = Language.eLanguage.English;
        }
        while (!GetLanguage(this.currentLanguageId).Enabled);
        ResetFont();
        SetLanguage(this.currentLanguageId);

    }

    /// <summary>
    /// Returns true whatever the current language is.
    /// </summary>
    public bool IsLocalizableLanguage()
    {
        return true;
    }

    /// <summary>
    /// Concatenating with string.Empty turns a null result from GetWord into an empty string, so
    /// callers such as TextMesh.SetText never get null back.
    /// </summary>
    public static string Localize(string key)
    {
        return string.Empty + Instance.currentLanguage.GetWord(key);
    }
    /// <summary>
    /// Shared by all labels. Once loaded, it is returned for every later call, whatever the current
    /// language is by then, until ResetFont sets it back to null.
    /// </summary>
    static Font general_font = null;
    static Material general_material = null;
    public static void ResetFont()
    {
        general_font = null;
        general_material = null;
    }

    /// <summary>
    /// English uses norwester. French, Italian, German, Spanish, Portuguese and Hungarian share
    /// font_general, and every other language, such as Russian or Japanese, falls to CaviarDreams.
    /// Each branch loads from Resources only when the cache is empty.
    /// </summary>
    public static Font GetFont()
    {
        switch (Instance.currentLanguageId)
        {
            case Language.eLanguage.French:
				if (general_font == null)
					general_font = Resources.Load<Font>("font_general");
                break;
            case Language.eLanguage.Italian:
				if (general_font == null)
					general_font = Resources.Load<Font>("font_general");
                break;
            case Language.eLanguage.English:
                if (general_font == null)
                    general_font = Resources.Load<Font>("norwester");
                break; 
            case Language.eLanguage.German:
				if (general_font == null)
					general_font = Resources.Load<Font>("font_general");
                break; 
            case Language.eLanguage.Spanish:
				if (general_font == null)
					general_font = Resources.Load<Font>("font_general");
                break;
            case Language.eLanguage.Portugal:
				if (general_font == null)
					general_font = Resources.Load<Font>("font_general");
                break;
            case Language.eLanguage.Hungarian:
				if (general_font == null)
					general_font = Resources.Load<Font>("font_general");
                break;

            default:
                if (general_font == null)
                    general_font = Resources.Load<Font>("CaviarDreams");
                break;
        }
        return general_font;
    }
    /// <summary>
    /// Uses the same language grouping as GetFont, with the material matching each font, cached in
    /// general_material under the same reset rule. TextExtensions.SetText compares a label's shared
    /// material with this one to decide whether to swap it.
    /// </summary>
    public static Material GetMaterial()
    {
        switch (Instance.currentLanguageId)
        {
            case Language.eLanguage.French:
				if (general_material == null)
					general_material = Resources.Load<Material>("font_general_m");
                break;
            case Language.eLanguage.Italian:
				if (general_material == null)
					general_material = Resources.Load<Material>("font_general_m");
                break;
            case Language.eLanguage.English:
                if (general_material == null)
                    general_material = Resources.Load<Material>("m_norwester");
                break;
            case Language.eLanguage.German:
				if (general_material == null)
					general_material = Resources.Load<Material>("font_general_m");
                break;
            case Language.eLanguage.Spanish:
				if (general_material == null)
					general_material = Resources.Load<Material>("font_general_m");
                break;
            case Language.eLanguage.Portugal:
				if (general_material == null)
					general_material = Resources.Load<Material>("font_general_m");
                break;
            case Language.eLanguage.Hungarian:
				if (general_material == null)
					general_material = Resources.Load<Material>("font_general_m");
                break;
            default:
                if (general_material == null)
                    general_material = Resources.Load<Material>("m_CaviarDreams");
                break;
        }
        return general_material;
    }

    /// <summary>
    /// Returns a three-letter label for each listed language and an empty string for any other
    /// value, such as MAX.
    /// </summary>
    public static string GetLangName(Language.eLanguage langId)
    {
        string label = string.Empty;
        switch (langId)
        {
            case Language.eLanguage.English:
                label = "ENG";
                break;

            case Language.eLanguage.French:
                label = "FRA";
                break;

            case Language.eLanguage.Italian:
                label = "ITA";
                break;

            case Language.eLanguage.German:
                label = "GER";
                break;

            case Language.eLanguage.Spanish:
                label = "ESP";
                break;

            case Language.eLanguage.Portugal:
                label = "POR";
                break;
		case Language.eLanguage.Russian:
			label = "RUS";
			break;
		case Language.eLanguage.Japanese:
			label = "JAP";
			break;
		case Language.eLanguage.Korean:
			label = "KOR";
			break;
		case Language.eLanguage.Chinese:
			label = "CHN";
			break;
		case Language.eLanguage.Hungarian:
			label = "HUN";
			break;
		case Language.eLanguage.Turkish:
			label = "TUR";
			break;
		case Language.eLanguage.Thai:
			label = "THA";
			break;
		case Language.eLanguage.Indonese:
			label = "IND";
			break;

         default:
                break;
        }
        return label;
    }
}
