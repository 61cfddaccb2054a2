/*
 * Wraps one AudioSource added to a given GameObject and plays, stops and cross-fades clips on it.
 * Fades sit in a queue of FadeController entries that Update advances one at a time, setting the
 * volume from the front entry's ratio capped by the maximum volume. A clip asked for during a
 * fade-out waits in requestClip_ and starts when that fade ends, and a fading stop sets
 * requestStop_ so that Update reports completion. Update must be called each frame with the
 * elapsed time; a false result means the sound has ended or stopped. RecordVolume and
 * RestoreVolume bracket a period in which Volume changes are held rather than applied.
 */
namespace Prirobex
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	public class AudioController
	{
		public const int PriorityHighest = 0;
		public const int PriorityLowest = 255;

		public AudioController(GameObject parent)
		{
			audioSource_ = parent.AddComponent<AudioSource>();

			audioSource_.rolloffMode = AudioRolloffMode.Linear;
			audioSource_.playOnAwake = false;
			
			fadeCtrlList_ = new List<FadeController>();
			paused_ = false;
			requestStop_ = false;
		}

		public float Volume
		{
			get
			{
				if(audioSource_ != null) return audioSource_.volume;
				return 0;
			}
			set
			{
				if(recordVolume_ != null)
				{
					recordVolume_.CurrentVolume = value;		
				}	
				else
				{
					// While any fade is queued, direct volume changes are ignored so the fade
					// keeps control. The value is capped at the maximum volume, e.g. 1.5 with a
					// maximum of 0.8 gives 0.8.
					if(fadeCtrlList_ != null && 0 < fadeCtrlList_.Count) return;
					if(audioSource_ != null) audioSource_.volume = Mathf.Min(value, maxVolume_);
				}
			}
		}

		public bool Loop
		{
			get
			{
				if(audioSource_ != null) return audioSource_.loop;
				return false;
			}
			set
			{
				if(audioSource_ != null) audioSource_.loop = value;
			}
		}

		public bool Pause
		{
			get { return paused_; }
			set	{
				// Unpausing what was never paused leaves the clip playing where it is.
				if(paused_ == value) return;
				paused_ = value;
				if(audioSource_ != null)
				{
					if(paused_) audioSource_.Pause();
					else audioSource_.Play();
				}
			}
		}

		public float Pitch
		{
			get
			{
				if(audioSource_ != null) return audioSource_.pitch;
				return 0;
			}
			set
			{
				if(audioSource_ != null) audioSource_.pitch = value;
			}
		}

		public int Priority
		{
			get
			{
				if(audioSource_ != null) return audioSource_.priority;
				return PriorityLowest;
			}
			set
			{
				if(audioSource_ != null)
				{
					audioSource_.priority = value;
					// Values outside 0..255 are clamped, so 300 becomes 255 and -4 becomes 0.
					if(audioSource_.priority < PriorityHighest) audioSource_.priority = PriorityHighest;
					else if(PriorityLowest < audioSource_.priority) audioSource_.priority = PriorityLowest;
				}
			}
		}

		public bool IsPlaying
		{
			get
			{
				// A source that is playing on a disabled component or an inactive object counts as
				// not playing.
				if(audioSource_ != null && audioSource_.isActiveAndEnabled && audioSource_.isPlaying) return true;
				return false;
			}
		}

		public int Key
		{
			get { return key_; }
			set { key_ = value; }
		}

		public float MaxVolume
		{
			get { return maxVolume_; }
			set
			{
				maxVolume_ = value;
				// A new maximum is applied at once only while playing with no fade queued;
				// otherwise it caps the next fade step or play.
				if(IsPlaying)
				{
					if(fadeCtrlList_ != null && 0 < fadeCtrlList_.Count) return;
					audioSource_.volume = maxVolume_;
				}
			}
		}

		public bool Mute
		{
			get {
				if(audioSource_ != null) return audioSource_.mute;
				return false;
			}
			set {
				if(audioSource_ != null) audioSource_.mute = value;
			}
		}

		public AudioSource Source
		{
			get { return audioSource_; }
		}

		public void Apply3DSettings(Audio3DSettings settings, float blend = 1f)
		{
			if (audioSource_ == null)
			{
				return;
			}

			// The blend is set even when settings is null, and the default blend of 1 makes the
			// source fully 3D.
			audioSource_.spatialBlend = blend;

			if(settings == null) return;

			audioSource_.dopplerLevel = settings.dopplerLevel_;
			audioSource_.spread = settings.spread_;
			audioSource_.rolloffMode = settings.rolloffMode_;
			audioSource_.minDistance = settings.minDistance_;
			audioSource_.maxDistance = settings.maxDistance_;
		}

		public void Play3D(AudioClip audioClip, float fadeinSec = 0f, float fadeoutSec = 0f, Audio3DSettings defaultSettings = null)
		{
			if (audioSource_ == null)
			{
				return;
			}

			// Called with the default blend of 1, so the clip plays fully 3D.
			Apply3DSettings(defaultSettings);
			Play(audioClip, fadeinSec, fadeoutSec);
		}

		public void Play(AudioClip audioClip, float fadeinSec = 0f, float fadeoutSec = 0f)
		{
			if (audioSource_ == null)
			{
				return;
			}
			
			// With a fade-out time, a playing clip fades out first while the new clip waits in
			// requestClip_. With nothing playing, the new clip starts at once: at volume 0 if it
			// will fade in, or at the maximum volume otherwise.
			if(float.Epsilon < fadeoutSec)
			{
				if(audioSource_.clip != null && audioSource_.isPlaying)
				{
					// If a clip is already waiting, it is kept and this call's clip is not stored.
					if(requestClip_ == null) requestClip_ = audioClip;
					fadeCtrlList_.Add(new FadeController(fadeoutSec, FadeType.FADEOUT));
				}
				else
				{
					PlayImpl(audioClip, float.Epsilon < fadeinSec ? 0f : maxVolume_);
				}
				
				// The fade-in is queued behind the fade-out, and Update starts the waiting clip
				// when it reaches this entry. Example: Play(clip, 1, 2) while a clip plays gives a
				// 2 s fade-out, after which the new clip starts and fades in over 1 s.
				if(float.Epsilon < fadeinSec) fadeCtrlList_.Add(new FadeController(fadeinSec, FadeType.FADEIN));
			}
			else
			{
				// Without a fade-out, the current clip is cut and any queued fades, stop and
				// waiting clip are dropped.
				fadeCtrlList_.Clear();
				requestStop_ = false;
				requestClip_ = null;
				StopImpl();
				PlayImpl(audioClip, float.Epsilon < fadeinSec ? 0f : maxVolume_);
				if(float.Epsilon < fadeinSec) fadeCtrlList_.Add(new FadeController(fadeinSec, FadeType.FADEIN));
			}
		}

		public void Stop(float fadeoutSec = 0f)
		{
			if(audioSource_ != null)
			{
				if(fadeoutSec <= float.Epsilon)
				{
					audioSource_.Stop();
					if(audioSource_.clip != null)
					{
						audioSource_.clip = null;
						clipLength_ = 0f;
					}
				}
				else
				{
					// The fade-out is queued behind any existing fades. Update stops the source
					// when that fade completes and returns false once the queue is empty.
					fadeCtrlList_.Add(new FadeController(fadeoutSec, FadeType.FADEOUT));
					requestStop_ = true;
				}
			}
		}

		public bool Update(float deltaTime)
		{
			if(audioSource_ == null) return false;
			// While paused, the clock does not advance and the call reports the sound as still
			// active.
			if(paused_) return true;
			
			// A non-looping clip reports done once elapsed time exceeds its length, e.g. a 3 s
			// clip after about 3.02 s. This check comes before any fade step runs.
			progressTime_ += deltaTime;
			// progressTime_ counts from the start of the current clip.
			if(!Loop && clipLength_ < progressTime_) return false;
			
			if(fadeCtrlList_ == null) return true;
			// With no fades queued, the result is true unless a fading stop was requested.
			if(fadeCtrlList_.Count <= 0)
			{
				if(!requestStop_) return true;
				return false;
			}
			fadeCtrlList_[0].Update(deltaTime);
			// Only the front entry advances each frame, and its ratio sets the volume, never above
			// maxVolume_.
			float volume = Mathf.Min(fadeCtrlList_[0].GetRatio(), maxVolume_);
			audioSource_.volume = volume;
			if(fadeCtrlList_[0].IsComplete)
			{
				if(fadeCtrlList_[0].Type == FadeType.FADEOUT)
				{
					// A finished fade-out stops the source and clears its clip.
					StopImpl();
				}
				fadeCtrlList_.RemoveAt(0);
				if(0 < fadeCtrlList_.Count)
				{
					// If the next entry is a fade-in, the waiting clip starts now at volume 0 so
					// that fade can raise it.
					if(fadeCtrlList_[0].Type == FadeType.FADEIN && requestClip_ != null)
					{
						PlayImpl(requestClip_);
						requestClip_ = null;
					}
				}
				else
				{
					// When the queue empties, a requested stop ends with false; otherwise a
					// still-waiting clip starts at the maximum volume with no fade.
					if(requestStop_)
					{
						requestStop_ = false;
						return false;
					}
					else if(requestClip_ != null)
					{
						PlayImpl(requestClip_, maxVolume_);
						requestClip_ = null;
					}
				}
			}
			return true;
		}

		public void Destroy()
		{
			StopImpl();
			if(audioSource_ != null) GameObject.Destroy(audioSource_);
		}

		public void RecordVolume(bool zeroVolume = false)
		{
			if(recordVolume_ != null)
			{
				Debug.SysLogError("recordVolume_ != null");
				recordVolume_ = null;
			}

			// The current volume is captured, and until RestoreVolume the Volume setter writes
			// into this record instead of into the source.
			recordVolume_ = new RecordVolumeController(Volume);

			// zeroVolume silences the source at once, while the record keeps the earlier level.
			if(zeroVolume && audioSource_ != null)
			{
				audioSource_.volume = 0f;
			}
		}

		public void RestoreVolume()
		{
			if(recordVolume_ == null)
			{
				Debug.SysLogError("recordVolume_ != null");
				return;
			}

			// The record is cleared before Volume is set, so the setter writes to the source,
			// subject to the fade check and the maximum cap.
			float volume = recordVolume_.CurrentVolume;
			recordVolume_ = null;

			Volume = volume;
		}

		private void PlayImpl(AudioClip audioClip, float volume = 0f)
		{
			if(audioSource_ != null)
			{
				audioSource_.clip = audioClip;
				// Starting a clip resets the elapsed-time clock that Update checks against the
				// clip length.
				clipLength_ = audioClip.length;
				progressTime_ = 0f;
				audioSource_.volume = volume;
				audioSource_.Play();
			}
		}

		private void StopImpl()
		{
			if(audioSource_ != null)
			{
				audioSource_.Stop();
				if(audioSource_.clip != null)
				{
					audioSource_.clip = null;
					clipLength_ = 0f;
				}
			}
		}

		private AudioSource audioSource_;
		private AudioClip requestClip_;
		private List<FadeController> fadeCtrlList_;
		private bool paused_;

		private bool requestStop_;
		private int key_ = -1;
		private float maxVolume_ = 1f;
		private float progressTime_;
		private float clipLength_;
		private RecordVolumeController recordVolume_;
	}
}
