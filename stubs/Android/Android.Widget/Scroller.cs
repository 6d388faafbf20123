// Stand-in for Mono.Android's Android.Widget.Scroller: works out the position of a scroll or a fling over time,
// read as ComputeScrollOffset and CurrX/CurrY. A fling slows down by the friction, as on the device.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Widget
{
	public partial class Scroller : Java.Lang.Object
	{
		const int DefaultDuration = 250;

		readonly IInterpolator interpolator;
		readonly float pixelsPerInch;
		float friction = Android.Views.ViewConfiguration.ScrollFriction;
		int startX, startY, finalX, finalY, duration;
		long startTime;
		bool fling;
		float velocity, deceleration;
		float dirX, dirY;

		public Scroller(Context context) : this(context, null)
		{
		}

		public Scroller(Context context, IInterpolator interpolator) : this(context, interpolator, true)
		{
		}

		public Scroller(Context context, IInterpolator interpolator, bool flywheel)
		{
			this.interpolator = interpolator;
			DisplayMetrics metrics = context != null && context.Resources != null ? context.Resources.DisplayMetrics : DisplayMetrics.Device;
			pixelsPerInch = metrics.Density * 160f;
			IsFinished = true;
		}

		protected Scroller(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public bool IsFinished { get; private set; }

		public int CurrX { get; private set; }

		public int CurrY { get; private set; }

		public int Duration
		{
			get { return duration; }
		}

		static long Now
		{
			get { return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		public int TimePassed()
		{
			return (int)(Now - startTime);
		}

		public void SetFriction(float friction)
		{
			this.friction = friction;
		}

		public virtual void StartScroll(int startX, int startY, int dx, int dy)
		{
			StartScroll(startX, startY, dx, dy, DefaultDuration);
		}

		public virtual void StartScroll(int startX, int startY, int dx, int dy, int duration)
		{
			fling = false;
			IsFinished = false;
			this.duration = duration;
			startTime = Now;
			CurrX = this.startX = startX;
			CurrY = this.startY = startY;
			finalX = startX + dx;
			finalY = startY + dy;
		}

		public virtual void Fling(int startX, int startY, int velocityX, int velocityY, int minX, int maxX, int minY, int maxY)
		{
			fling = true;
			IsFinished = false;
			startTime = Now;
			CurrX = this.startX = startX;
			CurrY = this.startY = startY;
			velocity = (float)Math.Sqrt((double)velocityX * velocityX + (double)velocityY * velocityY);
			dirX = velocity == 0 ? 0 : velocityX / velocity;
			dirY = velocity == 0 ? 0 : velocityY / velocity;
			// Gravity on earth, in pixels per second squared, times the friction.
			deceleration = 9.80665f * 39.37f * pixelsPerInch * friction;
			duration = deceleration > 0 ? (int)(1000 * velocity / deceleration) : 0;
			float distance = deceleration > 0 ? velocity * velocity / (2 * deceleration) : 0;
			finalX = Math.Min(Math.Max(startX + (int)Math.Round(distance * dirX), minX), maxX);
			finalY = Math.Min(Math.Max(startY + (int)Math.Round(distance * dirY), minY), maxY);
		}

		// Moves CurrX and CurrY to where the scroll is now; false once it has finished.
		public bool ComputeScrollOffset()
		{
			if (IsFinished)
				return false;
			int passed = TimePassed();
			if (passed >= duration)
			{
				CurrX = finalX;
				CurrY = finalY;
				IsFinished = true;
				return true;
			}
			if (fling)
			{
				float t = passed / 1000f;
				float distance = velocity * t - deceleration * t * t / 2;
				CurrX = Clamp(startX + (int)Math.Round(distance * dirX), startX, finalX);
				CurrY = Clamp(startY + (int)Math.Round(distance * dirY), startY, finalY);
			}
			else
			{
				float x = (float)passed / duration;
				float f = interpolator != null ? interpolator.GetInterpolation(x) : 1f - (1f - x) * (1f - x);
				CurrX = startX + (int)Math.Round(f * (finalX - startX));
				CurrY = startY + (int)Math.Round(f * (finalY - startY));
			}
			return true;
		}

		static int Clamp(int value, int from, int to)
		{
			return from <= to ? Math.Min(Math.Max(value, from), to) : Math.Min(Math.Max(value, to), from);
		}

		public void ForceFinished(bool finished)
		{
			IsFinished = finished;
		}
	}
}
