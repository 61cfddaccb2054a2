// Part of the plain stand-in of the Unity engine: the handheld device and the Java bridge of Android.
using System;

namespace UnityEngine
{
	/// <summary>How a full-screen movie shows its controls.</summary>
	public enum FullScreenMovieControlMode
	{
		Hidden,
	}

	/// <summary>How a full-screen movie fits the screen.</summary>
	public enum FullScreenMovieScalingMode
	{
		AspectFit,
	}

	/// <summary>The handheld device. The stand-in has no screen to play a movie on.</summary>
	public static class Handheld
	{
		/// <summary>Plays a movie full screen until it ends; here it prints the path and ends at once. Returns true.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Console.WriteLine("[engine] movie " + path);
			return true;
		}
	}

	/// <summary>Thrown by the Java bridge for a Java class or method that does not exist.</summary>
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// A reference to a Java object. The stand-in runs no Java machine: only the classes of the
	/// billing stand-in exist (Billing.cs); reaching any other throws <see cref="AndroidJavaException"/>.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The Java class name of the object.</summary>
		protected readonly string className_;
		/// <summary>The stand-in's side of the object, or null.</summary>
		internal readonly JavaStandIn standIn_;

		/// <summary>An object (or class) whose members the stand-in's side answers.</summary>
		internal AndroidJavaObject(string className, JavaStandIn standIn)
		{
			className_ = className;
			standIn_ = standIn;
		}

		/// <summary>The exception for a Java class that does not exist.</summary>
		protected static AndroidJavaException ClassNotFound(string className)
		{
			return new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		/// <summary>The exception for a Java method or field that does not exist.</summary>
		protected AndroidJavaException MemberNotFound(string name)
		{
			return new AndroidJavaException("java.lang.NoSuchMethodError: " + className_ + "." + name);
		}

		/// <summary>Calls the method (or reads the field when args is null) on the stand-in's side; throws when it has none.</summary>
		private object Reach(string name, object[] args)
		{
			object result;
			if (standIn_ == null || !standIn_.Reach(name, args, out result)) {
				throw MemberNotFound(name);
			}
			return result;
		}

		/// <summary>Calls a Java method that returns nothing.</summary>
		public void Call(string methodName, params object[] args)
		{
			Reach(methodName, args);
		}

		/// <summary>Calls a static Java method that returns a value.</summary>
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)Reach(methodName, args);
		}

		/// <summary>Reads a static Java field.</summary>
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return (FieldType)Reach(fieldName, null);
		}

		/// <summary>Releases the Java reference.</summary>
		public void Dispose()
		{
		}
	}

	/// <summary>A reference to a Java class, for its static members; throws when the stand-in holds no such class.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, JavaStandIn.FindClass(className))
		{
			if (standIn_ == null) {
				throw ClassNotFound(className);
			}
		}
	}

	/// <summary>A C# object that stands for an implementation of a Java interface.</summary>
	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface)
		{
		}
	}
}
