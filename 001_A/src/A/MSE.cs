/*
 * Void delegate with a single ZSE argument named e.
 */
using Android.Runtime;
namespace A {
	internal delegate void MSE(ZSE e);
}
