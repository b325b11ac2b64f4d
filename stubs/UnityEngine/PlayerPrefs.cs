// Stand-in for the Unity engine's PlayerPrefs: kept in memory, and saved to the file that the setting
// PLAYERPREFS_FILE names (read again on the next launch).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
					values = !string.IsNullOrEmpty(file) && File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		internal static void Unload() { values = null; }

		/// <summary>
		/// Every set rewrites the whole store to the file at once, whereas Unity writes prefs to
		/// disk on quit or on PlayerPrefs.Save.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key) { return Values.TryGetValue(key, out string v) ? v : null; }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }

		static void Save()
		{
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if (!string.IsNullOrEmpty(file)) File.WriteAllText(file, JsonSerializer.Serialize(Values));
		}
	}
}
