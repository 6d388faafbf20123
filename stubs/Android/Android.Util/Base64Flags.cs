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
		UrlSafe = 8,
	}
}
