// Stand-in for Mono.Android's Android.Content.ActivityNotFoundException: no activity takes an intent.
namespace Android.Content
{
	public partial class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}
}
