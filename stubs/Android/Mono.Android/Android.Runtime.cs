// Stand-in for Mono.Android: Android.Runtime (IJavaObject, JavaCast, GeneratedEnumAttribute, ResourceIdManager,
// AndroidEnvironment, and a JNIEnv that calls the .NET objects of the stand-in by reflection).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
	}

	public static class Extensions
	{
		/// <summary>A cast: every Java object is a plain .NET object here.</summary>
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class
		{
			return instance as TResult;
		}
	}

	/// <summary>Marks an enum parameter that the binding generated from a Java int.</summary>
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		/// <summary>Resource ids are the constants of the designer files; nothing to update.</summary>
		public static void UpdateIdValues()
		{
		}
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
	}

	/// <summary>No Java runtime raises exceptions on the stand-in; the event only keeps its handlers.</summary>
	public static class AndroidEnvironment
	{
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
	}

	/// <summary>An argument of a JNI call; the code passes only default ones (0).</summary>
	public struct JValue
	{
		internal readonly long Value;
	}

	/// <summary>
	/// JNI over the stand-in's .NET objects. A handle is a number kept for an object or a string; a
	/// method id names a Java method, which a call finds on the object as the .NET method of the
	/// same name in Pascal case (getPlaceId → GetPlaceId) or, for a getter, as the property
	/// (getPlaceId → PlaceId).
	/// </summary>
	public static class JNIEnv
	{
		private static readonly object sync = new object();
		private static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
		private static readonly Dictionary<IntPtr, string> names = new Dictionary<IntPtr, string>();
		private static long last;

		internal static IntPtr NewRef(object value)
		{
			if (value == null)
				return IntPtr.Zero;
			lock (sync)
			{
				var handle = new IntPtr(++last);
				objects[handle] = value;
				return handle;
			}
		}

		internal static object Deref(IntPtr handle)
		{
			lock (sync) return objects.TryGetValue(handle, out var value) ? value : null;
		}

		private static IntPtr Name(string name)
		{
			lock (sync)
			{
				var handle = new IntPtr(++last);
				names[handle] = name;
				return handle;
			}
		}

		public static IntPtr FindClass(string classname)
		{
			return Name(classname);
		}

		public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
		{
			return Name(name);
		}

		public static string GetString(IntPtr value, JniHandleOwnership transfer)
		{
			return Deref(value)?.ToString();
		}

		/// <summary>Calls the method on the object and returns a handle for its result.</summary>
		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
		{
			var target = Deref(jobject) ?? throw new Java.Lang.NullPointerException("JNI call on a null object");
			string name;
			lock (sync) name = names[jmethod];
			var args = (parms ?? new JValue[0]).Select(p => (object)(int)p.Value).ToArray();
			var pascal = char.ToUpperInvariant(name[0]) + name.Substring(1);
			var type = target.GetType();
			var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == pascal && m.GetParameters().Length == args.Length);
			if (method != null)
				return NewRef(method.Invoke(target, args));
			var property = args.Length == 0 && name.StartsWith("get", StringComparison.Ordinal) ? type.GetProperty(name.Substring(3)) : null;
			if (property != null)
				return NewRef(property.GetValue(target));
			throw new Java.Lang.NoSuchMethodError(name);
		}
	}
}
