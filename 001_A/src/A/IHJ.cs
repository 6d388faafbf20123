/*
 * Shows a checkout screen for the shopping cart and hands the cart either to an in-app payment
 * screen or to a request string built from it. The raw cart list and a dirty flag live under keys
 * in FPT.Z, shared with the static helpers YHT and JMT, which add to or clear that list. CartItems
 * turns the raw list into one entry per product Id and caches it, and both the subtotal view and
 * the list rows are built from that cached view. The pay button is added while the screen is shown
 * and removed before it goes away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Pelvedor;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JD = Pelvedor.Environment;
using MitaDex;

namespace A
{
	[FLJ("Checkout", 0)]
	sealed class IHJ : QO<CMSListContent>
	{
		internal const string CUJ = "PaymentProvider";
		internal const string DUJ = "<container direction=\"vertical\" version=\"3\" margin=\"3\"><webview value=\"{appitem:headertext}\" margin=\"5\" fontsize=\"14\" textcolor=\"Body\" /></container>";

		/// <summary>
		/// Format string with four placeholders, filled in LoadSubTotal with the formatted total,
		/// whether the cart has items, and two derived colors.
		/// </summary>
		string subTotalTemplate = BWU.J(168349);

		private List<CMSListContent> groupedCartItems;


		public IHJ()
			: base(2130903080)
		{
		}

		public IHJ(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		protected override void KUT()
		{
			base.KUT();
			((XY<CMSListContent>)this).YKT = IZT.U[BWU.J(166870)];
			this.LoadTitle();
			this.LoadHeader();
			this.LoadSubTotal();
			// The title, header and subtotal are built before the list rows are bound to the
			// grouped cart.
			this.MDT(CartItems);
		}

		public override void CUT()
		{
			base.CUT();
			this.PDT();
			this.UpdatePayButton();
		}

		public override void DUT()
		{
			// The button is removed before base teardown, so it does not stay on the action bar
			// after the screen is gone.
			this.RemovePayButton();
			base.DUT();
		}

		protected override void HAT(RL<CMSListContent> row)
		{
			base.HAT(row);
			ShowProduct(row.DataObject);
		}

		private void UpdatePayButton()
		{
			if (this.IsShown)
			{
				// An empty cart removes any button left from an earlier call instead of adding
				// one.
				if ((!(CartItems.Count > 0)))
				{
					this.RemovePayButton();
					return;
				}
				string text = PHT.G(this[BWU.J(166925)], IZT.U[BWU.J(166962)]);
				// The button with the same text is removed before it is added, so repeated calls
				// do not stack buttons.
				int num = AMActionBar.RemoveButton(text);
				View view = AMActionBar.AddButton(text, () => Pay());
			}
		}

		private void SetHeaderContent(KCT content)
		{
			headerView = CreateContent(content);
			if (headerView == null)
				return;
			if (topLayout == null)
			{
				topLayout = this.VKT<LinearLayout>(2131427444);
			}
			// Views are cleared first, so a reload replaces the header instead of appending a
			// second one; -1 and -2 are Android's MATCH_PARENT and WRAP_CONTENT.
			this.topLayout.RemoveAllViews();
			this.topLayout.AddView(headerView.VisualRoot, new LinearLayout.LayoutParams(-1, -2));
		}

		private void SetSubTotalContent(KCT content)
		{
			subTotalView = CreateContent(content);
			if (subTotalView == null)
				return;
			if (subTotalLayout == null)
			{
				subTotalLayout = this.VKT<LinearLayout>(2131427490);
			}
			this.subTotalLayout.RemoveAllViews();
			this.subTotalLayout.AddView(subTotalView.VisualRoot, new LinearLayout.LayoutParams(-1, -2));
		}

		private CDT CreateContent(KCT content)
		{
			// Returns null both for missing content and for a build that fails, and the callers
			// then leave their layout unchanged.
			if (content == null)
				return null;
			CDT view = BA.TJ(content, null, ((PN)this).Theme, null);
			if (view == null)
				return null;
			view.WJ(null, false);
			return view;
		}

		private void RemovePayButton()
		{
			// Removes the button whether or not the cart still has items, since it may have been added earlier.
			AMActionBar.RemoveButton(PHT.G(this[BWU.J(166925)], IZT.U[BWU.J(166962)]));
		}

		protected JD.PaymentProvider PaymentMode
		{
			get
			{
				return (JD.PaymentProvider)Global.DBInt(this[BWU.J(166983)]);
			}
		}

		protected List<CMSListContent> CartItems
		{
			get
			{
				// The cache is rebuilt when JMT has set the flag or PDT has cleared
				// groupedCartItems; the flag is reset so the next read reuses the cache.
				bool isListDirty = FPT.Z.Z<bool>(BWU.J(167014), false);
				if (isListDirty || groupedCartItems == null)
				{
					FPT.Z[BWU.J(167014)] = false;
					groupedCartItems = new List<CMSListContent>();
					var cartItems = FPT.Z.Z<List<CMSListContent>>(BWU.J(167061), new List<CMSListContent>());
					// Entries with the same Id collapse into one, carrying the count under key
					// 167086 and the summed 167442 values under key 167099; for example, two Id 5
					// entries at 10 and 12 give count 2 and sum 22.
					var grouped = cartItems.GroupBy(item => item.Id);
					foreach (var g in grouped)
					{
						var distinctItem = g.First();
						distinctItem[BWU.J(167086)] = g.Count();
						distinctItem[BWU.J(167099)] = g.Sum(item => Global.DBDouble(item.GetValue(BWU.J(167442))));
						groupedCartItems.Add(distinctItem);
					}
				}
				return groupedCartItems;
			}
		}

		internal JD.Currency ax_
		{
			get
			{
				return (JD.Currency)Enum.ToObject(typeof(JD.Currency), Global.DBInt(PHT.G(this[BWU.J(167116)], BWU.J(167133))));
			}
		}

		/// <summary>
		/// Calculate sum for all Items in List
		/// </summary>
		internal static decimal YKT(List<CMSListContent> items)
		{
			if (items == null)
				return 0;
			// Adds the per-group sums written by CartItems, so groups of 22 and 3 give 25; a null
			// list gives 0.
			return System.Convert.ToDecimal(items.Sum(item => Global.DBDouble(item.GetValue(BWU.J(167099)))));
		}

		protected bool TryGetDiscount(out decimal discount)
		{
			discount = 0;
			var discountAmount = Global.DBDoubleNull(this[BWU.J(167136)]);
			// Only a positive amount counts; a missing, zero or negative value leaves discount at
			// 0 and returns false.
			if (discountAmount != null && discountAmount.Value > 0)
			{
				discount = Convert.ToDecimal(discountAmount.Value);
				return true;
			}
			return false;
		}

		protected string BuildCheckoutRequest()
		{
			var request = new RFT(BWU.J(167163)).X(BWU.J(167238), BWU.J(167245)).X(BWU.J(167256), BWU.J(84734)).X(BWU.J(167269), this[BWU.J(167286)]).X(BWU.J(167327), BWU.J(167352));

			// Item fields are numbered from 1 while the list is indexed from 0.
			for (int i = 1; i <= CartItems.Count; i++)
			{
				var item = CartItems[i - 1];
				// Commas are replaced with dots so a price formatted as 2,5 under a comma culture
				// is sent as 2.5.
				request.X(string.Format(BWU.J(167379), i), HttpUtility.UrlEncode(PHT.G(item.Name, BWU.J(167406)))).X(string.Format(BWU.J(167421), i), Global.DBDouble(item[BWU.J(167442)]).ToString().Replace(',', '.')).X(string.Format(BWU.J(167453), i), Global.DBString(item[BWU.J(167086)]));
			}
			request.X(BWU.J(167478), ax_.ToString());
			var discountAmount = Global.DBDoubleNull(this[BWU.J(167136)]);
			if (discountAmount != null && discountAmount.Value > 0)
			{
				request.X(BWU.J(167505), discountAmount.ToString().Replace(',', '.'));
			}

			var http = request;
			return http.ToString();
		}

		/// <summary>
		/// Doing Pay/Next
		/// </summary>
		protected void Pay()
		{
			if (PaymentMode == JD.PaymentProvider.Manual)
			{
				// The payment child is created once and reused on later payments, and its fields
				// are overwritten each time.
				if (paymentItem == null)
				{
					/*
					 * Generate New
					 */
					paymentItem = ApplicationItem.CreateChild(IZT.U[BWU.J(167526)], typeof(FJU), new KeyValuePair<string, string>[0]);
				}
				THT.G(paymentItem, BWU.J(167543), ApplicationItem.Id.ToString());
				THT.G(paymentItem, BWU.J(167586), CartItems);
				paymentItem[BWU.J(167609)] = this[BWU.J(167609)];
				paymentItem[BWU.J(167630)] = this[BWU.J(167630)];
				paymentItem[BWU.J(167653)] = this[BWU.J(167653)];
				paymentItem[BWU.J(167680)] = this[BWU.J(167680)];
				paymentItem[BWU.J(167711)] = this[BWU.J(167711)];
				paymentItem[BWU.J(167740)] = this[BWU.J(167740)];
				paymentItem[BWU.J(167769)] = this[BWU.J(167769)];
				paymentItem[BWU.J(167794)] = this[BWU.J(167794)];
				paymentItem[BWU.J(167823)] = this[BWU.J(167823)];
				decimal discount;
				// The return value is ignored, so a missing discount is passed on as 0.
				TryGetDiscount(out discount);
				THT.G(paymentItem, BWU.J(167870), discount);

				WCT(paymentItem, true);
			}
			else
			{
				ZCT(BuildCheckoutRequest());
			}
		}

		CDT subTotalView;
		CDT headerView;
		private XGT productItem;
		private XGT paymentItem;
		private void ShowProduct(CMSListContent product)
		{
			if (productItem == null)
			{
				// One product child is created and reused, and only its product argument changes
				// for each tapped row.
				productItem = ApplicationItem.CreateChild(IZT.U[BWU.J(167526)], typeof(EHJ), true, null, new KeyValuePair<string, string>[0]);
			}
			productItem.Arguments[BWU.J(167406)] = product;
			WCT(productItem, true);
		}

		LinearLayout topLayout;
		LinearLayout subTotalLayout;

		public override void WDT()
		{
			base.WDT();
			this.UpdatePayButton();
		}

		public override void PDT()
		{
			// Clearing the cache makes the next CartItems read regroup the stored list.
			groupedCartItems = null;
			this.LoadSubTotal();
			this.MDT(CartItems);
			this.UpdatePayButton();
		}

		protected void LoadHeader()
		{
			if (string.IsNullOrEmpty(this[BWU.J(167911)]))
				return;
			KCT generateCDTContent = CDT.ZJ(BWU.J(167932));
			this.SetHeaderContent(generateCDTContent);
		}

		protected void LoadSubTotal()
		{
			decimal y = YKT(CartItems);
			// The second argument becomes "True" or "False" depending on whether the cart has at
			// least one group.
			string content = string.Format(subTotalTemplate, OZT.D(y.ToString(BWU.J(168232))), (CartItems.Count >= 1).ToString(), DCJ.U(DCJ.U(((PN)this).YKT.H[BWU.J(110779)], 0.2f), true, false), DCJ.U(DCJ.U(((PN)this).YKT.SubscriptColor, 0.4f), true, false));
			KCT generateCDTContent = CDT.ZJ(content);
			this.SetSubTotalContent(generateCDTContent);
		}

		protected void LoadTitle()
		{
			base.YKT = PHT.G(this[BWU.J(85477)], UCT.ams(BWU.J(168241)));
		}

		/// <summary>
		/// Insert an item !
		/// </summary>
		internal static XGT YHT(CMSListContent product)
		{
			XGT result;
			// Returns null and adds nothing when no payment provider is found.
			if (!YKT(out result))
				return null;

			LST.G(BWU.J(168334), product);

			// The list is created and stored under the key on first use, then appended to in
			// place.
			var cart = FPT.Z.Z<List<CMSListContent>>(BWU.J(167061), null);
			if (cart == null)
			{
				cart = new List<CMSListContent>();
				FPT.Z[BWU.J(167061)] = cart;
			}
			cart.Add(product);
			return result;
		}

		/// <summary>
		/// Check exists 
		/// </summary>
		/// <returns><c>true</c>, if exist Checkout provider XGT , <c>false</c> otherwise.</returns>
		internal static bool aex()
		{
			XGT provider;
			// The provider that YKT finds is discarded, and only whether one exists is returned.
			return YKT(out provider);
		}

		internal static bool YKT(out XGT provider)
		{
			provider = null;

			var store = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>();
			// There is no provider when no application info is set or when it equals
			// ApplicationInfo.Empty.
			if (store.SJ == null || store.SJ == Pelvedor.ApplicationInfo.Empty)
				return false;

			// The first matching item is used when several match.
			provider = store.SJ.Items.Where(item => IsPaymentProvider(item)).FirstOrDefault();
			if (provider == null)
				return false;

			return true;
		}

		/// <summary>
		/// Clear shopping items !
		/// </summary>
		internal static void JMT()
		{
			FPT.Z[BWU.J(167061)] = new List<CMSListContent>();
			// Setting the flag makes the next CartItems read rebuild its cached groups from the
			// now empty list.
			FPT.Z[BWU.J(167014)] = true;
		}

		private static bool IsPaymentProvider(XGT item)
		{
			// The match ignores case and uses ordinal comparison.
			return string.Equals(item.WidgetId, BWU.J(23291), StringComparison.OrdinalIgnoreCase);
		}
	}
}
