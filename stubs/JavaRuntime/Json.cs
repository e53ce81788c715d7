// Stand-in for net.arnx.jsonic (JSONIC): binds the public fields and get/set pairs of Java objects to
// JSON text, with element types from the Java generic signatures that IKVM keeps on the fields. The
// text itself is read and written by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace net.arnx.jsonic
{
	public class JSON : java.lang.Object
	{
		public static string encode(object obj) => encode(obj, false);

		public static string encode(object obj, bool prettyPrint)
			=> toNode(obj)?.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint }) ?? "null";

		public static object decode(string source, java.lang.Class cls) => fromNode(JsonNode.Parse(source), cls.type, null, null);

		public static object decode(java.io.InputStream source, java.lang.Class cls)
		{
			var ms = new System.IO.MemoryStream();
			java.io.InputStream.copy(source, ms);
			return decode(System.Text.Encoding.UTF8.GetString(ms.ToArray()), cls);
		}

		private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public;

		/// <summary>Public fields, then the properties of get/set pairs not already given by a field.</summary>
		private static IEnumerable<(string name, Type type, string signature, Func<object, object> get, Action<object, object> set)> members(Type t)
		{
			var seen = new HashSet<string>();
			foreach (FieldInfo f in t.GetFields(Instance).Where(f => !f.IsInitOnly))
			{
				seen.Add(f.Name);
				yield return (f.Name, f.FieldType, f.GetCustomAttribute<IKVM.Attributes.SignatureAttribute>()?.Signature, f.GetValue, f.SetValue);
			}
			foreach (MethodInfo g in t.GetMethods(Instance).Where(m => m.Name.StartsWith("get") && m.Name.Length > 3 && m.GetParameters().Length == 0 && m.ReturnType != typeof(void)))
			{
				string name = char.ToLowerInvariant(g.Name[3]) + g.Name.Substring(4);
				MethodInfo s = t.GetMethod("set" + g.Name.Substring(3), Instance, null, new[] { g.ReturnType }, null);
				if (s == null || !seen.Add(name)) continue;
				string sig = g.GetCustomAttribute<IKVM.Attributes.SignatureAttribute>()?.Signature;
				yield return (name, g.ReturnType, sig?.Substring(2), o => g.Invoke(o, null), (o, v) => s.Invoke(o, new[] { v }));
			}
		}

		private static JsonNode toNode(object obj)
		{
			switch (obj)
			{
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case java.lang.Boolean b: return JsonValue.Create(b.booleanValue());
				case java.lang.Integer i: return JsonValue.Create(i.intValue());
				case java.lang.Long l: return JsonValue.Create(l.longValue());
				case java.lang.Short s: return JsonValue.Create(s.longValue());
				case java.lang.Number n: return JsonValue.Create(n.doubleValue());
				case int or long or short or byte: return JsonValue.Create(Convert.ToInt64(obj));
				case double or float: return JsonValue.Create(Convert.ToDouble(obj));
				case java.util.ArrayList list:
					return new JsonArray(list.items.Select(toNode).ToArray());
				case java.util.HashMap map:
				{
					var o = new JsonObject();
					for (java.util.Iterator it = map.keySet().iterator(); it.hasNext();)
					{
						object k = it.next();
						o[k.ToString()] = toNode(map.get(k));
					}
					return o;
				}
				default:
				{
					var o = new JsonObject();
					foreach (var m in members(obj.GetType())) o[m.name] = toNode(m.get(obj));
					return o;
				}
			}
		}

		/// <summary>The Java type arguments of a signature such as "Ljava/util/HashMap&lt;Ljava/lang/String;LX;&gt;;".</summary>
		private static List<string> typeArguments(string signature)
		{
			var result = new List<string>();
			if (signature == null) return result;
			int open = signature.IndexOf('<');
			if (open < 0) return result;
			int depth = 0, start = open + 1;
			for (int i = open + 1; i < signature.Length; i++)
			{
				char c = signature[i];
				if (c == '<') depth++;
				else if (c == '>') { if (depth == 0) break; depth--; }
				else if (c == ';' && depth == 0) { result.Add(signature.Substring(start, i - start + 1)); start = i + 1; }
			}
			return result;
		}

		/// <summary>The .NET type of a Java type signature "Lpkg/Outer$Inner;".</summary>
		private static Type typeOf(string signature, Type context)
		{
			int lt = signature.IndexOf('<');
			string name = (lt < 0 ? signature.Substring(1, signature.Length - 2) : signature.Substring(1, lt - 1)).Replace('/', '.').Replace('$', '+');
			if (name == "java.lang.String") return typeof(string);
			return Type.GetType(name) ?? context.Assembly.GetType(name)
				?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null) ?? typeof(object);
		}

		private static object create(Type t, object outer)
		{
			foreach (ConstructorInfo c in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length))
			{
				ParameterInfo[] ps = c.GetParameters();
				if (ps.Length == 0) return c.Invoke(null);
				if (ps.Length == 1 && outer != null && ps[0].ParameterType.IsInstanceOfType(outer)) return c.Invoke(new[] { outer });
			}
			throw new java.lang.Exception("JSON: no constructor for " + t.FullName);
		}

		private static object fromNode(JsonNode node, Type type, string signature, object outer)
		{
			if (node == null) return null;
			if (type == typeof(string)) return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
			if (type == typeof(bool)) return node.GetValue<bool>();
			if (type == typeof(int)) return (int)number(node);
			if (type == typeof(long)) return (long)number(node);
			if (type == typeof(short)) return (short)number(node);
			if (type == typeof(double)) return number(node);
			if (type == typeof(float)) return (float)number(node);
			if (type == typeof(java.lang.Integer)) return java.lang.Integer.valueOf((int)number(node));
			if (type == typeof(java.lang.Long)) return java.lang.Long.valueOf((long)number(node));
			if (type == typeof(java.lang.Double)) return java.lang.Double.valueOf(number(node));
			if (type == typeof(java.lang.Float)) return java.lang.Float.valueOf((float)number(node));
			if (type == typeof(java.lang.Boolean)) return java.lang.Boolean.valueOf(node.GetValue<bool>());
			List<string> args = typeArguments(signature);
			if (type == typeof(java.util.ArrayList))
			{
				var list = new java.util.ArrayList();
				foreach (JsonNode item in node.AsArray())
					list.add(args.Count > 0 ? fromNode(item, typeOf(args[0], type), args[0], outer) : plain(item));
				return list;
			}
			if (type == typeof(java.util.HashMap))
			{
				var map = new java.util.HashMap();
				foreach (var kv in node.AsObject())
					map.put(kv.Key, args.Count > 1 ? fromNode(kv.Value, typeOf(args[1], type), args[1], outer) : plain(kv.Value));
				return map;
			}
			if (type == typeof(object)) return plain(node);
			object obj = create(type, outer);
			var fields = members(type).ToDictionary(m => m.name);
			foreach (var kv in node.AsObject())
				if (fields.TryGetValue(kv.Key, out var m))
					m.set(obj, fromNode(kv.Value, m.type, m.signature, outer ?? obj));
			return obj;
		}

		private static double number(JsonNode node) => node.GetValueKind() == JsonValueKind.String
			? java.lang.Double.parseDouble(node.GetValue<string>()) : node.GetValue<double>();

		/// <summary>A value with no declared type: strings, boxed numbers, booleans, ArrayList and HashMap.</summary>
		private static object plain(JsonNode node)
		{
			switch (node?.GetValueKind())
			{
				case null: case JsonValueKind.Null: return null;
				case JsonValueKind.String: return node.GetValue<string>();
				case JsonValueKind.True: case JsonValueKind.False: return java.lang.Boolean.valueOf(node.GetValue<bool>());
				case JsonValueKind.Number:
					double d = node.GetValue<double>();
					return d == Math.Floor(d) && Math.Abs(d) < long.MaxValue ? java.lang.Long.valueOf((long)d) : (object)java.lang.Double.valueOf(d);
				case JsonValueKind.Array: return fromNode(node, typeof(java.util.ArrayList), null, null);
				default: return fromNode(node, typeof(java.util.HashMap), null, null);
			}
		}
	}
}
