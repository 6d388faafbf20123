// Stand-in for Mono.Android's Android.Views.IMenuItem (minimal, for the app stand-in; the owner's file replaces it).
using Android.Runtime;

namespace Android.Views
{
	public partial interface IMenuItem : IJavaObject
	{
	}
}
