// Stand-in for Mono.Android's Java.Nio.ByteBuffer: bytes with a position and a limit.
using System;

namespace Java.Nio
{
	public partial class ByteBuffer : Java.Lang.Object
	{
		readonly byte[] data;
		int position;
		int limit;

		ByteBuffer(int capacity)
		{
			data = new byte[capacity];
			limit = capacity;
		}

		public static ByteBuffer Allocate(int capacity)
		{
			return new ByteBuffer(capacity);
		}

		public ByteBuffer Position(int newPosition)
		{
			if (newPosition < 0 || newPosition > limit)
				throw new ArgumentException("newPosition > limit: (" + newPosition + " > " + limit + ")");
			position = newPosition;
			return this;
		}

		public ByteBuffer Limit(int newLimit)
		{
			if (newLimit < 0 || newLimit > data.Length)
				throw new ArgumentException("newLimit > capacity: (" + newLimit + " > " + data.Length + ")");
			limit = newLimit;
			position = Math.Min(position, limit);
			return this;
		}

		public ByteBuffer Clear()
		{
			position = 0;
			limit = data.Length;
			return this;
		}

		public ByteBuffer Flip()
		{
			limit = position;
			position = 0;
			return this;
		}

		public ByteBuffer Put(byte[] src, int offset, int length)
		{
			if (length > limit - position)
				throw new BufferOverflowException();
			Array.Copy(src, offset, data, position, length);
			position += length;
			return this;
		}

		public ByteBuffer Get(byte[] dst)
		{
			return Get(dst, 0, dst.Length);
		}

		public ByteBuffer Get(byte[] dst, int offset, int length)
		{
			if (length > limit - position)
				throw new BufferUnderflowException();
			Array.Copy(data, position, dst, offset, length);
			position += length;
			return this;
		}
	}
}
