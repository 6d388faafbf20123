using Android.Graphics.Drawables;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="PelvedorAndroidExtensions"/> under the names that copies of the framework in this folder call it by
	/// (the files whose hidden strings are BWU's): G is SetSibling, SetSelectedObject, DisplayAt and IsResource; abl
	/// GetSelectedObject, abo GetTopImageUrl, abp SetSimpleBackgroundStyling.
	/// </summary>
	internal static class CUJ
	{
		internal static ApplicationItem G(ApplicationItem item, bool isSibling)
		{
			return PelvedorAndroidExtensions.SetSibling(item, isSibling);
		}

		internal static ApplicationItem G(ApplicationItem item, object obj)
		{
			return PelvedorAndroidExtensions.SetSelectedObject(item, obj);
		}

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

		internal static bool G(Drawable drawable)
		{
			return PelvedorAndroidExtensions.IsResource(drawable);
		}

		internal static object abl(ApplicationItem item)
		{
			return PelvedorAndroidExtensions.GetSelectedObject(item);
		}

		internal static string abo(ApplicationItem item)
		{
			return PelvedorAndroidExtensions.GetTopImageUrl(item);
		}

		internal static void abp(ApplicationItem item, bool value)
		{
			PelvedorAndroidExtensions.SetSimpleBackgroundStyling(item, value);
		}
	}
}
