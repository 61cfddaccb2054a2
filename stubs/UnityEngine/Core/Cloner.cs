// Part of the plain stand-in of the Unity engine: the copying behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies objects for Instantiate. A game object is copied with its whole tree: each object's
	/// name, active flag, tag, placement and components, and each component's saved fields
	/// (public or [SerializeField] ones of scripts; every field of the engine's own components),
	/// where a reference to an object of the tree points at its copy. Lists, arrays and
	/// [Serializable] classes are copied deeply; delegates and other classes are not copied.
	/// Awake and OnEnable of the copies run once the whole tree is copied.
	/// </summary>
	internal static class Cloner
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxDepth = 10;

		/// <summary>Marks a value that is not copied.</summary>
		private static readonly object Skip = new object();

		internal static Object Clone(Object original)
		{
			if (original == null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component) {
				source = ((Component)original).gameObject_;
			}
			if (source == null) {
				Object copy = original.CloneMemberwise();
				copy.name_ = original.name_ + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			EngineHost.deferAwake_++;
			try {
				root = CloneTree(source, null, map);
				root.name_ = source.name_ + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map) {
					if (pair.Key is Component && !(pair.Key is Transform)) {
						CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
					}
				}
			}
			finally {
				EngineHost.deferAwake_--;
			}
			if (root.IsLive && root.activeInHierarchy) {
				EngineHost.Activate(root);
			}
			return original is GameObject ? root : map[original];
		}

		private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name_);
			copy.activeSelf_ = source.activeSelf_;
			copy.tag = source.tag;
			map[source] = copy;
			Transform sourceTransform = source.transform;
			if (sourceTransform.GetType() != typeof(Transform)) {
				copy.AddComponentNoAwake(sourceTransform.GetType());
			}
			copy.transform.CopyFrom(sourceTransform);
			map[sourceTransform] = copy.transform;
			if (parent != null) {
				copy.transform.parent_ = parent.transform;
				parent.transform.children_.Add(copy.transform);
			}
			foreach (Component c in source.components_) {
				if (c is Transform || c.destroyed_) {
					continue;
				}
				Component cc = copy.Attach(c.GetType());
				if (c is Behaviour) {
					((Behaviour)cc).enabled_ = ((Behaviour)c).enabled_;
				}
				map[c] = cc;
			}
			foreach (Transform child in sourceTransform.children_) {
				CloneTree(child.gameObject_, copy, map);
			}
			return copy;
		}

		/// <summary>Copies the saved fields of source into target, from the given type down to the engine's base classes.</summary>
		private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in t.GetFields(Fields)) {
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) {
						continue;
					}
					if (!engineType && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) {
						continue;
					}
					object value = CloneValue(field.GetValue(source), field.FieldType, map, depth);
					if (value != Skip) {
						field.SetValue(target, value);
					}
				}
			}
		}

		/// <summary>The copy of a field's value by its declared type, or Skip when such a value is not copied.</summary>
		private static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type)) {
				Object mapped;
				return value != null && map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (type.IsValueType || type == typeof(string)) {
				return value;
			}
			if (typeof(Delegate).IsAssignableFrom(type) || depth >= MaxDepth) {
				return Skip;
			}
			if (type.IsArray) {
				Type elementType = type.GetElementType();
				if (value == null || !Copied(elementType)) {
					return value == null ? null : Skip;
				}
				Array array = (Array)value;
				Array copy = Array.CreateInstance(elementType, array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(CloneValue(array.GetValue(i), elementType, map, depth + 1), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				Type elementType = type.GetGenericArguments()[0];
				if (value == null || !Copied(elementType)) {
					return value == null ? null : Skip;
				}
				IList list = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) {
					copy.Add(CloneValue(item, elementType, map, depth + 1));
				}
				return copy;
			}
			if (!Copied(type)) {
				return Skip;
			}
			if (value == null) {
				return null;
			}
			Type valueType = value.GetType();
			object instance = valueType.GetConstructor(Fields, Type.EmptyTypes) != null
				? Activator.CreateInstance(valueType, true)
				: RuntimeHelpers.GetUninitializedObject(valueType);
			CopyFields(value, instance, valueType, map, depth + 1);
			return instance;
		}

		/// <summary>Whether values of the type are copied: engine objects, plain values, lists, arrays and [Serializable] classes of the project.</summary>
		private static bool Copied(Type type)
		{
			if (typeof(Object).IsAssignableFrom(type) || type.IsValueType || type == typeof(string)) {
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(type)) {
				return false;
			}
			if (type.IsArray) {
				return Copied(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				return Copied(type.GetGenericArguments()[0]);
			}
			return type.IsClass && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false);
		}
	}
}
