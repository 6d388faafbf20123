// Stand-in for Mono.Android's Android.Media.MediaCodecConfigFlags.
using System;

namespace Android.Media
{
	[Flags]
	public enum MediaCodecConfigFlags
	{
		None = 0,
	}
}
