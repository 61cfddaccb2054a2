using UnityEngine;
using Prirobex;

/// <summary>
/// The settings panel inside the VR scene. Its button opens it with SetConfigActive(true); the scene
/// hides the button on the last day, and closes the panel when the viewer orders or starts to talk.
/// </summary>
public class VrConfig : MonoBehaviour
{
	/// <summary>The panel that opens and closes.</summary>
	public GameObject panel;

	public void SetConfigActive(bool value) {
		panel.SetActive(value);
	}

	/// <summary>Closes the panel if it is open and saves the settings, as the title's config does.</summary>
	public void Close() {
		if (panel.activeSelf) {
			SetConfigActive(false);
			UserData.Instance.ConfigSave();
		}
	}
}
