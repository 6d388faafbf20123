// Stand-in for Mono.Android's Android.Media.Ringtone: a sound to play. This machine has no sound output, so
// playing only shows in IsPlaying until Stop.
namespace Android.Media
{
	public partial class Ringtone : Java.Lang.Object
	{
		internal Ringtone(Android.Net.Uri uri)
		{
			Uri = uri;
		}

		internal Android.Net.Uri Uri { get; }

		public bool IsPlaying { get; private set; }

		public void Play()
		{
			IsPlaying = true;
		}

		public void Stop()
		{
			IsPlaying = false;
		}
	}
}
