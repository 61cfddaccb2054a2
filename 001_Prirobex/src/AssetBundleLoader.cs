/*
 * On Awake, starts an asynchronous asset bundle load for each path in loadPaths_, with each result
 * passed to this object's ResourceSwitcher.OnSwitchResources.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AssetBundleLoader : MonoBehaviour {
	[HideInInspector] public string[] loadPaths_;

	protected void Awake() {
		var switcher = this.GetComponent<ResourceSwitcher>();
		for(int i = 0; i < this.loadPaths_.Length; ++i) {
			Prirobex.MgrAssetBundle.Instance.LoadAsync(this.loadPaths_[i], switcher.OnSwitchResources);
		}
	}
}
