// Stand-in for Mono.Android's Android.Views.LayoutInflater (minimal: named by Fragment.OnCreateView).
namespace Android.Views
{
	public partial class LayoutInflater : Java.Lang.Object
	{
	}
}
