// Stand-in for Mono.Android's Android.Views.TouchDelegate: set on a parent, it hands the touches that start
// inside its bounds (in the parent's coordinates) to the delegate view, so a small child can be hit in a wider area.
using Android.Graphics;

namespace Android.Views
{
	public partial class TouchDelegate : Java.Lang.Object
	{
		readonly Rect bounds;
		readonly Rect slopBounds;
		readonly View delegateView;
		readonly int slop;
		bool delegateTargeted;

		public TouchDelegate(Rect bounds, View delegateView)
		{
			this.bounds = new Rect(bounds);
			this.delegateView = delegateView;
			slop = ViewConfiguration.Get(delegateView.Context).ScaledTouchSlop;
			slopBounds = new Rect(bounds);
			slopBounds.Inset(-slop, -slop);
		}

		// True when the touch went to the delegate view and it took it.
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			int x = (int)e.GetX();
			int y = (int)e.GetY();
			bool sendToDelegate = false;
			bool hit = true;
			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
					delegateTargeted = bounds.Contains(x, y);
					sendToDelegate = delegateTargeted;
					break;
				case MotionEventActions.Move:
				case MotionEventActions.Up:
					sendToDelegate = delegateTargeted;
					if (sendToDelegate && !slopBounds.Contains(x, y))
						hit = false;
					break;
				case MotionEventActions.Cancel:
					sendToDelegate = delegateTargeted;
					delegateTargeted = false;
					break;
			}
			if (!sendToDelegate)
				return false;
			MotionEvent local = MotionEvent.Obtain(e);
			// Inside: the touch lands on the delegate's centre; gone beyond the slop: outside the delegate.
			if (hit)
				local.SetLocation(delegateView.Width / 2f, delegateView.Height / 2f);
			else
				local.SetLocation(-(slop * 2), -(slop * 2));
			return delegateView.DispatchTouchEvent(local);
		}
	}
}
