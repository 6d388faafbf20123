/*
 * Runs a checkout screen over cart entries kept in the shared store VNC.V. Entries with the same
 * Id are merged into one row that carries a count and a summed price. It renders an optional
 * header and a totals block from layout markup, and it adds or removes an action-bar checkout
 * button as the cart gains or loses entries. Checkout either opens a payment child item with the
 * cart and settings copied across, or passes a built URL to CMC. Static helpers find the cart
 * widget, append items to the stored list, and clear it, which also forces the next CartItems read
 * to regroup.
 */
namespace A
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Web;
	using Android.App;
	using Pelvedor;

	[UXQ ("Checkout", 0)]
	internal sealed class JYQ: VK<Pelvedor.CMSListContent>
	{
		public JYQ(): base (2130903080)
		{
			return;
		}

		public JYQ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
			: base (handle, transfer)
		{
			return;
		}

		protected override void LBC()
		{
			// The row template is set before content is loaded, and totals are computed before the
			// rows are bound.
			base.LBC ();
			((TE<Pelvedor.CMSListContent>)this).IIC = L.S [MGB.Q (166446)];
			this.ApplyRowTemplate ();
			this.LoadConfirmationContent ();
			this.UpdateTotals ();
			TALRITEC (CartItems);
		}

		public override void XCC()
		{
			base.XCC ();
			ZLC ();
			UpdateCheckoutButton ();
		}

		public override void KCC()
		{
			// The button is removed before base.KCC runs, so it does not stay in the action bar
			// after the screen is left.
			RemoveCheckoutButton ();
			base.KCC ();
		}

		protected override void CPC(TX<Pelvedor.CMSListContent> row)
		{
			base.CPC (row);
			OpenItem (row.DataObject);
		}

		private void UpdateCheckoutButton()
		{
			// The existing button with the same title is removed before one is added, so repeated
			// calls do not stack buttons. The title must match the one in RemoveCheckoutButton,
			// because removal is by title.
			if (IsShown) {
				if (CartItems.Count > 0) {
					string title = KWC.Z (this [MGB.Q (166501)], L.S [MGB.Q (166538)]);
					int i = AMActionBar.RemoveButton (title);
					Android.Views.View view = AMActionBar.AddButton (title, StartCheckout);
				} else {
					RemoveCheckoutButton ();
				}
			}
			return;
		}

		private void ShowHeaderContent(WMC layout)
		{
			// headerContent is replaced even when the widget is null. In that case the container
			// keeps its previous views.
			headerContent = CreateWidget (layout);
			if (headerContent == null)
				return;
			if (headerContainer == null)
				headerContainer = TIC<Android.Widget.LinearLayout> (2131427444);
			headerContainer.RemoveAllViews ();
			// Android's -1 and -2 mean MatchParent width and WrapContent height.
			headerContainer.AddView (headerContent.VisualRoot, new Android.Widget.LinearLayout.LayoutParams (-1, -2));
			return;
		}

		private void ShowTotalsContent(WMC layout)
		{
			totalsContent = CreateWidget (layout);
			if (totalsContent == null)
				return;
			if (totalsContainer == null)
				totalsContainer = TIC<Android.Widget.LinearLayout> (2131427490);
			totalsContainer.RemoveAllViews ();
			totalsContainer.AddView (totalsContent.VisualRoot, new Android.Widget.LinearLayout.LayoutParams (-1, -2));
		}

		private AMC CreateWidget(WMC layout)
		{
			if (layout == null)
				return null;
			// Returns null for a null layout or a failed build. Otherwise GQ is called on the
			// widget before it is returned.
			AMC aMC = HP.CQ (layout, null, ((MV)this).IIC, null);
			if (aMC == null)
				return null;
			aMC.GQ (null, false);
			return aMC;
		}

		private void RemoveCheckoutButton()
		{
			string text = KWC.Z (this [MGB.Q (166501)], L.S [MGB.Q (166538)]);
			int i = AMActionBar.RemoveButton (text);
			return;
		}

		protected QL.R CheckoutMode
		{
			get {
				return (QL.R)A.CMC.amu (this [MGB.Q (166559)]);
			}
		}

		protected List<Pelvedor.CMSListContent> CartItems
		{
			get {
				// The reload flag is reset before regrouping, so one request causes one regroup.
				// Without a flag or a cleared cache, the cached list is returned.
				bool reloadRequested = VNC.V.V<bool>(MGB.Q(166590), false);
				if (reloadRequested || this.groupedItems == null) {
					VNC.V [MGB.Q (166590)] = ((object)false);
					this.groupedItems = new List<Pelvedor.CMSListContent> ();
					List<Pelvedor.CMSListContent> storedItems = VNC.V.V<List<Pelvedor.CMSListContent>>(MGB.Q(166637), new List<Pelvedor.CMSListContent> (Array.Empty<Pelvedor.CMSListContent> ()));
					// Entries are grouped by Id, and the first of each group is reused and changed
					// in place. For example, stored A at 2.50, A at 2.50 and B at 4 give A with
					// count 2 and sum 5.00, and B with count 1 and sum 4.
					IEnumerable<IGrouping<Guid, Pelvedor.CMSListContent>> groups = storedItems.GroupBy<Pelvedor.CMSListContent, Guid> ((Pelvedor.CMSListContent item) => (item.Id));
					IEnumerator<IGrouping<Guid, Pelvedor.CMSListContent>> enumerator = groups.GetEnumerator ();
					try {
						while (enumerator.MoveNext ()) {
							IGrouping<Guid, Pelvedor.CMSListContent> current = enumerator.Current;
							Pelvedor.CMSListContent cMSListContent = current.First<Pelvedor.CMSListContent> ();
							cMSListContent [MGB.Q (166662)] = ((object)current.Count<Pelvedor.CMSListContent> ());
							cMSListContent [MGB.Q (166675)] = ((object)current.Sum((Pelvedor.CMSListContent item) => (A.CMC.anc(item.GetValue(MGB.Q(167018))))));
							this.groupedItems.Add (cMSListContent);
						}
					} finally {
						if (enumerator != null)
							enumerator.Dispose ();
					}
				}
				return this.groupedItems;
			}
		}

		internal QL.Currency ax_
		{
			get {
				return (QL.Currency)Enum.ToObject (typeof (QL.Currency), A.CMC.amu (KWC.Z (this [MGB.Q (166692)], MGB.Q (166709))));
			}
		}

		/// <summary>
		/// Adds up each row's group sum, with a null list giving 0. For the A and B rows above,
		/// 5.00 plus 4 gives 9.00.
		/// </summary>
		internal static decimal IIC(List<Pelvedor.CMSListContent> items)
		{
			if (items == null)
				return new decimal (0);
			return Convert.ToDecimal(items.Sum((Pelvedor.CMSListContent item) => A.CMC.anc (item.GetValue (MGB.Q (166675)))));
		}

		protected bool TryGetAdditionalCosts(out decimal costs)
		{
			// Returns true only for a value above zero. A missing, zero or negative value returns
			// false and leaves costs at 0.
			costs = new decimal (0);
			Nullable<double> nullable;
			nullable = (A.CMC.anb (this [MGB.Q (166712)]));
			if (nullable.HasValue) {
				if ((nullable.Value > 0.0)) {
					costs = Convert.ToDecimal (nullable.Value);
					return true;
				}
			}
			return false;
		}

		protected string BuildPaymentUrl()
		{
			LRC url = new LRC(MGB.Q(166739)).J(MGB.Q(166814), MGB.Q(166821)).J(MGB.Q(166832), MGB.Q(84287)).J(MGB.Q(166845), this[MGB.Q(166862)]).J(MGB.Q(166903), MGB.Q(166928));
			// Item keys are numbered from 1, and the first cart row uses index 0. Names are
			// URL-encoded, and commas in prices become dots, so a price printed as "2,5" is sent
			// as "2.5".
			for (int i = 1; i <= this.CartItems.Count; i++) {
				Pelvedor.CMSListContent cMSListContent = this.CartItems[i - 1];
				url.J (string.Format (MGB.Q (166955), i), HttpUtility.UrlEncode (KWC.Z (cMSListContent.Name, MGB.Q (166982)))).J (string.Format (MGB.Q (166997), i), ((string)(A.CMC.anc (cMSListContent [MGB.Q (167018)])).ToString ().Replace (',', '.'))).J (string.Format (MGB.Q (167029), i), ((string)A.CMC.amv (cMSListContent [MGB.Q (166662)])));
			}
			url.J (MGB.Q (167054), this.ax_.ToString ());
			Nullable<double> nullable = A.CMC.anb (this [MGB.Q (166712)]);
			if (nullable.HasValue) {
				if (nullable.Value > 0.0)
					url.J (MGB.Q (167081), ((string)nullable.ToString ().Replace (',', '.')));
			}
			return url.ToString ();
		}

		protected void StartCheckout()
		{
			// In mode C the payment child is created once and reused. Cart, settings and extra
			// costs are copied on every checkout, and costs are 0 when none are set.
			if (this.CheckoutMode == QL.R.C) {
				if (paymentItem == null) {
					paymentItem = ApplicationItem.CreateChild(L.S[MGB.Q(167102)], typeof(PQB), new KeyValuePair<string, string>[0]);
				}
				SWC.Z (paymentItem, MGB.Q (167119), ApplicationItem.Id.ToString ());
				SWC.Z (paymentItem, MGB.Q (167162), this.CartItems);
				paymentItem [MGB.Q (167185)] = this [MGB.Q (167185)];
				paymentItem [MGB.Q (167206)] = this [MGB.Q (167206)];
				paymentItem [MGB.Q (167229)] = this [MGB.Q (167229)];
				paymentItem [MGB.Q (167256)] = this [MGB.Q (167256)];
				paymentItem [MGB.Q (167287)] = this [MGB.Q (167287)];
				paymentItem [MGB.Q (167316)] = this [MGB.Q (167316)];
				paymentItem [MGB.Q (167345)] = this [MGB.Q (167345)];
				paymentItem [MGB.Q (167370)] = this [MGB.Q (167370)];
				paymentItem [MGB.Q (167399)] = this [MGB.Q (167399)];
				decimal num = new decimal (0);
				this.TryGetAdditionalCosts (out num);
				SWC.Z (paymentItem, MGB.Q (167446), num);
				QMC (paymentItem, true);
			} else
				this.CMC (BuildPaymentUrl ());
		}

		private void OpenItem(Pelvedor.CMSListContent item)
		{
			// The details child is created once and reused, and its argument is overwritten with
			// each tapped item.
			if (itemDetailsItem == null) {
				itemDetailsItem = ApplicationItem.CreateChild(L.S[MGB.Q(167102)], typeof(OYQ), true, null, new KeyValuePair<string, string>[0]);
			}
			itemDetailsItem.Arguments [MGB.Q (166982)] = ((object)item);
			QMC (itemDetailsItem, true);
		}

		public override void QLC()
		{
			base.QLC ();
			UpdateCheckoutButton ();
		}

		public override void ZLC()
		{
			// Clearing the cache makes the next CartItems read regroup from the stored list.
			groupedItems = null;
			UpdateTotals ();
			TALRITEC (this.CartItems);
			UpdateCheckoutButton ();
		}

		protected void LoadConfirmationContent()
		{
			// The header is shown only when this setting is non-empty.
			if (string.IsNullOrEmpty (this [MGB.Q (167487)]))
				return;
			WMC layout = A.AMC.WQ (MGB.Q (167508));
			ShowHeaderContent (layout);
		}

		protected void UpdateTotals()
		{
			// The template gets the formatted total, "True" or "False" for a non-empty cart, and
			// two adjusted colours as placeholders 0 to 3.
			decimal num = IIC (this.CartItems);
			string str = string.Format (totalsTemplate, new object[] {
				UWC.W (num.ToString (MGB.Q (167808))),
				(this.CartItems.Count >= 1).ToString (),
				BMQ.N (BMQ.N (((MV)this).IIC.I [MGB.Q (110640)], 0.2f), true, false),
				BMQ.N (BMQ.N (((MV)this).IIC.SubscriptColor, 0.4f), true, false)
			});
			WMC wMC = A.AMC.WQ (str);
			ShowTotalsContent (wMC);
		}

		protected void ApplyRowTemplate()
		{
			base.IIC = KWC.Z (this [MGB.Q (85030)], A.ZMC.amm (MGB.Q (167817)));
		}

		internal static ApplicationItem TYC(Pelvedor.CMSListContent item)
		{
			ApplicationItem cartWidget;
			// With no cart widget the store is left untouched and null is returned. Otherwise the
			// list is created if absent and the item is appended. Appending does not set the
			// reload flag, so an open screen regroups only after ZLC or OIC.
			if (!JYQ.IIC (out cartWidget))
				return null;
			IAC.Z (MGB.Q (167910), item);
			List<Pelvedor.CMSListContent> list = VNC.V.V<List<Pelvedor.CMSListContent>>(MGB.Q(166637), null);
			if (list == null) {
				list = new List<Pelvedor.CMSListContent> ();
				VNC.V [MGB.Q (166637)] = ((object)list);
			}
			list.Add (item);
			return cartWidget;
		}

		internal static bool aes()
		{
			ApplicationItem cartWidget;
			return JYQ.IIC (out cartWidget);
		}

		internal static bool IIC(out ApplicationItem cartWidget)
		{
			cartWidget = null;
			RLC rLC = JRC.ct_.X<RLC> ();
			ApplicationInfo applicationInfo = rLC.AQ;
			// A missing or Empty application info means there is no cart.
			if (applicationInfo == null || (object)applicationInfo == (object)ApplicationInfo.Empty)
				return false;
			cartWidget = rLC.AQ.Items.FirstOrDefault ((ApplicationItem item) => string.Equals (item.WidgetId, MGB.Q (23291), StringComparison.OrdinalIgnoreCase));
			return cartWidget != null;
		}

		internal static void OIC()
		{
			// The stored list is replaced with an empty one, and the flag makes the next CartItems
			// read rebuild its cache.
			VNC.V [MGB.Q (166637)] = ((object)new List<Pelvedor.CMSListContent> ());
			VNC.V [MGB.Q (166590)] = ((object)true);
		}

		internal const string BBQ = "PaymentProvider";
		internal const string MBQ = "<container direction=\"vertical\" version=\"3\" margin=\"3\"><webview value=\"{appitem:headertext}\" margin=\"5\" fontsize=\"14\" textcolor=\"Body\" /></container>";
		/// <summary>
		/// Used as the format string with four arguments in UpdateTotals.
		/// </summary>
		private string totalsTemplate = MGB.Q (167925);
		private AMC headerContent;
		private AMC totalsContent;
		private global::Android.Widget.LinearLayout headerContainer;
		private global::Android.Widget.LinearLayout totalsContainer;
		private List<Pelvedor.CMSListContent> groupedItems;
		private ApplicationItem itemDetailsItem;
		private ApplicationItem paymentItem;
	}
}
