// Part of the plain stand-in of the Unity engine: the base of every engine object.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Base of engine objects: a name, an id, and "equals null once destroyed".</summary>
	public class Object
	{
		private static int nextInstanceId_ = 0;

		private int instanceId_ = ++nextInstanceId_;
		internal string name_ = string.Empty;
		internal bool destroyed_ = false;
		internal bool isAsset_ = EngineHost.buildingAsset_ > 0;

		/// <summary>The object's name (a component shares its game object's name).</summary>
		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		/// <summary>Flags the resource manager sets; kept, nothing reads them.</summary>
		public HideFlags hideFlags { get; set; }

		internal virtual string GetName() { return name_; }

		internal virtual void SetName(string value) { name_ = value ?? string.Empty; }

		/// <summary>A shallow copy with an id of its own, alive and no asset.</summary>
		internal Object CloneMemberwise()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId_ = ++nextInstanceId_;
			copy.destroyed_ = false;
			copy.isAsset_ = EngineHost.buildingAsset_ > 0;
			return copy;
		}

		/// <summary>True while the object exists (not destroyed).</summary>
		internal bool IsAlive
		{
			get { return !destroyed_; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o == null) {
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceId_;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed_;
			bool bNull = ReferenceEquals(b, null) || b.destroyed_;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>True when the object exists.</summary>
		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		//====================================================
		// Destroy
		//====================================================

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) {
				return;
			}
			EngineHost.ScheduleDestroy(obj);
		}

		/// <summary>Destroys the object now.</summary>
		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) {
				return;
			}
			EngineHost.DestroyNow(obj);
		}

		/// <summary>Keeps the root of the object's tree when a scene is loaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) {
				go = ((Component)target).gameObject;
			}
			if (go == null) {
				return;
			}
			go.transform.Root.gameObject.scene_ = Scene.DontDestroyOnLoadHandle;
		}

		//====================================================
		// Instantiate
		//====================================================

		/// <summary>Clones the object; a game object is cloned with its whole tree.</summary>
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		/// <summary>Clones the object, typed.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original);
		}

		//====================================================
		// Find
		//====================================================

		/// <summary>The first live, active object of the type.</summary>
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>The first live, active object of the type.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>Every live, active object of the type.</summary>
		private static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.LiveGameObjects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					found.Add(go);
				}
				foreach (Component c in go.components_) {
					if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) {
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		/// <summary>Every live, active object of the type.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}
	}

	/// <summary>Flags kept on objects.</summary>
	[Flags]
	public enum HideFlags
	{
		None = 0,
		DontUnloadUnusedAsset = 32,
	}
}
