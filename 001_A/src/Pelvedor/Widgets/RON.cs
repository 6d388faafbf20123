// RON is the name that A/MyPurchasesFragment (a copy of the cart item screen, as Widgets.CHODetailsController) gives
// to the amount stepper: the alias makes both names one class, and the part below gives its members the names that
// the copy uses (R the value-changed event, G the value).
global using RON = Pelvedor.Widgets.DWSpinner;

using System;

namespace Pelvedor.Widgets
{
	partial class DWSpinner
	{
		internal event Action R
		{
			add { OnValueChanged += value; }
			remove { OnValueChanged -= value; }
		}

		internal int G
		{
			get { return Value; }
			set { Value = value; }
		}
	}
}
