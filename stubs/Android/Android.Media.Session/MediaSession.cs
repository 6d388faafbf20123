// Stand-in for Mono.Android's Android.Media.Session.MediaSession: media controls the system sends to the app.
// Nothing here sends any, so the callback is kept for what reads it back.
using Android.Content;

namespace Android.Media.Session
{
	public sealed partial class MediaSession : Java.Lang.Object
	{
		public MediaSession(Context context, string tag)
		{
			Tag = tag;
			SessionToken = new Token();
		}

		internal string Tag { get; }

		internal Callback SessionCallback { get; private set; }

		public Token SessionToken { get; }

		public void SetCallback(Callback callback)
		{
			SessionCallback = callback;
		}

		public abstract partial class Callback : Java.Lang.Object
		{
			public virtual void OnPlay()
			{
			}
		}

		public sealed partial class Token : Java.Lang.Object
		{
			internal Token()
			{
			}
		}
	}
}
