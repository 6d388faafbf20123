// Stand-in for Mono.Android's Android.Views.Animations.Animation: a view animation. No frames are drawn here:
// a started animation tells its listeners that it started, and after its offset and duration, on the main
// looper, that it ended, as it does on the device.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Views.Animations
{
	public abstract partial class Animation : Java.Lang.Object
	{
		public const int Infinite = -1;

		int run;

		protected Animation()
		{
			Interpolator = new AccelerateDecelerateInterpolator();
		}

		public virtual long Duration { get; set; }

		public virtual long StartOffset { get; set; }

		public virtual bool FillAfter { get; set; }

		public virtual int RepeatCount { get; set; }

		public virtual RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;

		public virtual IInterpolator Interpolator { get; set; }

		public void SetInterpolator(IInterpolator i)
		{
			Interpolator = i;
		}

		public bool HasStarted { get; private set; }

		public bool HasEnded { get; private set; }

		public virtual void Initialize(int width, int height, int parentWidth, int parentHeight)
		{
		}

		internal void Start(View view)
		{
			int current = ++run;
			View parent = view.Parent as View;
			Initialize(view.Width, view.Height, parent != null ? parent.Width : 0, parent != null ? parent.Height : 0);
			HasStarted = true;
			HasEnded = false;
			long repeats = RepeatCount < 0 ? 0 : RepeatCount;
			new Handler(Looper.MainLooper).PostDelayed(() =>
			{
				if (current == run && !HasEnded)
					End(view);
			}, StartOffset + Duration * (repeats + 1));
		}

		public void Cancel()
		{
			run++;
			if (HasStarted && !HasEnded)
				End(null);
		}

		void End(View view)
		{
			HasEnded = true;
			if (view != null && view.Animation == this && !FillAfter)
				view.Animation = null;
		}

		public virtual void Reset()
		{
			run++;
			HasStarted = false;
			HasEnded = false;
		}

		// The value of a Dimension: absolute pixels, or a part of the view's or its parent's size.
		protected float ResolveSize(Dimension type, float value, int size, int parentSize)
		{
			switch (type)
			{
				case Dimension.RelativeToSelf:
					return size * value;
				case Dimension.RelativeToParent:
					return parentSize * value;
				default:
					return value;
			}
		}
	}
}
