/*
 * Edits the quantity of one item in a shopping cart. The cart is a shared list that holds one
 * entry per unit, so an amount of 3 means three entries with the same Id. SetAmount adds or
 * removes entries to reach the new amount, writes the amount and amount times the item's field
 * value back onto the current item, and re-renders it. RemoveFromCart drops every entry of the
 * item and navigates to the parent. Back navigates to the grandparent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace A
{
	[DEF(2130903079), LEF(2131427476)]
	sealed partial class CRF : PS
	{
		/// <summary>
		/// Markup template for the item row: image, name and truncated description, then amount ×
		/// price and the formatted subtotal.
		/// </summary>
		internal const string D = "<container direction=\"vertical\"><container direction=\"horizontal\" padding=\"0\" height=\"content_wrap\"><image data-field=\"ImageId\" width=\"80\" height=\"80\" gravity=\"Top\" scaletype=\"ScaleAspectFit\" padding=\"11,0,0,11\"></image><container direction=\"vertical\" padding=\"11\" gravity=\"top\"><label data-field=\"name\" fontSize=\"17\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"2\" padding=\"0,0,5,0\"/><label value=\"AM:TruncateWithDots([{data:Description}],[70])\" fontSize=\"15\" TextColor=\"BodyColor\" ContentAlignment=\"left\" padding=\"0\" maxlines=\"3\"/></container></container><image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image><container direction=\"horizontal\" padding=\"5,11,5,105\" height=\"content_wrap\"><container direction=\"horizontal\" padding=\"0\"><label data-field=\"Amount\" fontSize=\"15\" width=\"wrap_content\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"1\"/><label value=\"x\" fontSize=\"15\" width=\"wrap_content\" padding=\"0,5,0,5\" TextColor=\"Supportcolor\" ContentAlignment=\"left\" /><label value=\"AM:FormatCurrency([{data:Price}])\" fontSize=\"15\" width=\"wrap_content\" TextColor=\"Supportcolor\" contentAlignment=\"left\" maxlines=\"1\"/></container><container direction=\"vertical\" width=\"wrap_content\" padding=\"0\"><label value=\"AM:FormatCurrency([{data:SubTotal}])\" width=\"wrap_content\" fontSize=\"16\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"right\" maxlines=\"1\"/></container></container><image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image></container>";

		CJF amountInput;
		DWButton removeButton;
		DWButton backButton;
		YCL itemRenderer;
		QX quantityControl;

		public CRF()
		{
		}

		public CRF(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		protected override void JF()
		{
			base.JF();
			this.SS();
		}

		void ApplyAmount()
		{
			this.SetAmount(this.amountInput.D);
		}

		void OnRemoveClicked(object sender, EventArgs e)
		{
			this.RemoveFromCart();
		}

		void OnBackClicked(object sender, EventArgs e)
		{
			if (ApplicationItem.Parent != null)
			{
				if (ApplicationItem.Parent.Parent != null)
				{
					OE.jfg(ApplicationItem.Parent.Parent.Id.ToString());
				}
			}
		}

		/// <summary>
		/// Read from ApplicationItem under a key, and null when the key holds nothing.
		/// </summary>
		protected CMSListContent CurrentItem
		{
			get
			{
				return XEL.D<CMSListContent>(this.ApplicationItem, IPC.D(164394), null);
			}
		}

		/// <summary>
		/// Fetched from EPL.D on each access; a missing list is logged and null is returned.
		/// </summary>
		protected List<CMSListContent> CartItems
		{
			get
			{
				List<CMSListContent> cartItems = EPL.D.D<List<CMSListContent>>(IPC.D(164049), null);
				if (cartItems == null)
				{
					IIL.Z(IPC.D(170144), new object[0]);
					return null;
				}
				return cartItems;
			}
		}

		/// <summary>
		/// For example, with a stored amount of 2 and a new amount of 5, three more copies of the
		/// cart entry are added. Going from 5 to 2 removes three entries, one by one, matching on
		/// Id. The removal branch runs only for amounts of zero or more.
		/// </summary>
		protected void SetAmount(int amount)
		{
			List<CMSListContent> cartItems = this.CartItems;
			if (cartItems == null)
			{
				return;
			}
			CMSListContent cartItem = cartItems.FirstOrDefault(this.IsCurrentItem);
			if (cartItem == null)
			{
				IIL.Z(IPC.D(170203), new object[0]);
				return;
			}
			int currentAmount = ALL.jvp(this.CurrentItem[IPC.D(164074)]);
			if (currentAmount < amount)
			{
				for (int i = 0; i < amount - currentAmount; i++)
				{
					cartItems.Add(cartItem);
				}
			}
			else if (currentAmount > amount && amount >= 0)
			{
				for (int i = currentAmount - amount; i > 0; i--)
				{
					CMSListContent match = cartItems.FirstOrDefault(item => item.Id == cartItem.Id);
					if (match != null)
					{
						cartItems.Remove(match);
					}
				}
			}
			this.CurrentItem[IPC.D(164074)] = amount;
			// The product is stored on the item; for an amount of 3 and a field value of 2.5 it is
			// 7.5.
			this.CurrentItem[IPC.D(164087)] = amount * ALL.jvx(cartItem.GetValue(IPC.D(164430)));
			this.itemRenderer.C(this.CurrentItem, false);
		}

		protected void RemoveFromCart()
		{
			List<CMSListContent> cartItems = this.CartItems;
			if (cartItems == null)
			{
				return;
			}
			// Removes every unit of the item at once, whatever its amount.
			cartItems.RemoveAll(this.MatchesCurrentItem);
			if (ApplicationItem.Parent != null)
			{
				OE.jfg(ApplicationItem.Parent.Id.ToString());
			}
		}

		bool IsCurrentItem(CMSListContent item)
		{
			return item.Id == this.CurrentItem.Id;
		}

		bool MatchesCurrentItem(CMSListContent item)
		{
			return item.Id == this.CurrentItem.Id;
		}
	}
}
