// Stand-in for Mono.Android: Android.Runtime (IJavaObject, JavaCast, GeneratedEnumAttribute, ResourceIdManager).
using System;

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
}
