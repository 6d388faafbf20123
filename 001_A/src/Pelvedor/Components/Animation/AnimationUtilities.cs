/*
 * Helpers that the transitions in this namespace call on each scroll step. They turn a view's
 * hardware layer on or off on Honeycomb and later, move the left and right views sideways by the
 * scroll offset, and write a view's rotation, translation, scale and alpha to the verbose log.
 */
using A;
using Android.OS;
using Android.Util;
using Android.Views;
using Com.NineOldAndroids.Animations;
using Com.NineOldAndroids.Views;
using Pelvedor.Components.Animation.Transition;

namespace Pelvedor.Components.Animation
{
	/// <summary>
	/// Helper methods to use with NineOldAndroids animations
	/// </summary>
	internal sealed class AnimationUtilities
	{
		#region Constants
		private const string LogTag = "[Animations]";
		#endregion
		#region Static Accessors
		/// <summary>
		/// Computed once, when the class is first used. On earlier platforms both
		/// ApplyHardwareAcceleration overloads return at once, since View.SetLayerType arrived with
		/// API 11.
		/// </summary>
		public static readonly bool HoneyComb = Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb;
		#endregion
		#region Utilities methods
		internal static void ApplyHardwareAcceleration(View view, bool wantAcceleration = true)
		{
			if (!HoneyComb || view == null) return;
			var layer = wantAcceleration ? LayerType.Hardware : LayerType.None;
			// Skips the call when the view already has the wanted layer type, so calling this on
			// every scroll step does not call SetLayerType again each frame.
			if (layer != view.LayerType) view.SetLayerType(layer, null);
		}

		/// <summary>
		/// This overload only clears layers: each child that has one gets LayerType.None, and the
		/// group's own layer is left as it is.
		/// </summary>
		internal static void ApplyHardwareAcceleration(ViewGroup view)
		{
			if (!HoneyComb) return;
			// Remove the layer of every child view
			view.ForEachChild(v =>
			{
				if (v.LayerType != LayerType.None)
				{
					v.SetLayerType(LayerType.None, null);
				}
			});
		}

		internal static void Transition(TransitionInfo info)
		{
			var position = info.PositionOffsetPixels;

			if (info.Left != null) ViewHelper.SetTranslationX(info.Left, position);
			// Right starts one container width to the left and moves by the same offset. For
			// example, width 1000 and offset 300 put Left at 300 and Right at -700.
			if (info.Right != null) ViewHelper.SetTranslationX(info.Right, -info.Container.MeasuredWidth + position);
		}

		internal static void DumpViewInfo(View view, string tag)
		{
			Log.Verbose(LogTag, string.Concat(new object[]
			{
				tag,
				OJK.N(297451), ViewHelper.GetRotation(view),
				OJK.N(7348), ViewHelper.GetRotationX(view),
				OJK.N(7348), ViewHelper.GetRotationY(view),
				OJK.N(297466), ViewHelper.GetTranslationX(view),
				OJK.N(7348), ViewHelper.GetTranslationY(view),
				OJK.N(297487), ViewHelper.GetScaleX(view),
				OJK.N(7348), ViewHelper.GetScaleY(view),
				OJK.N(297508), ViewHelper.GetAlpha(view)
			}));
		}
		#endregion
	}
}
