// Stand-in for the engine's PlayerPrefs: values in a JSON file under Application.persistentDataPath, written on Save, frame end and quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{

	public static class PlayerPrefs
	{
		// value kinds: "i" int, "f" float, "s" string
		static Dictionary<string, KeyValuePair<string, string>> s_Values;
		static readonly object s_Lock = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, KeyValuePair<string, string>> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, KeyValuePair<string, string>>();
				try
				{
					if (File.Exists(FilePath))
					{
						var raw = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
						if (raw != null) foreach (var kv in raw) if (kv.Value != null && kv.Value.Length == 2) s_Values[kv.Key] = new KeyValuePair<string, string>(kv.Value[0], kv.Value[1]);
					}
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
				return s_Values;
			}
		}

		static void Set(string key, string kind, string value)
		{
			lock (s_Lock) { Values[key] = new KeyValuePair<string, string>(kind, value); s_Dirty = true; }
		}
		static bool TryGet(string key, string kind, out string value)
		{
			lock (s_Lock)
			{
				KeyValuePair<string, string> kv;
				if (key != null && Values.TryGetValue(key, out kv) && kv.Key == kind) { value = kv.Value; return true; }
			}
			value = null;
			return false;
		}

		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; return TryGet(key, "i", out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v; return TryGet(key, "f", out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return TryGet(key, "s", out v) ? v : defaultValue; }
		public static bool HasKey(string key) { lock (s_Lock) return key != null && Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) { if (key != null && Values.Remove(key)) s_Dirty = true; } }
		public static void DeleteAll() { lock (s_Lock) { Values.Clear(); s_Dirty = true; } }

		// Changes are written by Save(), at the end of each frame and at quit.
		static bool s_Dirty;
		/// <summary>
		/// The engine writes prefs only on Save and at quit; writing at the end of each frame with
		/// changes is this stub's own.
		/// </summary>
		internal static void SaveIfDirty() { if (s_Dirty) Save(); }

		public static void Save()
		{
			lock (s_Lock)
			{
				if (s_Values == null) return;
				s_Dirty = false;
				var raw = new Dictionary<string, string[]>();
				foreach (var kv in s_Values) raw[kv.Key] = new[] { kv.Value.Key, kv.Value.Value };
				try
				{
					string tmp = FilePath + ".tmp";
					File.WriteAllText(tmp, JsonSerializer.Serialize(raw));
					File.Move(tmp, FilePath, true);
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not write " + FilePath + ": " + e.Message); }
			}
		}
	}
}
