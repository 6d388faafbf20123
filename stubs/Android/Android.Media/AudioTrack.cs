// Stand-in for Mono.Android's Android.Media.AudioTrack: 16-bit PCM output. This machine has no sound output, so
// written data is dropped, but Write takes as long as playing it would, as a device's full buffer makes it.
using System;
using System.Diagnostics;
using System.Threading;

namespace Android.Media
{
	public partial class AudioTrack : Java.Lang.Object
	{
		readonly int bytesPerSecond;
		readonly Stopwatch clock = new Stopwatch();
		long bytesPlayed;

		public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
		{
			bytesPerSecond = sampleRateInHz * (channelConfig == ChannelOut.Stereo ? 2 : 1) * 2;
		}

		public PlayState PlayState { get; private set; } = PlayState.Stopped;

		/// <summary>The smallest buffer for the format: a tenth of a second of audio.</summary>
		public static int GetMinBufferSize(int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat)
		{
			return Math.Max(2, sampleRateInHz * (channelConfig == ChannelOut.Stereo ? 2 : 1) * 2 / 10);
		}

		public void Play()
		{
			PlayState = PlayState.Playing;
			clock.Start();
		}

		public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
		{
			if (PlayState == PlayState.Playing && bytesPerSecond > 0)
			{
				bytesPlayed += sizeInBytes;
				var ahead = bytesPlayed * 1000 / bytesPerSecond - clock.ElapsedMilliseconds;
				if (ahead > 0)
					Thread.Sleep((int)Math.Min(ahead, int.MaxValue));
			}
			return sizeInBytes;
		}

		public void Flush()
		{
			bytesPlayed = clock.ElapsedMilliseconds * bytesPerSecond / 1000;
		}

		public void SetPlaybackPositionUpdateListener(IOnPlaybackPositionUpdateListener listener)
		{
		}

		public void Release()
		{
			PlayState = PlayState.Stopped;
			clock.Stop();
		}

		public partial interface IOnPlaybackPositionUpdateListener : Android.Runtime.IJavaObject
		{
		}
	}
}
