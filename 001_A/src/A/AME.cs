/*
 * Declares members around a SlidingMenu, which LYR returns; BYR takes a view, a view with layout
 * parameters, or a resource id.
 */
using Android.Views;
using Pelvedor;

namespace A {
	internal interface AME {
	void BYR(View view, ViewGroup.LayoutParams layoutParams);void BYR(View view);void BYR(int resourceId);SlidingMenu LYR();void CYR();void IYR();void AYR();void UYR();void FYR(bool flag);
	}
}
