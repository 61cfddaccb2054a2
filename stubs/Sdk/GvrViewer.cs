// Stand-in for the Google VR viewer (GvrViewer): holds the VR mode and the head rotation that the host feeds; draws nothing.
using System;
using UnityEngine;

/// <summary>
/// The VR viewer. The host feeds the head's yaw and pitch (degrees); Recenter makes the current
/// yaw the forward direction.
/// </summary>
public class GvrViewer
{
	static GvrViewer instance_;

	bool vrModeEnabled_;
	float yaw_;
	float pitch_;
	float recenterYaw_;

	public static GvrViewer Instance {
		get {
			if (instance_ == null) {
				instance_ = new GvrViewer();
			}
			return instance_;
		}
	}

	public bool VRModeEnabled {
		get { return vrModeEnabled_; }
		set {
			vrModeEnabled_ = value;
			Console.WriteLine("[sdk] GvrViewer.VRModeEnabled " + value);
		}
	}

	/// <summary>
	/// The head's rotation relative to the last Recenter.
	/// </summary>
	public Quaternion HeadRotation {
		get { return Quaternion.Euler(pitch_, yaw_ - recenterYaw_, 0f); }
	}

	/// <summary>
	/// Called by the host with the head's yaw and pitch in degrees.
	/// </summary>
	public void SetHeadRotation(float yaw, float pitch)
	{
		yaw_ = yaw;
		pitch_ = pitch;
	}

	public void Recenter()
	{
		recenterYaw_ = yaw_;
		Console.WriteLine("[sdk] GvrViewer.Recenter");
	}
}

/// <summary>
/// The VR head: each frame it turns its object (the VR camera) to the head rotation that the
/// viewer holds.
/// </summary>
public class GvrHead : MonoBehaviour
{
	void Update()
	{
		transform.localRotation = GvrViewer.Instance.HeadRotation;
	}
}
