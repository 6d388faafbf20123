// Stand-in for Mono.Android's Android.Widget.AbsSeekBar: a progress bar with a thumb that the user drags.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public abstract partial class AbsSeekBar : ProgressBar
	{
		protected AbsSeekBar(Context context) : this(context, null)
		{
		}

		protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Indeterminate = false;
			Focusable = true;
		}

		protected AbsSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Drawable Thumb { get; private set; }

		public void SetThumb(Drawable thumb)
		{
			Thumb = thumb;
			Invalidate();
		}

		// A drag of the thumb: touching the bar sets the progress at the point, by the user.
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (!Enabled)
				return false;
			int width = Width - PaddingLeft - PaddingRight;
			if (width > 0 && (e.Action == MotionEventActions.Down || e.Action == MotionEventActions.Move || e.Action == MotionEventActions.Up))
			{
				float scale = Math.Max(0f, Math.Min(1f, (e.GetX() - PaddingLeft) / width));
				SetProgress((int)Math.Round(scale * Max), true);
			}
			return true;
		}
	}
}
