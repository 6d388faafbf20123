// BD is the name that A/MyPurchasesFragment (a copy of the cart item screen, as Widgets.CHODetailsController) gives
// to its content container: the alias makes both names one class, and the part below gives SetOrientation the name
// that the copy calls (YIN).
global using BD = Pelvedor.DWLinearLayout;

namespace Pelvedor
{
	partial class DWLinearLayout
	{
		internal void YIN(global::Android.Widget.Orientation orientation)
		{
			SetOrientation(orientation);
		}
	}
}
