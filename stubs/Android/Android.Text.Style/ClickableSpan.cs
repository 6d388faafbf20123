// Stand-in for Mono.Android's Android.Text.Style.ClickableSpan: a span that does something when tapped, through
// LinkMovementMethod.
using Android.Views;

namespace Android.Text.Style
{
	public abstract partial class ClickableSpan : CharacterStyle
	{
		public abstract void OnClick(View widget);
	}
}
