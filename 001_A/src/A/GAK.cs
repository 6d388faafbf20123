using Android.Views;
using Pelvedor.Components.Animation.Transition;

namespace A
{
	/// <summary>
	/// <see cref="TransitionUtils"/> under the name that the page transitions (A/FadeTransition, Pelvedor's
	/// ZoomTransition and RotateTransition) give it: T with the transition info is LockPosition (both pages
	/// held on one spot), T with a view is ManageLayer (its hardware layer on or off).
	/// </summary>
	internal static class GAK
	{
		internal static void T(TransitionInfo info)
		{
			TransitionUtils.LockPosition(info);
		}

		internal static void T(View view, bool enable = true)
		{
			TransitionUtils.ManageLayer(view, enable);
		}
	}
}
