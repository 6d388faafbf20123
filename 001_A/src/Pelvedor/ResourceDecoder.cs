/*
 * Skips three bytes, reads a fourth as a flag and inverts it, then returns the remaining bytes.
 * Each returned byte is bitwise inverted when the inverted flag has its 32 bit set. Stream.Length
 * needs a seekable stream.
 */
using System.IO;

namespace Pelvedor
{
	sealed class ResourceDecoder
	{
		internal static byte[] Decode(long key, Stream stream)
		{
			for (int skipped = 1; skipped < 4; skipped++)
			{
				stream.ReadByte();
			}

			ushort flags = (ushort)stream.ReadByte();
			flags = (ushort)~flags;

			byte[] data = new byte[stream.Length - stream.Position];
			stream.Read(data, 0, data.Length);

			if ((flags & 32) != 0)
			{
				for (int index = 0; index < data.Length; index++)
				{
					data[index] = (byte)~data[index];
				}
			}

			return data;
		}
	}
}
