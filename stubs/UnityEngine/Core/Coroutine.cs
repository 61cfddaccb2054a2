// Part of the plain stand-in of the Unity engine: coroutines and what they can wait for.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>Base of the values a coroutine yields to wait for something.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner_;
		internal IEnumerator routine_;
		internal bool done_;
		/// <summary>What the routine last yielded.</summary>
		internal object wait_;
		/// <summary>The frame in which it was yielded.</summary>
		internal int waitFrame_;
		/// <summary>For WaitForSeconds: the game time to resume at.</summary>
		internal float resumeTime_;

		internal Coroutine()
		{
		}
	}

	/// <summary>Waits the given seconds of game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds_;

		public WaitForSeconds(float seconds)
		{
			seconds_ = seconds;
		}
	}

	/// <summary>Waits until the end of the frame.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>Waits until the next fixed update.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>Work done in the background; here it is done on the next frame.</summary>
	public class AsyncOperation : YieldInstruction
	{
		private readonly Action work_;
		internal readonly int startFrame_;
		private bool isDone_;

		internal AsyncOperation(Action work)
		{
			work_ = work;
			startFrame_ = Time.frameCount;
			EngineHost.AddOperation(this);
		}

		/// <summary>Whether the work is done.</summary>
		public bool isDone
		{
			get { return isDone_; }
		}

		/// <summary>Does the work and marks the operation done.</summary>
		internal void Complete()
		{
			if (isDone_) {
				return;
			}
			isDone_ = true;
			Finish();
		}

		/// <summary>The work itself.</summary>
		internal virtual void Finish()
		{
			if (work_ != null) {
				work_();
			}
		}
	}

	/// <summary>An asset loaded in the background; done on the next frame.</summary>
	public sealed class ResourceRequest : AsyncOperation
	{
		private readonly Object asset_;

		/// <summary>The request for an asset already read (null when there is none).</summary>
		internal ResourceRequest(Object asset) : base(null)
		{
			asset_ = asset;
		}

		/// <summary>The loaded asset.</summary>
		public Object asset
		{
			get { return asset_; }
		}
	}
}
