// Stand-in for Mono.Android's Android.Text.Format.DateUtils: the app names the namespace and calls nothing in it.
namespace Android.Text.Format
{
	public partial class DateUtils : Java.Lang.Object
	{
	}
}
