using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Prirobex;
using Prirobex.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The framework's network services, each started from its public call and pointed through its
/// config at a small HTTP server of the test's own on 127.0.0.1.
/// </summary>
public class NetworkTests : EngineTest
{
	/// <summary>Keys under which a test registers its config text asset.</summary>
	private enum Setting
	{
		Server,
	}

	/// <summary>Request codes: each names the page it asks for.</summary>
	private enum Page
	{
		Echo,
		Data,
		Image,
		Slow,
	}

	public NetworkTests()
	{
		StartEngine();
		// The server's URL is static, and the config is read only while it is unset.
		typeof(MgrHttpRequest).GetField("url_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
	}

	/// <summary>A small HTTP server on 127.0.0.1 at a free port; the answer function gives each body (null: no answer).</summary>
	private sealed class LocalServer : IDisposable
	{
		private readonly HttpListener listener_ = new HttpListener();
		public readonly string Url;
		/// <summary>"METHOD /path body" of each request, in the order they came.</summary>
		public readonly List<string> Requests = new List<string>();

		public LocalServer(Func<HttpListenerRequest, string, byte[]> answer)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			listener_.Prefixes.Add(Url);
			listener_.Start();
			Task.Run(async () => {
				while(true)
				{
					HttpListenerContext context;
					try { context = await listener_.GetContextAsync(); } catch(Exception) { return; }
					string body = new StreamReader(context.Request.InputStream).ReadToEnd();
					lock(Requests) Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);
					// Each request is answered on a thread of its own, so a slow answer holds up no other.
					new Thread(() => {
						byte[] data = answer(context.Request, body);
						if(data == null) return;
						// The client may have given up waiting meanwhile.
						try
						{
							if(data.Length == 0) context.Response.StatusCode = 500;
							context.Response.OutputStream.Write(data);
							context.Response.Close();
						}
						catch(Exception) { }
					}) { IsBackground = true }.Start();
				}
			});
		}

		public string[] Seen()
		{
			lock(Requests) return Requests.ToArray();
		}

