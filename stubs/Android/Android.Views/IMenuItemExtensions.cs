// Stand-in for Mono.Android's Android.Views.IMenuItemExtensions: the string overloads of IMenuItem.
namespace Android.Views
{
	public static partial class IMenuItemExtensions
	{
		public static IMenuItem SetTitle(this IMenuItem self, string title)
		{
			return self.SetTitle(new Java.Lang.String(title));
		}
	}
}
