// Stand-in for the Java class library: String.format with the conversions d x X f e s (width,
// precision and the 0 flag) and Double/Float.toString text, as a JVM with the default locale ja_JP
// writes them, and the platform charset of a Japanese Windows PC (MS932).
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace java.lang
{
	internal static class JavaFormat
	{
		internal static readonly Encoding DefaultCharset;
		internal const string LineSeparator = "\r\n";

		static JavaFormat()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			DefaultCharset = Encoding.GetEncoding(932);
		}

		/// <summary>The shortest decimal digits of a positive finite value and where the point goes: value = 0.digits x 10^point.</summary>
		private static void shortest(string r, out string digits, out int point)
		{
			int e = 0;
			int ei = r.IndexOf('E');
			if (ei >= 0) { e = int.Parse(r.Substring(ei + 1), CultureInfo.InvariantCulture); r = r.Substring(0, ei); }
			int dot = r.IndexOf('.');
			string intPart = dot < 0 ? r : r.Substring(0, dot);
			digits = intPart + (dot < 0 ? "" : r.Substring(dot + 1));
			point = intPart.Length + e;
			int lead = 0;
			while (lead < digits.Length - 1 && digits[lead] == '0') lead++;
			digits = digits.Substring(lead);
			point -= lead;
			digits = digits.TrimEnd('0');
			if (digits.Length == 0) digits = "0";
		}

		private static string javaToString(double abs, string r, bool negative)
		{
			shortest(r, out string digits, out int point);
			string text;
			if (abs >= 1e-3 && abs < 1e7)
			{
				if (point <= 0) text = "0." + new string('0', -point) + digits;
				else if (point >= digits.Length) text = digits + new string('0', point - digits.Length) + ".0";
				else text = digits.Substring(0, point) + "." + digits.Substring(point);
			}
			else
			{
				text = digits.Substring(0, 1) + "." + (digits.Length > 1 ? digits.Substring(1) : "0") + "E" + (point - 1);
			}
			return negative ? "-" + text : text;
		}

		internal static string doubleToString(double d)
		{
			if (double.IsNaN(d)) return "NaN";
			if (double.IsInfinity(d)) return d > 0 ? "Infinity" : "-Infinity";
			if (d == 0) return double.IsNegative(d) ? "-0.0" : "0.0";
			double abs = global::System.Math.Abs(d);
			return javaToString(abs, abs.ToString("R", CultureInfo.InvariantCulture), d < 0);
		}

		internal static string floatToString(float f)
		{
			if (float.IsNaN(f)) return "NaN";
			if (float.IsInfinity(f)) return f > 0 ? "Infinity" : "-Infinity";
			if (f == 0) return float.IsNegative(f) ? "-0.0" : "0.0";
			float abs = global::System.Math.Abs(f);
			return javaToString(abs, abs.ToString("R", CultureInfo.InvariantCulture), f < 0);
		}

		/// <summary>
		/// Only these conversions are matched. Specifiers such as %n and %%, and flags such as '-',
		/// stay in the text as written, where Java's Formatter would expand them or throw.
		/// </summary>
		private static readonly Regex spec = new Regex(@"%(0?)(\d+)?(\.\d+)?([dxXfes])");

		/// <summary>
		/// java.lang.String.format with the conversions d x X f e s, each with an optional width,
		/// precision and 0 flag; the arguments are taken in order.
		/// </summary>
		internal static string format(string fmt, object[] args)
		{
			int next = 0;
			return spec.Replace(fmt, m =>
			{
				char conv = m.Groups[4].Value[0];
				int width = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : -1;
				int precision = m.Groups[3].Success ? int.Parse(m.Groups[3].Value.Substring(1)) : -1;
				// Running out of arguments throws IndexOutOfRangeException here, where Java throws
				// MissingFormatArgumentException.
				object arg = args[next++];
				string body;
				switch (char.ToLowerInvariant(conv))
				{
					// An argument that is not an integer, such as a Double, is converted through
					// longValue or Convert.ToInt64 rather than rejected. Java's %d throws
					// IllegalFormatConversionException for it.
					case 'd': body = integer(arg); break;
					case 'x': body = hex(arg); break;
					case 'f': body = fixedPoint(toDouble(arg), precision < 0 ? 6 : precision); break;
					case 'e': body = scientific(toDouble(arg), precision < 0 ? 6 : precision); break;
					default:
						body = arg == null ? "null" : arg is bool bo ? (bo ? "true" : "false") : arg.ToString();
						if (precision >= 0 && body.Length > precision) body = body.Substring(0, precision);
						break;
				}
				if (char.IsUpper(conv)) body = body.ToUpperInvariant();
				if (width > body.Length)
				{
					// The 0 flag with %s pads with spaces here, while Java throws
					// FormatFlagsConversionMismatchException.
					if (m.Groups[1].Value == "0" && conv != 's')
					{
						int sign = body.Length > 0 && body[0] == '-' ? 1 : 0;
						body = body.Substring(0, sign) + new string('0', width - body.Length) + body.Substring(sign);
					}
					else body = body.PadLeft(width);
				}
				return body;
			});
		}

		private static double toDouble(object arg)
		{
			switch (arg)
			{
				case Float f: return f.value;
				case Number n: return n.doubleValue();
				case null: throw new NullReferenceException();
				default: return Convert.ToDouble(arg, CultureInfo.InvariantCulture);
			}
		}

		private static string integer(object arg)
		{
			long v = arg is Number n ? n.longValue() : Convert.ToInt64(arg, CultureInfo.InvariantCulture);
			string digits = v == long.MinValue ? "9223372036854775808" : global::System.Math.Abs(v).ToString(CultureInfo.InvariantCulture);
			return (v < 0 ? "-" : "") + digits;
		}

		private static string hex(object arg)
		{
			switch (arg)
			{
				case Byte b: return b.value.ToString("x");
				case Short s: return ((ushort)s.value).ToString("x");
				case Integer i: return ((uint)i.value).ToString("x");
				case Long l: return ((ulong)l.value).ToString("x");
				case byte b: return b.ToString("x");
				case int i: return ((uint)i).ToString("x");
				default: return ((ulong)Convert.ToInt64(arg, CultureInfo.InvariantCulture)).ToString("x");
			}
		}

		/// <summary>Rounds the shortest decimal digits of a value half up to a count of digits, as Java's Formatter does.</summary>
		private static string roundDigits(string digits, int keep, ref int point)
		{
			if (keep < 0) return "";
			if (digits.Length <= keep) return digits.PadRight(keep, '0');
			char[] d = digits.Substring(0, keep).ToCharArray();
			if (digits[keep] >= '5')
			{
				int i = keep - 1;
				while (i >= 0 && d[i] == '9') { d[i] = '0'; i--; }
				if (i >= 0) d[i]++;
				else { point++; return "1" + new string(d); }
			}
			return new string(d);
		}

		private static string fixedPoint(double v, int precision)
		{
			if (double.IsNaN(v)) return "NaN";
			if (double.IsInfinity(v)) return v > 0 ? "Infinity" : "-Infinity";
			bool negative = v < 0 || (v == 0 && double.IsNegative(v));
			double abs = global::System.Math.Abs(v);
			string intPart, frac;
			if (abs == 0) { intPart = "0"; frac = new string('0', precision); }
			else
			{
				shortest(abs.ToString("R", CultureInfo.InvariantCulture), out string digits, out int point);
				string r = roundDigits(digits, point + precision, ref point);
				if (r.Length == 0) { intPart = "0"; frac = new string('0', precision); }
				else if (point <= 0) { intPart = "0"; frac = new string('0', -point) + r; }
				else { intPart = r.Substring(0, point); frac = r.Substring(point); }
			}
			return (negative ? "-" : "") + intPart + (precision > 0 ? "." + frac : "");
		}

		private static string scientific(double v, int precision)
		{
			if (double.IsNaN(v)) return "NaN";
			if (double.IsInfinity(v)) return v > 0 ? "Infinity" : "-Infinity";
			// -0.0 prints without a minus sign here, while Java's %e writes "-0.000000e+00".
			// fixedPoint does keep the sign of -0.0.
			bool negative = v < 0;
			double abs = global::System.Math.Abs(v);
			string mant;
			int exp;
			if (abs == 0) { mant = new string('0', precision + 1); exp = 0; }
			else
			{
				shortest(abs.ToString("R", CultureInfo.InvariantCulture), out string digits, out int point);
				mant = roundDigits(digits, precision + 1, ref point);
				if (mant.Length > precision + 1) mant = mant.Substring(0, precision + 1);
				exp = point - 1;
			}
			string m = mant.Substring(0, 1) + (precision > 0 ? "." + mant.Substring(1) : "");
			return (negative ? "-" : "") + m + "e" + (exp < 0 ? "-" : "+") + global::System.Math.Abs(exp).ToString("00");
		}
	}
}
