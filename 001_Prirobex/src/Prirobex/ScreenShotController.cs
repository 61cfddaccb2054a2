/*
 * Saves a camera's output as a PNG by drawing the camera into a RenderTexture. Begin loads and
 * instantiates the render texture resource and makes it both the camera target and the active
 * render texture. Storage can then run one or more times, each time rendering, reading the pixels
 * back and writing a file. End releases and destroys the texture. The read texture is reused while
 * the target size stays the same, and StorageTexturePath keeps the last saved path.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Prirobex {
	/// <summary>
	/// スクリーンショットの撮影保存
	/// 
	/// カメラの出力をRenderTexture経由で保存する
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class ScreenShotController : MonoBehaviour {
		/// <summary>
		/// Resource path used when renderTexturePath_ is left empty in the Inspector.
		/// </summary>
		protected const string RenderTexturePath = "Camera/RenderTexture";

		[SerializeField] protected Camera							targetCamera_;
		protected Camera TargetCamera {
			get {
				if(this.targetCamera_ == null) {
					this.targetCamera_ = this.gameObject.GetComponent<Camera>();
				}
				return this.targetCamera_;
			}
		}

		[SerializeField] protected string							renderTexturePath_ = string.Empty;
		protected string RENDER_TEXTURE_PATH {
			get {
				if(string.IsNullOrEmpty(this.renderTexturePath_)) {
					// An empty serialized path is replaced with the default and kept from then on.
					this.renderTexturePath_ = RenderTexturePath;
				}
				return this.renderTexturePath_;
			}
		}
		protected string							storageTexturePath_ = string.Empty;
		public string StorageTexturePath {
			get {
				return this.storageTexturePath_;
			}
			set {
				this.storageTexturePath_ = value;
			}
		}
		private Texture2D							readTexture_;
		private Texture2D ReadTexture {
			get {
				if(this.readTexture_ == null) {
					// Sized from readRect_, which Storage sets to the render texture's size before
					// the first read.
					this.readTexture_ = new Texture2D(
						(int) this.readRect_.width,
						(int) this.readRect_.height,
						TextureFormat.RGBA32,
						false
					);
				}
				return this.readTexture_;
			}
		}
		private Rect								readRect_ = new Rect();

		protected void Start () {
			// readRect_ starts at 0 by 0, so the first Storage sees a size change and replaces
			// this screen-sized texture.
			if(this.readTexture_ == null) {
				this.readTexture_ = new Texture2D(
					Screen.width,
					Screen.height,
					TextureFormat.RGBA32,
					false
				);
			}
		}

		public void Begin() {
			// An inactive or disabled controller returns here and leaves the camera's target
			// unchanged.
			if(this.isActiveAndEnabled == false) {
				Debug.Log("SetupRenderTexture !isActiveAndEnabled");
				return;
			}

			if(this.TargetCamera != null) {
				var renderTexture = MgrResource.Instance.LoadAndInstantiate(this.RENDER_TEXTURE_PATH, false) as RenderTexture;
				if(renderTexture != null) {
					this.TargetCamera.targetTexture = renderTexture;
					// The texture is given the current screen size, so captures match the screen
					// resolution.
					this.TargetCamera.targetTexture.width = Screen.width;
					this.TargetCamera.targetTexture.height = Screen.height;
				}
				// Set even when the load failed, in which case the active render texture becomes
				// null.
				RenderTexture.active = renderTexture;
			}
		}

		protected string GetScreenShotPath(string name) {
			string path = string.Empty;

			switch(Application.platform) {
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
			case RuntimePlatform.WebGLPlayer:
				// Mobile and WebGL builds can only write under persistentDataPath.
				path = Application.persistentDataPath + "/" + name;
				break;
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
				// Editor saves go inside the project's Editor/SS folder.
				path = Application.dataPath + "/Editor/SS/" + name;
				break;
			default:
				// Other platforms use name as given, which is relative to the working directory
				// unless it is absolute.
				path = name;
				break;
			}

			Debug.Log("path:" + path);

			return path;
		}

		public string Storage(string name) {
			var path = this.GetScreenShotPath(name);
			//------------------------------------------------------
			// ★解像度が同じなら使い回せるようにキャッシュしておく
			//------------------------------------------------------
			this.TargetCamera.Render();
			// Render fills the target texture now; ReadPixels below reads from
			// RenderTexture.active, which Begin pointed at this same texture.
			RenderTexture rt = this.TargetCamera.targetTexture;
			// Going from 1920x1080 to 1280x720 destroys the old read texture, so ReadTexture
			// builds a new one at 1280x720.
			if (this.readRect_.width != rt.width || this.readRect_.height != rt.height) {
				this.readRect_.width = rt.width;
				this.readRect_.height = rt.height;
				if(this.readTexture_ != null) {
					GameObject.DestroyImmediate(this.readTexture_);
					this.readTexture_ = null;
				}
			}

			// Copies the whole active render texture into the read texture, starting at its
			// origin.
			this.ReadTexture.ReadPixels(this.readRect_, 0, 0);
			this.ReadTexture.filterMode = FilterMode.Point;
			this.ReadTexture.Apply();

			var bytes = this.ReadTexture.EncodeToPNG();
			// The folder is created first so WriteAllBytes does not fail on a new path; a bare file
			// name has none.
			var folder = Path.GetDirectoryName(path);
			//フォルダを作成する
			if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
			//保存する
			File.WriteAllBytes(path, bytes);
			this.StorageTexturePath = path;
			return this.StorageTexturePath;
		}

		public void End() {
			// RenderTexture.active is cleared first, so the texture is no longer current when it
			// is released and destroyed.
			RenderTexture.active = null;
			if(this.TargetCamera != null && this.TargetCamera.targetTexture != null) {
				RenderTexture tex = this.TargetCamera.targetTexture;
				// Release frees the texture's GPU memory, and Destroy then removes the
				// instantiated object.
				this.TargetCamera.targetTexture.Release();
				this.TargetCamera.targetTexture = null;
				GameObject.Destroy(tex);
			} 

		}
	}
}
