/*
 * Shared helpers for page transitions: they switch hardware layers on API 11 and later, pin the
 * two visible pages in place while the pager scrolls, and log a view's transform state.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Util;
using Android.Graphics;
using Java.Lang;
using String = System.String;
using Log = Android.Util.Log;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation.Transition
{
	class TransitionUtils
	{
		const String TAG = "[Animations]";

		public static readonly bool API_11 = Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb; 	// Android 3.0 or later

		// Helper functions

		internal static void ManageLayer(View view, bool enable = true) {
			if (!API_11 || view == null) 
				return;

			LayerType layerType = enable ? LayerType.Hardware : LayerType.None;
			if (layerType != view.LayerType)
				view.SetLayerType (layerType, null);
		}

		internal static void DisableHardwareLayer(ViewGroup container)
		{
			if (!API_11)
				return;

			container.ForEachChild (v => {
				if (v.LayerType != LayerType.None)
					v.SetLayerType(LayerType.None, null);
			});
		}

		/// <summary>
		/// Cancels the pager's scroll so that both pages sit at the container's origin. For
		/// example, with width 1000 and an offset of 300 pixels, Left is translated by +300 and
		/// Right, which would sit at 700, is translated by -700.
		/// </summary>
		internal static void LockPosition(TransitionInfo info)
		{
			if (info.Left != null)
			{
				ViewHelper.SetTranslationX (info.Left, info.PositionOffsetPixels);
			}
			if (info.Right != null)
			{
				ViewHelper.SetTranslationX(info.Right, -info.Container.MeasuredWidth + info.PositionOffsetPixels);
			}
		}

		internal static void LogState(View v, String title)
		{
			Log.Verbose(TAG, title + ": " +
				"ROT (" + ViewHelper.GetRotation(v) + ", " + ViewHelper.GetRotationX(v) + ", " + ViewHelper.GetRotationY(v) +
				"), TRANS (" + ViewHelper.GetTranslationX(v) + ", " + ViewHelper.GetTranslationY(v) +
				"), SCALE (" + ViewHelper.GetScaleX(v) + ", " + ViewHelper.GetScaleY(v) +
				"), ALPHA " + ViewHelper.GetAlpha(v));
		}
	}
}
