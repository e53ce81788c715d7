// Stand-in for java.util, java.util.regex and java.util.zip of the Java class library.
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;

namespace java.util
{
	public interface Iterator { bool hasNext(); object next(); }
	public interface List { int size(); object get(int index); }
	public interface Set : java.lang.Iterable { }
	public interface Comparator { int compare(object o1, object o2); bool equals(object obj); }

	internal sealed class ListIterator : Iterator
	{
		private readonly IList<object> items;
		private int index;
		internal ListIterator(IList<object> items) { this.items = items; }
		public bool hasNext() => index < items.Count;
		public object next() => index < items.Count ? items[index++] : throw new InvalidOperationException("NoSuchElementException");
	}

	public class ArrayList : java.lang.Object, List, java.io.Serializable.__Interface
	{
		internal readonly List<object> items = new List<object>();
		public ArrayList() { }
		public virtual bool add(object o) { items.Add(o); return true; }
		public virtual bool contains(object o) => items.Contains(o);
		public virtual bool remove(object o) => items.Remove(o);
		public virtual object remove(int index) { object o = items[index]; items.RemoveAt(index); return o; }
		public virtual int size() => items.Count;
		public virtual object get(int index) => items[index];
		public virtual object set(int index, object element) { object o = items[index]; items[index] = element; return o; }
		public virtual void clear() => items.Clear();
		public override string toString() => "[" + string.Join(", ", items.Select(i => i == null ? "null" : i.ToString())) + "]";
	}

	public class HashMap : java.lang.Object
	{
		/// <summary>
		/// A null key throws here, because Dictionary rejects it, while Java's HashMap accepts one.
		/// </summary>
		private readonly Dictionary<object, object> map = new Dictionary<object, object>();
		public virtual bool containsKey(object key) => map.ContainsKey(key);
		public virtual object get(object key) => map.TryGetValue(key, out object v) ? v : null;
		public virtual object put(object key, object value)
		{
			object old = get(key);
			map[key] = value;
			return old;
		}
		/// <summary>
		/// The keys are copied here, unlike Java's live view, so later puts do not show.
		/// </summary>
		public virtual Set keySet() => new KeySet(map.Keys.ToList());

		private sealed class KeySet : java.lang.Object, Set
		{
			private readonly IList<object> keys;
			internal KeySet(IList<object> keys) { this.keys = keys; }
			public Iterator iterator() => new ListIterator(keys);
		}
	}

	public class Collections : java.lang.Object
	{
		/// <summary>A stable sort, as Java's.</summary>
		public static void sort(List list, Comparator c)
		{
			// Only an ArrayList is accepted, and a null comparator throws. Java sorts any List and
			// takes null as natural order.
			var items = ((ArrayList)list).items;
			var sorted = items.Select((o, i) => (o, i)).OrderBy(p => p, Comparer<(object o, int i)>.Create((a, b) =>
			{
				int r = c.compare(a.o, b.o);
				return r != 0 ? r : a.i.CompareTo(b.i);
			})).Select(p => p.o).ToList();
			items.Clear();
			items.AddRange(sorted);
		}
	}

	public sealed class Locale : java.lang.Object
	{
		public static readonly Locale JAPAN = new Locale();
		private Locale() { }
	}

	public abstract class TimeZone : java.lang.Object
	{
		internal abstract TimeZoneInfo info { get; }
		public static TimeZone getTimeZone(string id)
		{
			TimeZoneInfo tz;
			if (id == "UTC" || id == "GMT") tz = TimeZoneInfo.Utc;
			else if (!TimeZoneInfo.TryFindSystemTimeZoneById(id, out tz)) tz = TimeZoneInfo.Utc;
			return new Zone(tz);
		}
		private sealed class Zone : TimeZone
		{
			private readonly TimeZoneInfo tz;
			internal Zone(TimeZoneInfo tz) { this.tz = tz; }
			internal override TimeZoneInfo info => tz;
		}
	}

