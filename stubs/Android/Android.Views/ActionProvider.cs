// Stand-in for Mono.Android's Android.Views.ActionProvider: what a menu item shows in place of its plain button.
namespace Android.Views
{
	public abstract partial class ActionProvider : Java.Lang.Object
	{
	}
}
