// Stand-in for Mono.Android's Android.Media.MediaCodec: a device's MP3 decoder ("audio/mpeg"), decoding with NLayer to
// 16-bit PCM; asking for a decoder of another type fails with an IOException, as on a device that has none for it. It
// has one input and one output buffer: a queued input frame is decoded at once into the output buffer, which takes no
// further input until it is released.
using System;
using NLayer;

namespace Android.Media
{
	public sealed partial class MediaCodec : Java.Lang.Object
	{
		/// <summary>MediaCodec.INFO_TRY_AGAIN_LATER: no buffer within the timeout.</summary>
		const int TryAgainLater = -1;

		readonly MpegFrameDecoder decoder = new MpegFrameDecoder();
		readonly Java.Nio.ByteBuffer[] inputs = { Java.Nio.ByteBuffer.Allocate(8192) };
		readonly Java.Nio.ByteBuffer[] outputs = { Java.Nio.ByteBuffer.Allocate(1152 * 2 * 2) };
		readonly float[] samples = new float[1152 * 2];
		MediaFormat format;
		BufferInfo output;

		MediaCodec()
		{
		}

		public static MediaCodec CreateDecoderByType(string type)
		{
			if (type != "audio/mpeg")
				throw new Java.IO.IOException("No decoder for " + type);
			return new MediaCodec();
		}

		/// <summary>The decoded audio: raw PCM at the input's rate and channels.</summary>
		public MediaFormat OutputFormat
		{
			get
			{
				var pcm = new MediaFormat();
				pcm.SetString(MediaFormat.KeyMime, "audio/raw");
				pcm.SetInteger(MediaFormat.KeySampleRate, format.GetInteger(MediaFormat.KeySampleRate));
				pcm.SetInteger(MediaFormat.KeyChannelCount, format.GetInteger(MediaFormat.KeyChannelCount));
				return pcm;
			}
		}

		public void Configure(MediaFormat format, Java.Lang.Object surface, MediaCrypto crypto, MediaCodecConfigFlags flags)
		{
			this.format = format;
		}

		public void Start()
		{
			if (format == null)
				throw new Java.Lang.IllegalStateException("The codec is not configured");
		}

		public void Stop()
		{
			output = null;
			decoder.Reset();
		}

		public void Release()
		{
			Stop();
			format = null;
		}

		public Java.Nio.ByteBuffer[] GetInputBuffers()
		{
			return inputs;
		}

		public Java.Nio.ByteBuffer[] GetOutputBuffers()
		{
			return outputs;
		}

		public int DequeueInputBuffer(long timeoutUs)
		{
			return output == null ? 0 : TryAgainLater;
		}

		/// <summary>Decodes the frame in the input buffer into the output buffer (an empty input ends the stream).</summary>
		public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, MediaCodecBufferFlags flags)
		{
			var data = new byte[size];
			inputs[index].Position(offset).Get(data, 0, size);
			var frame = Mp3Frame.From(data);
			int count = 0;
			try
			{
				if (frame != null)
					count = decoder.DecodeFrame(frame, samples, 0);
			}
			catch (Exception e) when (e is System.IO.InvalidDataException || e is System.IO.EndOfStreamException)
			{
				decoder.Reset();
			}
			var pcm = new byte[count * 2];
			for (int i = 0; i < count; i++)
				BitConverter.TryWriteBytes(pcm.AsSpan(i * 2), (short)Math.Clamp(samples[i] * 32767f, short.MinValue, short.MaxValue));
			outputs[0].Clear().Put(pcm, 0, pcm.Length).Flip();
			output = new BufferInfo { Offset = 0, Size = pcm.Length, Flags = flags & MediaCodecBufferFlags.EndOfStream };
		}

		public int DequeueOutputBuffer(BufferInfo info, long timeoutUs)
		{
			if (output == null)
				return TryAgainLater;
			info.Offset = output.Offset;
			info.Size = output.Size;
			info.Flags = output.Flags;
			return 0;
		}

		public void ReleaseOutputBuffer(int index, bool render)
		{
			output = null;
		}

		public sealed partial class BufferInfo : Java.Lang.Object
		{
			public int Offset { get; set; }

			public int Size { get; set; }


			public MediaCodecBufferFlags Flags { get; set; }
		}
	}
}
