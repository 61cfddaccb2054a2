using System;
using UnityEngine;

namespace Prirobex
{
	/// <summary>
	/// MgrAssetBundle's cache entry: a loaded asset bundle held weakly, with the URL and version it
	/// was loaded from.
	/// </summary>
	public class AssetBundleReference
	{
		public string url_;
		public int version_;
		public WeakReference weakRef_;

		public AssetBundleReference( AssetBundle assetBundle, string url, int version ) {
			this.url_ = url;
			this.version_ = version;
			this.weakRef_ = new WeakReference( assetBundle );
		}

		/// <summary>
		/// True while the bundle is still loaded (neither collected, unloaded nor removed).
		/// </summary>
		public bool IsValidate() {
			if ( null == this.weakRef_ ) {
				return false;
			}
			var assetBundle = this.weakRef_.Target as AssetBundle;
			return ( null != assetBundle );
		}

		/// <summary>
		/// Unloads the bundle (its loaded assets stay) and drops the reference.
		/// </summary>
		public void Remove() {
			if ( this.IsValidate() ) {
				( this.weakRef_.Target as AssetBundle ).Unload( false );
			}
			this.weakRef_ = null;
		}
	}
}
