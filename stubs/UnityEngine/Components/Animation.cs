// Part of the plain stand-in of the Unity engine: animation clips, the Animator and the legacy Animation. Nothing is moved; only states and their times are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An animation clip: a name and a length.</summary>
	public class AnimationClip : Object
	{
		/// <summary>Length in seconds (no curves exist: one second unless set).</summary>
		public float length { get; set; } = 1f;
	}

	/// <summary>What an <see cref="Animator"/> layer is playing.</summary>
	public struct AnimatorStateInfo
	{
		private readonly string name_;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			name_ = name;
			this.normalizedTime = normalizedTime;
		}

		/// <summary>Time in the state: one per second of game time (times speed) since the state was entered.</summary>
		public float normalizedTime { get; }

		/// <summary>True when the state has that name.</summary>
		public bool IsName(string name)
		{
			return name_ == name;
		}
	}

	/// <summary>
	/// Plays states by name. A state's normalized time grows by one per second of game time (times
	/// <see cref="speed"/>), as no clip lengths exist. Each entered state is printed.
	/// </summary>
	public class Animator : Behaviour
	{
		private string state_ = string.Empty;
		private float stateTime_;
		private float since_;
		private float speed_ = 1f;
		private bool stopped_;

		/// <summary>Play speed of the states.</summary>
		public float speed
		{
			get { return speed_; }
			set
			{
				stateTime_ = NormalizedTime;
				since_ = Time.time;
				speed_ = value;
			}
		}

		private float NormalizedTime
		{
			get { return stopped_ ? stateTime_ : stateTime_ + (Time.time - since_) * speed_; }
		}

		private void OnEnable()
		{
			// Enabling starts the current state again from its start.
			Enter(state_, 0f);
		}

		private void Enter(string stateName, float normalizedTime)
		{
			state_ = stateName;
			stateTime_ = normalizedTime;
			since_ = Time.time;
			stopped_ = false;
			if(!string.IsNullOrEmpty(stateName)) Console.WriteLine("[engine] animator " + gameObject.name + " " + stateName);
		}

		/// <summary>Enters the state at normalizedTime (from its start when not given).</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Enter(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		/// <summary>Switches to the state; the stand-in does not blend, so it is entered at once.</summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			Enter(stateName, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
		}

		/// <summary>Switches to the state; the stand-in does not blend, so it is entered at once.</summary>
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
		{
			Enter(stateName, 0f);
		}

		/// <summary>Stops playing: the state's time stands still until the next state is entered.</summary>
		public void Stop()
		{
			stateTime_ = NormalizedTime;
			stopped_ = true;
		}

		/// <summary>The state being played.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(state_, NormalizedTime);
		}

		/// <summary>Sets how much a layer counts; nothing to do, as no poses exist.</summary>
		public void SetLayerWeight(int layerIndex, float weight)
		{
		}
	}

	/// <summary>One clip's playing state in an <see cref="Animation"/>.</summary>
	public class AnimationState
	{
		private float time_;
		private float since_;
		private float speed_ = 1f;

		internal AnimationState(AnimationClip clip)
		{
			this.clip = clip;
		}

		/// <summary>The clip played.</summary>
		internal AnimationClip clip { get; }
		/// <summary>True from Play until Stop.</summary>
		internal bool playing;

		/// <summary>Seconds played (times speed).</summary>
		public float time
		{
			get { return time_ + (Time.time - since_) * speed_; }
			set
			{
				time_ = value;
				since_ = Time.time;
			}
		}

		/// <summary>Play speed; 0 holds the clip where it is.</summary>
		public float speed
		{
			get { return speed_; }
			set
			{
				time = time;
				speed_ = value;
			}
		}

		internal bool IsPlaying
		{
			get { return playing && time < clip.length; }
		}
	}

	/// <summary>The legacy animation player: plays its clips by name, each for its length in game time.</summary>
	public class Animation : Behaviour
	{
		/// <summary>The default clip.</summary>
		public AnimationClip clip;
		/// <summary>The clips that can be played besides <see cref="clip"/>.</summary>
		public AnimationClip[] clips = new AnimationClip[0];

		private readonly Dictionary<string, AnimationState> states_ = new Dictionary<string, AnimationState>();

		/// <summary>The state of the named clip, or null when the Animation has no such clip.</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if(states_.TryGetValue(name, out state)) return state;
				AnimationClip found = clip != null && clip.name == name ? clip : Array.Find(clips, c => c != null && c.name == name);
				if(found == null) return null;
				state = new AnimationState(found);
				states_.Add(name, state);
				return state;
			}
		}

		/// <summary>True while any clip plays.</summary>
		public bool isPlaying
		{
			get
			{
				foreach(var state in states_.Values)
				{
					if(state.IsPlaying) return true;
				}
				return false;
			}
		}

		/// <summary>True while the named clip plays.</summary>
		public bool IsPlaying(string name)
		{
			AnimationState state;
			return states_.TryGetValue(name, out state) && state.IsPlaying;
		}

		/// <summary>Plays the named clip from its start, stopping the others; false when there is no such clip.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if(state == null)
			{
				Debug.LogWarning("Animation " + gameObject.name + " has no clip " + animation);
				return false;
			}
			Stop();
			state.time = 0f;
			state.playing = true;
			return true;
		}

		/// <summary>Stops every clip.</summary>
		public void Stop()
		{
			foreach(var state in states_.Values)
			{
				state.playing = false;
			}
		}
	}
}
