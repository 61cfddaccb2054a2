using UnityEngine;
using UnityEngine.UI;
using Prirobex;

/// <summary>
/// A mark where the screen is tapped: it appears at the tap on the UI canvas, grows and fades out.
/// It lives for the whole run; the VR scene turns it off with Enable.
/// </summary>
public class TapEffect : SingletonMonoBehaviour<TapEffect>
{
	/// <summary>Seconds the mark shows.</summary>
	const float TIME = 0.3f;
	/// <summary>Size of the mark on the canvas.</summary>
	const float SIZE = 64.0f;
	/// <summary>Scale the mark grows to.</summary>
	const float SCALE = 1.5f;

	Image mark_;
	float time_;
	bool enable_ = true;

	/// <summary>Whether taps show the mark; turning it off hides a mark showing.</summary>
	public bool Enable {
		get { return enable_; }
		set {
			enable_ = value;
			if (!enable_) {
				Hide();
			}
		}
	}

	//==================================================
	// public method
	//==================================================
	/// <summary>Makes the mark on the UI canvas, above all but the fade.</summary>
	public void Initialize() {
		if (mark_ != null) {
			return;
		}
		mark_ = MgrUI.Instance.CreateImage(string.Empty, UILayer.TopMost - 1, Vector2.zero, new Vector2(SIZE, SIZE));
		Hide();
	}

	//==================================================
	// private method
	//==================================================
	protected override void OnInitialize() {
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
	}

	protected override void Update() {
		if (mark_ == null) {
			return;
		}
		if (enable_ && Input.GetMouseButtonDown(0)) {
			Show(Input.mousePosition);
		}
		if (0.0f < time_) {
			time_ -= Time.deltaTime;
			if (time_ <= 0.0f) {
				Hide();
				return;
			}
			float rate = 1.0f - time_ / TIME;
			mark_.transform.localScale = Vector3.one * Mathf.Lerp(1.0f, SCALE, rate);
			SetAlpha(1.0f - rate);
		}
	}

	/// <summary>Shows the mark at a screen position, taken to the canvas (its centre is the origin).</summary>
	void Show(Vector3 screenPosition) {
		var canvas = MgrUI.Instance.Canvas_.transform as RectTransform;
		var rect = mark_.transform as RectTransform;
		if (canvas != null && rect != null) {
			rect.anchoredPosition = new Vector2(
				(screenPosition.x - Screen.width * 0.5f) * canvas.sizeDelta.x / Screen.width,
				(screenPosition.y - Screen.height * 0.5f) * canvas.sizeDelta.y / Screen.height);
		}
		mark_.transform.localScale = Vector3.one;
		SetAlpha(1.0f);
		mark_.gameObject.SetActive(true);
		time_ = TIME;
	}

	void Hide() {
		time_ = 0.0f;
		if (mark_ != null) {
			mark_.gameObject.SetActive(false);
		}
	}

	void SetAlpha(float alpha) {
		var color = mark_.color;
		color.a = alpha;
		mark_.color = color;
	}
}
