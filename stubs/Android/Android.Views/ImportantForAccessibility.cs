// Stand-in for Mono.Android's Android.Views.ImportantForAccessibility: whether accessibility services see a view.
namespace Android.Views
{
	public enum ImportantForAccessibility
	{
		Auto = 0,
		Yes = 1,
		No = 2,
	}
}
