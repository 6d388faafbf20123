// Stand-in for Mono.Android's Android.Views.GestureDetector: turns the touches it is given into taps, scrolls and
// flings for its listener, by the distances and speeds of ViewConfiguration.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
	public partial class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener listener;
		readonly int touchSlopSquare;
		readonly int minimumFlingVelocity;
		MotionEvent down;
		float lastX, lastY;
		long lastTime;
		float velocityX, velocityY;
		bool scrolling;

		public GestureDetector(Context context, IOnGestureListener listener)
		{
			this.listener = listener ?? throw new ArgumentNullException("listener");
			ViewConfiguration configuration = ViewConfiguration.Get(context);
			touchSlopSquare = configuration.ScaledTouchSlop * configuration.ScaledTouchSlop;
			minimumFlingVelocity = configuration.ScaledMinimumFlingVelocity;
		}

		public GestureDetector(IOnGestureListener listener) : this(null, listener)
		{
		}

		public bool OnTouchEvent(MotionEvent ev)
		{
			switch (ev.ActionMasked)
			{
				case MotionEventActions.Down:
					down = MotionEvent.Obtain(ev);
					lastX = ev.GetX();
					lastY = ev.GetY();
					lastTime = ev.EventTime;
					velocityX = velocityY = 0;
					scrolling = false;
					return listener.OnDown(ev);
				case MotionEventActions.Move:
					if (down == null)
						return false;
					float dx = lastX - ev.GetX(), dy = lastY - ev.GetY();
					if (!scrolling)
					{
						float tx = ev.GetX() - down.GetX(), ty = ev.GetY() - down.GetY();
						if (tx * tx + ty * ty <= touchSlopSquare)
							return false;
						scrolling = true;
					}
					Track(ev);
					return listener.OnScroll(down, ev, dx, dy);
				case MotionEventActions.Up:
					if (down == null)
						return false;
					bool handled;
					if (!scrolling)
						handled = listener.OnSingleTapUp(ev);
					else
					{
						Track(ev);
						handled = Math.Abs(velocityX) > minimumFlingVelocity || Math.Abs(velocityY) > minimumFlingVelocity
							? listener.OnFling(down, ev, velocityX, velocityY) : false;
					}
					down = null;
					return handled;
				case MotionEventActions.Cancel:
					down = null;
					scrolling = false;
					return false;
			}
			return false;
		}

		// The speed of the last move, in pixels per second.
		void Track(MotionEvent ev)
		{
			long dt = ev.EventTime - lastTime;
			if (dt > 0)
			{
				velocityX = (ev.GetX() - lastX) * 1000f / dt;
				velocityY = (ev.GetY() - lastY) * 1000f / dt;
			}
			lastX = ev.GetX();
			lastY = ev.GetY();
			lastTime = ev.EventTime;
		}

		public interface IOnGestureListener : IJavaObject
		{
			bool OnDown(MotionEvent e);

			bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);

			void OnLongPress(MotionEvent e);

			bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);

			void OnShowPress(MotionEvent e);

			bool OnSingleTapUp(MotionEvent e);
		}
	}
}
