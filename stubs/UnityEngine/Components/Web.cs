// Part of the plain stand-in of the Unity engine: web requests (WWW, WWWForm), the download cache and asset bundles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>The fields of a web form, sent as application/x-www-form-urlencoded.</summary>
	public class WWWForm
	{
		private readonly StringBuilder body_ = new StringBuilder();

		/// <summary>Adds a text field.</summary>
		public void AddField(string fieldName, string value)
		{
			if(body_.Length > 0) body_.Append('&');
			body_.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
		}

		/// <summary>The encoded body.</summary>
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(body_.ToString()); }
		}

		/// <summary>The headers the body needs (a new dictionary on each call).</summary>
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	/// <summary>
	/// A web request, sent at once in the background: a GET, or a POST when there is a body.
	/// <see cref="isDone"/> turns true when the answer (or an error) has come; a coroutine that
	/// yields it waits until then.
	/// </summary>
	public class WWW : IDisposable, IEnumerator
	{
		private static readonly HttpClient client_ = new HttpClient();

		private readonly CancellationTokenSource cancel_ = new CancellationTokenSource();
		private volatile bool isDone_;
		private int doneFrame_ = int.MaxValue;
		private byte[] bytes_ = new byte[0];
		private string error_;
		private Texture2D texture_;
		private AssetBundle assetBundle_;

		/// <summary>Sends a GET.</summary>
		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>Sends the form as a POST.</summary>
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		/// <summary>Sends a POST of postData with the headers, or a GET when postData is null.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null, 0)
		{
		}

		/// <summary>Sends the request; with a cache file (a versioned download) the answer is read from it when kept, else kept in it when it goes well.</summary>
		private WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile, uint crc)
		{
			Task.Run(() => Send(url, postData, headers, cacheFile, crc));
		}

		/// <summary>True once the answer or an error has come; as in the engine, it turns true only at a frame's start, so it holds through a frame.</summary>
		public bool isDone
		{
			get
			{
				if(isDone_ && doneFrame_ == int.MaxValue) doneFrame_ = Time.frameCount + 1;
				return Time.frameCount >= doneFrame_;
			}
		}

		/// <summary>The error, or null when the request went well (or is not done).</summary>
		public string error
		{
			get { return isDone ? error_ : null; }
		}

		/// <summary>The body of the answer (empty until done).</summary>
		public byte[] bytes
		{
			get { return isDone ? bytes_ : new byte[0]; }
		}

		/// <summary>The body of the answer as UTF-8 text.</summary>
		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>The body of the answer as a texture (2x2 when it is no PNG).</summary>
		public Texture2D texture
		{
			get
			{
				if(texture_ == null && isDone)
				{
					texture_ = new Texture2D(2, 2);
					texture_.LoadImage(bytes_);
				}
				return texture_;
			}
		}

		/// <summary>The body as an asset bundle (loaded once), or null when it is none.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if(assetBundle_ == null && isDone && error_ == null)
				{
					assetBundle_ = AssetBundle.Open(bytes_);
				}
				return assetBundle_;
			}
		}

		/// <summary>
		/// Gives a versioned file (an asset bundle): from <see cref="Caching"/> when that version is
		/// kept, else downloaded and kept. A crc other than 0 must be the file's CRC-32; a file that
		/// fails it gives an error and its kept copy is dropped.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0)
		{
			return new WWW(url, null, null, Caching.FilePath(url, version), crc);
		}

		private async Task Send(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile, uint crc)
		{
			bool kept = cacheFile != null && File.Exists(cacheFile);
			try
			{
				if(kept)
				{
					bytes_ = File.ReadAllBytes(cacheFile);
				}
				else
				{
					await Download(url, postData, headers);
				}
				if(cacheFile != null && error_ == null)
				{
					if(crc != 0 && Caching.Crc32(bytes_) != crc)
					{
						// A file that fails its check is not kept.
						error_ = "CRC mismatch";
						File.Delete(cacheFile);
					}
					else if(!kept)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
						File.WriteAllBytes(cacheFile + ".part", bytes_);
						File.Move(cacheFile + ".part", cacheFile, true);
					}
				}
			}
			catch(Exception e)
			{
				error_ = e.Message;
			}
			isDone_ = true;
		}

		private async Task Download(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if(postData != null) request.Content = new ByteArrayContent(postData);
			if(headers != null)
			{
				foreach(var header in headers)
				{
					if(!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
					{
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
			}
			using(var response = await client_.SendAsync(request, cancel_.Token))
			{
				bytes_ = await response.Content.ReadAsByteArrayAsync(cancel_.Token);
				if(!response.IsSuccessStatusCode) error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}

		/// <summary>Stops the request if it still runs.</summary>
		public void Dispose()
		{
			cancel_.Cancel();
		}

		// Yielded from a coroutine, the request runs as a nested routine that ends when it is done.
		object IEnumerator.Current
		{
			get { return null; }
		}

		bool IEnumerator.MoveNext()
		{
			return !isDone;
		}

		void IEnumerator.Reset()
		{
		}
	}

	/// <summary>
	/// The cache of downloaded versioned files: each kept as a file under the folder for saved data
	/// (Caching/&lt;url's hash&gt;/&lt;version&gt;), so it stays across a restart. It is always ready.
	/// </summary>
	public static class Caching
	{
		/// <summary>Whether the cache is used.</summary>
		public static bool enabled { get; set; } = true;
		/// <summary>Whether cached files are compressed (kept only).</summary>
		public static bool compressionEnabled { get; set; }

		/// <summary>True: the cache is always ready.</summary>
		public static bool ready
		{
			get { return true; }
		}

		/// <summary>True when that version of the url is kept.</summary>
		public static bool IsVersionCached(string url, int version)
		{
			return File.Exists(FilePath(url, version));
		}

		/// <summary>The file that keeps that version of the url.</summary>
		internal static string FilePath(string url, int version)
		{
			string folder = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url)), 0, 16);
			return Path.Combine(Application.persistentDataPath, "Caching", folder, version.ToString());
		}

		/// <summary>The CRC-32 of the data (the zip/PNG polynomial).</summary>
		internal static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFFu;
			foreach(byte b in data)
			{
				crc ^= b;
				for(int bit = 0; bit < 8; ++bit) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return ~crc;
		}
	}

	/// <summary>
	/// A bundle of assets. The stand-in's format is a zip of files named by their paths (such as
	/// "Assets/ExternalAssets/UI/Icon.png"), each in a format <see cref="Resources"/> reads. A
	/// loaded bundle stays loaded (the engine holds it) until <see cref="Unload"/>.
	/// </summary>
	public class AssetBundle : Object
	{
		private static readonly List<AssetBundle> loaded_ = new List<AssetBundle>();

		private readonly Dictionary<string, byte[]> files_ = new Dictionary<string, byte[]>();
		private readonly Dictionary<string, Object> assets_ = new Dictionary<string, Object>();

		/// <summary>The bundle in the data, loaded; null when the data is no bundle.</summary>
		internal static AssetBundle Open(byte[] data)
		{
			var bundle = new AssetBundle();
			try
			{
				using(var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach(ZipArchiveEntry entry in zip.Entries)
					{
						if(entry.Name.Length == 0) continue;
						var content = new MemoryStream();
						using(Stream stream = entry.Open()) stream.CopyTo(content);
						bundle.files_[entry.FullName] = content.ToArray();
					}
				}
			}
			catch(InvalidDataException)
			{
				return null;
			}
			loaded_.Add(bundle);
			return bundle;
		}

		/// <summary>The paths of the assets in the bundle, in lower case.</summary>
		public string[] GetAllAssetNames()
		{
			var names = new List<string>();
			foreach(string path in files_.Keys) names.Add(path.ToLowerInvariant());
			return names.ToArray();
		}

		/// <summary>The named asset (by path, file name, or file name without extension; any case), or null.</summary>
		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		/// <summary>The named asset of the type, read once by the reader of its extension, or null.</summary>
		private Object LoadAsset(string name, Type type)
		{
			foreach(KeyValuePair<string, byte[]> file in files_)
			{
				string fileName = Path.GetFileName(file.Key);
				if(!string.Equals(file.Key, name, StringComparison.OrdinalIgnoreCase)
					&& !string.Equals(fileName, name, StringComparison.OrdinalIgnoreCase)
					&& !string.Equals(Path.GetFileNameWithoutExtension(fileName), name, StringComparison.OrdinalIgnoreCase)) continue;
				Object asset;
				string key = file.Key + "|" + type.FullName;
				if(!assets_.TryGetValue(key, out asset))
				{
					// The readers read files, so the asset's file is written out for them.
					DirectoryInfo folder = Directory.CreateTempSubdirectory("assetbundle");
					try
					{
						string path = Path.Combine(folder.FullName, fileName);
						File.WriteAllBytes(path, file.Value);
						asset = Resources.LoadFile(path, type);
					}
					finally
					{
						folder.Delete(true);
					}
					assets_[key] = asset;
				}
				return asset;
			}
			return null;
		}

		/// <summary>Loads the named asset.</summary>
		public AssetBundleRequest LoadAssetAsync(string name)
		{
			return new AssetBundleRequest(LoadAsset(name));
		}

		/// <summary>Loads the named asset of the type.</summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest(LoadAsset(name, type));
		}

		/// <summary>Frees the bundle (it then equals null), and its loaded assets too when unloadAllLoadedObjects.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			loaded_.Remove(this);
			destroyed_ = true;
			if(!unloadAllLoadedObjects) return;
			foreach(Object asset in assets_.Values)
			{
				if(asset != null) asset.destroyed_ = true;
			}
		}
	}

	/// <summary>The loading of an asset from a bundle; done on the next frame.</summary>
	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) : base(null)
		{
			this.asset = asset;
		}

		/// <summary>The asset loaded, or null.</summary>
		public Object asset { get; }
	}
}
