// No Android type: one MPEG audio frame (MP3) as the stand-ins' MediaExtractor finds it in a stream and their MediaCodec
// hands it to NLayer's frame decoder (NLayer.IMpegFrame over the frame's bytes).
using System;
using System.IO;
using NLayer;

namespace Android.Media
{
	internal sealed class Mp3Frame : IMpegFrame
	{
		static readonly int[][] BitRates =
		{
			new[] { 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },
			new[] { 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },
			new[] { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },
			new[] { 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },
			new[] { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 },
		};

		static readonly int[] SampleRates = { 44100, 48000, 32000 };

		int readOffset, bitsRead;
		ulong bitBucket;

		Mp3Frame(byte[] data)
		{
			Data = data;
			Reset();
		}

		/// <summary>The frame's bytes, its header first.</summary>
		internal byte[] Data { get; }

		/// <summary>The frame in the bytes (a sample that the extractor gave), or null where they start with no frame header.</summary>
		internal static Mp3Frame From(byte[] data)
		{
			return data.Length >= 4 && Length(data) > 0 ? new Mp3Frame(data) : null;
		}

		/// <summary>The next frame of the stream, past ID3v2 tags and bytes that are no frame; null at its end.</summary>
		internal static Mp3Frame Read(System.IO.Stream stream)
		{
			var head = new byte[10];
			if (!Fill(stream, head, 0, 4))
				return null;
			while (true)
			{
				if (head[0] == 'I' && head[1] == 'D' && head[2] == '3')
				{
					if (!Fill(stream, head, 4, 6))
						return null;
					int size = (head[6] << 21 | head[7] << 14 | head[8] << 7 | head[9]) + ((head[5] & 0x10) != 0 ? 10 : 0);
					if (!Fill(stream, new byte[size], 0, size) || !Fill(stream, head, 0, 4))
						return null;
					continue;
				}
				int length = Length(head);
				if (length > 0)
				{
					var data = new byte[length];
					Array.Copy(head, data, 4);
					return Fill(stream, data, 4, length - 4) ? new Mp3Frame(data) : null;
				}
				Array.Copy(head, 1, head, 0, 3);
				if (!Fill(stream, head, 3, 1))
					return null;
			}
		}

		static bool Fill(System.IO.Stream stream, byte[] buffer, int offset, int count)
		{
			return stream.ReadAtLeast(buffer.AsSpan(offset, count), count, false) == count;
		}

		/// <summary>The length of the frame whose header the bytes start with; 0 where they start with none.</summary>
		static int Length(byte[] h)
		{
			int version = h[1] >> 3 & 3, layer = h[1] >> 1 & 3, bitRate = h[2] >> 4, rate = h[2] >> 2 & 3;
			if (h[0] != 0xFF || (h[1] & 0xE0) != 0xE0 || version == 1 || layer == 0 || bitRate == 0 || bitRate == 15 || rate == 3)
				return 0;
			var frame = new Mp3Frame(new byte[] { h[0], h[1], h[2], h[3] });
			int padding = h[2] >> 1 & 1;
			if (frame.Layer == MpegLayer.LayerI)
				return (12 * frame.BitRate / frame.SampleRate + padding) * 4;
			return frame.SampleCount / 8 * frame.BitRate / frame.SampleRate + padding;
		}

		public MpegVersion Version
		{
			get { return (Data[1] >> 3 & 3) == 3 ? MpegVersion.Version1 : (Data[1] >> 3 & 3) == 2 ? MpegVersion.Version2 : MpegVersion.Version25; }
		}

		public MpegLayer Layer
		{
			get { return (Data[1] >> 1 & 3) == 3 ? MpegLayer.LayerI : (Data[1] >> 1 & 3) == 2 ? MpegLayer.LayerII : MpegLayer.LayerIII; }
		}

		public int SampleRateIndex
		{
			get { return Data[2] >> 2 & 3; }
		}

		public int SampleRate
		{
			get { return SampleRates[SampleRateIndex] / (Version == MpegVersion.Version1 ? 1 : Version == MpegVersion.Version2 ? 2 : 4); }
		}

		public int BitRateIndex
		{
			get { return Data[2] >> 4; }
		}

		/// <summary>In bits a second.</summary>
		public int BitRate
		{
			get
			{
				int table = Version == MpegVersion.Version1 ? (int)Layer - 1 : Layer == MpegLayer.LayerI ? 3 : 4;
				return BitRates[table][BitRateIndex] * 1000;
			}
		}

		public int FrameLength
		{
			get { return Data.Length; }
		}

		public int SampleCount
		{
			get { return Layer == MpegLayer.LayerI ? 384 : Layer == MpegLayer.LayerIII && Version != MpegVersion.Version1 ? 576 : 1152; }
		}

		public MpegChannelMode ChannelMode
		{
			get { return (MpegChannelMode)(Data[3] >> 6); }
		}

		internal int Channels
		{
			get { return ChannelMode == MpegChannelMode.Mono ? 1 : 2; }
		}

		public int ChannelModeExtension
		{
			get { return Data[3] >> 4 & 3; }
		}

		public bool IsCopyrighted
		{
			get { return (Data[3] & 8) != 0; }
		}

		public bool HasCrc
		{
			get { return (Data[1] & 1) == 0; }
		}

		public bool IsCorrupted
		{
			get { return false; }
		}

		public void Reset()
		{
			readOffset = HasCrc ? 6 : 4;
			bitsRead = 0;
		}

		public int ReadBits(int bitCount)
		{
			while (bitsRead < bitCount)
			{
				if (readOffset >= Data.Length)
					throw new EndOfStreamException();
				bitBucket = bitBucket << 8 | Data[readOffset++];
				bitsRead += 8;
			}
			bitsRead -= bitCount;
			return (int)(bitBucket >> bitsRead & ((1UL << bitCount) - 1));
		}
	}
}
