namespace A
{
	using System;
	using System.Reflection;
	using System.IO;
	using System.Text;

	using Android.Content;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Android.OS;

	sealed class UXG
	{
		internal static byte[] J;
		static UXG()
		{
			if (J == null)
			{
				// The resource name is stored as Base64 and turned into UTF-8 text before the
				// lookup.
				string resourceName = "QXBwbWFjaGluZSQ=";
				byte[] data = System.Convert.FromBase64String (resourceName);
				resourceName = Encoding.UTF8.GetString (data, 0, data.Length);
				Stream stream = Assembly.GetExecutingAssembly ().GetManifestResourceStream (resourceName);
				J = FXG.J (97L, stream);
			}
		}

		internal static string I (int offset)
		{
			int num = 0;
			// The top bits choose the width of the length prefix: 0 means one byte, 10 means two
			// bytes, 11 means four bytes, with the marker bits masked off. Example: 0x81 followed
			// by 0x02 gives 0x0102 = 258 bytes, which is 129 UTF-16 characters.
			if ((UXG.J [offset] & 128) == 0) {
				num = (int)UXG.J [offset];
				offset++;
			} else if ((UXG.J [offset] & 64) == 0) {
				num = (int)((UXG.J [offset] & -129) << 8);
				num |= (int)UXG.J [offset + 1];
				offset += 2;
			} else {
				num = (int)((UXG.J [offset] & -193) << 24);
				num |= (int)UXG.J [offset + 1] << 16;
				num |= (int)UXG.J [offset + 2] << 8;
				num |= (int)UXG.J [offset + 3];
				offset += 4;
			}
			// A length of zero yields an empty string without reading any text bytes.
			if (num < 1) {
				return string.Empty;
			}
			string @string = Encoding.Unicode.GetString (UXG.J, offset, num);
			return @string;
		}
	}
}
