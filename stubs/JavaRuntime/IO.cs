// Stand-in for java.io of the Java class library. Paths take '\' as well as '/' as a separator.
using System;
using System.IO;
using System.Text;

namespace java.io
{
	/// <summary>IKVM's value type for the Serializable interface.</summary>
	public struct Serializable
	{
		public interface __Interface { }
		private readonly object value;
		private Serializable(object value) { this.value = value; }
		public static Serializable Cast(object o) => new Serializable(o);
	}

	public class IOException : java.lang.Exception
	{
		public IOException() { }
		public IOException(string message) : base(message) { }
	}
	public class FileNotFoundException : IOException { public FileNotFoundException(string message) : base(message) { } }
	public class InvalidClassException : IOException
	{
		public InvalidClassException(string message) : base(message) { }
	}

	public class EOFException : IOException
	{
		public EOFException() { }
		public EOFException(string message) : base(message) { }
	}

	internal static class Io
	{
		internal static string path(string name) => name.Replace('\\', '/');

		/// <summary>Runs a file operation and throws what Java would throw for its failure.</summary>
		internal static T run<T>(Func<T> f)
		{
			try { return f(); }
			catch (System.IO.FileNotFoundException e) { throw new FileNotFoundException(e.Message); }
			catch (DirectoryNotFoundException e) { throw new FileNotFoundException(e.Message); }
			catch (UnauthorizedAccessException e) { throw new FileNotFoundException(e.Message); }
			catch (System.IO.IOException e) { throw new IOException(e.Message); }
		}
	}

	public class File : java.lang.Object
	{
		/// <summary>
		/// Fixed to "/" here, whereas Java gives the platform's separator, which is "\" on Windows.
		/// </summary>
		public static readonly string separator = "/";
		private readonly string path;
		public File(string pathname) { path = Io.path(pathname); }
		public virtual bool exists() => System.IO.File.Exists(path) || Directory.Exists(path);
		public virtual bool delete()
		{
			try
			{
				if (System.IO.File.Exists(path)) { System.IO.File.Delete(path); return true; }
				if (Directory.Exists(path)) { Directory.Delete(path); return true; }
			}
			catch (System.Exception) { }
			return false;
		}
		public virtual bool mkdirs()
		{
			if (Directory.Exists(path)) return false;
			try { Directory.CreateDirectory(path); return true; } catch (System.Exception) { return false; }
		}
		public virtual string getName() => path.Substring(path.LastIndexOf('/') + 1);
		public virtual string getParent()
		{
			int i = path.LastIndexOf('/');
			return i < 0 ? null : i == 0 ? "/" : path.Substring(0, i);
		}
		public virtual File getParentFile() => getParent() == null ? null : new File(getParent());
		public virtual string getAbsolutePath() => Path.GetFullPath(path.Length == 0 ? "." : path);
		public virtual File getAbsoluteFile() => new File(getAbsolutePath());
		internal string getPath() => path;
		public override string toString() => path;
	}

	public abstract class InputStream : java.lang.Object
	{
		public abstract int read();
		public virtual int read(byte[] b) => read(b, 0, b.Length);
		/// <summary>
		/// Java's InputStream returns the count already read when a read() after the first byte
		/// throws IOException. Here that exception propagates, and the count read so far is not
		/// returned.
		/// </summary>
		public virtual int read(byte[] b, int off, int len)
		{
			if (len == 0) return 0;
			int c = read();
			if (c < 0) return -1;
			b[off] = (byte)c;
			int i = 1;
			for (; i < len; i++)
			{
				c = read();
				if (c < 0) break;
				b[off + i] = (byte)c;
			}
			return i;
		}
		public virtual long skip(long n)
		{
			long i = 0;
			while (i < n && read() >= 0) i++;
			return i;
		}
		public virtual void close() { }

		internal static void copy(InputStream @in, Stream to)
		{
			byte[] buf = new byte[8192];
			int n;
			while ((n = @in.read(buf, 0, buf.Length)) > 0) to.Write(buf, 0, n);
		}

		/// <summary>This stream as a .NET stream, for readers.</summary>
		internal virtual Stream stream() => new Adapter(this);

