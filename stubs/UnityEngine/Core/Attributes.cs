// Part of the plain stand-in of the Unity engine: the attributes scripts are marked with.
using System;

namespace UnityEngine
{
	/// <summary>A private field that is saved with the object (and copied by Instantiate).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>A saved field not shown in the editor.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>The editor's slider range of a field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	/// <summary>A script that also runs in the editor (nothing here).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// <summary>Components that AddComponent adds first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] required_;

		public RequireComponent(Type requiredComponent)
		{
			required_ = new Type[] { requiredComponent };
		}
	}
}

// A namespace that the project names in a using directive and calls nothing from.
namespace UnityEngine.Serialization
{
	/// <summary>
	/// Placeholder so that the namespace exists.
	/// </summary>
	internal static class Placeholder
	{
	}
}