	public class Date : java.lang.Object
	{
		private long millis;
		public Date() : this(java.lang.System.currentTimeMillis()) { }
		public Date(long date) { millis = date; }
		public virtual long getTime() => millis;
		public virtual void setTime(long time) { millis = time; }
		internal DateTime local() => TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(millis), TimeZoneInfo.Local).DateTime;
		/// <summary>The ja_JP medium form.</summary>
		public virtual string toLocaleString() => local().ToString("yyyy/MM/dd H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		/// <summary>Java's form, e.g. "Mon May 06 12:00:00 JST 2024".</summary>
		public override string toString()
		{
			DateTime t = local();
			TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(t);
			// Only the zone Asia/Tokyo gets a name here. Where Java prints each zone's short name,
			// such as PST, this stub gives GMT and the offset.
			string zone = TimeZoneInfo.Local.Id == "Asia/Tokyo" ? "JST" : offset == TimeSpan.Zero ? "UTC" : "GMT" + (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString("hh\\:mm");
			return t.ToString("ddd MMM dd HH:mm:ss ", System.Globalization.CultureInfo.InvariantCulture) + zone + t.ToString(" yyyy", System.Globalization.CultureInfo.InvariantCulture);
		}
		public override bool equals(object o) => o is Date d && d.millis == millis;
		public override int hashCode() => (int)millis ^ (int)(millis >> 32);
	}

	/// <summary>A lenient Gregorian calendar in one zone; fields set are resolved when a value is next read.</summary>
	public abstract class Calendar : java.lang.Object
	{
		public const int YEAR = 1, MONTH = 2, WEEK_OF_YEAR = 3, DAY_OF_MONTH = 5, HOUR_OF_DAY = 11, MINUTE = 12, SECOND = 13, MILLISECOND = 14;
		private readonly TimeZoneInfo zone;
		private long millis;
		private readonly int[] fields = new int[15];
		private bool dirty;

		private protected Calendar(TimeZoneInfo zone)
		{
			this.zone = zone;
			setTimeInMillis(java.lang.System.currentTimeMillis());
		}

		public static Calendar getInstance() => new Gregorian(TimeZoneInfo.Local);
		/// <summary>
		/// The locale is ignored, so the week rules are always ja_JP's, while Java takes them from
		/// the locale.
		/// </summary>
		public static Calendar getInstance(Locale aLocale) => new Gregorian(TimeZoneInfo.Local);
		public static Calendar getInstance(TimeZone zone) => new Gregorian(zone.info);

		public virtual void setTimeInMillis(long millis)
		{
			this.millis = millis;
			dirty = false;
			DateTime t = TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(millis), zone).DateTime;
			fields[YEAR] = t.Year;
			fields[MONTH] = t.Month - 1;
			fields[DAY_OF_MONTH] = t.Day;
			fields[HOUR_OF_DAY] = t.Hour;
			fields[MINUTE] = t.Minute;
			fields[SECOND] = t.Second;
			fields[MILLISECOND] = t.Millisecond;
			// ja_JP weeks start on Sunday and the first week holds 1 January.
			int jan1 = (int)new DateTime(t.Year, 1, 1).DayOfWeek;
			DateTime nextJan1 = new DateTime(t.Year + 1, 1, 1);
			fields[WEEK_OF_YEAR] = t.Date.AddDays(6 - (int)t.DayOfWeek) >= nextJan1 ? 1 : (t.DayOfYear - 1 + jan1) / 7 + 1;
		}

		public virtual long getTimeInMillis()
		{
			if (dirty)
			{
				DateTime t = new DateTime(2000, 1, 1).AddYears(fields[YEAR] - 2000).AddMonths(fields[MONTH]).AddDays(fields[DAY_OF_MONTH] - 1)
					.AddHours(fields[HOUR_OF_DAY]).AddMinutes(fields[MINUTE]).AddSeconds(fields[SECOND]).AddTicks(fields[MILLISECOND] * 10000L);
				TimeSpan offset = zone.IsInvalidTime(t) ? zone.BaseUtcOffset : zone.GetUtcOffset(t);
				setTimeInMillis(new DateTimeOffset(t, offset).ToUnixTimeMilliseconds());
			}
			return millis;
		}

		public virtual int get(int field)
		{
			getTimeInMillis();
			return fields[field];
		}

		public virtual void set(int field, int value)
		{
			// Each set first resolves any pending one, where Java resolves them together. With day
			// 31 held, set(2024, 1, 10, ...) turns 31 February into 2 March and then gives 10
			// March, not Java's 10 February.
			getTimeInMillis();
			fields[field] = value;
			dirty = true;
		}

		public void set(int year, int month, int date, int hourOfDay, int minute, int second)
		{
			set(YEAR, year); set(MONTH, month); set(DAY_OF_MONTH, date);
			set(HOUR_OF_DAY, hourOfDay); set(MINUTE, minute); set(SECOND, second);
		}

		public abstract void add(int field, int amount);

		private protected void addFields(int field, int amount)
		{
			switch (field)
			{
				case HOUR_OF_DAY: setTimeInMillis(getTimeInMillis() + amount * 3600000L); break;
				case MINUTE: setTimeInMillis(getTimeInMillis() + amount * 60000L); break;
				case SECOND: setTimeInMillis(getTimeInMillis() + amount * 1000L); break;
				case MILLISECOND: setTimeInMillis(getTimeInMillis() + amount); break;
				// Other fields go through set and resolution. add(MONTH, 1) from day 31 of January
				// lands in early March, not at Java's end of February, and add(WEEK_OF_YEAR, n)
				// does nothing, as resolution never reads that field.
				default: set(field, get(field) + amount); getTimeInMillis(); break;
			}
		}

		public Date getTime() => new Date(getTimeInMillis());
		public void setTime(Date date) => setTimeInMillis(date.getTime());

		private sealed class Gregorian : Calendar
		{
			internal Gregorian(TimeZoneInfo zone) : base(zone) { }
			public override void add(int field, int amount) => addFields(field, amount);
		}
	}
}