		private sealed class Adapter : Stream
		{
			private readonly InputStream @in;
			internal Adapter(InputStream @in) { this.@in = @in; }
			public override int Read(byte[] buffer, int offset, int count) { int n = @in.read(buffer, offset, count); return n < 0 ? 0 : n; }
			public override bool CanRead => true;
			public override bool CanSeek => false;
			public override bool CanWrite => false;
			public override long Length => throw new NotSupportedException();
			public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
			public override void Flush() { }
			public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
			public override void SetLength(long value) => throw new NotSupportedException();
			public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
			protected override void Dispose(bool disposing) { if (disposing) @in.close(); }
		}
	}

	public class FileInputStream : InputStream
	{
		private readonly FileStream fs;
		public FileInputStream(string name)
		{
			fs = Io.run(() => new FileStream(Io.path(name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
		}
		public FileInputStream(File file) : this(file.getPath()) { }
		public override int read() => Io.run(() => fs.ReadByte());
		public override int read(byte[] b, int off, int len)
		{
			if (len == 0) return 0;
			int n = Io.run(() => fs.Read(b, off, len));
			return n == 0 ? -1 : n;
		}
		public override long skip(long n)
		{
			// Clamps at the end of the file and never moves backwards for a negative n. Java's
			// FileInputStream.skip may go past the end and tries to skip back for a negative n.
			long to = global::System.Math.Min(fs.Length, fs.Position + global::System.Math.Max(0, n));
			long skipped = to - fs.Position;
			fs.Position = to;
			return skipped;
		}
		/// <summary>
		/// Reading after close throws .NET's ObjectDisposedException, which Io.run does not map.
		/// Java throws IOException in that case.
		/// </summary>
		public override void close() => fs.Dispose();
		internal override Stream stream() => fs;
	}

	public class BufferedInputStream : InputStream
	{
		private readonly BufferedStream bs;
		private readonly InputStream @in;
		public BufferedInputStream(InputStream @in) { this.@in = @in; bs = new BufferedStream(@in.stream()); }
		public override int read() => Io.run(() => bs.ReadByte());
		public override int read(byte[] b, int off, int len)
		{
			if (len == 0) return 0;
			int n = Io.run(() => bs.Read(b, off, len));
			return n == 0 ? -1 : n;
		}
		public override void close() => @in.close();
	}

	public abstract class OutputStream : java.lang.Object
	{
		public abstract void write(int b);
		public virtual void write(byte[] b) => write(b, 0, b.Length);
		public virtual void write(byte[] b, int off, int len)
		{
			for (int i = 0; i < len; i++) write(b[off + i]);
		}
		public virtual void flush() { }
		public virtual void close() { }
	}

	public class FileOutputStream : OutputStream
	{
		private readonly FileStream fs;
		public FileOutputStream(string name) : this(name, false) { }
		public FileOutputStream(File file) : this(file.getPath(), false) { }
		public FileOutputStream(string name, bool append)
		{
			fs = Io.run(() => new FileStream(Io.path(name), append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
		}
		public override void write(int b) => Io.run(() => { fs.WriteByte((byte)b); return 0; });
		public override void write(byte[] b, int off, int len) => Io.run(() => { fs.Write(b, off, len); return 0; });
		public override void flush() => Io.run(() => { fs.Flush(); return 0; });
		public override void close() => fs.Dispose();
	}

	public class ByteArrayOutputStream : OutputStream
	{
		private readonly MemoryStream ms = new MemoryStream();
		public override void write(int b) => ms.WriteByte((byte)b);
		public override void write(byte[] b, int off, int len) => ms.Write(b, off, len);
		public virtual byte[] toByteArray() => ms.ToArray();
	}

	/// <summary>Writes numbers big-endian, as Java's DataOutput.</summary>
	public class DataOutputStream : OutputStream
	{
		private readonly OutputStream @out;
		public DataOutputStream(OutputStream @out) { this.@out = @out; }
		public override void write(int b) => @out.write(b);
		public override void write(byte[] b, int off, int len) => @out.write(b, off, len);
		public void writeInt(int v) => write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		public override void flush() => @out.flush();
		public override void close() { flush(); @out.close(); }
	}

	public class PrintStream : OutputStream
	{
		private readonly Func<TextWriter> console;
		private TextWriter writer => console();
		internal PrintStream(Func<TextWriter> console) { this.console = console; }
		/// <summary>
		/// Java's PrintStream passes b on as a raw byte. Here it becomes the char of that value, so
		/// the bytes of a multibyte sequence such as MS932 text come out as separate characters.
		/// </summary>
		public override void write(int b) => writer.Write((char)b);
		public virtual void print(string x) => writer.Write(x ?? "null");
		public virtual void println(string x) => writer.WriteLine(x ?? "null");
		public virtual void println(long x) => writer.WriteLine(x);
		public virtual void println(object x) => writer.WriteLine(x == null ? "null" : x.ToString());
		public override void flush() => writer.Flush();
	}

	/// <summary>Reads and writes numbers big-endian, as Java's DataInput and DataOutput.</summary>
	public class RandomAccessFile : java.lang.Object
	{
		private readonly FileStream fs;
		public RandomAccessFile(string name, string mode)
		{
			// Any mode other than "r" opens for reading and writing. Java's RandomAccessFile
			// accepts only r, rw, rws and rwd and throws IllegalArgumentException for any other
			// mode.
			fs = Io.run(() => mode == "r"
				? new FileStream(Io.path(name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
				: new FileStream(Io.path(name), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite));
		}
		public RandomAccessFile(File file, string mode) : this(file.getPath(), mode) { }
		public virtual int read(byte[] b, int off, int len)
		{
			if (len == 0) return 0;
			int n = Io.run(() => fs.Read(b, off, len));
			return n == 0 ? -1 : n;
		}
		private byte[] readFully(int n)
		{
			byte[] b = new byte[n];
			int got = 0;
			while (got < n)
			{
				int r = read(b, got, n - got);
				if (r < 0) throw new EOFException();
				got += r;
			}
			return b;
		}
		private long readBig(int n)
		{
			long v = 0;
			foreach (byte x in readFully(n)) v = (v << 8) | x;
			return v;
		}
		public byte readByte() => readFully(1)[0];
		public short readShort() => (short)readBig(2);
		public int readInt() => (int)readBig(4);
		public long readLong() => readBig(8);
		/// <summary>Bytes as Latin-1 characters up to a line end.</summary>
		public string readLine()
		{
			var sb = new StringBuilder();
			int c;
			bool any = false;
			while ((c = fs.ReadByte()) >= 0)
			{
				any = true;
				if (c == '\n') break;
				if (c == '\r')
				{
					long p = fs.Position;
					if (fs.ReadByte() != '\n') fs.Position = p;
					break;
				}
				sb.Append((char)c);
			}
			return any ? sb.ToString() : null;
		}
		public virtual void write(byte[] b, int off, int len) => Io.run(() => { fs.Write(b, off, len); return 0; });
		public virtual long getFilePointer() => fs.Position;
		public virtual long length() => fs.Length;
		/// <summary>
		/// A negative pos throws ArgumentOutOfRangeException from FileStream, not the IOException
		/// that Java's seek throws.
		/// </summary>
		public virtual void seek(long pos) => fs.Position = pos;
		public virtual void close() => fs.Dispose();
	}

	public abstract class Reader : java.lang.Object
	{
		internal TextReader reader;
		public virtual void close() => reader.Dispose();
	}

	public class InputStreamReader : Reader
	{
		public InputStreamReader(InputStream @in) { reader = new StreamReader(@in.stream(), java.lang.JavaFormat.DefaultCharset, false); }
		internal InputStreamReader() { }
	}

	public class FileReader : InputStreamReader
	{
		public FileReader(string fileName) : base(new FileInputStream(fileName)) { }
		public FileReader(File file) : base(new FileInputStream(file)) { }
	}

	public class BufferedReader : Reader
	{
		public BufferedReader(Reader @in) { reader = @in.reader; }
		public virtual string readLine() => Io.run(() => reader.ReadLine());
	}

	public abstract class Writer : java.lang.Object
	{
		internal TextWriter writer;
		public virtual void write(string str) => Io.run(() => { writer.Write(str); return 0; });
		public virtual void flush() => writer.Flush();
		public virtual void close() => writer.Dispose();
	}

	public class FileWriter : Writer
	{
		public FileWriter(string fileName)
		{
			writer = Io.run(() => new StreamWriter(new FileStream(Io.path(fileName), FileMode.Create, FileAccess.Write), java.lang.JavaFormat.DefaultCharset));
		}
		public override void close() => base.close();
	}

	public class BufferedWriter : Writer
	{
		public BufferedWriter(Writer @out) { writer = @out.writer; }
		public virtual void newLine() => write(java.lang.JavaFormat.LineSeparator);
		public override void close() => base.close();
	}
}
