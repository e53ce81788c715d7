// Stand-in for java.lang of the Java class library, as IKVM exposes it to converted code.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using global::System.Text.RegularExpressions;

namespace java.lang
{
	public class Object
	{
		public virtual string toString() => GetType().FullName + "@" + hashCode().ToString("x");
		public virtual bool equals(object o) => ReferenceEquals(this, o);
		public virtual int hashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => toString();
		public override bool Equals(object o) => equals(o);
		public override int GetHashCode() => hashCode();
		public static bool instancehelper_equals(object self, object o) => self.Equals(o);
	}

	public sealed class Class : Object
	{
		internal readonly Type type;
		internal Class(Type type) { this.type = type; }
		public override string toString() => "class " + type.FullName;
	}

	public interface Iterable { java.util.Iterator iterator(); }

	/// <summary>IKVM's value type for the CharSequence interface.</summary>
	public struct CharSequence
	{
		private readonly object value;
		private CharSequence(object value) { this.value = value; }
		public static CharSequence Cast(object o) => new CharSequence(o);
		public static implicit operator CharSequence(string s) => new CharSequence(s);
		public override string ToString() => value?.ToString();
	}

	public abstract class Number : Object
	{
		public abstract double doubleValue();
		public virtual float floatValue() => (float)doubleValue();
		public virtual long longValue() => (long)doubleValue();
		public virtual int intValue() => (int)longValue();
	}

	public sealed class Boolean : Object
	{
		private readonly bool value;
		private Boolean(bool value) { this.value = value; }
		public static Boolean valueOf(bool b) => new Boolean(b);
		public bool booleanValue() => value;
		public override string toString() => value ? "true" : "false";
		public override bool equals(object o) => o is Boolean b && b.value == value;
		public override int hashCode() => value ? 1231 : 1237;
	}

	public sealed class Byte : Number
	{
		internal readonly byte value;
		private Byte(byte value) { this.value = value; }
		public static Byte valueOf(byte b) => new Byte(b);
		public override double doubleValue() => (sbyte)value;
		public override long longValue() => (sbyte)value;
		public override string toString() => ((sbyte)value).ToString();
		public override bool equals(object o) => o is Byte b && b.value == value;
		public override int hashCode() => (sbyte)value;
	}

	public sealed class Short : Number
	{
		internal readonly short value;
		private Short(short value) { this.value = value; }
		public static Short valueOf(short s) => new Short(s);
		public static short parseShort(string s, int radix)
		{
			int i = Integer.parseInt(s, radix);
			if (i < short.MinValue || i > short.MaxValue) throw new NumberFormatException("Value out of range. Value:\"" + s + "\" Radix:" + radix);
			return (short)i;
		}
		public override double doubleValue() => value;
		public override long longValue() => value;
		public override string toString() => value.ToString();
		public override bool equals(object o) => o is Short b && b.value == value;
		public override int hashCode() => value;
	}

	public sealed class Integer : Number
	{
		internal readonly int value;
		private Integer(int value) { this.value = value; }
		public static Integer valueOf(int i) => new Integer(i);
		public static Integer valueOf(string s) => new Integer(parseInt(s));
		public static int parseInt(string s) => parseInt(s, 10);
		public static int parseInt(string s, int radix)
		{
			long l = Long.parseLong(s, radix);
			if (l < int.MinValue || l > int.MaxValue) throw NumberFormatException.forInput(s);
			return (int)l;
		}
		public static string toHexString(int i) => i.ToString("x");
		public int intValue() => value;
		public override double doubleValue() => value;
		public override long longValue() => value;
		public override string toString() => value.ToString();
		public override bool equals(object o) => o is Integer b && b.value == value;
		public override int hashCode() => value;
	}

