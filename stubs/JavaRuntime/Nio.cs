// Stand-in for java.nio of the Java class library: heap byte buffers, big-endian unless ordered otherwise.
using System;
using System.Buffers.Binary;

namespace java.nio
{
	public sealed class ByteOrder : java.lang.Object
	{
		public static readonly ByteOrder LITTLE_ENDIAN = new ByteOrder();
		private ByteOrder() { }
	}

	public abstract class ByteBuffer : java.lang.Object
	{
		private readonly byte[] data;
		private int position;
		private bool little;

		private protected ByteBuffer(int capacity) { data = new byte[capacity]; }
		public static ByteBuffer allocate(int capacity) => new Heap(capacity);

		public byte[] array() => data;
		public ByteBuffer clear() { position = 0; return this; }
		public ByteBuffer rewind() { position = 0; return this; }
		public ByteBuffer order(ByteOrder bo) { little = bo == ByteOrder.LITTLE_ENDIAN; return this; }

		private Span<byte> at(int index, int n)
		{
			// No limit is kept, so capacity is the only bound, and any access past it throws
			// IndexOutOfRangeException, unlike Java, which throws BufferUnderflowException or
			// BufferOverflowException for relative access and IndexOutOfBoundsException for
			// absolute access.
			if (index < 0 || index + n > data.Length) throw new IndexOutOfRangeException("BufferUnderflowException");
			return data.AsSpan(index, n);
		}
		private Span<byte> next(int n) { Span<byte> s = at(position, n); position += n; return s; }

		public abstract byte get();
		public abstract byte get(int index);
		public abstract short getShort();
		public abstract int getInt();
		public abstract int getInt(int index);
		public abstract float getFloat();
		public abstract double getDouble();
		public abstract ByteBuffer putInt(int value);

		public ByteBuffer put(byte[] src)
		{
			src.CopyTo(next(src.Length));
			return this;
		}

		private sealed class Heap : ByteBuffer
		{
			internal Heap(int capacity) : base(capacity) { }
			public override byte get() => next(1)[0];
			public override byte get(int index) => at(index, 1)[0];
			public override short getShort() { var s = next(2); return little ? BinaryPrimitives.ReadInt16LittleEndian(s) : BinaryPrimitives.ReadInt16BigEndian(s); }
			public override int getInt() => readInt(next(4));
			public override int getInt(int index) => readInt(at(index, 4));
			private int readInt(Span<byte> s) => little ? BinaryPrimitives.ReadInt32LittleEndian(s) : BinaryPrimitives.ReadInt32BigEndian(s);
			public override float getFloat() { var s = next(4); return little ? BinaryPrimitives.ReadSingleLittleEndian(s) : BinaryPrimitives.ReadSingleBigEndian(s); }
			public override double getDouble() { var s = next(8); return little ? BinaryPrimitives.ReadDoubleLittleEndian(s) : BinaryPrimitives.ReadDoubleBigEndian(s); }
			public override ByteBuffer putInt(int value)
			{
				var s = next(4);
				if (little) BinaryPrimitives.WriteInt32LittleEndian(s, value); else BinaryPrimitives.WriteInt32BigEndian(s, value);
				return this;
			}
		}
	}
}

namespace java.nio.channels
{
	/// <summary>Java's channel package; the converted files import it without using a type of it.</summary>
	public abstract class Channel { }
}

namespace java.nio.charset
{
	/// <summary>Java's charset package; the converted files import it without using a type of it.</summary>
	public abstract class Charset { }
}