namespace java.util.regex
{
	public sealed class Pattern : java.lang.Object
	{
		public const int CASE_INSENSITIVE = 2;
		internal readonly Regex regex;
		private Pattern(string regex, int flags)
		{
			this.regex = new Regex(regex, (flags & CASE_INSENSITIVE) != 0 ? RegexOptions.IgnoreCase : RegexOptions.None);
		}
		public static Pattern compile(string regex) => new Pattern(regex, 0);
		public static Pattern compile(string regex, int flags) => new Pattern(regex, flags);
		public Matcher matcher(java.lang.CharSequence input) => new Matcher(this, input.ToString());
		public static bool matches(string regex, java.lang.CharSequence input) => compile(regex).matcher(input).matches();
		/// <summary>A pattern that matches the text literally.</summary>
		public static string quote(string s) => Regex.Escape(s);

		/// <summary>A Java replacement string ($n groups, backslash escapes) in .NET's form.</summary>
		internal static string netReplacement(string replacement)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < replacement.Length; i++)
			{
				char c = replacement[i];
				if (c == '\\' && i + 1 < replacement.Length) { c = replacement[++i]; sb.Append(c == '$' ? "$$" : c.ToString()); }
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}

	public sealed class Matcher : java.lang.Object
	{
		private readonly Pattern pattern;
		private readonly string input;
		private Match match;
		internal Matcher(Pattern pattern, string input) { this.pattern = pattern; this.input = input; }
		public bool matches()
		{
			Match m = new Regex(@"\A(?:" + pattern.regex + @")\z", pattern.regex.Options).Match(input);
			match = m.Success ? m : null;
			return m.Success;
		}
		public bool find()
		{
			match = match == null ? pattern.regex.Match(input) : match.NextMatch();
			if (!match.Success) { match = null; return false; }
			return true;
		}
		public string group(int group)
		{
			if (match == null) throw new InvalidOperationException("No match found");
			// A group number past the pattern's groups gives null here, while Java throws
			// IndexOutOfBoundsException.
			Group g = match.Groups[group];
			return g.Success ? g.Value : null;
		}
	}
}

namespace java.util.zip
{
	public class ZipEntry : java.lang.Object
	{
		private readonly string name;
		public ZipEntry(string name) { this.name = name; }
		public virtual string getName() => name;
	}

	/// <summary>Reads the whole zip from its stream, then hands on its entries one by one.</summary>
	public class ZipInputStream : java.io.InputStream
	{
		private readonly java.io.InputStream @in;
		private ZipArchive archive;
		private int index;
		private System.IO.Stream current;
		public ZipInputStream(java.io.InputStream @in) { this.@in = @in; }
		public virtual ZipEntry getNextEntry()
		{
			try
			{
				if (archive == null)
				{
					var ms = new System.IO.MemoryStream();
					java.io.InputStream.copy(@in, ms);
					ms.Position = 0;
					archive = new ZipArchive(ms, ZipArchiveMode.Read);
				}
				current?.Dispose();
				current = null;
				if (index >= archive.Entries.Count) return null;
				ZipArchiveEntry e = archive.Entries[index++];
				current = e.Open();
				return new ZipEntry(e.FullName);
			}
			catch (System.IO.InvalidDataException ex) { throw new ZipException(ex.Message); }
		}
		public override int read()
		{
			byte[] b = new byte[1];
			return read(b, 0, 1) <= 0 ? -1 : b[0];
		}
		public override int read(byte[] b, int off, int len)
		{
			if (current == null) return -1;
			if (len == 0) return 0;
			int n = current.Read(b, off, len);
			return n == 0 ? -1 : n;
		}
		public override void close()
		{
			current?.Dispose();
			archive?.Dispose();
			@in.close();
		}
	}

	public class ZipOutputStream : java.io.OutputStream
	{
		private readonly java.io.OutputStream @out;
		private readonly System.IO.MemoryStream buffer = new System.IO.MemoryStream();
		private readonly ZipArchive archive;
		private System.IO.Stream current;
		public ZipOutputStream(java.io.OutputStream @out)
		{
			this.@out = @out;
			archive = new ZipArchive(buffer, ZipArchiveMode.Create, true);
		}
		public virtual void putNextEntry(ZipEntry e)
		{
			current?.Dispose();
			// A repeated entry name is accepted here, while Java throws ZipException.
			current = archive.CreateEntry(e.getName()).Open();
		}
		public override void write(int b) => current.WriteByte((byte)b);
		public override void write(byte[] b, int off, int len) => current.Write(b, off, len);
		private bool closed;
		public override void close()
		{
			if (closed) return;
			closed = true;
			current?.Dispose();
			archive.Dispose();
			// Nothing reaches the wrapped stream until close, while Java writes each entry as it
			// goes.
			@out.write(buffer.ToArray());
			@out.close();
		}
	}

	public class ZipException : java.io.IOException
	{
		public ZipException(string message) : base(message) { }
	}
}

namespace java.util.logging
{
	/// <summary>Java's logging package; the converted files import it without using a type of it.</summary>
	public abstract class Level { }
}
