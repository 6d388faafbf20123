// Stand-in for Mono.Android's Android.Text.Style.UnderlineSpan: underlines the text it spans.
namespace Android.Text.Style
{
	public partial class UnderlineSpan : CharacterStyle
	{
		public UnderlineSpan()
		{
		}
	}
}
