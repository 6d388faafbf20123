using Android.Graphics.Drawables;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="PelvedorAndroidExtensions"/> under the names that copies of the framework in this folder call it by
	/// (the files whose hidden strings are BWU's): G with a fragment is DisplayAt.
	/// </summary>
	internal static class CUJ
	{
		internal static TFragment G<TFragment>(TFragment fragment, int containerId, int animationIn, int animationOut, bool addToBackStack,
			string tag, global::Android.Support.V4.App.FragmentActivity context) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return PelvedorAndroidExtensions.DisplayAt(fragment, containerId, animationIn, animationOut, addToBackStack, tag, context);
		}

		internal static TFragment G<TFragment>(TFragment fragment, global::Android.Views.View container, int animationIn, int animationOut,
			bool addToBackStack, string tag) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return PelvedorAndroidExtensions.DisplayAt(fragment, container, animationIn, animationOut, addToBackStack, tag);
		}
	}
}
