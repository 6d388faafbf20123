// Stand-in for Mono.Android's Android.Media.MediaCodec: this machine has no codecs, so asking for a decoder fails
// with an IOException, as on a device that has none for the type; no codec can be had.
using System;

namespace Android.Media
{
	public sealed partial class MediaCodec : Java.Lang.Object
	{
		MediaCodec()
		{
		}

		public static MediaCodec CreateDecoderByType(string type)
		{
			throw new Java.IO.IOException("No decoder for " + type);
		}

		static Exception NoCodec()
		{
			return new Java.Lang.IllegalStateException("There is no codec here");
		}

		public MediaFormat OutputFormat
		{
			get { throw NoCodec(); }
		}

		public void Configure(MediaFormat format, Java.Lang.Object surface, MediaCrypto crypto, MediaCodecConfigFlags flags) { throw NoCodec(); }
		public void Start() { throw NoCodec(); }
		public void Stop() { throw NoCodec(); }
		public void Release() { throw NoCodec(); }
		public Java.Nio.ByteBuffer[] GetInputBuffers() { throw NoCodec(); }
		public Java.Nio.ByteBuffer[] GetOutputBuffers() { throw NoCodec(); }
		public int DequeueInputBuffer(long timeoutUs) { throw NoCodec(); }
		public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, MediaCodecBufferFlags flags) { throw NoCodec(); }
		public int DequeueOutputBuffer(BufferInfo info, long timeoutUs) { throw NoCodec(); }
		public void ReleaseOutputBuffer(int index, bool render) { throw NoCodec(); }

		public sealed partial class BufferInfo : Java.Lang.Object
		{
			public int Offset { get; set; }

			public int Size { get; set; }


			public MediaCodecBufferFlags Flags { get; set; }
		}
	}
}
