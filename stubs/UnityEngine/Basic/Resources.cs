// Part of the plain stand-in of the Unity engine: assets loaded by path from the resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets by path without extension from the resources folder set at the host's start
	/// (Root). The file's extension gives the asset: .txt/.json/.bytes/.csv → TextAsset,
	/// .wav → AudioClip (length from the RIFF header), .png → Texture2D or Sprite (size from the
	/// PNG header), .anim → AnimationClip (JSON: its length), .renderTexture → RenderTexture (JSON:
	/// its width and height), .prefab → a GameObject template (see PrefabLoader). Each asset is
	/// loaded once and kept; a path with no fitting file gives null.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] textExtensions_ = { ".txt", ".json", ".bytes", ".csv" };

		private static string root_;
		private static readonly Dictionary<string, Object> cache_ = new Dictionary<string, Object>();

		/// <summary>The resources folder; setting it forgets every loaded asset.</summary>
		internal static string Root
		{
			get { return root_; }
			set
			{
				root_ = value;
				cache_.Clear();
			}
		}

		/// <summary>The asset at path, or null.</summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>The asset at path of the given type, or null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (root_ == null || string.IsNullOrEmpty(path)) {
				return null;
			}
			path = path.Replace('\\', '/').Trim('/');
			string folder = Path.Combine(root_, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(folder)) {
				return null;
			}
			string baseName = Path.GetFileName(path);
			string[] files = Directory.GetFiles(folder, baseName + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files) {
				if (Path.GetFileNameWithoutExtension(file) != baseName) {
					continue;
				}
				Type assetType = AssetType(Path.GetExtension(file).ToLowerInvariant(), systemTypeInstance);
				if (assetType == null || !systemTypeInstance.IsAssignableFrom(assetType)) {
					continue;
				}
				return Cached(file, assetType, baseName);
			}
			return null;
		}

		/// <summary>The asset of the type made from the file, loaded once.</summary>
		private static Object Cached(string file, Type assetType, string name)
		{
			string key = file + "|" + assetType.Name;
			Object asset;
			if (!cache_.TryGetValue(key, out asset) || asset == null) {
				EngineHost.buildingAsset_++;
				try {
					asset = LoadFile(file, assetType, name);
				}
				finally {
					EngineHost.buildingAsset_--;
				}
				cache_[key] = asset;
			}
			return asset;
		}

		/// <summary>The asset at path of type T, or null.</summary>
		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>Starts loading the asset at path; the request is done on the next frame.</summary>
		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		/// <summary>Starts loading the asset at path of type T; the request is done on the next frame.</summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return LoadAsync(path, typeof(T));
		}

		/// <summary>Starts loading the asset at path of the given type; the request is done on the next frame.</summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest(Load(path, type));
		}

		/// <summary>The asset type a file with the extension gives for a request of the given type, or null.</summary>
		private static Type AssetType(string extension, Type requested)
		{
			if (Array.IndexOf(textExtensions_, extension) >= 0) {
				return typeof(TextAsset);
			}
			switch (extension) {
			case ".wav":
				return typeof(AudioClip);
			case ".png":
				return requested == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
			case ".prefab":
				return typeof(GameObject);
			case ".anim":
				return typeof(AnimationClip);
			case ".rendertexture":
				return typeof(RenderTexture);
			}
			return null;
		}

		/// <summary>The asset of the type made from a file outside the folder (an asset bundle's), by its extension, or null; it is not kept.</summary>
		internal static Object LoadFile(string file, Type systemTypeInstance)
		{
			Type assetType = AssetType(Path.GetExtension(file).ToLowerInvariant(), systemTypeInstance);
			if (assetType == null || !systemTypeInstance.IsAssignableFrom(assetType)) {
				return null;
			}
			EngineHost.buildingAsset_++;
			try {
				return LoadFile(file, assetType, Path.GetFileNameWithoutExtension(file));
			}
			finally {
				EngineHost.buildingAsset_--;
			}
		}

		private static Object LoadFile(string file, Type assetType, string name)
		{
			if (assetType == typeof(TextAsset)) {
				return new TextAsset(name, File.ReadAllBytes(file));
			}
			if (assetType == typeof(AudioClip)) {
				return LoadWav(file, name);
			}
			if (assetType == typeof(GameObject)) {
				return PrefabLoader.Load(file, name);
			}
			if (assetType == typeof(Texture2D)) {
				return LoadPng(file, name);
			}
			if (assetType == typeof(AnimationClip) || assetType == typeof(RenderTexture)) {
				return LoadDescribed(file, assetType, name);
			}
			Texture2D texture = (Texture2D)Cached(file, typeof(Texture2D), name);
			if (texture == null) {
				return null;
			}
			Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		/// <summary>An AnimationClip ({ "length": seconds }) or a RenderTexture ({ "width": w, "height": h }) from its JSON file.</summary>
		private static Object LoadDescribed(string file, Type assetType, string name)
		{
			using (System.Text.Json.JsonDocument document = System.Text.Json.JsonDocument.Parse(File.ReadAllText(file))) {
				System.Text.Json.JsonElement root = document.RootElement;
				if (assetType == typeof(AnimationClip)) {
					return new AnimationClip { name = name, length = root.GetProperty("length").GetSingle() };
				}
				return new RenderTexture { name = name, width = root.GetProperty("width").GetInt32(), height = root.GetProperty("height").GetInt32() };
			}
		}

		/// <summary>An AudioClip as long as the RIFF/WAVE file's data, or null for another file.</summary>
		internal static AudioClip LoadWav(string file, string name)
		{
			byte[] data = File.ReadAllBytes(file);
			if (data.Length < 12 || ReadTag(data, 0) != "RIFF" || ReadTag(data, 8) != "WAVE") {
				Debug.LogError("Resources: not a RIFF/WAVE file: " + file);
				return null;
			}
			int channels = 0, frequency = 0, blockAlign = 0;
			for (int at = 12; at + 8 <= data.Length;) {
				string tag = ReadTag(data, at);
				int size = BitConverter.ToInt32(data, at + 4);
				int body = at + 8;
				if (tag == "fmt " && body + 16 <= data.Length) {
					channels = BitConverter.ToInt16(data, body + 2);
					frequency = BitConverter.ToInt32(data, body + 4);
					blockAlign = BitConverter.ToInt16(data, body + 12);
				}
				else if (tag == "data" && blockAlign > 0) {
					int length = Math.Min(size, data.Length - body);
					return AudioClip.Create(name, length / blockAlign, channels, frequency, false);
				}
				at = body + size + (size & 1);
			}
			Debug.LogError("Resources: no fmt or data chunk in " + file);
			return null;
		}

		/// <summary>A Texture2D of the PNG file's size, or null for another file.</summary>
		internal static Texture2D LoadPng(string file, string name)
		{
			byte[] data = File.ReadAllBytes(file);
			byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature) || ReadTag(data, 12) != "IHDR") {
				Debug.LogError("Resources: not a PNG file: " + file);
				return null;
			}
			Texture2D texture = new Texture2D(ReadBigEndian(data, 16), ReadBigEndian(data, 20));
			texture.name = name;
			return texture;
		}

		private static string ReadTag(byte[] data, int at)
		{
			return System.Text.Encoding.ASCII.GetString(data, at, 4);
		}

		private static int ReadBigEndian(byte[] data, int at)
		{
			return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
		}
	}
}
