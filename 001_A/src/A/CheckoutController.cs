#region Using Directives

using System;
using System.Linq;
using System.Web;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Views.InputMethods;

using Pelvedor;
using MJ = Pelvedor.Environment;

#endregion

namespace A
{
    [CN ("Checkout", 0)]
	internal sealed class CheckoutController : TemplateBaseList<CMSListContent>
	{
		#region Constructors

		public CheckoutController () : base (2130903080) { }
		public CheckoutController (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		#endregion

		#region Private fields

		// The widget in the inner container.
		BML _templateWidget;
		// The widget with the order summary.
		BML _summaryWidget;
		// The container used on the detail screen.
		LinearLayout _innerContainer;
		// The container used in the bottom of the screen.
		LinearLayout _bottomContainer;

		/// <summary>
		/// The payment provider parameter name.
		/// </summary>
		internal const string PaymentProviderParameterName = "PaymentProvider";

		/// <summary>
		/// Html markup for a web view showing the header text.
		/// </summary>
		internal const string HMTL_REDIRECT = @"<container direction=""vertical"" version=""3"" margin=""3""><webview value=""{appitem:headertext}"" margin=""5"" fontsize=""14"" textcolor=""Body"" /></container>";
		private List<CMSListContent> _filterList;
		private GPL _detailItem;
		private GPL _checkoutFormItem;

		private string _summaryMarkup = OJK.N (236828);

		#endregion
		#region Protected methods

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();

			EmptyText = AK.J [OJK.N (235482)];

			UpdateTitle ();
			BuildTemplateWidget ();
			BuildSummaryWidget ();

			// The title, widgets and item list are built in this order; the summary reads
			// FilteredItems, which builds the grouped list on first access.
			this.HandleResult (FilteredItems);
		}

		/// <summary>
		/// Called on ItemClick.
		/// </summary>
		/// <param name="dataRow">Data row.</param>
		protected override void ItemClick(DWTemplateViewHolder<CMSListContent> dataRow)
		{
			base.ItemClick(dataRow);

			ShowItemDetails (dataRow.DataObject);
		}

		#endregion

		#region Public methods

		public override void OnShow()
		{
			base.OnShow();

			HQN ();
			UpdateCheckoutButton ();
		}

		public override void OnHide()
		{
			// Hide the checkout button.
			RemoveCheckoutButton ();

			base.OnHide();
		}

		public override void RebindData ()
		{
			base.RebindData ();

			UpdateCheckoutButton ();
		}

		/// <summary>
		/// Handles the refresh.
		/// </summary>
		public override void RefreshData()
		{
			// Clear the list used by this controller.
			_filterList = null;

			BuildSummaryWidget ();
			this.HandleResult (FilteredItems);

			UpdateCheckoutButton ();
		}

		#endregion

		#region Properties

		protected MJ.PaymentProvider PaymentProvider
		{
			get
			{
				return (MJ.PaymentProvider) BN.aen (this [OJK.N (235595)]);
			}
		}

		/// <summary>
		/// Gets the filtered list.
		/// </summary>
		/// <value>The filtered list - includes a total price and items count for each item.</value>
		protected List<CMSListContent> FilteredItems
		{
			get
			{
				// The stored flag forces a rebuild after ClearOrder and is reset at once, so only
				// one read pays for it.
				if (YXL.D.D<bool> (OJK.N (235626), false) || _filterList == null)
				{
					YXL.D [OJK.N (235626)] = false;
					_filterList = new List<CMSListContent> ();

					// Items are grouped by Id: the same product added three times becomes one row
					// with count 3, and the total is the sum of the three prices.
					foreach (IGrouping<Guid, CMSListContent> group in
						YXL.D.D<List<CMSListContent>> (OJK.N (107552), new List<CMSListContent> ()).GroupBy (x => x.Id))
					{
						// The first entry of each group is reused, so the count and total are
						// written onto a stored item rather than a copy.
						var item = group.First ();
						item [OJK.N (235673)] = group.Count ();
						item [OJK.N (235686)] = group.Sum (x => BN.aev (x.GetValue (OJK.N (236009))));
						_filterList.Add (item);
					}
				}

				return _filterList;
			}
		}

		internal Pelvedor.Environment.Currency Currency
		{
			get
			{
				// A missing currency setting falls back to a default value before converting to
				// the enum.
				return (Pelvedor.Environment.Currency) Enum.ToObject (typeof (Pelvedor.Environment.Currency), BN.aen (GSL.Q (this [OJK.N (110643)], OJK.N (66297))));
			}
		}

		#endregion

		#region Private methods

