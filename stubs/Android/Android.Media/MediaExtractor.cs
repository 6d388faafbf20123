// Stand-in for Mono.Android's Android.Media.MediaExtractor: the MP3 extractor of a device. It opens a file, or an http(s)
// address (with the given headers, through the device's proxy), and gives its one track ("audio/mpeg") frame by frame as
// samples, read from the source as they are needed, as from the network; a source in which it finds no MP3 frame cannot
// be opened (an IOException, as on a device for a format it cannot read). Seeks go forward only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace Android.Media
{
	public sealed partial class MediaExtractor : Java.Lang.Object
	{
		static readonly HttpClient Http = new HttpClient();

		System.IO.Stream source;
		MediaFormat format;
		Mp3Frame frame;
		long time;

		public MediaExtractor()
		{
		}

		public int TrackCount
		{
			get { return format == null ? 0 : 1; }
		}

		/// <summary>The time of the current sample in microseconds; -1 when there is none.</summary>
		public long SampleTime
		{
			get { return frame == null ? -1 : time; }
		}

		public void SetDataSource(string path)
		{
			SetDataSource(path, null);
		}

		public void SetDataSource(string path, IDictionary<string, string> headers)
		{
			long length;
			if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				var request = new HttpRequestMessage(HttpMethod.Get, path);
				foreach (var header in headers ?? new Dictionary<string, string>())
					request.Headers.TryAddWithoutValidation(header.Key, header.Value);
				var response = Http.Send(request, HttpCompletionOption.ResponseHeadersRead);
				if (!response.IsSuccessStatusCode)
					throw new Java.IO.IOException("Failed to instantiate extractor for " + path + ": " + (int)response.StatusCode);
				source = response.Content.ReadAsStream();
				length = response.Content.Headers.ContentLength ?? -1;
			}
			else
			{
				source = File.OpenRead(path);
				length = source.Length;
			}
			frame = Mp3Frame.Read(source);
			if (frame == null)
				throw new Java.IO.IOException("Failed to instantiate extractor for " + path);
			format = new MediaFormat();
			format.SetString(MediaFormat.KeyMime, "audio/mpeg");
			format.SetInteger(MediaFormat.KeySampleRate, frame.SampleRate);
			format.SetInteger(MediaFormat.KeyChannelCount, frame.Channels);
			format.SetInteger(MediaFormat.KeyBitRate, frame.BitRate);
			// As a device's MP3 extractor, a source of known length has the duration that its bit rate gives.
			if (length > 0)
				format.SetLong(MediaFormat.KeyDuration, length * 8000000 / frame.BitRate);
		}

		public MediaFormat GetTrackFormat(int index)
		{
			if (index >= TrackCount)
				throw new ArgumentOutOfRangeException(nameof(index), "no track " + index);
			return format;
		}

		public void SelectTrack(int index)
		{
			GetTrackFormat(index);
		}

		/// <summary>Puts the current sample (a frame) into the buffer at the offset and returns its size; -1 when none is left.</summary>
		public int ReadSampleData(Java.Nio.ByteBuffer byteBuf, int offset)
		{
			if (frame == null)
				return -1;
			byteBuf.Clear().Position(offset);
			byteBuf.Put(frame.Data, 0, frame.Data.Length).Flip().Position(offset);
			return frame.Data.Length;
		}

		public bool Advance()
		{
			if (frame == null)
				return false;
			time += frame.SampleCount * 1000000L / frame.SampleRate;
			frame = Mp3Frame.Read(source);
			return frame != null;
		}

		public void SeekTo(long timeUs, MediaExtractorSeekTo mode)
		{
			while (frame != null && time + frame.SampleCount * 1000000L / frame.SampleRate <= timeUs)
				Advance();
		}

		public void Release()
		{
			source?.Dispose();
			source = null;
			frame = null;
		}
	}
}
