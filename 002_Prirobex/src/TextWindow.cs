using UnityEngine;
using UnityEngine.UI;
using Prirobex;

/// <summary>
/// The subtitles of the VR scene. MgrUI's DrawTextFunc points at DrawText while the scene runs. The
/// window is placed by the subtitle position setting (UserData.TextWindowPosition) each time it is
/// shown.
/// </summary>
public class TextWindow : MonoBehaviour
{
	/// <summary>The subtitle text.</summary>
	public Text message;
	/// <summary>Local positions of the window, one per subtitle position setting.</summary>
	public Vector3[] positions;

	//==================================================
	// public method
	//==================================================
	/// <summary>Fits MgrUI.DrawTextCallback: text is a string or, from DrawTextArray, a string array (one line each); arg is not shown.</summary>
	public void DrawText(object text, object arg) {
		var lines = text as string[];
		SetText((lines != null) ? string.Join("\n", lines) : text as string);
	}

	public void SetText(string text) {
		message.text = text;
	}

	public void SetActive(bool value) {
		if (value) {
			int position = UserData.Instance.TextWindowPosition;
			if (positions != null && 0 <= position && position < positions.Length) {
				transform.localPosition = positions[position];
			}
		}
		gameObject.SetActive(value);
	}
}
