// Stand-in for Mono.Android's Android.Webkit.IValueCallback: receives a value later (a script's result).
using Android.Runtime;

namespace Android.Webkit
{
	public partial interface IValueCallback : IJavaObject
	{
		void OnReceiveValue(Java.Lang.Object value);
	}
}
