// Stand-in for Mono.Android's Android.Media.MediaFormat: the keys and values that describe a media track.
using System.Collections.Generic;

namespace Android.Media
{
	public sealed partial class MediaFormat : Java.Lang.Object
	{
		public const string KeyBitRate = "bitrate";
		public const string KeyChannelCount = "channel-count";
		public const string KeyDuration = "durationUs";
		public const string KeyMime = "mime";
		public const string KeySampleRate = "sample-rate";

		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public MediaFormat()
		{
		}

		public bool ContainsKey(string name)
		{
			return values.ContainsKey(name);
		}

		T Get<T>(string name)
		{
			if (!values.TryGetValue(name, out var v))
				throw new Java.Lang.NullPointerException("no " + name);
			return (T)v;
		}

		public string GetString(string name)
		{
			return values.TryGetValue(name, out var v) ? (string)v : null;
		}

		public void SetString(string name, string value)
		{
			values[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			values[name] = value;
		}

		public void SetLong(string name, long value)
		{
			values[name] = value;
		}

		public int GetInteger(string name)
		{
			return Get<int>(name);
		}

		public long GetLong(string name)
		{
			return Get<long>(name);
		}

		public override string ToString()
		{
			return "{" + string.Join(", ", values) + "}";
		}
	}
}
