// Stand-in for Mono.Android's Android.Views.ScaleGestureDetector: a pinch needs two fingers, and the host touches
// with one, so no scale gesture ever starts; the detector keeps its listener and reports a factor of 1.
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
	public partial class ScaleGestureDetector : Java.Lang.Object
	{
		readonly IOnScaleGestureListener listener;

		public ScaleGestureDetector(Context context, IOnScaleGestureListener listener)
		{
			this.listener = listener;
		}

		public float ScaleFactor
		{
			get { return 1f; }
		}

		public float FocusX { get; private set; }

		public float FocusY { get; private set; }

		public bool OnTouchEvent(MotionEvent e)
		{
			FocusX = e.GetX();
			FocusY = e.GetY();
			return e.PointerCount > 1;
		}

		public interface IOnScaleGestureListener : IJavaObject
		{
			bool OnScale(ScaleGestureDetector detector);

			bool OnScaleBegin(ScaleGestureDetector detector);

			void OnScaleEnd(ScaleGestureDetector detector);
		}

		public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
		{
			public virtual bool OnScale(ScaleGestureDetector detector)
			{
				return false;
			}

			public virtual bool OnScaleBegin(ScaleGestureDetector detector)
			{
				return true;
			}

			public virtual void OnScaleEnd(ScaleGestureDetector detector)
			{
			}
		}
	}
}
