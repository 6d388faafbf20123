// Stand-in for Mono.Android's Android.Views.IMenuExtensions: the string overloads of IMenu.
namespace Android.Views
{
	public static partial class IMenuExtensions
	{
		public static IMenuItem Add(this IMenu self, string title)
		{
			return self.Add(new Java.Lang.String(title));
		}

		public static IMenuItem Add(this IMenu self, int groupId, int itemId, int order, string title)
		{
			return self.Add(groupId, itemId, order, new Java.Lang.String(title));
		}
	}
}
