// Stand-in for Mono.Android's Android.Widget.VideoView: a view that plays a video. The stand-in device has no video
// decoder: a video that is set fails to open, as an unplayable one does on a device without an error listener, and
// the completion listener hears it on the main looper.
using System;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class VideoView : SurfaceView, MediaController.IMediaPlayerControl
	{
		MediaPlayer.IOnCompletionListener onCompletion;
		MediaPlayer.IOnPreparedListener onPrepared;
		MediaController mediaController;
		int opening;

		public VideoView(Context context) : base(context)
		{
			Focusable = true;
			FocusableInTouchMode = true;
		}

		public VideoView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Focusable = true;
			FocusableInTouchMode = true;
		}

		public VideoView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected VideoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// The address of the video set last.
		public string VideoPath { get; private set; }

		public virtual void SetVideoPath(string path)
		{
			VideoPath = path;
			int current = ++opening;
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (current != opening)
					return;
				if (onCompletion != null)
					onCompletion.OnCompletion(null);
			});
		}

		public void SetOnCompletionListener(MediaPlayer.IOnCompletionListener l)
		{
			onCompletion = l;
		}

		public void SetOnPreparedListener(MediaPlayer.IOnPreparedListener l)
		{
			onPrepared = l;
		}

		public virtual void SetMediaController(MediaController controller)
		{
			if (mediaController != null)
				mediaController.Hide();
			mediaController = controller;
			if (controller != null)
			{
				controller.SetMediaPlayer(this);
				controller.SetAnchorView(Parent as View ?? this);
			}
		}

		// Nothing opens here, so nothing plays: the video stays at its start.

		public virtual bool IsPlaying
		{
			get { return false; }
		}

		public virtual int CurrentPosition
		{
			get { return 0; }
		}

		public virtual int Duration
		{
			get { return -1; }
		}

		public virtual int BufferPercentage
		{
			get { return 0; }
		}

		public virtual void Start()
		{
		}

		public virtual void Pause()
		{
		}

		public virtual void Resume()
		{
			if (VideoPath != null)
				SetVideoPath(VideoPath);
		}

		public virtual void SeekTo(int msec)
		{
		}

		public void StopPlayback()
		{
			opening++;
			VideoPath = null;
		}

		public virtual bool CanPause()
		{
			return true;
		}

		public virtual bool CanSeekBackward()
		{
			return true;
		}

		public virtual bool CanSeekForward()
		{
			return true;
		}

		public virtual int AudioSessionId
		{
			get { return 0; }
		}
	}
}
