// Part of the plain stand-in of the Unity engine: audio clips, sources and the mixer. No sound is made.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	/// <summary>How a 3D sound fades with distance.</summary>
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
	}

	/// <summary>A sound: only its format and length are known.</summary>
	public class AudioClip : Object
	{
		/// <summary>Length in samples per channel.</summary>
		public int samples { get; private set; }
		/// <summary>Sample rate in Hz.</summary>
		public int frequency { get; private set; }
		/// <summary>Number of channels.</summary>
		public int channels { get; private set; }
		/// <summary>Length in seconds.</summary>
		public float length
		{
			get { return frequency > 0 ? (float)samples / frequency : 0f; }
		}

		/// <summary>Makes a clip of the given name and format.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			var clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			return clip;
		}
	}

	/// <summary>
	/// Plays a clip. Playing lasts the clip's length in game time (for ever when looping); the
	/// stand-in prints each play and stop.
	/// </summary>
	public class AudioSource : Behaviour
	{
		/// <summary>The clip that <see cref="Play"/> plays.</summary>
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public int priority = 128;
		public bool playOnAwake = true;
		/// <summary>0 = 2D, 1 = fully 3D.</summary>
		public float spatialBlend;
		public float dopplerLevel = 1f;
		public float spread;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		/// <summary>The mixer group the sound is sent to.</summary>
		public AudioMixerGroup outputAudioMixerGroup;

		private bool playStarted_;
		private bool paused_;
		private float startTime_;
		private float pausedAt_;

		/// <summary>Seconds played since the start, pauses left out.</summary>
		private float Elapsed
		{
			get { return (paused_ ? pausedAt_ : Time.time) - startTime_; }
		}

		/// <summary>True from <see cref="Play"/> until the clip's end (never for a looping clip), <see cref="Pause"/> or <see cref="Stop"/>.</summary>
		public bool isPlaying
		{
			get
			{
				if(!playStarted_ || paused_ || clip == null) return false;
				return loop || Elapsed < clip.length;
			}
		}

		/// <summary>The playing position in seconds within the clip.</summary>
		public float time
		{
			get
			{
				if(!playStarted_ || clip == null || clip.length <= 0f) return 0f;
				float elapsed = Elapsed;
				if(loop) return elapsed % clip.length;
				return Mathf.Min(elapsed, clip.length);
			}
		}

		/// <summary>Plays the clip from its start, or goes on from where <see cref="Pause"/> left it.</summary>
		public void Play()
		{
			if(clip == null) return;
			if(playStarted_ && paused_)
			{
				startTime_ += Time.time - pausedAt_;
			}
			else
			{
				startTime_ = Time.time;
			}
			playStarted_ = true;
			paused_ = false;
			Console.WriteLine("[engine] audio play " + clip.name);
		}

		/// <summary>Holds the clip where it is.</summary>
		public void Pause()
		{
			if(!playStarted_ || paused_) return;
			paused_ = true;
			pausedAt_ = Time.time;
		}

		/// <summary>Stops the clip; the next <see cref="Play"/> starts it again from its start.</summary>
		public void Stop()
		{
			if(!playStarted_) return;
			playStarted_ = false;
			paused_ = false;
			if(clip != null) Console.WriteLine("[engine] audio stop " + clip.name);
		}
	}
}

namespace UnityEngine.Audio
{
	/// <summary>A group of a mixer, which sounds are sent to.</summary>
	public class AudioMixerGroup : Object
	{
	}

	/// <summary>A mixer: named groups.</summary>
	public class AudioMixer : Object
	{
		/// <summary>The groups of the mixer; a group's name is its path ("Master/Voice").</summary>
		public List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

		/// <summary>The groups whose path contains subPath.</summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			return groups.FindAll(group => group.name.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
		}
	}
}
