using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's result dialog: a title and a message. Its button closes it with Show(false).
/// </summary>
public class Dialog : MonoBehaviour
{
	public Text title;
	public Text message;

	public void Show(bool value) {
		gameObject.SetActive(value);
	}

	public void SetText(string title, string text) {
		this.title.text = title;
		message.text = text;
	}
}
