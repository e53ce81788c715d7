// Stand-in for the IKVM runtime: the metadata attributes and helpers that IKVM-converted code calls.
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace IKVM.Attributes
{
	[Flags]
	public enum Modifiers : ushort
	{
		Public = 1, Private = 2, Protected = 4, Static = 8, Final = 0x10, Super = 0x20, Bridge = 0x40,
		Abstract = 0x400, Synthetic = 0x1000
	}
	public sealed class HideFromJavaAttribute : Attribute { }
	public sealed class HideFromReflectionAttribute : Attribute { }
	public sealed class ImplementsAttribute : Attribute { public ImplementsAttribute(string[] interfaces) { } }
	public sealed class InnerClassAttribute : Attribute { public InnerClassAttribute(string innerClassName, Modifiers modifiers) { } }
	public sealed class LineNumberTableAttribute : Attribute
	{
		public LineNumberTableAttribute(byte[] table) { }
		public LineNumberTableAttribute(ushort lineno) { }
	}
	public sealed class ModifiersAttribute : Attribute { public ModifiersAttribute(Modifiers modifiers) { } }
	public sealed class SignatureAttribute : Attribute
	{
		public SignatureAttribute(string signature) { Signature = signature; }
		/// <summary>The Java generic signature, e.g. "Ljava/util/ArrayList&lt;Ljava/lang/Long;&gt;;".</summary>
		public string Signature { get; }
	}
	public sealed class SourceFileAttribute : Attribute { public SourceFileAttribute(string file) { } }
	public sealed class ThrowsAttribute : Attribute { public ThrowsAttribute(string[] classes) { } }
}

namespace IKVM.Runtime
{
	public static class ByteCodeHelper
	{
		public enum MapFlags { None = 0, NoRemapping = 1, Unused = 2 }

		/// <summary>Java's (int) cast of a double: NaN gives 0, out of range saturates.</summary>
		public static int d2i(double d)
		{
			if (double.IsNaN(d)) return 0;
			if (d >= int.MaxValue) return int.MaxValue;
			if (d <= int.MinValue) return int.MinValue;
			return (int)d;
		}

		public static long d2l(double d)
		{
			if (double.IsNaN(d)) return 0;
			if (d >= long.MaxValue) return long.MaxValue;
			if (d <= long.MinValue) return long.MinValue;
			return (long)d;
		}

		/// <summary>The Java exception that a caught .NET exception stands for, or null when it is no T.</summary>
		public static T MapException<T>(Exception x, MapFlags mode) where T : Exception
		{
			if (x is T t) return t;
			return java.lang.Throwable.map(x) as T;
		}
	}
}

namespace ikvm.@internal
{
	public static class ClassLiteral<T>
	{
		public static java.lang.Class Value => new java.lang.Class(typeof(T));
	}

	/// <summary>Moves the fields of a serializable object into and out of a SerializationInfo.</summary>
	public static class Serialization
	{
		private static System.Collections.Generic.IEnumerable<FieldInfo> fields(object obj)
		{
			for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized) yield return f;
		}

		public static void writeObject(object obj, SerializationInfo info)
		{
			foreach (FieldInfo f in fields(obj)) info.AddValue(f.DeclaringType.Name + "." + f.Name, f.GetValue(obj));
		}

		public static void readObject(object obj, SerializationInfo info)
		{
			foreach (FieldInfo f in fields(obj)) f.SetValue(obj, info.GetValue(f.DeclaringType.Name + "." + f.Name, f.FieldType));
		}
	}
}

namespace ikvm.extensions
{
	public static class ExtensionMethods
	{
		public static void printStackTrace(this Exception t) => java.lang.Throwable.instancehelper_printStackTrace(t);
	}
}

namespace ikvm.runtime
{
	/// <summary>IKVM's runtime namespace; the converted files import it without using a type of it.</summary>
	public static class Startup { }
}
