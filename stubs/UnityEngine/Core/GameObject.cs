// Part of the plain stand-in of the Unity engine: game objects holding components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>An object of a scene: a transform and a list of components, active or not.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components_ = new List<Component>();
		internal bool activeSelf_ = true;
		internal int scene_;

		/// <summary>A new active object at the root of the active scene.</summary>
		public GameObject() : this("New Game Object")
		{
		}

		/// <summary>A new active object with the given name at the root of the active scene.</summary>
		public GameObject(string name)
		{
			name_ = name ?? string.Empty;
			scene_ = EngineHost.SceneForNewObjects();
			Transform t = new Transform();
			t.gameObject_ = this;
			components_.Add(t);
			EngineHost.Register(this);
		}

		/// <summary>The object's transform (a RectTransform once one is added).</summary>
		public Transform transform
		{
			get { return (Transform)components_[0]; }
		}

		/// <summary>The tag, "Untagged" unless set.</summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>Whether the object itself is set active.</summary>
		public bool activeSelf
		{
			get { return activeSelf_; }
		}

		/// <summary>Whether the object and all its parents are active.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent_) {
					if (!t.gameObject_.activeSelf_) {
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>Whether this object lives in a scene (not a prefab asset) and exists.</summary>
		internal bool IsLive
		{
			get { return !destroyed_ && !transform.Root.gameObject.isAsset_; }
		}

		/// <summary>Activates or deactivates the object, calling OnEnable/OnDisable below it.</summary>
		public void SetActive(bool value)
		{
			if (activeSelf_ == value) {
				return;
			}
			bool parentActive = transform.parent_ == null || transform.parent_.gameObject.activeInHierarchy;
			activeSelf_ = value;
			if (parentActive && IsLive) {
				if (value) {
					EngineHost.Activate(this);
				} else {
					EngineHost.Deactivate(this);
				}
			}
		}

		//====================================================
		// Components
		//====================================================

		/// <summary>Adds a component of the type; Awake (and OnEnable) run when the object is active.</summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component of the type; Awake (and OnEnable) run when the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentNoAwake(componentType);
			if (c != null && IsLive && activeInHierarchy) {
				EngineHost.Awaken(c);
			}
			return c;
		}

		/// <summary>Adds the component (and those it requires) without sending any message.</summary>
		internal Component AddComponentNoAwake(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type t in require.required_) {
					if (GetComponent(t) == null) {
						AddComponent(t);
					}
				}
			}
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				return ReplaceTransform(componentType);
			}
			return Attach(componentType);
		}

		/// <summary>Creates a component of the type on this object, with no message and no required components.</summary>
		internal Component Attach(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject_ = this;
			components_.Add(c);
			EngineHost.Register(c);
			return c;
		}

		/// <summary>Swaps the plain Transform for a RectTransform, keeping placement, parent and children.</summary>
		private Transform ReplaceTransform(Type componentType)
		{
			Transform old = transform;
			if (componentType.IsInstanceOfType(old)) {
				return old;
			}
			Transform t = (Transform)Activator.CreateInstance(componentType, true);
			t.gameObject_ = this;
			t.CopyFrom(old);
			t.parent_ = old.parent_;
			if (t.parent_ != null) {
				t.parent_.children_[t.parent_.children_.IndexOf(old)] = t;
			}
			t.children_.AddRange(old.children_);
			foreach (Transform child in t.children_) {
				child.parent_ = t;
			}
			components_[0] = t;
			old.destroyed_ = true;
			return t;
		}

		/// <summary>The first component of the type, or null.</summary>
		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>The first component of the type, or null.</summary>
		public Component GetComponent(Type type)
		{
			foreach (Component c in components_) {
				if (!c.destroyed_ && type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		/// <summary>Every component of the type.</summary>
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			CollectComponents(list, true, true);
			return list.ToArray();
		}

		/// <summary>The first component of the type on this object or below it (active objects only).</summary>
		public T GetComponentInChildren<T>()
		{
			List<T> list = new List<T>();
			CollectComponents(list, false, false);
			return list.Count > 0 ? list[0] : default(T);
		}

		/// <summary>Every component of the type on this object and below it, depth first.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectComponents(list, includeInactive, false);
			return list.ToArray();
		}

		private void CollectComponents<T>(List<T> list, bool includeInactive, bool selfOnly)
		{
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			foreach (Component c in components_) {
				if (!c.destroyed_ && c is T) {
					list.Add((T)(object)c);
				}
			}
			if (selfOnly) {
				return;
			}
			foreach (Transform child in transform.children_) {
				child.gameObject_.CollectComponents(list, includeInactive, false);
			}
		}

		//====================================================
		// Messages
		//====================================================

		/// <summary>Calls the named method on every script of this object.</summary>
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the named method (taking value, or nothing) on every script of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components_.ToArray()) {
				if (!(c is MonoBehaviour) || c.destroyed_) {
					continue;
				}
				MethodInfo method = EngineHost.FindMethod(c.GetType(), methodName, value == null ? 0 : 1) ?? EngineHost.FindMethod(c.GetType(), methodName, value == null ? 1 : 0);
				if (method == null) {
					continue;
				}
				received = true;
				EngineHost.Call(c, method, method.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		//====================================================
		// Find
		//====================================================

		/// <summary>The first active object with the name, or null.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.LiveGameObjects()) {
				if (go.name_ == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
	}

	/// <summary>Whether SendMessage must find a receiver.</summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}
}
