// Stand-in for Mono.Android's Android.Widget.MediaController: the play, pause and seek controls of a player,
// shown over its anchor view for a while and hidden again.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class MediaController : FrameLayout
	{
		const int DefaultTimeout = 3000;

		int shown;

		public MediaController(Context context) : this(context, true)
		{
		}

		public MediaController(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			UseFastForward = true;
		}

		public MediaController(Context context, bool useFastForward) : base(context)
		{
			UseFastForward = useFastForward;
		}

		protected MediaController(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public bool UseFastForward { get; private set; }

		public IMediaPlayerControl Player { get; private set; }

		public View AnchorView { get; private set; }

		public bool IsShowing { get; private set; }

		public virtual void SetMediaPlayer(IMediaPlayerControl player)
		{
			Player = player;
		}

		public virtual void SetAnchorView(View view)
		{
			AnchorView = view;
		}

		public virtual void Show()
		{
			Show(DefaultTimeout);
		}

		// Shows the controls; a timeout above 0 hides them after that many milliseconds.
		public virtual void Show(int timeout)
		{
			IsShowing = true;
			int current = ++shown;
			if (timeout > 0)
				new Handler(Looper.MainLooper).PostDelayed(() =>
				{
					if (current == shown)
						Hide();
				}, timeout);
		}

		public virtual void Hide()
		{
			shown++;
			IsShowing = false;
		}

		// What the controls drive: a player that plays, pauses and seeks.
		public interface IMediaPlayerControl : IJavaObject
		{
			int BufferPercentage { get; }

			int CurrentPosition { get; }

			int Duration { get; }

			bool IsPlaying { get; }

			int AudioSessionId { get; }

			bool CanPause();

			bool CanSeekBackward();

			bool CanSeekForward();

			void Pause();

			void SeekTo(int pos);

			void Start();
		}
	}
}
