// Stand-in for Java object serialization (java.io.ObjectOutputStream / ObjectInputStream): writes an
// object graph (strings, arrays, ArrayList, boxed numbers and the fields of serializable classes,
// shared objects once) and reads it back; an ObjectInputFilter set on the input stream decides which
// classes may be made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace java.io
{
	internal static class ObjectStreamFormat
	{
		internal const byte NULL = 0, REF = 1, STRING = 2, OBJECT = 3, PRIMITIVE = 4, ARRAY = 5, LIST = 6, CALENDAR = 7;

		internal static IEnumerable<FieldInfo> fields(Type t)
		{
			for (; t != null && t != typeof(object) && t != typeof(java.lang.Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).OrderBy(f => f.Name))
					if (!f.IsNotSerialized) yield return f;
		}

		internal static Type type(string name)
			=> Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
			?? throw new java.lang.ClassNotFoundException(name);
	}

	/// <summary>
	/// Java's pattern filter: patterns split by ';', each a class name, "pkg.*" (that package),
	/// "pkg.**" (it and its subpackages) or "prefix*", with '!' to reject. The first pattern that
	/// matches decides; a class that none matches is let through.
	/// </summary>
	public sealed class ObjectInputFilter
	{
		private readonly string[] patterns;
		private ObjectInputFilter(string pattern) { patterns = pattern.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries); }

		internal bool allows(string name)
		{
			foreach (string p in patterns)
			{
				string q = p.TrimStart('!');
				bool match = q.EndsWith(".**") ? name.StartsWith(q.Substring(0, q.Length - 2))
					: q.EndsWith(".*") ? name.StartsWith(q.Substring(0, q.Length - 1)) && name.IndexOf('.', q.Length - 1) < 0
					: q.EndsWith("*") ? name.StartsWith(q.Substring(0, q.Length - 1))
					: name == q;
				if (match) return !p.StartsWith("!");
			}
			return true;
		}

		public static class Config
		{
			public static ObjectInputFilter createFilter(string pattern) => new ObjectInputFilter(pattern);
		}
	}

	public class ObjectOutputStream : OutputStream
	{
		private readonly OutputStream @out;
		private readonly Dictionary<object, int> handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
		private BinaryWriter w;

		public ObjectOutputStream(OutputStream @out) { this.@out = @out; }

		public override void write(int b) => @out.write(b);
		public override void flush() => @out.flush();
		public override void close() => @out.close();

		/// <summary>
		/// The bytes follow this stub's own tags, not Java's serialization stream format, which
		/// starts with a magic number and version, so Java cannot read these streams or write ones
		/// this reads.
		/// </summary>
		public void writeObject(object obj)
		{
			var ms = new MemoryStream();
			w = new BinaryWriter(ms);
			value(obj);
			w.Flush();
			@out.write(ms.ToArray());
		}

		private void value(object obj)
		{
			if (obj == null) { w.Write(ObjectStreamFormat.NULL); return; }
			if (handles.TryGetValue(obj, out int h)) { w.Write(ObjectStreamFormat.REF); w.Write(h); return; }
			Type t = obj.GetType();
			if (t.IsPrimitive) { w.Write(ObjectStreamFormat.PRIMITIVE); w.Write(Type.GetTypeCode(t).ToString()); w.Write(Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture)); return; }
			handles[obj] = handles.Count;
			switch (obj)
			{
				case string s: w.Write(ObjectStreamFormat.STRING); w.Write(s); return;
				case java.util.Calendar c: w.Write(ObjectStreamFormat.CALENDAR); w.Write(c.getTimeInMillis()); return;
				case java.util.ArrayList list:
					w.Write(ObjectStreamFormat.LIST); w.Write(list.size());
					for (int i = 0; i < list.size(); i++) value(list.get(i));
					return;
				case Array a:
					w.Write(ObjectStreamFormat.ARRAY); w.Write(t.GetElementType().FullName); w.Write(a.Length);
					foreach (object e in a) value(e);
					return;
			}
			// Any class is written field by field without a Serializable check, unlike Java, which
			// throws NotSerializableException, and a class's own writeObject method is never
			// called.
			w.Write(ObjectStreamFormat.OBJECT);
			w.Write(t.FullName);
			var fs = ObjectStreamFormat.fields(t).ToList();
			w.Write(fs.Count);
			foreach (FieldInfo f in fs)
			{
				w.Write(f.DeclaringType.FullName + "." + f.Name);
				value(f.GetValue(obj));
			}
		}
	}

	public class ObjectInputStream : InputStream
	{
		private readonly InputStream @in;
		private readonly List<object> handles = new List<object>();
		private readonly BinaryReader r;
		private ObjectInputFilter filter;

		public ObjectInputStream(InputStream @in)
		{
			this.@in = @in;
			r = new BinaryReader(@in.stream());
		}

		public void setObjectInputFilter(ObjectInputFilter filter) { this.filter = filter; }

		private Type type(string name)
		{
			Type t = ObjectStreamFormat.type(name);
			// Only class names reach the filter, unlike Java, whose filter also checks array
			// lengths, depth and reference counts, and a limit pattern such as maxdepth=5 is
			// matched here as a class name.
			if (filter != null && !t.IsPrimitive && !filter.allows(name.Replace('+', '$')))
				throw new InvalidClassException("filter status: REJECTED " + name);
			return t;
		}

		public override int read() => @in.read();
		public override void close() => @in.close();

		public object readObject()
		{
			try { return value(); }
			catch (EndOfStreamException e) { throw new EOFException(e.Message); }
		}

		private object value()
		{
			byte tag = r.ReadByte();
			switch (tag)
			{
				case ObjectStreamFormat.NULL: return null;
				case ObjectStreamFormat.REF: return handles[r.ReadInt32()];
				case ObjectStreamFormat.PRIMITIVE:
					var code = Enum.Parse<TypeCode>(r.ReadString());
					return Convert.ChangeType(r.ReadString(), code, System.Globalization.CultureInfo.InvariantCulture);
				case ObjectStreamFormat.STRING: { string s = r.ReadString(); handles.Add(s); return s; }
				case ObjectStreamFormat.CALENDAR:
				{
					var c = java.util.Calendar.getInstance();
					handles.Add(c);
					c.setTimeInMillis(r.ReadInt64());
					return c;
				}
				case ObjectStreamFormat.LIST:
				{
					var list = new java.util.ArrayList();
					handles.Add(list);
					int n = r.ReadInt32();
					for (int i = 0; i < n; i++) list.add(value());
					return list;
				}
				case ObjectStreamFormat.ARRAY:
				{
					Type et = type(r.ReadString());
					var a = Array.CreateInstance(et, r.ReadInt32());
					handles.Add(a);
					for (int i = 0; i < a.Length; i++) a.SetValue(value(), i);
					return a;
				}
				case ObjectStreamFormat.OBJECT:
				{
					Type t = type(r.ReadString());
					// No constructor runs, unlike Java, which runs the no-argument constructor of
					// the nearest superclass that is not serializable, and a class's own
					// readObject method is never called.
					object obj = RuntimeHelpers.GetUninitializedObject(t);
					handles.Add(obj);
					var byName = ObjectStreamFormat.fields(t).ToDictionary(f => f.DeclaringType.FullName + "." + f.Name);
					int n = r.ReadInt32();
					for (int i = 0; i < n; i++)
					{
						string name = r.ReadString();
						object v = value();
						if (byName.TryGetValue(name, out FieldInfo f)) f.SetValue(obj, v);
					}
					return obj;
				}
				default: throw new IOException("invalid stream tag " + tag);
			}
		}
	}
}
