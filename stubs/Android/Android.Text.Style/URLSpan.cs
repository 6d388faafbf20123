// Stand-in for Mono.Android's Android.Text.Style.URLSpan: a link; tapping it opens its address with a VIEW intent.
using Android.Content;
using Android.Views;

namespace Android.Text.Style
{
	public partial class URLSpan : ClickableSpan
	{
		public URLSpan(string url)
		{
			URL = url;
		}

		public string URL { get; private set; }

		public override void OnClick(View widget)
		{
			widget.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(URL)));
		}
	}
}
