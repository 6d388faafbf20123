namespace Pelvedor
{
	internal abstract class BaseActivity : global::Android.Support.V4.App.FragmentActivity
	{
	}
}
