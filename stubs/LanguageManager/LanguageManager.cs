// Stand-in for the localisation plug-in's LanguageManager component: texts come from Languages/{code}.txt beside
// the program, one Key=Value a line (blank lines and lines starting with '#' are skipped).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
	Dictionary<string, string> texts;

	static string FilePath(string code)
	{
		return Path.Combine(AppContext.BaseDirectory, "Languages", code + ".txt");
	}

	public string GetSystemLanguage()
	{
		string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		return code == "iv" ? "en" : code;
	}

	public bool IsLanguageSupported(string languageCode)
	{
		return File.Exists(FilePath(languageCode));
	}

	public void ChangeLanguage(string languageCode)
	{
		Dictionary<string, string> loaded = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(FilePath(languageCode)))
		{
			if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			loaded[line.Substring(0, eq)] = line.Substring(eq + 1);
		}
		texts = loaded;
	}

	public string GetTextValue(string key)
	{
		if (texts == null) ChangeLanguage("en");
		string value;
		return texts.TryGetValue(key, out value) ? value : key;
	}
}
