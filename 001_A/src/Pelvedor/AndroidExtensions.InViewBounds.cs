using Android.Views;

namespace Pelvedor
{
	internal static partial class AndroidExtensions
	{
		/// <summary>
		/// Whether the touch's point on the screen lies inside the view's bounds on the screen.
		/// </summary>
		internal static bool InViewBounds(this View self, MotionEvent ev)
		{
			if (self == null || ev == null)
				return false;
			var location = new int[2];
			self.GetLocationOnScreen(location);
			float x = ev.RawX, y = ev.RawY;
			return x >= location[0] && x < location[0] + self.Width && y >= location[1] && y < location[1] + self.Height;
		}
	}
}
