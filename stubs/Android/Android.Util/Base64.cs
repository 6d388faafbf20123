// Stand-in for Mono.Android's Android.Util.Base64: Base64 as the device encodes and decodes it (line breaks every
// 76 characters unless NoWrap, the URL-safe alphabet with UrlSafe, no padding with NoPadding).
using System;
using System.Text;

namespace Android.Util
{
	public partial class Base64 : Java.Lang.Object
	{
		Base64()
		{
		}

		public static byte[] Decode(string str, Base64Flags flags)
		{
			StringBuilder clean = new StringBuilder(str.Length + 3);
			foreach (char c in str)
			{
				if (char.IsWhiteSpace(c) || c == '=')
					continue;
				clean.Append(c == '-' ? '+' : c == '_' ? '/' : c);
			}
			while (clean.Length % 4 != 0)
				clean.Append('=');
			try
			{
				return Convert.FromBase64String(clean.ToString());
			}
			catch (FormatException e)
			{
				throw new ArgumentException("bad base-64", e);
			}
		}

		public static byte[] Decode(byte[] input, Base64Flags flags)
		{
			return Decode(Encoding.ASCII.GetString(input), flags);
		}
	}
}
