// Stand-in for Mono.Android's Android.Media.RemoteControlClient: the lock screen's view of what plays, kept here
// for what reads it back: play state, transport buttons and the metadata last applied.
using System.Collections.Generic;
using Android.App;

namespace Android.Media
{
	public partial class RemoteControlClient : Java.Lang.Object
	{
		public RemoteControlClient(PendingIntent mediaButtonIntent)
		{
			MediaButtonIntent = mediaButtonIntent;
		}

		internal PendingIntent MediaButtonIntent { get; }

		internal RemoteControlPlayState PlaybackState { get; private set; }

		internal RemoteControlFlags TransportControlFlags { get; private set; }

		internal Dictionary<MetadataKey, object> Metadata { get; } = new Dictionary<MetadataKey, object>();

		internal Android.Graphics.Bitmap Artwork { get; private set; }

		public void SetPlaybackState(RemoteControlPlayState state)
		{
			PlaybackState = state;
		}

		public void SetTransportControlFlags(RemoteControlFlags transportControlFlags)
		{
			TransportControlFlags = transportControlFlags;
		}

		/// <summary>An editor of the metadata; startEmpty drops what was applied before.</summary>
		public MetadataEditor EditMetadata(bool startEmpty)
		{
			return new MetadataEditor(this, startEmpty);
		}

		public partial class MetadataEditor : Java.Lang.Object
		{
			readonly RemoteControlClient owner;
			readonly Dictionary<MetadataKey, object> values;
			Android.Graphics.Bitmap artwork;

			internal MetadataEditor(RemoteControlClient owner, bool startEmpty)
			{
				this.owner = owner;
				values = startEmpty ? new Dictionary<MetadataKey, object>() : new Dictionary<MetadataKey, object>(owner.Metadata);
				artwork = startEmpty ? null : owner.Artwork;
			}

			public MetadataEditor PutString(MetadataKey key, string value)
			{
				values[key] = value;
				return this;
			}

			public MetadataEditor PutLong(MetadataKey key, long value)
			{
				values[key] = value;
				return this;
			}

			public MetadataEditor PutBitmap(BitmapKey key, Android.Graphics.Bitmap bitmap)
			{
				artwork = bitmap;
				return this;
			}

			public void Apply()
			{
				owner.Metadata.Clear();
				foreach (var pair in values)
					owner.Metadata[pair.Key] = pair.Value;
				owner.Artwork = artwork;
			}
		}
	}
}
