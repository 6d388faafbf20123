using System;

namespace Pelvedor
{
	/// <summary>
	/// OnClick under the names that more copies of the screens give it (as KHL and QI), each a handler
	/// added or removed with += and -=.
	/// </summary>
	internal partial class DWButton
	{
		/// <summary>OnClick in YUB, ContentLockWidget, CustomerCardController, FZU, IKU.</summary>
		public event EventHandler YM
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		/// <summary>OnClick in EditCartItemFragment, JHO, ZVE, BQE, LocationMapViewHandler.</summary>
		public event EventHandler SU
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		/// <summary>OnClick in CustomerCardWidgetController, ShoppingCartItemFragment, GJE.</summary>
		public event EventHandler KGE
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		/// <summary>OnClick in CheckoutManual, _ExtensionRegex, A.9, CHOManualConfirmationTemplate.2.</summary>
		public event EventHandler TX
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		/// <summary>OnClick in AccountHistoryController, BQJ.3/.4, UserProfileWidget.</summary>
		public event EventHandler ND
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}
	}
}
