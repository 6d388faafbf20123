// Stand-in for Mono.Android's Android.Media.MediaExtractor: this machine has no media extractors, so a data
// source cannot be opened (an IOException, as on a device for a format it cannot read) and there are no tracks.
using System;
using System.Collections.Generic;

namespace Android.Media
{
	public sealed partial class MediaExtractor : Java.Lang.Object
	{
		public MediaExtractor()
		{
		}

		public int TrackCount
		{
			get { return 0; }
		}

		/// <summary>The time of the current sample; -1 as there is none.</summary>
		public long SampleTime
		{
			get { return -1; }
		}

		public void SetDataSource(string path)
		{
			throw new Java.IO.IOException("Failed to instantiate extractor for " + path);
		}

		public void SetDataSource(string path, IDictionary<string, string> headers)
		{
			SetDataSource(path);
		}

		public MediaFormat GetTrackFormat(int index)
		{
			throw new ArgumentOutOfRangeException(nameof(index), "no track " + index);
		}

		public void SelectTrack(int index)
		{
			throw new ArgumentOutOfRangeException(nameof(index), "no track " + index);
		}

		/// <summary>No sample is left: -1.</summary>
		public int ReadSampleData(Java.Nio.ByteBuffer byteBuf, int offset)
		{
			return -1;
		}

		public bool Advance()
		{
			return false;
		}

		public void SeekTo(long timeUs, MediaExtractorSeekTo mode)
		{
		}

		public void Release()
		{
		}
	}
}
