// Stand-in for NineOldAndroids' Com.NineOldAndroids.Views.ViewHelper: reads and sets the transform properties of a view
// (alpha, pivot, rotation, scale, translation) on the view itself.

namespace Com.NineOldAndroids.Views
{
	using View = global::Android.Views.View;

	public sealed partial class ViewHelper : Java.Lang.Object
	{
		ViewHelper()
		{
		}

		public static float GetAlpha(View view) { return view.Alpha; }
		public static void SetAlpha(View view, float alpha) { view.Alpha = alpha; }
		public static void SetPivotX(View view, float pivotX) { view.PivotX = pivotX; }
		public static void SetPivotY(View view, float pivotY) { view.PivotY = pivotY; }
		public static float GetRotation(View view) { return view.Rotation; }
		public static void SetRotation(View view, float rotation) { view.Rotation = rotation; }
		public static float GetRotationX(View view) { return view.RotationX; }
		public static void SetRotationX(View view, float rotationX) { view.RotationX = rotationX; }
		public static float GetRotationY(View view) { return view.RotationY; }
		public static void SetRotationY(View view, float rotationY) { view.RotationY = rotationY; }
		public static float GetScaleX(View view) { return view.ScaleX; }
		public static void SetScaleX(View view, float scaleX) { view.ScaleX = scaleX; }
		public static float GetScaleY(View view) { return view.ScaleY; }
		public static void SetScaleY(View view, float scaleY) { view.ScaleY = scaleY; }
		public static float GetTranslationX(View view) { return view.TranslationX; }
		public static void SetTranslationX(View view, float translationX) { view.TranslationX = translationX; }
		public static float GetTranslationY(View view) { return view.TranslationY; }
		public static void SetTranslationY(View view, float translationY) { view.TranslationY = translationY; }
	}
}
