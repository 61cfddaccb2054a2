// Part of the plain stand-in of the Unity engine: web requests (WWW, WWWForm), the download cache and asset bundles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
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
		private byte[] bytes_ = new byte[0];
		private string error_;
		private Texture2D texture_;

		/// <summary>Sends a GET.</summary>
		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>Sends the form as a POST.</summary>
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		/// <summary>Sends a POST of postData with the headers, or a GET when postData is null.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, -1)
		{
		}

		/// <summary>Sends the request; a version of 0 or more is noted in <see cref="Caching"/> when it goes well.</summary>
		private WWW(string url, byte[] postData, Dictionary<string, string> headers, int cachedVersion)
		{
			Task.Run(() => Send(url, postData, headers, cachedVersion));
		}

		/// <summary>True once the answer or an error has come.</summary>
		public bool isDone
		{
			get { return isDone_; }
		}

		/// <summary>The error, or null when the request went well (or is not done).</summary>
		public string error
		{
			get { return isDone_ ? error_ : null; }
		}

		/// <summary>The body of the answer (empty until done).</summary>
		public byte[] bytes
		{
			get { return isDone_ ? bytes_ : new byte[0]; }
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
				if(texture_ == null && isDone_)
				{
					texture_ = new Texture2D(2, 2);
					texture_.LoadImage(bytes_);
				}
				return texture_;
			}
		}

		/// <summary>The body as an asset bundle: null, as the stand-in reads no asset bundle format.</summary>
		public AssetBundle assetBundle
		{
			get { return null; }
		}

		/// <summary>Downloads a versioned file (an asset bundle) and notes the version in <see cref="Caching"/>.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0)
		{
			return new WWW(url, null, null, version);
		}

		private async Task Send(string url, byte[] postData, Dictionary<string, string> headers, int cachedVersion)
		{
			try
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
			catch(Exception e)
			{
				error_ = e.Message;
			}
			if(error_ == null && cachedVersion >= 0) Caching.Add(url, cachedVersion);
			isDone_ = true;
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
			return !isDone_;
		}

		void IEnumerator.Reset()
		{
		}
	}

	/// <summary>The cache of downloaded versioned files. It is always ready.</summary>
	public static class Caching
	{
		private static readonly HashSet<string> versions_ = new HashSet<string>();

		/// <summary>Whether the cache is used.</summary>
		public static bool enabled { get; set; } = true;
		/// <summary>Whether cached files are compressed (kept only).</summary>
		public static bool compressionEnabled { get; set; }

		/// <summary>True: the cache is always ready.</summary>
		public static bool ready
		{
			get { return true; }
		}

		/// <summary>True when that version of the url was downloaded.</summary>
		public static bool IsVersionCached(string url, int version)
		{
			lock(versions_) return versions_.Contains(version + " " + url);
		}

		internal static void Add(string url, int version)
		{
			lock(versions_) versions_.Add(version + " " + url);
		}
	}

	/// <summary>A bundle of assets. The stand-in reads none, so a bundle holds no asset.</summary>
	public class AssetBundle : Object
	{
		/// <summary>The names of the assets in the bundle.</summary>
		public string[] GetAllAssetNames()
		{
			return new string[0];
		}

		/// <summary>The named asset, or null.</summary>
		public Object LoadAsset(string name)
		{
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
			Object asset = LoadAsset(name);
			return new AssetBundleRequest(type.IsInstanceOfType(asset) ? asset : null);
		}

		/// <summary>Frees the bundle (and its loaded assets when unloadAllLoadedObjects).</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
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
