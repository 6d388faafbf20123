// Stand-in for Mono.Android's Android.Util.Base64Flags: how Base64 encodes and decodes.
using System;

namespace Android.Util
{
	[Flags]
	public enum Base64Flags
	{
		Default = 0,
		NoPadding = 1,
		NoWrap = 2,
		Crlf = 4,
		UrlSafe = 8,
		NoClose = 16,
	}
}