		private BML CreateWidget (QML markup)
		{
			if (markup == null)
				return null;

			BML widget = HI.BuildView(markup, null, ((OO)this).Theme, null);
			if (widget == null)
				return null;

			widget.DataBind (null, false);

			return widget;
		}

		private void RemoveCheckoutButton ()
		{
			// Removed whatever the item count: the order may have been cleared since the button
			// was added.
			AMActionBar.RemoveButton (GSL.Q (this [OJK.N (235537)], AK.J [OJK.N (235574)]));
		}

		/// <summary>
		/// Gets the total price.
		/// </summary>
		/// <returns>The total price.</returns>
		internal static decimal GetTotalPrice (List<CMSListContent> items)
		{
			if (items == null)
				return decimal.Zero;

			// Sums the per-row totals written by FilteredItems, not the single prices.
			return Convert.ToDecimal (items.Sum (x => BN.aev (x.GetValue (OJK.N (235686)))));
		}

		/// <summary>
		/// Gets the order total, if one greater than zero is set.
		/// </summary>
		protected bool TryGetOrderTotal (out decimal total)
		{
			total = default (decimal);

			double? value = BN.aeu (this [OJK.N (235703)]);
			// Zero or negative totals count as not set.
			if (value.HasValue && value.Value > 0d)
			{
				total = Convert.ToDecimal (value.Value);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds the url of the external payment page.
		/// </summary>
		/// <returns>The url.</returns>
		protected string BuildCheckoutUrl ()
		{
			var check = new DWL (OJK.N (235730)).O (OJK.N (235805), OJK.N (235812)).O (OJK.N (235823), OJK.N (3026)).O (OJK.N (235836), this [OJK.N (235853)]).O (OJK.N (235894), OJK.N (235919));

			// Parameters are numbered from 1, so the first item becomes index 1 while the list is
			// read at index 0.
			for (int i = 1; i <= FilteredItems.Count; i++)
			{
				CMSListContent element = FilteredItems [i - 1];

				// Add all the required information.
				check.O (string.Format (OJK.N (235946), i), HttpUtility.UrlEncode (GSL.Q (element.Name, OJK.N (235973))))
					.O (string.Format (OJK.N (235988), i), BN.aev (element [OJK.N (236009)]).ToString ().Replace (',', '.'))
					.O (string.Format (OJK.N (236020), i), BN.aeo (element [OJK.N (235673)]));
			}

			check.O (OJK.N (236045), Currency.ToString ());

			double? total = BN.aeu (this [OJK.N (235703)]);
			if (total.HasValue && total.Value > 0d)
			{
				check.O (OJK.N (236072), total.ToString ().Replace (',', '.'));
			}

			return check.ToString ();
		}

		/// <summary>
		/// Starts the checkout: the in-app order form or the external payment page.
		/// </summary>
		protected void StartCheckout ()
		{
			if (PaymentProvider == MJ.PaymentProvider.Manual)
			{
				if (_checkoutFormItem == null)
					_checkoutFormItem = ApplicationItem.BT (AK.J [OJK.N (236093)], typeof (DGN));

				CSL.Q (_checkoutFormItem, OJK.N (236110), ApplicationItem.Id.ToString ());
				CSL.Q (_checkoutFormItem, OJK.N (236153), FilteredItems);

				// Copy the necessary items.
				_checkoutFormItem [OJK.N (236176)] = this [OJK.N (236176)];
				_checkoutFormItem [OJK.N (236197)] = this [OJK.N (236197)];
				_checkoutFormItem [OJK.N (61260)] = this [OJK.N (61260)];
				_checkoutFormItem [OJK.N (61287)] = this [OJK.N (61287)];
				_checkoutFormItem [OJK.N (236220)] = this [OJK.N (236220)];
				_checkoutFormItem [OJK.N (236249)] = this [OJK.N (236249)];
				_checkoutFormItem [OJK.N (236278)] = this [OJK.N (236278)];
				_checkoutFormItem [OJK.N (236303)] = this [OJK.N (236303)];
				_checkoutFormItem [OJK.N (236332)] = this [OJK.N (236332)];

				decimal total;
				// The return value is ignored; when no positive total is set, zero is passed to
				// the form.
				TryGetOrderTotal (out total);
				CSL.Q (_checkoutFormItem, OJK.N (236379), total);

				TKN (_checkoutFormItem, true);
				return;
			}

			// Go to the payment page.
			AKN (BuildCheckoutUrl ());
		}

		/// <summary>
		/// Show the details for an item.
		/// </summary>
		/// <param name="dataRow">The item to show.</param>
		private void ShowItemDetails (CMSListContent dataRow)
		{
			if (_detailItem == null)
			{
				_detailItem = ApplicationItem.BT (AK.J [OJK.N (236093)], typeof (JWN), true, null);
			}

			// The same detail item is reused and its argument is replaced on every click.
			_detailItem.Arguments [OJK.N (235973)] = dataRow;

			TKN (_detailItem, true);
		}

		/// <summary>
		/// Populates the template widget.
		/// </summary>
		protected void BuildTemplateWidget ()
		{
			// Without this setting no template widget is built and the inner container keeps its
			// old content.
			if (string.IsNullOrEmpty (this [OJK.N (62392)]))
				return;

			QML markup = BML.LoadDefinition(OJK.N (236420));

			// Add it to the element.
			AddTemplateWidget (markup);
		}

		/// <summary>
		/// Populates the summary widget.
		/// </summary>
		protected void BuildSummaryWidget ()
		{
			decimal total = GetTotalPrice (FilteredItems);

			QML markup = BML.LoadDefinition(string.Format (_summaryMarkup, SSL.N (total.ToString (OJK.N (193211))), (FilteredItems.Count >= 1).ToString (), UG.N (UG.N (((OO)this).YIN.C [OJK.N (25110)], 0.2f), true, false), UG.N (UG.N (((OO)this).YIN.SubscriptColor, 0.4f), true, false)));

			// Add it to the element.
			AddSummaryWidget (markup);
		}

		protected void UpdateTitle ()
		{
			base.Template = GSL.Q (this [OJK.N (17417)], RIL.anf (OJK.N (236720)));
		}

		private void UpdateCheckoutButton ()
		{
			if (IsShown && FilteredItems.Count > 0)
			{
				// Replace an existing button.
				string title = GSL.Q (this [OJK.N (235537)], AK.J [OJK.N (235574)]);
				// Removing first keeps a second tap-handler from being added when the screen
				// refreshes.
				AMActionBar.RemoveButton (title);

				AMActionBar.AddButton (title, StartCheckout);
			}
			else if (IsShown)
			{
				RemoveCheckoutButton ();
			}
		}

		private void AddTemplateWidget (QML markup)
		{
			_templateWidget = CreateWidget (markup);

			if (_templateWidget == null)
				return;

			if (_innerContainer == null)
				_innerContainer = this.FindView<LinearLayout>(2131492998);

			// Only one widget is kept in each container; a rebuild replaces the previous one.
			_innerContainer.RemoveAllViews ();
			_innerContainer.AddView (_templateWidget.VisualRoot, new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
		}

		private void AddSummaryWidget (QML markup)
		{
			_summaryWidget = CreateWidget (markup);

			if (_summaryWidget == null)
				return;

			if (_bottomContainer == null)
				_bottomContainer = this.FindView<LinearLayout>(2131493044);

			_bottomContainer.RemoveAllViews ();
			_bottomContainer.AddView (_summaryWidget.VisualRoot, new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
		}

		#endregion

		#region Internal static methods

		/// <summary>
		/// Adds an item to the stored order list.
		/// </summary>
		/// <returns>The checkout item, or null when the app has none.</returns>
		internal static GPL AddToOrder (CMSListContent item)
		{
			GPL checkoutItem;
			if (!TryGetCheckoutItem (out checkoutItem))
				return null;

			PEL.Q (OJK.N (236813), item);

			List<CMSListContent> items = YXL.D.D<List<CMSListContent>> (OJK.N (107552), null);
			// Creates and stores the list on first use; later calls append to the same stored
			// list.
			if (items == null)
			{
				items = new List<CMSListContent> ();
				YXL.D [OJK.N (107552)] = items;
			}

			items.Add (item);

			return checkoutItem;
		}

		internal static bool HasCheckoutItem ()
		{
			GPL checkoutItem;
			return TryGetCheckoutItem (out checkoutItem);
		}

		internal static bool TryGetCheckoutItem (out GPL checkoutItem)
		{
			checkoutItem = null;

			QIN info = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN> ();
			ApplicationInfo application = info.G;
			// An empty application counts as having no checkout.
			if (application == null || ReferenceEquals (application, ApplicationInfo.Empty))
				return false;

			checkoutItem = info.G.Items.FirstOrDefault (widget => string.Equals (widget.WidgetId, OJK.N (516847), StringComparison.OrdinalIgnoreCase));

			return checkoutItem != null;
		}

		/// <summary>
		/// Removes all items from the stored order list.
		/// </summary>
		internal static void ClearOrder ()
		{
			YXL.D [OJK.N (107552)] = new List<CMSListContent> ();
			// Flags the cached grouping as stale, so the next FilteredItems read rebuilds it.
			YXL.D [OJK.N (235626)] = true;
		}

	    #endregion
    }
}
