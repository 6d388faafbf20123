// Stand-in for Mono.Android's Android.Views.IMenu: the items of an options or popup menu.
using Android.Runtime;

namespace Android.Views
{
	public partial interface IMenu : IJavaObject
	{
		IMenuItem Add(Java.Lang.ICharSequence title);

		IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);

		IMenuItem FindItem(int id);

		IMenuItem GetItem(int index);

		void RemoveItem(int id);

		void Clear();

		int Size();

		bool HasVisibleItems { get; }

		void SetGroupVisible(int group, bool visible);

		void SetGroupEnabled(int group, bool enabled);

		bool PerformIdentifierAction(int id, MenuPerformFlags flags);
	}
}
