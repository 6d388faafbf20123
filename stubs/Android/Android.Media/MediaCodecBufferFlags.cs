// Stand-in for Mono.Android's Android.Media.MediaCodecBufferFlags.
using System;

namespace Android.Media
{
	[Flags]
	public enum MediaCodecBufferFlags
	{
		None = 0,
		EndOfStream = 4,
	}
}
