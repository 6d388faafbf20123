using Android.Graphics.Drawables;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="PelvedorAndroidExtensions"/> under the names that copies of the framework in this folder call it by
	/// (the files whose hidden strings are OJK's): Q is AppendToApp, SetSibling, SetSelectedObject and DisplayAt; ajl
	/// GetSelectedObject, ajo GetTopImageUrl, ajp SetSimpleBackgroundStyling; N Invalidate and CanColor; T IsInvalid.
	/// </summary>
	internal static class VZ
	{
		internal static ApplicationItem Q(ApplicationItem item)
		{
			return PelvedorAndroidExtensions.AppendToApp(item);
		}

		internal static ApplicationItem Q(ApplicationItem item, bool isSibling)
		{
			return PelvedorAndroidExtensions.SetSibling(item, isSibling);
		}

		internal static ApplicationItem Q(ApplicationItem item, object obj)
		{
			return PelvedorAndroidExtensions.SetSelectedObject(item, obj);
		}

		internal static TFragment Q<TFragment>(TFragment fragment, int containerId, int animationIn, int animationOut, bool addToBackStack,
			string tag, global::Android.Support.V4.App.FragmentActivity context) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return PelvedorAndroidExtensions.DisplayAt(fragment, containerId, animationIn, animationOut, addToBackStack, tag, context);
		}

		internal static TFragment Q<TFragment>(TFragment fragment, global::Android.Views.View container, int animationIn, int animationOut,
			bool addToBackStack, string tag) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return PelvedorAndroidExtensions.DisplayAt(fragment, container, animationIn, animationOut, addToBackStack, tag);
		}

		internal static object ajl(ApplicationItem item)
		{
			return PelvedorAndroidExtensions.GetSelectedObject(item);
		}

		internal static string ajo(ApplicationItem item)
		{
			return PelvedorAndroidExtensions.GetTopImageUrl(item);
		}

		internal static void ajp(ApplicationItem item, bool value)
		{
			PelvedorAndroidExtensions.SetSimpleBackgroundStyling(item, value);
		}

		internal static void N(ApplicationItem item, bool value)
		{
			PelvedorAndroidExtensions.Invalidate(item, value);
		}

		internal static bool N(Drawable image)
		{
			return PelvedorAndroidExtensions.CanColor(image);
		}

		internal static bool T(ApplicationItem item)
		{
			return PelvedorAndroidExtensions.IsInvalid(item);
		}
	}
}
