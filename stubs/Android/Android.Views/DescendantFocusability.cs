// Stand-in for Mono.Android's Android.Views.DescendantFocusability: whether a group or its children take focus first.
namespace Android.Views
{
	public enum DescendantFocusability
	{
		BeforeDescendants = 131072,
		AfterDescendants = 262144,
	}
}
