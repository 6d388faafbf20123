// Stand-in for Mono.Android's Android.Widget.ProgressBar: a progress from 0 to Max, or an indeterminate spinner.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class ProgressBar : View
	{
		int progress, max = 100;

		public ProgressBar(Context context) : this(context, null)
		{
		}

		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Indeterminate = true;
			if (attrs == null)
				return;
			max = attrs.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "max", max);
			progress = attrs.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "progress", 0);
			Indeterminate = attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "indeterminate", attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "progress") == null);
		}

		// The style of the bar (the device's platform attribute, e.g. a horizontal bar): a horizontal bar shows
		// progress, the others spin. As on a device, the horizontal style's progress drawable is a layer drawable of a
		// track (the background layer) under the secondary progress and the progress.
		public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
			Style = defStyleAttr;
			if (defStyleAttr != Android.Resource.Attribute.ProgressBarStyleHorizontal)
				return;
			Indeterminate = attrs != null && attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "indeterminate", false);
			var layers = new LayerDrawable(new Drawable[] { new ColorDrawable(new Android.Graphics.Color(0x42, 0x42, 0x42, 0x4d)), new ColorDrawable(new Android.Graphics.Color(0x80, 0xcb, 0xc4, 0x4d)), new ColorDrawable(new Android.Graphics.Color(0x00, 0x96, 0x88)) });
			layers.SetId(0, Android.Resource.Id.Background);
			layers.SetId(1, SecondaryProgressId);
			layers.SetId(2, Android.Resource.Id.Progress);
			ProgressDrawable = layers;
		}

		// android.R.id.secondaryProgress
		const int SecondaryProgressId = 16908303;

		protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int Style { get; private set; }

		public virtual bool Indeterminate { get; set; }

		public virtual int Max
		{
			get { return max; }
			set
			{
				max = Math.Max(0, value);
				if (progress > max)
					progress = max;
				Invalidate();
			}
		}

		public virtual int Progress
		{
			get { return Indeterminate ? 0 : progress; }
			set { SetProgress(value, false); }
		}

		public virtual void SetProgress(int progress)
		{
			SetProgress(progress, false);
		}

		internal virtual void SetProgress(int value, bool fromUser)
		{
			if (Indeterminate)
				return;
			value = Math.Max(0, Math.Min(value, max));
			if (value == progress)
				return;
			progress = value;
			Invalidate();
			OnProgressRefresh(fromUser);
		}

		internal virtual void OnProgressRefresh(bool fromUser)
		{
		}

		public Drawable ProgressDrawable { get; set; }

		public Drawable IndeterminateDrawable { get; set; }

		public void SetProgressDrawable(Drawable d)
		{
			ProgressDrawable = d;
		}

		// As a device measures a progress bar: the size of its drawable (the style's, where none is set here) kept within
		// the style's minimum and maximum (a spinner 48dp square; a horizontal bar or a seek bar 16dp high and 24 to 48
		// pixels wide, the defaults of the view), and the padding; a seek bar is at least as high as its thumb.
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			Drawable d = Indeterminate ? IndeterminateDrawable : ProgressDrawable;
			float density = (Resources?.DisplayMetrics ?? Android.Util.DisplayMetrics.Device).Density;
			bool bar = this is AbsSeekBar || Style == Android.Resource.Attribute.ProgressBarStyleHorizontal;
			int minWidth = bar ? 24 : (int)(48 * density), maxWidth = bar ? 48 : minWidth, minHeight = (int)((bar ? 16 : 48) * density), maxHeight = minHeight;
			int width = Math.Max(minWidth, Math.Min(maxWidth, d?.IntrinsicWidth ?? -1));
			int height = Math.Max(minHeight, Math.Min(maxHeight, d?.IntrinsicHeight ?? -1));
			if (this is AbsSeekBar seekBar)
				height = Math.Max(seekBar.Thumb?.IntrinsicHeight ?? 0, height);
			SetMeasuredDimension(ResolveSize(width + PaddingLeft + PaddingRight, widthMeasureSpec), ResolveSize(height + PaddingTop + PaddingBottom, heightMeasureSpec));
		}
	}
}
