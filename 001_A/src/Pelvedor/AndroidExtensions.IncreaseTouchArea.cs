using System;
using Android.Util;
using Android.Graphics;
using Android.Views;

namespace Pelvedor
{
	internal static partial class AndroidExtensions
	{
		/// <summary>
		/// Widens the area in which the view takes touches by the given dp on every side, through a
		/// TouchDelegate on its parent (set from the parent's queue, once the bounds are known).
		/// </summary>
		internal static void IncreaseTouchArea(this View self, int dp)
		{
			var parent = self?.Parent as View;
			if (parent == null)
				return;
			parent.Post(() => {
				var area = new Rect();
				self.GetHitRect(area);
				int extra = (int)Math.Round(TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, self.Context.Resources.DisplayMetrics));
				area.Inset(-extra, -extra);
				parent.TouchDelegate = new TouchDelegate(area, self);
			});
		}
	}
}
