// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings kept in "playerprefs.json" in the
// persistent data folder, so that they last between starts.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, float> Floats = new Dictionary<string, float>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}

		private static Store _store;
		private static string _storePath;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		private static Store Current
		{
			get
			{
				if (_store == null || _storePath != FilePath)
				{
					_storePath = FilePath;
					_store = File.Exists(_storePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(_storePath)) : new Store();
				}
				return _store;
			}
		}

		public static void SetInt(string key, int value) => Set(Current.Ints, key, value);
		public static void SetFloat(string key, float value) => Set(Current.Floats, key, value);
		public static void SetString(string key, string value) => Set(Current.Strings, key, value);
		public static int GetInt(string key, int defaultValue = 0) => Current.Ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Current.Floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Current.Strings.TryGetValue(key, out var v) ? v : defaultValue;

		public static bool HasKey(string key)
			=> Current.Ints.ContainsKey(key) || Current.Floats.ContainsKey(key) || Current.Strings.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			Current.Ints.Remove(key);
			Current.Floats.Remove(key);
			Current.Strings.Remove(key);
			Save();
		}

		public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current));

		private static void Set<T>(Dictionary<string, T> values, string key, T value)
		{
			Current.Ints.Remove(key);
			Current.Floats.Remove(key);
			Current.Strings.Remove(key);
			values[key] = value;
			// Every Set and DeleteKey writes the whole file at once, while Unity keeps changes in
			// memory until Save or quit.
			Save();
		}
	}
}
