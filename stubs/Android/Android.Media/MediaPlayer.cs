// Stand-in for Mono.Android's Android.Media.MediaPlayer (minimal, for the view stand-in; the owner's file replaces it).
using Android.Runtime;

namespace Android.Media
{
	public partial class MediaPlayer : Java.Lang.Object
	{
		public interface IOnCompletionListener : IJavaObject
		{
			void OnCompletion(MediaPlayer mp);
		}

		public interface IOnPreparedListener : IJavaObject
		{
			void OnPrepared(MediaPlayer mp);
		}

		public interface IOnErrorListener : IJavaObject
		{
			bool OnError(MediaPlayer mp, MediaError what, int extra);
		}
	}
}
