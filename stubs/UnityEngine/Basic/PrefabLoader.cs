// Part of the plain stand-in of the Unity engine: builds prefab assets from a plain JSON description.
//
// A .prefab file under the resources folder is one JSON object per game object:
//
//   {
//     "name": "MgrUI",                      (optional; the root defaults to the file name)
//     "active": true,                       (optional, default true)
//     "components": [
//       { "type": "RectTransform", "fields": { "sizeDelta": [960, 640] } },
//       { "type": "MgrUI", "enabled": true, "fields": {
//           "priority_": 3,                                   number
//           "title_": "Menu",                                 string
//           "mode_": "Overlay",                               enum by name (or by number)
//           "offset_": [0, 1.5, 0],                           Vector2/3/4, Color [r,g,b(,a)], Rect [x,y,w,h],
//                                                             Quaternion [x,y,z] Euler degrees or [x,y,z,w]
//           "names_": ["a", "b"],                             array or List<T>
//           "panel_": { "ref": "Canvas/Panel" },              object in this prefab by path from the root
//                                                             ("" is the root); a Component-typed member
//                                                             gets the object's component of its type
//           "label_": { "ref": "Canvas/Panel", "component": "Text" },   that component of the object
//           "icon_": { "resource": "Textures/icon" },         another resource, loaded as the member's type
//           "settings_": { "volume": 1, "loop": false }       a serializable class or struct, member by member
//       } }
//     ],
//     "children": [ { "name": "Canvas", "components": [ ... ], "children": [ ... ] } ]
//   }
//
// Every object has a Transform; a "Transform" or "RectTransform" entry in "components" sets its
// values (localPosition, localEulerAngles, localScale, sizeDelta...). A component type is named by
// its full name or its plain name, from any loaded assembly. A member is a field (public, or
// private with [SerializeField], declared in the type or a base class) or else a settable public
// property. The whole tree is built as an asset outside the scene: no Awake/OnEnable/Update runs on
// it; Object.Instantiate makes the live copy, and Awake runs there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Builds a GameObject template from a .prefab JSON file (format above); Resources calls it while assets are being built.</summary>
	internal static class PrefabLoader
	{
		private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<string, Type> types_ = new Dictionary<string, Type>();
		private static readonly HashSet<string> loading_ = new HashSet<string>();

		/// <summary>One prefab being built: its objects by path, and the member values still to set.</summary>
		private class Build
		{
			public string file;
			public GameObject root;
			public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
			public readonly List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
			public readonly List<GameObject> inactive = new List<GameObject>();
		}

		/// <summary>The template described by the file, or null when it cannot be read.</summary>
		internal static GameObject Load(string file, string name)
		{
			if (!loading_.Add(file)) {
				Debug.LogError("Prefab refers to itself: " + file);
				return null;
			}
			try {
				using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true })) {
					Build build = new Build { file = file };
					build.root = CreateObject(document.RootElement, name, null, null, build);
					foreach (KeyValuePair<Component, JsonElement> entry in build.fields) {
						SetMembers(entry.Key, entry.Value, build);
					}
					foreach (GameObject go in build.inactive) {
						go.SetActive(false);
					}
					return build.root;
				}
			}
			finally {
				loading_.Remove(file);
			}
		}

		/// <summary>Creates the object of a node with its components and children; member values wait in build.fields.</summary>
		private static GameObject CreateObject(JsonElement node, string defaultName, GameObject parent, string parentPath, Build build)
		{
			JsonElement value;
			string name = node.TryGetProperty("name", out value) ? value.GetString() : defaultName;
			GameObject go = new GameObject(name);
			string path = string.Empty;
			if (parent != null) {
				go.transform.SetParent(parent.transform, false);
				path = parentPath.Length == 0 ? name : parentPath + "/" + name;
			}
			if (!build.objects.ContainsKey(path)) {
				build.objects[path] = go;
			}
			if (node.TryGetProperty("active", out value) && !value.GetBoolean()) {
				build.inactive.Add(go);
			}
			if (node.TryGetProperty("components", out value)) {
				foreach (JsonElement entry in value.EnumerateArray()) {
					string typeName = entry.GetProperty("type").GetString();
					Type type = FindType(typeName);
					if (type == null) {
						Debug.LogError("Prefab " + build.file + ": no component type " + typeName);
						continue;
					}
					Component component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
					JsonElement enabled;
					if (entry.TryGetProperty("enabled", out enabled) && component is Behaviour) {
						((Behaviour)component).enabled = enabled.GetBoolean();
					}
					JsonElement fields;
					if (entry.TryGetProperty("fields", out fields)) {
						build.fields.Add(new KeyValuePair<Component, JsonElement>(component, fields));
					}
				}
			}
			if (node.TryGetProperty("children", out value)) {
				foreach (JsonElement child in value.EnumerateArray()) {
					CreateObject(child, "GameObject", go, path, build);
				}
			}
			return go;
		}

		/// <summary>The Component type of the full or plain name, or null.</summary>
		private static Type FindType(string name)
		{
			Type found;
			if (types_.TryGetValue(name, out found)) {
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}
				foreach (Type type in types) {
					if (type == null || !typeof(Component).IsAssignableFrom(type) || (type.FullName != name && type.Name != name)) {
						continue;
					}
					if (found == null || type.FullName == name) {
						found = type;
					}
				}
			}
			if (found != null) {
				types_[name] = found;
			}
			return found;
		}

		/// <summary>Sets each member named in the JSON object on target (a component or a serializable value).</summary>
		private static void SetMembers(object target, JsonElement fields, Build build)
		{
			foreach (JsonProperty property in fields.EnumerateObject()) {
				FieldInfo field = FindField(target.GetType(), property.Name);
				if (field != null) {
					field.SetValue(target, Convert(property.Value, field.FieldType, build));
					continue;
				}
				PropertyInfo setter = target.GetType().GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public);
				if (setter != null && setter.CanWrite) {
					setter.SetValue(target, Convert(property.Value, setter.PropertyType, build));
					continue;
				}
				Debug.LogError("Prefab " + build.file + ": " + target.GetType().Name + " has no member " + property.Name);
			}
		}

		/// <summary>The serialized field of the name: public, or private with [SerializeField], in the type or a base class.</summary>
		private static FieldInfo FindField(Type type, string name)
		{
			for (; type != null && type != typeof(object); type = type.BaseType) {
				FieldInfo field = type.GetField(name, InstanceMembers);
				if (field != null && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true))) {
					return field;
				}
			}
			return null;
		}

		/// <summary>The JSON value as a value of the type.</summary>
		private static object Convert(JsonElement value, Type type, Build build)
		{
			if (value.ValueKind == JsonValueKind.Null) {
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(string)) {
				return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
			}
			if (type == typeof(bool)) {
				return value.GetBoolean();
			}
			if (type.IsEnum) {
				return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
			}
			if (type.IsPrimitive || type == typeof(decimal)) {
				return System.Convert.ChangeType(value.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Quaternion) || type == typeof(Color) || type == typeof(Rect)) {
				return ConvertNumbers(value, type);
			}
			if (typeof(Object).IsAssignableFrom(type)) {
				return ConvertReference(value, type, build);
			}
			if (type.IsArray) {
				Type elementType = type.GetElementType();
				Array array = Array.CreateInstance(elementType, value.GetArrayLength());
				int i = 0;
				foreach (JsonElement element in value.EnumerateArray()) {
					array.SetValue(Convert(element, elementType, build), i++);
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement element in value.EnumerateArray()) {
					list.Add(Convert(element, type.GetGenericArguments()[0], build));
				}
				return list;
			}
			object instance = type.GetConstructor(InstanceMembers, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			SetMembers(instance, value, build);
			return instance;
		}

		/// <summary>A vector, quaternion, color or rect from an array of numbers.</summary>
		private static object ConvertNumbers(JsonElement value, Type type)
		{
			List<float> n = new List<float>();
			foreach (JsonElement element in value.EnumerateArray()) {
				n.Add(element.GetSingle());
			}
			while (n.Count < 3) {
				n.Add(0f);
			}
			if (type == typeof(Vector2)) {
				return new Vector2(n[0], n[1]);
			}
			if (type == typeof(Vector3)) {
				return new Vector3(n[0], n[1], n[2]);
			}
			if (type == typeof(Quaternion)) {
				return n.Count == 3 ? Quaternion.Euler(n[0], n[1], n[2]) : new Quaternion(n[0], n[1], n[2], n[3]);
			}
			if (type == typeof(Color)) {
				return new Color(n[0], n[1], n[2], n.Count > 3 ? n[3] : 1f);
			}
			while (n.Count < 4) {
				n.Add(0f);
			}
			return type == typeof(Rect) ? (object)new Rect(n[0], n[1], n[2], n[3]) : new Vector4(n[0], n[1], n[2], n[3]);
		}

		/// <summary>An object of this prefab ({"ref"}) or another resource ({"resource"}) as the type.</summary>
		private static Object ConvertReference(JsonElement value, Type type, Build build)
		{
			JsonElement path;
			GameObject go;
			if (value.TryGetProperty("resource", out path)) {
				if (!typeof(Component).IsAssignableFrom(type)) {
					return Resources.Load(path.GetString(), type);
				}
				go = Resources.Load<GameObject>(path.GetString());
			}
			else if (value.TryGetProperty("ref", out path)) {
				build.objects.TryGetValue(path.GetString(), out go);
			}
			else {
				throw new FormatException("Prefab " + build.file + ": a reference needs \"ref\" or \"resource\": " + value.GetRawText());
			}
			if (go == null) {
				Debug.LogError("Prefab " + build.file + ": nothing at " + value.GetRawText());
				return null;
			}
			JsonElement componentName;
			if (value.TryGetProperty("component", out componentName)) {
				Type componentType = FindType(componentName.GetString());
				return componentType == null ? null : go.GetComponent(componentType);
			}
			if (typeof(Component).IsAssignableFrom(type)) {
				return go.GetComponent(type);
			}
			return go;
		}
	}
}
