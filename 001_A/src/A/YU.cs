namespace A
{
	/// <summary>
	/// <see cref="Pelvedor.PelvedorAndroidExtensions"/> under the name that the screens whose hidden strings are HRV's
	/// give it: I shows a fragment in the container with the given id (DisplayAt), as VZ.Q and CUJ.G do for the others.
	/// </summary>
	internal static class YU
	{
		internal static TFragment I<TFragment>(TFragment fragment, int containerId, int animationIn, int animationOut, bool addToBackStack,
			string tag, global::Android.Support.V4.App.FragmentActivity context) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return Pelvedor.PelvedorAndroidExtensions.DisplayAt(fragment, containerId, animationIn, animationOut, addToBackStack, tag, context);
		}
	}
}
