/*
 * Holds a start volume and a current volume. The constructor sets both to the same value, and the
 * properties change them independently with no range check.
 */
using UnityEngine;

namespace Prirobex
{
public class RecordVolumeController {	
	
	public RecordVolumeController(float currentVolume){
		startVolume_ = currentVolume;
		currentVolume_ = currentVolume;
	}
	
	private float currentVolume_;
	public float CurrentVolume {
		get {
			return currentVolume_;
		}
		set {
			currentVolume_= value;
		}
	}
	
	private float startVolume_;
	public float StartVolume {
		get {
			return startVolume_;
		}
		set {
			startVolume_= value;
		}
	}
}
}
