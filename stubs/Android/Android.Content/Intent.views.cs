// Part of the stand-in for Mono.Android's Android.Content.Intent: what the view stand-in needs of it.
namespace Android.Content
{
	public partial class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }
	}
}
