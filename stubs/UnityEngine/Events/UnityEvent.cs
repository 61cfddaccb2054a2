// Part of the plain stand-in of the Unity engine: the event delegates and events of UnityEngine.Events.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>A callback with no argument.</summary>
	public delegate void UnityAction();

	/// <summary>A callback with one argument.</summary>
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A callback with two arguments.</summary>
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>An event with no argument: a list of listeners called in the order they were added.</summary>
	public class UnityEvent
	{
		private readonly List<UnityAction> listeners_ = new List<UnityAction>();

		/// <summary>Adds a listener.</summary>
		public void AddListener(UnityAction call)
		{
			listeners_.Add(call);
		}

		/// <summary>Removes one registration of the listener.</summary>
		public void RemoveListener(UnityAction call)
		{
			listeners_.Remove(call);
		}

		/// <summary>Removes every listener.</summary>
		public void RemoveAllListeners()
		{
			listeners_.Clear();
		}

		/// <summary>Calls every listener; a listener added or removed meanwhile counts from the next call.</summary>
		public void Invoke()
		{
			foreach(var call in listeners_.ToArray())
			{
				call();
			}
		}
	}

	/// <summary>An event with one argument.</summary>
	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners_ = new List<UnityAction<T0>>();

		/// <summary>Adds a listener.</summary>
		public void AddListener(UnityAction<T0> call)
		{
			listeners_.Add(call);
		}

		/// <summary>Calls every listener with the value.</summary>
		public void Invoke(T0 arg0)
		{
			foreach(var call in listeners_.ToArray())
			{
				call(arg0);
			}
		}
	}
}
