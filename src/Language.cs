using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One language entry of Localization. Its words come from the Resources text "Words_<language>"
/// (src/Resources/Words_English.txt), one "KEY=text" a line; "\n" in a text is a new line.
/// </summary>
[System.Serializable]
public class Language {

	public enum eLanguage {
		English,
		German,
		Russian,
		French,
		Chinese,
		Japanese,
		Spanish,
		Portugal,
		Hungarian,
		Italian,
		Thai,
		Korean,
		Indonese,
		Turkish,
		MAX
	}

	public eLanguage language;
	public bool Enabled;

	[System.NonSerialized]
	Dictionary<string, string> words;

	public void Init() {
		words = new Dictionary<string, string>();
		TextAsset file = Resources.Load<TextAsset>("Words_" + language);
		if (file == null) {
			Debug.Log("No words file for " + language);
			return;
		}
		foreach (string line in file.text.Split('\n')) {
			int eq = line.IndexOf('=');
			if (eq <= 0)
				continue;
			words[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// The word for key; else Localization's default (English) entry's word; else the key itself.
	/// </summary>
	public string GetWord(string key) {
		string word;
		if (words != null && words.TryGetValue(key, out word))
			return word;
		Localization loc = Localization.Instance;
		if (loc != null && loc.defaultLanguage != null && loc.defaultLanguage != this && loc.defaultLanguage.words != null
			&& loc.defaultLanguage.words.TryGetValue(key, out word))
			return word;
		return key;
	}
}
