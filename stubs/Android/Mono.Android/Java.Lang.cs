// Stand-in for Mono.Android: Java.Lang (Object, String, ICharSequence, Class, JavaSystem, exceptions) and Java.Lang.Reflect.Method.
using System;
using System.Diagnostics;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>
	/// The base of every Java-side object: a plain .NET object here. Its handle is a number the
	/// stand-in JNIEnv knows it by. Strings and numbers convert to it, boxed, as in Xamarin.
	/// </summary>
	public class Object : IJavaObject, IDisposable
	{
		private IntPtr handle;

		public Object()
		{
		}

		public IntPtr Handle
		{
			get
			{
				if (handle == IntPtr.Zero)
					handle = JNIEnv.NewRef(this);
				return handle;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public static implicit operator Object(string value) { return Box(value); }
		public static implicit operator Object(int value) { return Box(value); }
		public static implicit operator Object(long value) { return Box(value); }

		/// <summary>A Java object for the value: itself, a Java string, or a boxed number.</summary>
		internal static Object Box(object value)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return o;
				case string s: return new String(s);
				default: return new Boxed(value);
			}
		}

		internal static object Unbox(Object value)
		{
			switch (value)
			{
				case Boxed b: return b.Value;
				case String s: return s.ToString();
				default: return value;
			}
		}

		private sealed class Boxed : Object
		{
			internal readonly object Value;

			internal Boxed(object value)
			{
				Value = value;
			}
		}
	}

	public interface ICharSequence : IJavaObject
	{
	}

	public class Throwable : System.Exception
	{
		public Throwable(string message) : base(message) { }

		/// <summary>Writes the exception to the host's standard error.</summary>
		public void PrintStackTrace()
		{
			Console.Error.WriteLine(ToString());
		}
	}

	public class Exception : Throwable
	{
		public Exception(string message) : base(message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message) { }
	}

	public class SecurityException : RuntimeException
	{
		public SecurityException(string message) : base(message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message) { }
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message) { }
	}

	public class UnsupportedOperationException : RuntimeException
	{
		public UnsupportedOperationException(string message) : base(message) { }
	}

	public class NullPointerException : RuntimeException
	{
		public NullPointerException(string message) : base(message) { }
	}

	public class NoSuchMethodError : Throwable
	{
		public NoSuchMethodError(string message) : base(message) { }
	}

	public class ClassNotFoundException : Exception
	{
		public ClassNotFoundException(string message) : base(message) { }
	}

	public sealed class String : Object, ICharSequence
	{
		private readonly string value;

		public String(string value)
		{
			this.value = value;
		}

		public override string ToString()
		{
			return value;
		}
	}

	/// <summary>A class, here the .NET type that stands for it.</summary>
	public sealed class Class : Object
	{
		internal readonly Type Type;

		internal Class(Type type)
		{
			Type = type;
		}

		public static Class FromType(Type type)
		{
			return new Class(type);
		}

		/// <summary>The class's name: here the full name of its .NET type.</summary>
		public string Name
		{
			get { return Type.FullName; }
		}

		/// <summary>Throws NoSuchMethodException when the class has no public method of that name and parameter classes.</summary>
		public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
		{
			var method = Type.GetMethod(name, parameterTypes.Select(p => p.Type).ToArray());
			if (method == null)
				throw new NoSuchMethodException(name);
			return new Reflect.Method(method);
		}
	}

	public class NoSuchMethodException : Exception
	{
		public NoSuchMethodException(string message) : base(message) { }
	}

	/// <summary>Loads classes by their full name from the loaded assemblies.</summary>
	public class ClassLoader : Object
	{
		public Class LoadClass(string className)
		{
			var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className, false)).FirstOrDefault(t => t != null);
			if (type == null)
				throw new ClassNotFoundException(className);
			return new Class(type);
		}
	}

	public static class JavaSystem
	{
		/// <summary>A monotonic clock in nanoseconds.</summary>
		public static long NanoTime()
		{
			return (long)(Stopwatch.GetTimestamp() * (1_000_000_000.0 / Stopwatch.Frequency));
		}
	}
}

namespace Java.Lang.Reflect
{
	public sealed class Method : Java.Lang.Object
	{
		private readonly System.Reflection.MethodInfo method;

		internal Method(System.Reflection.MethodInfo method)
		{
			this.method = method;
		}

		/// <summary>Calls the method; the receiver is ignored for a static method.</summary>
		public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
		{
			return (Java.Lang.Object)method.Invoke(method.IsStatic ? null : receiver, args);
		}
	}
}
