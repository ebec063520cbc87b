/*
 * Stand-in for the game engine's PlayerPrefs (namespace UnityEngine): values kept in a JSON file,
 * so that they outlive the run. The setting PLAYERPREFS names the file, by default PlayerPrefs.json
 * in the working folder. Each call reads the file and each change writes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.json"; } }

		static Dictionary<string, string> Read() {
			return File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path)) : new Dictionary<string, string>();
		}

		static void Change(Action<Dictionary<string, string>> change) {
			Dictionary<string, string> values = Read();
			change(values);
			File.WriteAllText(Path, JsonSerializer.Serialize(values));
		}

		public static bool HasKey(string key) { return Read().ContainsKey(key); }
		public static void SetString(string key, string value) { Change(values => values[key] = value); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void DeleteKey(string key) { Change(values => values.Remove(key)); }

		public static string GetString(string key) {
			string value;
			return Read().TryGetValue(key, out value) ? value : "";
		}

		public static int GetInt(string key) {
			int value;
			int.TryParse(GetString(key), out value);
			return value;
		}
	}
}
