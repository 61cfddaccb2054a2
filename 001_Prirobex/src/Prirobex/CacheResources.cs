/*
 * Keeps a reference-counted cache of resources that MgrResource loads asynchronously, keyed by the
 * hash of the path string. Load adds a reference to a valid existing token. Otherwise it appends a
 * new token and starts its load; the token starts at count 0, and the load callback adds the first
 * reference and flags the asset DontUnloadUnusedAsset. Release(path) decrements the count, and at
 * zero the token clears its flags and hash and is removed from the list.
 */
using UnityEngine;

namespace Prirobex {
	/// <summary>
	/// リソースのキャッシュ
	/// 同じパスのリソースが複数必要になった場合はキャッシュ済みのものを使用する
	/// 参照開放されたリソースは自動で開放する
	/// </summary>
	public class CacheResources {
		public class Token {
			public Object						resource_;
			public int							hashCode_;
			public int							count_;

			public Token(string path) {
				this.resource_ = null;
				// Tokens are matched only by this hash, so two paths with equal string hashes
				// share one token.
				this.hashCode_ = path.GetHashCode();
				this.count_ = 0;
			}

			public void OnLoadAsyncComplete(Object res) {
				Debug.Log("call OnLoadAsyncComplete res.name:" + (res != null ? res.name : string.Empty));
				if(res != null) res.hideFlags = HideFlags.DontUnloadUnusedAsset;

				this.resource_ = res;

				// The finished load counts as one reference, on top of any Load calls for the same
				// path.
				this.Add();
			}

			public void Load(string path) {

				MgrResource.Instance.LoadAsync(path, this.OnLoadAsyncComplete, false);
				Debug.Log("call Token constructor path:" + path + ", IsLoadAsyncComplete:" + MgrResource.Instance.IsLoadAsyncComplete);
			}

			public void Add() {
				++this.count_;
			}

			public void Release() {
				// resource_ is still null when called before the load finished.
				if(this.resource_ != null) this.resource_.hideFlags = HideFlags.None;
				this.resource_ = null;
				// Zeroing the hash makes IsValidate false, which is how Release(path) knows to
				// drop the token from the list.
				this.hashCode_ = 0;
				this.count_ = 0;
			}

			public void Remove() {
				// A token whose load has not finished and that has no extra Load calls has count
				// 0, so Remove leaves it valid and listed.
				if(0 < this.count_) {
					--this.count_;
					if(this.count_ <= 0) {
						this.Release();
					}
				}
			}

			public bool IsValidate() { return !(this.hashCode_ == 0);}
		}

		private System.Collections.Generic.List<Token> resourcesList_ = new System.Collections.Generic.List<Token>();

		protected Token Find(string path) {
			int findCode = path.GetHashCode();
			return this.resourcesList_.Find(obj => { return obj.hashCode_ == findCode; });
		}

		public bool Has(string path) {
			int findCode = path.GetHashCode();
			return this.resourcesList_.Exists(obj => { return findCode == obj.hashCode_; });
		}

		public Token Load(string path) {
			Token findRes = this.Find(path);
			if(findRes != null && findRes.IsValidate()) {
				findRes.Add();
				return findRes;
			} else {
				Token res = new Token(path);
				this.resourcesList_.Add(res);
				res.Load(path);
				return res;
			}
		}

		public void Release(string path) {
			Token findRes = this.Find(path);
			if(findRes != null && findRes.IsValidate()) {
				findRes.Remove();
				if (!findRes.IsValidate()) {
					this.resourcesList_.Remove(findRes);
				}
			}
		}

		public void ReleaseAll() {
			// Every token is released whatever its count, and the list is then emptied.
			this.resourcesList_.RemoveAll(token => {
				token.Release();
				return true;
			});
		}
	}
}
