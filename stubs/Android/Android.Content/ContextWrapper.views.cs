// Part of the stand-in for Mono.Android's Android.Content.ContextWrapper: what the view stand-in needs of it.
namespace Android.Content
{
	public partial class ContextWrapper
	{
		public override void StartActivity(Intent intent)
		{
			BaseContext.StartActivity(intent);
		}
	}
}