		public void Dispose()
		{
			listener_.Close();
		}
	}

	/// <summary>Writes the settings as a config text asset, registers it under a key and initialises the manager with that key.</summary>
	private void InitializeServer(string json)
	{
		File.WriteAllText(Path.Combine(dataDir_, "server.txt"), json);
		string path = Path.GetRelativePath(Application.dataPath, Path.Combine(dataDir_, "server"));
		Assert.True(MgrHttpRequest.Instance.Regist(Setting.Server, path));
		MgrHttpRequest.Instance.InitializeOnce((int)Setting.Server);
	}

	/// <summary>
	/// Steps frames, each taking a frame's length of real time as on a device, so that the code's
	/// game-time timeouts measure the real wait for the server; stops when done (bounded).
	/// </summary>
	private static void StepUntil(Func<bool> done, int frames = 600)
	{
		for(int i = 0; i < frames && !done(); ++i)
		{
			EngineHost.Step();
			Thread.Sleep(1000 / 60);
		}
		Assert.True(done());
	}

	/// <summary>A PNG of the size.</summary>
	private static byte[] Png(int width, int height)
	{
		return new Texture2D(width, height).EncodeToPNG();
	}

	/// <summary>An asset bundle in the stand-in's format: a zip of the files by path.</summary>
	private static byte[] Bundle(string path, byte[] data)
	{
		var stream = new MemoryStream();
		using(var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
		{
			using(Stream entry = zip.CreateEntry(path).Open()) entry.Write(data);
		}
		return stream.ToArray();
	}

	/// <summary>Waits for the network dialog to open with the text (in real time, or at full speed to run out a timeout) and presses its button.</summary>
	private static void AnswerNetworkDialog(string title, string text, bool realTime = true)
	{
		GameObject panel = FindUnder(UnityEngine.Object.FindObjectOfType<NetworkDialogController>().transform, "Panel");
		Func<bool> open = () => panel.activeSelf && FindUnder(panel.transform, "Description").GetComponent<Text>().text == text;
		for(int i = 0; i < 1200 && !realTime && !open(); ++i) EngineHost.Step();
		StepUntil(open);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(title, FindUnder(panel.transform, "Title").GetComponent<Text>().text);
		UIHost.Click(FindUnder(panel.transform, "Button0"));
	}

	//---------------------------------------------------------------------------
	// HTTP requests
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrHttpRequest_SendsQueuedRequestsInOrderAndHandsOnTextBytesAndTexture()
	{
		string auth = null;
		using var server = new LocalServer((request, body) => {
			auth = request.Headers["Authorization"];
			switch(request.Url.AbsolutePath)
			{
			case "/api/Echo.php": return Encoding.UTF8.GetBytes("got " + WebUtility.UrlDecode(body));
			case "/api/Data.php": return new byte[] { 1, 2, 3 };
			default: return Png(4, 2);
			}
		});
		InitializeServer("{ \"URL\": \"" + server.Url + "api\", \"Extension\": \".php\", \"Auth\": \"user:pass\" }");

		var results = new List<object>();
		MgrHttpRequest.ResultDelegater note = (value, type) => results.Add(type + ":" + (value is Texture2D texture ? texture.width + "x" + texture.height : value is byte[] bytes ? string.Join(",", bytes) : value));
		Assert.True(MgrHttpRequest.SendRequest(Page.Echo, note, new Dictionary<string, object> { { "id", 7 } }));
		Assert.True(MgrHttpRequest.SendRequest(Page.Data, note, null, MgrHttpRequest.RequestType.ByteArray));
		StepUntil(() => results.Count == 2);
		Assert.True(MgrHttpRequest.SendRequestAsync(Page.Image, note, null, MgrHttpRequest.RequestType.Texture));
		StepUntil(() => results.Count == 3);

		Assert.Equal(new object[] { "Text:got json={\"id\":7}", "ByteArray:1,2,3", "Texture:4x2" }, results);
		Assert.Equal(new[] { "POST /api/Echo.php json=%7B%22id%22%3A7%7D", "GET /api/Data.php ", "GET /api/Image.php " }, server.Seen());
		Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:pass")), auth);
	}

	[Fact]
	public void MgrHttpRequest_TimeoutAndServerErrorOpenTheNetworkDialogAndRetrySendsTheSameRequest()
	{
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Dialog"));
		int calls = 0;
		using var server = new LocalServer((request, body) => ++calls == 1 ? null : calls == 2 ? new byte[0] : Encoding.UTF8.GetBytes("ok"));
		InitializeServer("{ \"URL\": \"" + server.Url + "\" }");

		string result = null;
		MgrHttpRequest.SendRequest(Page.Slow, (value, type) => result = (string)value, new Dictionary<string, object> { { "n", 1 } });
		// Once the request has reached the server, which never answers it, frames run on until the
		// code's 15 s of game time are up.
		StepUntil(() => server.Seen().Length == 1);
		AnswerNetworkDialog("Connecting Error", "Crient Timeout", false);
		AnswerNetworkDialog("Connecting Error", "500 Internal Server Error");
		StepUntil(() => result != null);

		Assert.Equal("ok", result);
		Assert.Equal(3, server.Seen().Length);
		Assert.All(server.Seen(), seen => Assert.Equal("POST /Slow json=%7B%22n%22%3A1%7D", seen));
	}

	[Fact]
	public void MgrHttpRequest_RetryOnAFailedAsyncRequest_LeavesAQueuedRequestThatSucceededMeanwhile()
	{
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Dialog"));
		using var server = new LocalServer((request, body) => {
			if(request.Url.AbsolutePath == "/Data") return new byte[0];
			Thread.Sleep(1500);
			return Encoding.UTF8.GetBytes("ok");
		});
		InitializeServer("{ \"URL\": \"" + server.Url + "\" }");

		int results = 0;
		MgrHttpRequest.SendRequestAsync(Page.Data, (value, type) => { });
		StepUntil(() => server.Seen().Length == 1);
		MgrHttpRequest.SendRequest(Page.Slow, (value, type) => ++results);
		AnswerNetworkDialog("Connecting Error", "500 Internal Server Error");
		StepUntil(() => results == 1, 300);
		// A second send of it would reach the server at once.
		for(int i = 0; i < 30; ++i) { EngineHost.Step(); Thread.Sleep(1000 / 60); }

		Assert.Equal(new[] { "GET /Data ", "GET /Slow " }, server.Seen());
	}

	[Fact]
	public void MgrHttpRequest_WithKeysSetTheBodyAndTheAnswerGoThroughAes()
	{
		const string key = "0123456789abcdef0123456789abcdef";
		string posted = null;
		using var server = new LocalServer((request, body) => {
			posted = WebUtility.UrlDecode(body.Substring("json=".Length));
			return Encoding.UTF8.GetBytes(Convert.ToBase64String(Aes(true, key, Encoding.UTF8.GetBytes("a secret answer longer than one block of the cipher"))));
		});
		InitializeServer("{ \"URL\": \"" + server.Url + "\", \"EncryptKey\": \"" + key + "\", \"DecryptKey\": \"" + key + "\" }");

		string result = null;
		Assert.True(MgrHttpRequest.SendRequest(Page.Echo, (value, type) => result = (string)value, new Dictionary<string, object> { { "message", "a request long enough to fill two blocks" } }));
		StepUntil(() => result != null);

		Assert.Equal("a secret answer longer than one block of the cipher", result);
		Assert.Equal("{\"message\":\"a request long enough to fill two blocks\"}", Encoding.UTF8.GetString(Aes(false, key, Convert.FromBase64String(posted))));
	}

	/// <summary>Rijndael with the framework's 256-bit key and block and a zero vector, as the server's side.</summary>
	private static byte[] Aes(bool encrypt, string key, byte[] data)
	{
		var rijndael = new RijndaelManaged { BlockSize = 256, KeySize = 256, Key = Encoding.UTF8.GetBytes(key), IV = new byte[32] };
		ICryptoTransform transform = encrypt ? rijndael.CreateEncryptor() : rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
		return transform.TransformFinalBlock(data, 0, data.Length);
	}

	//---------------------------------------------------------------------------
	[Fact]
	public void MgrAssetBundle_DownloadsAndCachesMappedBundlesAndANewerVersionReplacesTheCachedOne()
	{
		int version = 1;
		int picturesAsked = 0;
		using var server = new LocalServer((request, body) => {
			// A bundle takes 0.9 s, but for the third request of the pictures.
			if(request.Url.AbsolutePath == "/ab/Android/holder.unity" || (request.Url.AbsolutePath == "/ab/Android/pictures.unity" && Interlocked.Increment(ref picturesAsked) != 3)) Thread.Sleep(900);
			switch(request.Url.AbsolutePath)
			{
			case "/ab/Android/assetbundleversion.unity": return Bundle("AssetBundleVersion.txt", Encoding.UTF8.GetBytes("{ \"pictures\": " + version + ", \"holder\": 1 }"));
			case "/ab/Android/assetbundlemapping.txt.unity": return Bundle("AssetBundleMapping.txt", Encoding.UTF8.GetBytes("{ \"pictures\": [ \"Pictures/Photo\" ], \"holder\": [ \"Prefabs/Holder\" ] }"));
			case "/ab/Android/pictures.unity": return Bundle("Assets/ExternalAssets/Pictures/Photo.png", Png(version * 10, 8));
			case "/ab/Android/holder.unity": return Bundle("Assets/ExternalAssets/Prefabs/Holder.prefab", Encoding.UTF8.GetBytes("""
				{ "components": [ { "type": "RawImage" },
					{ "type": "ResourceSwitcher", "fields": { "switchTargetList_": [ { "resourceName_": "Photo", "componentList_": [ { "ref": "", "component": "RawImage" } ] } ] } },
					{ "type": "AssetBundleLoader", "fields": { "loadPaths_": [ "Pictures/Photo" ] } } ] }
				"""));
			default: return Encoding.UTF8.GetBytes("");
			}
		});
		InitializeServer("{ \"AssetBundleURL\": \"" + server.Url + "ab/\" }");
		string bundleUrl = server.Url + "ab/Android/pictures.unity";

		// Both downloads run at once, each within its own time limit.
		MgrAssetBundle.Instance.TimeOutSec = 1.2f;
		MgrAssetBundle.Instance.DownloadAll();
		StepUntil(() => MgrAssetBundle.Instance.IsDownloadComplete);
		Assert.True(Caching.IsVersionCached(bundleUrl, 1));
		Assert.Equal(10, MgrResource.Instance.Load<Texture2D>("Pictures/Photo").width);

		// A prefab's loader asks for the mapped path; its switcher puts the asset on the components named for it.
		var image = UnityEngine.Object.Instantiate(MgrResource.Instance.Load<GameObject>("Prefabs/Holder")).GetComponent<RawImage>();
		StepUntil(() => image.texture != null);
		Assert.Equal(10, image.texture.width);
		// Asked for while its preload is still on the way, the prefab is not there yet.
		MgrResource.Instance.Preload("Prefabs/Holder");
		Assert.Null(MgrResource.Instance.LoadAndInstantiate("Prefabs/Holder"));

		version = 2;
		MgrAssetBundle.Instance.DownloadAll();
		// While the new version downloads, a load of its asset fetches the bundle for itself and is done first.
		StepUntil(() => picturesAsked == 2);
		UnityEngine.Object loaded = null;
		Assert.True(MgrAssetBundle.Instance.LoadAsync("Pictures/Photo", asset => loaded = asset));
		StepUntil(() => loaded != null);
		StepUntil(() => Caching.IsVersionCached(bundleUrl, 2) && !Caching.IsVersionCached(bundleUrl, 1) && MgrAssetBundle.Instance.IsDownloadComplete);
		Assert.Equal(20, ((Texture2D)loaded).width);
	}

	[Fact]
	public void MgrAssetBundle_ADownloadErrorShowsTheDownloadErrorDialog()
	{
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Dialog"));
		using var server = new LocalServer((request, body) => {
			switch(request.Url.AbsolutePath)
			{
			case "/Android/assetbundleversion.unity": return Bundle("AssetBundleVersion.txt", Encoding.UTF8.GetBytes("{ \"sounds\": 1 }"));
			case "/Android/assetbundlemapping.txt.unity": return Bundle("AssetBundleMapping.txt", Encoding.UTF8.GetBytes("{ \"sounds\": [ \"Sounds/Bell\" ] }"));
			default: return new byte[0];
			}
		});
		InitializeServer("{ \"AssetBundleURL\": \"" + server.Url + "\" }");

		MgrAssetBundle.Instance.DownloadAll();
		AnswerNetworkDialog("Download Error", "500 Internal Server Error");

		Assert.True(MgrAssetBundle.Instance.IsDownloading);
		Assert.False(MgrAssetBundle.Instance.HasCache("Sounds/Bell"));
	}

	//---------------------------------------------------------------------------
	// Web view
	//---------------------------------------------------------------------------
	[Fact]
	public void MgrPlugin_AddWebViewComponentInitialisesTheWebViewAndLoadsTheUrl()
	{
		// The managers' common object holds MgrPlugin.
		Assert.NotNull(MgrResource.Instance);
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		WebViewObject view;
		try
		{
			view = MgrPlugin.Instance.AddWebViewComponent(new GameObject("Page"), "http://127.0.0.1/help.html", message => { });
		}
		finally
		{
			Console.SetOut(console);
		}

		Assert.Same(view, view.gameObject.GetComponent<WebViewObject>());
		Assert.Contains("[sdk] WebViewObject.Init Page", output.ToString());
		Assert.Contains("[sdk] WebViewObject.LoadURL http://127.0.0.1/help.html", output.ToString());
	}
}
