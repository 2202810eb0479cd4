using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class LanguageManager : MonoBehaviour {
	[System.NonSerialized]
	public static int loadedLang = 0;
	private static Dictionary<string, string> texts;

	// The text of the loaded language; the first call loads language 0.
	public static string GetText(string key) {
		if (texts == null)
			Load(0);
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}

	public static IEnumerator LoadLanguage(int lang) {
		Load(lang);
		yield return null;
	}

	// The tables are "key=text" lines in Languages/<number>.txt; a language with no table keeps the English texts.
	private static void Load(int lang) {
		string table = Table(lang);
		if (!File.Exists(table))
			table = Table(0);
		texts = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(table)) {
			int equals = line.IndexOf('=');
			if (equals > 0)
				texts[line.Substring(0, equals)] = line.Substring(equals + 1);
		}
		loadedLang = lang;
	}

	private static string Table(int lang) {
		return Path.Combine(System.AppContext.BaseDirectory, "Languages", lang + ".txt");
	}
}
