using System;
using Android.Graphics;
using Android.Support.V4.App;

namespace Pelvedor.Controls.AudioPlayback.Helpers.UI
{
	/// <summary>
	/// The notification that shows the track AudioService is playing. AudioService fills one
	/// NotificationData, posts it again through Update whenever the track, its state or its album
	/// art changes, and takes the notification away through Remove.
	/// </summary>
	internal static class PlayerNotification
	{
		const int NotificationId = 1001;
		const string ChannelId = "audio_player";

		internal sealed class NotificationData : Java.Lang.Object
		{
			public string Album { get; set; }
			public string Artist { get; set; }
			public string Track { get; set; }
			public TimeSpan Duration { get; set; }
			public bool HasPrevious { get; set; }
			public bool HasNext { get; set; }
			public bool IsPlaying { get; set; }
			/// <summary>
			/// Position as a fraction of the duration (0-1).
			/// </summary>
			public float Progress { get; set; }
			/// <summary>
			/// The notification's own copy of the album art; AudioService destroys it when the
			/// art URL changes.
			/// </summary>
			public Bitmap AlbumArt { get; set; }
			public string AlbumArtUrl { get; set; }
			public bool IsloadingAlbumArt { get; set; }
		}

		/// <summary>
		/// Posts the notification for the data; one posted before is replaced, since all use the
		/// same id.
		/// </summary>
		internal static void Update(NotificationData data)
		{
			if (data == null)
			{
				return;
			}

			var context = global::Android.App.Application.Context;
			// The artist and the album share the second line: "Artist - Album", or either alone.
			var text = string.IsNullOrEmpty(data.Album) ? data.Artist : string.IsNullOrEmpty(data.Artist) ? data.Album : data.Artist + " - " + data.Album;
			var builder = new NotificationCompat.Builder(context, ChannelId)
				.SetSmallIcon(Resource.Mipmap.ic_launcher)
				.SetContentTitle(data.Track)
				.SetContentText(text)
				// A playing track's notification stays until the player removes it.
				.SetAutoCancel(!data.IsPlaying);
			if (data.AlbumArt != null && !data.AlbumArt.IsRecycled)
			{
				builder.SetLargeIcon(data.AlbumArt);
			}

			NotificationManagerCompat.From(context).Notify(NotificationId, builder.Build());
		}

		internal static void Remove()
		{
			NotificationManagerCompat.From(global::Android.App.Application.Context).Cancel(NotificationId);
		}
	}
}
