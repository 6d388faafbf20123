// Stand-in for Mono.Android's Android.Media.RemoteControlClient: the lock screen's view of what plays, kept here
// for what reads it back.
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

		public void SetPlaybackState(RemoteControlPlayState state)
		{
			PlaybackState = state;
		}
	}
}
