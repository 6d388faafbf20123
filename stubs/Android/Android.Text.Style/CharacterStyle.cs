// Stand-in for Mono.Android's Android.Text.Style.CharacterStyle: a span that changes how characters look.
namespace Android.Text.Style
{
	public abstract partial class CharacterStyle : Java.Lang.Object
	{
	}
}
