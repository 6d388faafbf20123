// Stand-in for Mono.Android's Android.Views.ViewConfiguration: the touch distances and times of the device,
// scaled to the density of DisplayMetrics.Device.
using Android.Content;
using Android.Util;

namespace Android.Views
{
	public partial class ViewConfiguration : Java.Lang.Object
	{
		const int TouchSlop = 8;
		const int MinimumFlingVelocity = 50;
		const int MaximumFlingVelocity = 8000;

		readonly float density;

		ViewConfiguration(float density)
		{
			this.density = density;
		}

		public static ViewConfiguration Get(Context context)
		{
			DisplayMetrics metrics = context != null && context.Resources != null ? context.Resources.DisplayMetrics : DisplayMetrics.Device;
			return new ViewConfiguration(metrics.Density);
		}

		public static float ScrollFriction
		{
			get { return 0.015f; }
		}

		public int ScaledTouchSlop
		{
			get { return (int)(density * TouchSlop + 0.5f); }
		}

		public int ScaledMinimumFlingVelocity
		{
			get { return (int)(density * MinimumFlingVelocity + 0.5f); }
		}
	}
}
