using System;
using UnityEngine;
using Prirobex;

/// <summary>
/// Moves the girl's mouth while a voice plays: the mouth blend shape opens and closes until the
/// voice's AudioController stops, then the mouth closes. It runs after the animator, as FaceTest
/// does.
/// </summary>
public class LipSyncController : MonoBehaviour
{
	/// <summary>Times the mouth opens per second.</summary>
	const float RATE = 4.0f;

	/// <summary>The face mesh.</summary>
	public SkinnedMeshRenderer face;
	/// <summary>The mouth blend shape ("a" of the slots 6 to 10 for a, i, u, e, o).</summary>
	public int mouthIndex = 6;
	/// <summary>Weight of the mouth fully open.</summary>
	public float maxWeight = 100.0f;

	WeakReference voice_;
	float time_;
	bool talking_;

	//==================================================
	// public method
	//==================================================
	/// <summary>Follows a voice that MgrVoice plays (a weak reference to its AudioController).</summary>
	public void Play(WeakReference voice) {
		voice_ = voice;
		time_ = 0.0f;
	}

	public void Stop() {
		voice_ = null;
	}

	//==================================================
	// private method
	//==================================================
	void LateUpdate() {
		var controller = (voice_ != null) ? voice_.Target as AudioController : null;
		if (controller != null && controller.IsPlaying) {
			time_ += Time.deltaTime;
			talking_ = true;
			SetMouth(maxWeight * Mathf.Abs(Mathf.Sin(time_ * Mathf.PI * RATE)));
		}
		else if (talking_) {
			talking_ = false;
			SetMouth(0.0f);
		}
	}

	void SetMouth(float weight) {
		if (face != null) {
			face.SetBlendShapeWeight(mouthIndex, weight);
		}
	}
}
