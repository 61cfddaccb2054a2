// Part of the plain stand-in of the Unity engine: small saved settings.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Ints and strings by key, kept in one JSON file (PlayerPrefs.json) under
	/// Application.persistentDataPath. Save writes the file; the values are read back from it on
	/// first use, and again whenever persistentDataPath has changed (a restart of the host).
	/// </summary>
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		private static Dictionary<string, object> values_;
		private static string loadedFrom_;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FileName); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values_ == null || loadedFrom_ != path) {
					values_ = new Dictionary<string, object>();
					loadedFrom_ = path;
					if (File.Exists(path)) {
						using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path))) {
							foreach (JsonProperty property in document.RootElement.EnumerateObject()) {
								if (property.Value.ValueKind == JsonValueKind.Number) {
									values_[property.Name] = property.Value.GetInt32();
								}
								else {
									values_[property.Name] = property.Value.GetString();
								}
							}
						}
					}
				}
				return values_;
			}
		}

		/// <summary>Forgets the values in memory (a restart); they are read from the file again on next use.</summary>
		internal static void Reset()
		{
			values_ = null;
		}

		/// <summary>True when a value is stored under key.</summary>
		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		/// <summary>The int under key, or defaultValue when there is no int under it.</summary>
		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		/// <summary>The string under key, or defaultValue when there is no string under it.</summary>
		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		/// <summary>Stores an int under key.</summary>
		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		/// <summary>Stores a string under key.</summary>
		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		/// <summary>Writes every value to the file.</summary>
		public static void Save()
		{
			string folder = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(folder)) {
				Directory.CreateDirectory(folder);
			}
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
