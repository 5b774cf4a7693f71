// Stand-in for the engine's UnityEngine.PlayerPrefs: saved preferences, held in memory and written
// by Save to a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		/// <summary>
		/// Prefs live in a tab-separated text file here; Unity keeps them in platform storage, such
		/// as the registry on Windows.
		/// </summary>
		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 3)
							{
								string key = Uri.UnescapeDataString(parts[1]);
								string value = Uri.UnescapeDataString(parts[2]);
								switch (parts[0])
								{
									case "i":
										values[key] = int.Parse(value, CultureInfo.InvariantCulture);
										break;
									case "f":
										values[key] = float.Parse(value, CultureInfo.InvariantCulture);
										break;
									default:
										values[key] = value;
										break;
								}
							}
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : 0;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		public static string GetString(string key)
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : string.Empty;
		}

		/// <summary>
		/// Nothing reaches disk except through this call; Unity also writes prefs when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			IEnumerable<string> lines = Values.Select(pair =>
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				return type + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(value);
			});
			File.WriteAllLines(FilePath, lines);
		}
	}
}
