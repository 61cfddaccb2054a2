using System;
using UnityEngine;
using UnityEngine.UI;
using Prirobex;

/// <summary>
/// The VR scene's full-view fade: FadeIn darkens the view (the image's alpha goes to 1), FadeOut
/// clears it (alpha to 0), over the time given in game seconds. done runs when the fade ends, at
/// once for a time of 0; a fade started over another one drops the other's done.
/// </summary>
public class Fade : SingletonMonoBehaviour<Fade>
{
	/// <summary>The image that covers the view.</summary>
	public Graphic image;

	float from_;
	float to_;
	float time_;
	float elapsed_;
	bool fading_;
	Action done_;

	//==================================================
	// public method
	//==================================================
	public void FadeIn(float time, Action done = null) {
		Begin(1.0f, time, done);
	}

	public void FadeOut(float time, Action done = null) {
		Begin(0.0f, time, done);
	}

	//==================================================
	// private method
	//==================================================
	void Begin(float alpha, float time, Action done) {
		from_ = (image != null) ? image.color.a : alpha;
		to_ = alpha;
		time_ = time;
		elapsed_ = 0.0f;
		done_ = done;
		fading_ = true;
		if (time <= 0.0f) {
			End();
		}
	}

	protected override void Update() {
		if (!fading_) {
			return;
		}
		elapsed_ += Time.deltaTime;
		if (elapsed_ < time_) {
			SetAlpha(Mathf.Lerp(from_, to_, elapsed_ / time_));
		}
		else {
			End();
		}
	}

	void End() {
		SetAlpha(to_);
		fading_ = false;
		var done = done_;
		done_ = null;
		if (done != null) {
			done();
		}
	}

	void SetAlpha(float alpha) {
		if (image == null) {
			return;
		}
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}
}
