using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "put on your viewer" screen shown as the VR scene starts: it counts down, then hides, and the
/// scene starts to load the day.
/// </summary>
public class GogglesSetting : MonoBehaviour
{
	/// <summary>Seconds of the countdown.</summary>
	public float countTime = 5.0f;
	/// <summary>Shows the whole seconds left.</summary>
	public Text countText;

	float remain_;

	/// <summary>Showing starts the countdown anew; hiding ends it.</summary>
	public void SetActive(bool value) {
		remain_ = value ? countTime : 0.0f;
		ShowCount();
		gameObject.SetActive(value);
	}

	/// <summary>Advances the countdown by one frame; true once it has run out.</summary>
	public bool CountDown() {
		if (0.0f < remain_) {
			remain_ -= Time.deltaTime;
			ShowCount();
			if (0.0f < remain_) {
				return false;
			}
			gameObject.SetActive(false);
		}
		return true;
	}

	void ShowCount() {
		if (countText != null) {
			countText.text = ((int)System.Math.Ceiling(remain_)).ToString();
		}
	}
}
