// Stand-in for Mono.Android's Android.Views.IMenuItem: one item of a menu.
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
	public partial interface IMenuItem : IJavaObject
	{
		int ItemId { get; }

		int GroupId { get; }

		int Order { get; }

		Java.Lang.ICharSequence TitleFormatted { get; }

		IMenuItem SetTitle(Java.Lang.ICharSequence title);

		Drawable Icon { get; }

		IMenuItem SetIcon(Drawable icon);

		bool IsEnabled { get; }

		IMenuItem SetEnabled(bool enabled);

		bool IsVisible { get; }

		IMenuItem SetVisible(bool visible);

		bool IsCheckable { get; }

		IMenuItem SetCheckable(bool checkable);

		bool IsChecked { get; }

		IMenuItem SetChecked(bool @checked);

		View ActionView { get; }

		IMenuItem SetActionView(View view);

		ActionProvider ActionProvider { get; }

		IMenuItem SetActionProvider(ActionProvider actionProvider);

		void SetShowAsAction(ShowAsAction actionEnum);

		IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
	}
}
