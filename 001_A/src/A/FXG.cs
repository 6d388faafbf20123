/*
 * Reads a resource stream into a byte array. It discards three header bytes and reads a flag byte.
 * It returns the remaining bytes, each inverted when bit 0x20 of the inverted flag is set.
 */
namespace A
{
	using System.IO;

	using Android.Content;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Android.OS;
	
	sealed class FXG
	{
		internal static byte[] J(long key, Stream stream)
		{
			for (int i = 1; i < 4; i++)
			{
				int j = stream.ReadByte ();
			}
			ushort k = (ushort)stream.ReadByte ();
			// Example: a stored flag of 0x00 becomes 0xFFFF, so the bytes are inverted; a stored
			// 0x20 leaves them as they are.
			k = (ushort)~k;
			byte[] array = new byte[stream.Length - stream.Position];
			int num = stream.Read (array, 0, array.Length);
			if ((k & 32) != 0)
			{
				int l = 0;
				while (l < array.Length)
				{
					array [l] = (byte)~array [l];
					l++;
				}
			}
			return array;
		}
	}
}
