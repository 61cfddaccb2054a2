/*
 * Is held serialized inside a MonoBehaviour and turns the owner component and a root object on or
 * off together. It can also enable or disable its listed colliders and renderers separately.
 * OnInitialize must be given the owner before Activate or Deactivate, since both use it. Renderer
 * entries are stored as plain Objects and enabled by trying Renderer, SpriteRenderer, Image and
 * RawImage in turn, with a warning for any other type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prirobex {
	/// <summary>
	/// 使ってない場合は抑止したい時
	/// 原因確認でだめなとこだけ止めたいというのが有る
	/// Colliderは基本的にEnableで抑止してる
	/// 
	/// あとRendererは状況に応じて生成削除はする事なので
	/// まとまっては出来ない
	/// 
	/// Collider,Renderer両方を管理することで表示可不可を明確にしている
	/// </summary>
	[System.Serializable]
	public class RootObjectController {
		[SerializeField] GameObject rootObject_;
		[HideInInspector] public Collider[] colliderArray_;
		[HideInInspector] public Object[] rendererArray_;

		private MonoBehaviour parent_;

		public GameObject RootObject {
			get {
				return this.rootObject_;
			}
		}

		private void SetEnableColliders(bool enable) {
			// A null array is ignored, as are null entries.
			if(this.colliderArray_ == null) { return; }
			for(int i = 0; i < this.colliderArray_.Length; ++i){
				if(this.colliderArray_[i] == null) {continue;}

				this.colliderArray_[i].enabled = enable;
			}
		}

		private void SetEnableRenderers(bool enable) {
			if(this.rendererArray_ == null) { return; }
			for(int i = 0; i < this.rendererArray_.Length; ++i) {
				if(this.rendererArray_[i] == null) {continue;}

				// Image and RawImage are UI components, not Renderers, so they get their own casts
				// below.
				var renderer = this.rendererArray_[i] as Renderer;
				if(renderer != null) {
					renderer.enabled = enable;
				} else {
					var sp = this.rendererArray_[i] as SpriteRenderer;
					if(sp != null) {
						sp.enabled = enable;
					} else {
						var image = this.rendererArray_[i] as Image;
						if(image != null) {
							image.enabled = enable;
						} else {
							var rawImage = this.rendererArray_[i] as RawImage;
							if(rawImage != null) {
								rawImage.enabled = enable;
							} else {
								Debug.SysLogWarning("Unimplemented!!");
							}
						}
					}
				}
			}
		}

		protected void EnableColliders() {
			this.SetEnableColliders(true);
		}

		protected void DisableColliders() {
			this.SetEnableColliders(false);
		}

		protected void EnableRenderers() {
			this.SetEnableRenderers(true);
		}

		protected void DisableRenderers() {
			this.SetEnableRenderers(false);
		}

		//--------------------------------ここから下はMonoBehaviourのパクリ--------------------------------

		public void OnInitialize(MonoBehaviour parent) {
			this.parent_ = parent;
		}

		public void OnFinalize() {
		}

		public virtual void Activate() {
			// The owner's GameObject is activated before the component is enabled, and Deactivate
			// undoes the steps in reverse order.
			this.parent_.gameObject.SetActive(true);

			if(this.RootObject != null) {
				this.RootObject.SetActive(true);
			}

			this.parent_.enabled = true;
		}

		public virtual void Deactivate() {
			this.parent_.enabled = false;

			if(this.RootObject != null) {
				this.RootObject.SetActive(false);
			}

			this.parent_.gameObject.SetActive(false);
		}
	}
}
