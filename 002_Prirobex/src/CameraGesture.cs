using System.Collections.Generic;
using UnityEngine;
using Prirobex;

/// <summary>
/// Reads the viewer's head on the VR camera while isUpdate is on: a nod (the head tips down and
/// comes back up) calls the scene's TriggerYes, a shake (the head turns to one side and comes back)
/// calls TriggerNo. Only the last TIME seconds of movement count, and each gesture counts once.
/// </summary>
public class CameraGesture : MonoBehaviour
{
	/// <summary>Degrees the head must move out and back.</summary>
	const float ANGLE = 15.0f;
	/// <summary>Seconds a gesture may take.</summary>
	const float TIME = 1.0f;

	public bool isUpdate;

	List<float> times_ = new List<float>();
	List<float> pitches_ = new List<float>();
	List<float> yaws_ = new List<float>();
	float time_;
	float lastYaw_;

	//==================================================
	// private method
	//==================================================
	void Update() {
		var main = isUpdate ? SingletonMonoBehaviour<ScriptConfig>.Instance.MainScene : null;
		if (main == null) {
			Clear();
			return;
		}

		// Pitch grows as the head tips down. Yaw is followed across the 0/360 seam.
		var euler = main.vrCamera.transform.localEulerAngles;
		float yaw = (yaws_.Count == 0) ? Wrap(euler.y) : yaws_[yaws_.Count - 1] + Wrap(euler.y - lastYaw_);
		lastYaw_ = euler.y;
		time_ += Time.deltaTime;
		times_.Add(time_);
		pitches_.Add(Wrap(euler.x));
		yaws_.Add(yaw);
		while (times_[0] < time_ - TIME) {
			times_.RemoveAt(0);
			pitches_.RemoveAt(0);
			yaws_.RemoveAt(0);
		}

		float nod = Swing(pitches_, false);
		float shake = Swing(yaws_, true);
		if (ANGLE <= nod && shake <= nod) {
			Clear();
			main.TriggerYes();
		}
		else if (ANGLE <= shake) {
			Clear();
			main.TriggerNo();
		}
	}

	void Clear() {
		times_.Clear();
		pitches_.Clear();
		yaws_.Clear();
	}

	/// <summary>An angle in degrees brought to -180..180.</summary>
	static float Wrap(float angle) {
		angle %= 360.0f;
		if (180.0f < angle) {
			angle -= 360.0f;
		}
		else if (angle < -180.0f) {
			angle += 360.0f;
		}
		return angle;
	}

	/// <summary>
	/// How far the values went out and came back: over every sample, the smaller of the rise from
	/// the lowest value before it and the fall to the lowest value after it. With both, dips count
	/// as well as peaks.
	/// </summary>
	static float Swing(List<float> values, bool both) {
		int count = values.Count;
		var lowAfter = new float[count];
		var highAfter = new float[count];
		for (int i = count - 1; 0 <= i; --i) {
			lowAfter[i] = (i == count - 1) ? values[i] : Mathf.Min(values[i], lowAfter[i + 1]);
			highAfter[i] = (i == count - 1) ? values[i] : Mathf.Max(values[i], highAfter[i + 1]);
		}

		float swing = 0.0f;
		float lowBefore = values[0];
		float highBefore = values[0];
		for (int i = 0; i < count; ++i) {
			lowBefore = Mathf.Min(lowBefore, values[i]);
			highBefore = Mathf.Max(highBefore, values[i]);
			swing = Mathf.Max(swing, Mathf.Min(values[i] - lowBefore, values[i] - lowAfter[i]));
			if (both) {
				swing = Mathf.Max(swing, Mathf.Min(highBefore - values[i], highAfter[i] - values[i]));
			}
		}
		return swing;
	}
}
