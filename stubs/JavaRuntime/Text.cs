// Stand-in for java.text and java.security of the Java class library.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace java.text
{
	/// <summary>
	/// ParseException's offset is dropped in this stub, while Java keeps it for getErrorOffset.
	/// </summary>
	public abstract class DateFormat : java.lang.Object
	{
		public string format(java.util.Date date) => formatImpl(date);
		private protected abstract string formatImpl(java.util.Date date);
		public virtual java.util.Date parse(string source) => throw new ParseException("Unparseable date: \"" + source + "\"", 0);
	}

	public class ParseException : java.lang.Exception
	{
		public ParseException(string message, int errorOffset) : base(message) { }
	}

	/// <summary>The letters y M d H m s S of Java's patterns, in the default zone.</summary>
	public class SimpleDateFormat : DateFormat
	{
		/// <summary>
		/// Other letters and quoted text are copied or matched literally here. Java treats every
		/// unquoted ASCII letter as a pattern letter and honours quotes.
		/// </summary>
		private static readonly Regex letters = new Regex("y+|M+|d+|H+|m+|s+|S+");
		private readonly string pattern;
		public SimpleDateFormat(string pattern) { this.pattern = pattern; }

		private protected override string formatImpl(java.util.Date date)
		{
			java.util.Calendar c = java.util.Calendar.getInstance();
			c.setTime(date);
			return letters.Replace(pattern, m =>
			{
				string t = m.Value;
				int v;
				switch (t[0])
				{
					case 'y': v = c.get(java.util.Calendar.YEAR); if (t.Length == 2) v %= 100; break;
					case 'M': v = c.get(java.util.Calendar.MONTH) + 1; break;
					case 'd': v = c.get(java.util.Calendar.DAY_OF_MONTH); break;
					case 'H': v = c.get(java.util.Calendar.HOUR_OF_DAY); break;
					case 'm': v = c.get(java.util.Calendar.MINUTE); break;
					case 's': v = c.get(java.util.Calendar.SECOND); break;
					default: v = c.get(java.util.Calendar.MILLISECOND); break;
				}
				return v.ToString(CultureInfo.InvariantCulture).PadLeft(t.Length, '0');
			});
		}

		public override java.util.Date parse(string source)
		{
			var rx = new StringBuilder("^");
			var order = new System.Collections.Generic.List<char>();
			int last = 0;
			foreach (Match m in letters.Matches(pattern))
			{
				rx.Append(Regex.Escape(pattern.Substring(last, m.Index - last)));
				last = m.Index + m.Length;
				rx.Append(@"(\d+)");
				order.Add(m.Value[0]);
			}
			rx.Append(Regex.Escape(pattern.Substring(last)));
			Match r = new Regex(rx.ToString()).Match(source);
			if (!r.Success) return base.parse(source);
			java.util.Calendar c = java.util.Calendar.getInstance();
			// Fields the pattern lacks keep the local time of instant 0, so nine hours east of UTC
			// the hour is 9. Java clears them to local midnight of the epoch day.
			c.setTimeInMillis(0);
			int[] fields = { 'y', java.util.Calendar.YEAR, 'M', java.util.Calendar.MONTH, 'd', java.util.Calendar.DAY_OF_MONTH,
				'H', java.util.Calendar.HOUR_OF_DAY, 'm', java.util.Calendar.MINUTE, 's', java.util.Calendar.SECOND, 'S', java.util.Calendar.MILLISECOND };
			for (int i = 0; i < order.Count; i++)
			{
				int v = int.Parse(r.Groups[i + 1].Value, CultureInfo.InvariantCulture);
				int f = fields[Array.IndexOf(fields, (int)order[i]) + 1];
				c.set(f, f == java.util.Calendar.MONTH ? v - 1 : v);
			}
			return c.getTime();
		}
	}
}

namespace java.security
{
	public class NoSuchAlgorithmException : java.lang.Exception
	{
		public NoSuchAlgorithmException(string message) : base(message) { }
	}

	public abstract class MessageDigest : java.lang.Object
	{
		private IncrementalHash hash;
		private protected MessageDigest(HashAlgorithmName name) { hash = IncrementalHash.CreateHash(name); }

		public static MessageDigest getInstance(string algorithm)
		{
			switch (algorithm.ToUpperInvariant())
			{
				case "MD5": return new Impl(HashAlgorithmName.MD5);
				case "SHA-1": case "SHA1": case "SHA": return new Impl(HashAlgorithmName.SHA1);
				case "SHA-256": return new Impl(HashAlgorithmName.SHA256);
				default: throw new NoSuchAlgorithmException(algorithm + " MessageDigest not available");
			}
		}
		public virtual void update(byte[] input, int offset, int len) => hash.AppendData(input, offset, len);
		public virtual byte[] digest() => hash.GetHashAndReset();
		public virtual byte[] digest(byte[] input) { hash.AppendData(input); return digest(); }
		public virtual void reset() => hash.GetHashAndReset();

		private sealed class Impl : MessageDigest { internal Impl(HashAlgorithmName name) : base(name) { } }
	}
}
