// Stand-in for Mono.Android's Android.App.ActionBar: named in a using static only.
namespace Android.App
{
	public abstract partial class ActionBar : Java.Lang.Object
	{
	}
}