	public sealed class Long : Number
	{
		internal readonly long value;
		private Long(long value) { this.value = value; }
		public static Long valueOf(long l) => new Long(l);
		public static long parseLong(string s) => parseLong(s, 10);
		/// <summary>Java's rules: an optional sign, then digits of the radix only.</summary>
		public static long parseLong(string s, int radix)
		{
			if (s == null) throw new NumberFormatException("null");
			int i = 0;
			bool neg = false;
			if (s.Length > 0 && (s[0] == '-' || s[0] == '+')) { neg = s[0] == '-'; i = 1; }
			if (i >= s.Length) throw NumberFormatException.forInput(s);
			decimal v = 0;
			for (; i < s.Length; i++)
			{
				int d = digit(s[i]);
				// The radix is used as given: Java throws NumberFormatException for a radix
				// outside 2 to 36, while here radix 40 accepts every letter up to z and radix 0
				// rejects every digit.
				if (d < 0 || d >= radix) throw NumberFormatException.forInput(s);
				v = v * radix + d;
				if (v > (decimal)long.MaxValue + 1) throw NumberFormatException.forInput(s);
			}
			if (neg) v = -v;
			if (v > long.MaxValue) throw NumberFormatException.forInput(s);
			return (long)v;
		}
		/// <summary>
		/// Only ASCII digits and letters count here, unlike Java's Character.digit, which also
		/// accepts other Unicode digits such as fullwidth ones.
		/// </summary>
		private static int digit(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'z') return c - 'a' + 10;
			if (c >= 'A' && c <= 'Z') return c - 'A' + 10;
			return -1;
		}
		public override long longValue() => value;
		public override double doubleValue() => value;
		public override string toString() => value.ToString();
		public override bool equals(object o) => o is Long b && b.value == value;
		public override int hashCode() => (int)(value ^ (long)((ulong)value >> 32));
	}

	public sealed class Float : Number
	{
		internal readonly float value;
		private Float(float value) { this.value = value; }
		public static Float valueOf(float f) => new Float(f);
		/// <summary>
		/// Parsing to double and then narrowing rounds twice, so in rare halfway cases the float is
		/// one unit off from Java's parseFloat, which rounds once.
		/// </summary>
		public static float parseFloat(string s) => (float)Double.parseDouble(s);
		public static string toString(float f) => JavaFormat.floatToString(f);
		public override float floatValue() => value;
		public override double doubleValue() => value;
		/// <summary>
		/// Float does not override intValue, so it takes Number's (int)longValue(), which wraps
		/// past the int range: 3e9f gives a negative int here and 2147483647 in Java, whose
		/// Float.intValue clamps.
		/// </summary>
		public override long longValue() => IKVM.Runtime.ByteCodeHelper.d2l(value);
		public override string toString() => toString(value);
		/// <summary>
		/// float.Equals treats 0.0f and -0.0f as equal, unlike Java's Float.equals, which compares
		/// bit patterns and tells them apart; Double.equals below differs from Java the same way.
		/// </summary>
		public override bool equals(object o) => o is Float b && b.value.Equals(value);
		public override int hashCode() => BitConverter.SingleToInt32Bits(value);
	}

	public sealed class Double : Number
	{
		internal readonly double value;
		private Double(double value) { this.value = value; }
		public static Double valueOf(double d) => new Double(d);
		/// <summary>
		/// The pattern has no hexadecimal form, so a string such as 0x1p3 fails here although
		/// Java's parseDouble accepts it.
		/// </summary>
		private static readonly Regex javaDouble = new Regex(@"^[+-]?(NaN|Infinity|((\d+\.?\d*|\.\d+)([eE][+-]?\d+)?)[fFdD]?)$");
		public static double parseDouble(string s)
		{
			if (s == null) throw new NullReferenceException();
			string t = s.Trim();
			if (!javaDouble.IsMatch(t)) throw NumberFormatException.forInput(s);
			t = t.TrimEnd('f', 'F', 'd', 'D');
			if (t.EndsWith("Infinity")) return t[0] == '-' ? double.NegativeInfinity : double.PositiveInfinity;
			if (t.EndsWith("NaN")) return double.NaN;
			return double.Parse(t, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		public static string toString(double d) => JavaFormat.doubleToString(d);
		public override double doubleValue() => value;
		public override float floatValue() => (float)value;
		public override long longValue() => IKVM.Runtime.ByteCodeHelper.d2l(value);
		public override int intValue() => IKVM.Runtime.ByteCodeHelper.d2i(value);
		public override string toString() => toString(value);
		public override bool equals(object o) => o is Double b && b.value.Equals(value);
		public override int hashCode() { long l = BitConverter.DoubleToInt64Bits(value); return (int)(l ^ (long)((ulong)l >> 32)); }
	}

	/// <summary>IKVM's helpers for the Java methods of System.String.</summary>
	public sealed class String
	{
		private String() { }
		public static string format(string format, params object[] args) => JavaFormat.format(format, args);
		public static string valueOf(object o) => o == null ? "null" : o.ToString();
		public static string valueOf(int i) => i.ToString(CultureInfo.InvariantCulture);
		public static string valueOf(long l) => l.ToString(CultureInfo.InvariantCulture);
		public static string valueOf(double d) => JavaFormat.doubleToString(d);
		public static string newhelper(byte[] bytes, int offset, int length) => JavaFormat.DefaultCharset.GetString(bytes, offset, length);
		public static byte[] instancehelper_getBytes(string self) => JavaFormat.DefaultCharset.GetBytes(self);
		public static int instancehelper_length(string self) => self.Length;
		public static char instancehelper_charAt(string self, int index) => self[index];
		public static string instancehelper_substring(string self, int begin, int end) => self.Substring(begin, end - begin);
		public static bool instancehelper_contains(string self, CharSequence s) => self.Contains(s.ToString(), StringComparison.Ordinal);
		public static int instancehelper_compareTo(string self, string other)
		{
			int n = global::System.Math.Min(self.Length, other.Length);
			for (int i = 0; i < n; i++)
				if (self[i] != other[i]) return self[i] - other[i];
			return self.Length - other.Length;
		}
		public static bool instancehelper_matches(string self, string regex) => java.util.regex.Pattern.matches(regex, self);
		/// <summary>
		/// The pattern is compiled as a .NET regular expression, unlike Java, which uses
		/// java.util.regex; the two dialects differ on some constructs, and split here does the
		/// same.
		/// </summary>
		public static string instancehelper_replaceAll(string self, string regex, string replacement)
			=> new Regex(regex).Replace(self, java.util.regex.Pattern.netReplacement(replacement));
		public static string[] instancehelper_split(string self, string regex) => instancehelper_split(self, regex, 0);
		/// <summary>Java's split: a zero-width match at the start gives no leading empty string, limit 0 drops trailing empty strings.</summary>
		public static string[] instancehelper_split(string self, string regex, int limit)
		{
			var list = new global::System.Collections.Generic.List<string>();
			int start = 0;
			foreach (Match m in new Regex(regex).Matches(self))
			{
				if (limit > 0 && list.Count == limit - 1) break;
				if (m.Length == 0 && m.Index == 0) continue;
				if (m.Length == 0 && m.Index >= self.Length) break;
				list.Add(self.Substring(start, m.Index - start));
				start = m.Index + m.Length;
			}
			if (start == 0 && list.Count == 0) return new[] { self };
			list.Add(self.Substring(start));
			if (limit == 0)
				while (list.Count > 0 && list[list.Count - 1].Length == 0) list.RemoveAt(list.Count - 1);
			return list.ToArray();
		}
	}

	public sealed class StringBuilder : Object
	{
		private readonly global::System.Text.StringBuilder sb;
		public StringBuilder() { sb = new global::System.Text.StringBuilder(); }
		public StringBuilder(string str) { sb = new global::System.Text.StringBuilder(str); }
		public StringBuilder append(string s) { sb.Append(s ?? "null"); return this; }
		public StringBuilder append(char c) { sb.Append(c); return this; }
		public StringBuilder append(int i) { sb.Append(i.ToString(CultureInfo.InvariantCulture)); return this; }
		public StringBuilder append(long l) { sb.Append(l.ToString(CultureInfo.InvariantCulture)); return this; }
		public StringBuilder append(float f) { sb.Append(JavaFormat.floatToString(f)); return this; }
		public StringBuilder append(double d) { sb.Append(JavaFormat.doubleToString(d)); return this; }
		public override string toString() => sb.ToString();
	}

	public sealed class StringBuffer : Object
	{
		private readonly global::System.Text.StringBuilder sb;
		public StringBuffer() { sb = new global::System.Text.StringBuilder(); }
		public StringBuffer(int capacity) { sb = new global::System.Text.StringBuilder(capacity); }
		public StringBuffer append(string s) { lock (sb) sb.Append(s ?? "null"); return this; }
		public override string toString() { lock (sb) return sb.ToString(); }
	}

	public sealed class System
	{
		private System() { }
		public static java.io.PrintStream @out { get; } = new java.io.PrintStream(() => Console.Out);
		public static long currentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		public static long nanoTime() => global::System.Diagnostics.Stopwatch.GetTimestamp() * (1000000000L / global::System.Diagnostics.Stopwatch.Frequency);
	}

	public sealed class Math
	{
		private Math() { }
		public static double abs(double a) => global::System.Math.Abs(a);
		public static int abs(int a) => a == int.MinValue ? a : global::System.Math.Abs(a);
		public static long abs(long a) => a == long.MinValue ? a : global::System.Math.Abs(a);
		public static double asin(double a) => global::System.Math.Asin(a);
		public static double atan2(double y, double x) => global::System.Math.Atan2(y, x);
		public static double cos(double a) => global::System.Math.Cos(a);
		public static double sin(double a) => global::System.Math.Sin(a);
		public static double pow(double a, double b) => global::System.Math.Pow(a, b);
		public static double sqrt(double a) => global::System.Math.Sqrt(a);
		public static double toRadians(double angdeg) => angdeg / 180.0 * global::System.Math.PI;
	}

	public class Thread : Object
	{
		public virtual void start()
		{
			// Each call starts a new thread, unlike Java, which throws IllegalThreadStateException
			// when start is called a second time on one Thread.
			var t = new global::System.Threading.Thread(run);
			t.Start();
		}
		public virtual void run() { }
	}

	public class Throwable : global::System.Exception
	{
		private readonly string detail;
		public Throwable() { }
		public Throwable(string message) : base(message) { detail = message; }
		public Throwable(string message, global::System.Exception cause) : base(message, cause) { detail = message; }
		public virtual string getMessage() => detail;
		public virtual string toString() => GetType().FullName + (detail != null ? ": " + detail : "");
		public override string ToString() => toString();
		/// <summary>
		/// The trace is .NET's StackTrace text rather than Java's tab-indented "at" lines, and no
		/// "Caused by" section is printed for a cause.
		/// </summary>
		public virtual void printStackTrace() => Console.Error.WriteLine(toString() + (StackTrace != null ? "\n" + StackTrace : ""));
		public static void instancehelper_printStackTrace(global::System.Exception self)
		{
			if (self is Throwable t) t.printStackTrace();
			else Console.Error.WriteLine(self.ToString());
		}

		/// <summary>The Java exception that a .NET exception from the framework stands for.</summary>
		internal static global::System.Exception map(global::System.Exception x)
		{
			switch (x)
			{
				case Throwable: return x;
				case global::System.IO.FileNotFoundException:
				case global::System.IO.DirectoryNotFoundException:
				case UnauthorizedAccessException:
					return new java.io.FileNotFoundException(x.Message);
				case global::System.IO.EndOfStreamException: return new java.io.EOFException(x.Message);
				case global::System.IO.IOException: return new java.io.IOException(x.Message);
				case FormatException: return new NumberFormatException(x.Message);
				case OutOfMemoryException:
				case StackOverflowException:
					return null;
				default: return new Exception(x.GetType().Name + ": " + x.Message, x);
			}
		}
	}

	public class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
		public Exception(string message, global::System.Exception cause) : base(message, cause) { }
	}

	public class NumberFormatException : Exception
	{
		public NumberFormatException(string message) : base(message) { }
		internal static NumberFormatException forInput(string s) => new NumberFormatException("For input string: \"" + s + "\"");
	}

	public class ClassNotFoundException : Exception
	{
		public ClassNotFoundException(string message) : base(message) { }
	}
}
