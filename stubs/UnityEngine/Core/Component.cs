// Part of the plain stand-in of the Unity engine: components, behaviours and scripts.
using System.Collections;

namespace UnityEngine
{
	/// <summary>A part attached to a game object.</summary>
	public class Component : Object
	{
		internal GameObject gameObject_;
		internal bool awoken_;
		internal bool enabledCalled_;
		internal bool started_;

		/// <summary>The game object this component is attached to.</summary>
		public GameObject gameObject
		{
			get { return gameObject_; }
		}

		/// <summary>The transform of the game object.</summary>
		public Transform transform
		{
			get { return gameObject_.transform; }
		}

		internal override string GetName() { return gameObject_ != null ? gameObject_.name_ : name_; }

		internal override void SetName(string value)
		{
			if (gameObject_ != null) {
				gameObject_.name = value;
			} else {
				base.SetName(value);
			}
		}

		/// <summary>The first component of the type on the game object, or null.</summary>
		public T GetComponent<T>()
		{
			return gameObject_.GetComponent<T>();
		}

		/// <summary>Every component of the type on the game object.</summary>
		public T[] GetComponents<T>()
		{
			return gameObject_.GetComponents<T>();
		}

		/// <summary>Every component of the type on the game object and below it.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject_.GetComponentsInChildren<T>(includeInactive);
		}
	}

	/// <summary>A component that can be enabled and disabled.</summary>
	public class Behaviour : Component
	{
		internal bool enabled_ = true;

		/// <summary>Enabled behaviours get updates; a change calls OnEnable/OnDisable on an active object.</summary>
		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) {
					return;
				}
				enabled_ = value;
				if (gameObject_ != null && awoken_ && gameObject_.IsLive && gameObject_.activeInHierarchy) {
					if (value) {
						EngineHost.Enable(this);
					} else {
						EngineHost.Disable(this);
					}
				}
			}
		}

		/// <summary>Enabled and on an active game object.</summary>
		public bool isActiveAndEnabled
		{
			get { return enabled_ && gameObject_ != null && gameObject_.activeInHierarchy; }
		}
	}

	/// <summary>The base of scripts: messages by name, coroutines and delayed calls.</summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield, then once per frame as its yields say.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject_.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineHost.StartCoroutine(this, routine);
		}

		/// <summary>Stops the coroutine (nothing when null).</summary>
		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) {
				routine.done_ = true;
			}
		}

		/// <summary>Calls the named method after the given seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineHost.Invoke(this, methodName, time);
		}
	}
}
