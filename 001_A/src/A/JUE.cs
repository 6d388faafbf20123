using Java.Lang;
using Android.Runtime;
namespace A {
	/// <summary>
	/// Four-state enum with implicit values 0 to 3.
	/// </summary>
	internal enum JUE {
		I,
		W,
		V,
		J
	}
}
