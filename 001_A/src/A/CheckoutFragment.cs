/*
 * Shows the shopping cart grouped by article, a total line and an optional header, and passes the
 * order on when the action-bar button is pressed. The raw cart is a list in PPL.N that holds one
 * entry per unit added. AddToCart appends to it, and ClearCart replaces it and raises a reset
 * flag. The Category getter turns that list into one entry per Id carrying a count and a summed
 * value, and caches the result in _Category until ZIL or the flag forces a rebuild. On the button
 * press, the order goes either to a child order element or, as XML, to EIL, depending on the
 * payment provider type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    [KGE("Checkout", 0)]
    sealed class CheckoutFragment : NZ<Pelvedor.CMSListContent>
    {
        internal const string PaymentProvider = "PaymentProvider";
        internal const string HeaderLayout = "<container direction=\"vertical\" version=\"3\" margin=\"3\"><webview value=\"{appitem:headertext}\" margin=\"5\" fontsize=\"14\" textcolor=\"Body\" /></container>";

        /// <summary>
        /// Root built from the header markup by InitCheckoutButton(MIL) and placed in llCategories.
        /// </summary>
        XIL layoutCategory;
        /// <summary>
        /// Root built from the formatted total markup by InitToolBarText and placed in llTotal.
        /// </summary>
        XIL layoutTotal;
        LinearLayout llCategories;
        LinearLayout llTotal;
        /// <summary>
        /// Grouped cart cache behind Category; null means the next read rebuilds it from the stored
        /// raw list.
        /// </summary>
        List<Pelvedor.CMSListContent> _Category;
        /// <summary>
        /// Child item for EditCartItemFragment, created on the first edit and reused after that.
        /// </summary>
        BHL editCategory;
        /// <summary>
        /// Child order item, created on the first press that takes the OM.J.I path and refilled on
        /// every later press.
        /// </summary>
        BHL orderElement;
        /// <summary>
        /// Format string that InitUIElements fills with the total, a True/False text for a
        /// non-empty cart, and two colours.
        /// </summary>
        string totalTemplate = GPO.O(167473);

        public CheckoutFragment() : base(2130903080)
        {
        }

        /// <summary>
        /// Constructor Xamarin.Android uses when it wraps an existing Java instance; it only
        /// forwards to the base.
        /// </summary>
        public CheckoutFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void IOL()
        {
            base.IOL();
            EmptyText = DCL.D[GPO.O(165994)];
            // Must run before InitHeader and InitUIElements, because GetLayoutRoot and the total
            // colours read wearLayout, which this sets.
            SetCssFile();
            InitHeader();
            InitUIElements();
            MML(Category);
        }

        public override void JLL()
        {
            base.JLL();
            // ZIL already ends with InitCheckoutButton, and that method calls RemoveButton with
            // the same text before AddButton on each call.
            ZIL();
            InitCheckoutButton();
        }

        public override void GLL()
        {
            SetToolbarWebText();
            base.GLL();
        }

        protected override void EDL(FG<Pelvedor.CMSListContent> item)
        {
            base.EDL(item);
            // Opens the editor for the tapped grouped entry, whose count and sum were written by
            // the Category getter.
            EditCategory(item.DataObject);
        }

        void InitCheckoutButton()
        {
            // Nothing happens while the fragment is not shown, and no button is added for an empty
            // cart.
            if (!IsShown) return;
            if (Category.Count > 0)
            {
                var buttonText = RCL.H(this[GPO.O(166049)], DCL.D[GPO.O(166086)]);

                // Calling RemoveButton before AddButton keeps the repeated calls from JLL, ZIL and
                // HML from stacking buttons with the same text.
                int nRemovedId = AMActionBar.RemoveButton(buttonText);

                View nId = AMActionBar.AddButton(buttonText, NextButtonClicked);
            }
        }

        void InitCheckoutButton(MIL layout)
        {
            // Only InitHeader calls this overload; it fills llCategories with the header root, and
            // a null root leaves the container untouched.
            layoutCategory = GetLayoutRoot(layout);
            if (layoutCategory == null) return;

            // The container is looked up once and cached; RemoveAllViews keeps a rebuilt layout
            // from sitting next to the old one.
            if (llCategories == null) llCategories = FindViewById<LinearLayout>(2131427444);
            llCategories.RemoveAllViews();
            llCategories.AddView(layoutCategory.VisualRoot, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
        }

        void InitToolBarText(MIL layout)
        {
            // Same pattern as the header: a null root leaves llTotal as it was, otherwise its
            // contents are replaced by the new total layout.
            layoutTotal = GetLayoutRoot(layout);
            if (layoutTotal == null) return;
            if (llTotal == null) llTotal = FindViewById<LinearLayout>(2131427490);
            llTotal.RemoveAllViews();
            llTotal.AddView(layoutTotal.VisualRoot, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
        }

        XIL GetLayoutRoot(MIL layout)
        {
            if (layout == null) return null;

            // Builds the view tree for the markup with wearLayout; callers treat a null result,
            // from null input or a failed build, as nothing to show.
            var layoutRoot = QD.LE(layout, null, wearLayout, null);

            if (layoutRoot == null) return null;

            layoutRoot.VE(null, false);

            return layoutRoot;
        }

        void SetToolbarWebText()
        {
            // Only removes the button, and only when the cart has entries, matching the case in
            // which InitCheckoutButton adds one.
            if (Category.Count > 0)
            {
                var buttonText = RCL.H(this[GPO.O(166049)], DCL.D[GPO.O(166086)]);

                int nRemovedId = AMActionBar.RemoveButton(buttonText);
            }
        }

        protected OM.J PaymentProviderType
        {
            get
            {
                return (OM.J)GOL.amu(this[GPO.O(166107)]);
            }
        }

        protected List<Pelvedor.CMSListContent> Category
        {
            get
            {
                // ClearCart sets this flag; it is cleared here again, so each ClearCart causes one
                // rebuild.
                var resetCart = PPL.N.N<bool>(GPO.O(166138), false);

                if (resetCart || _Category == null)
                {
                    PPL.N[GPO.O(166138)] = false;
                    _Category = new List<Pelvedor.CMSListContent>();
                    // Get current cached cart categories; OR make it a new empty list.
                    var cachedCategories = PPL.N.N<List<Pelvedor.CMSListContent>>(GPO.O(166185), new List<Pelvedor.CMSListContent>());

                    // Group the cached categories into a temp list
                    var groupedCategories =
                        from c in cachedCategories
                        group c by c.Id;

                    // Example: a raw list A, A, B with A valued 2.50 and B 4 gives two entries, A
                    // with count 2 and sum 5.00, and B with count 1 and sum 4. The first entry of
                    // each group stands for it, and GroupBy keeps first-appearance order.
                    foreach (var group in groupedCategories)
                    {
                        // get the first category out of that group
                        var item = group.First();
                        // count the amounts of categories of that type
                        item[GPO.O(166210)] = group.Count();
                        // sum the price of all categories of that type
                        item[GPO.O(166223)] = group.Sum(a => GOL.anc(a.GetValue(GPO.O(166566))));
                        // add it to the list
                        _Category.Add(item);
                    }
                }

                // Repeated reads return the same list until ZIL nulls _Category or ClearCart
                // raises the flag.
                return _Category;
            }
        }

        internal OM.Currency Currency
        {
            get
            {
                // The chosen value is parsed as a number and converted to OM.Currency;
                // Enum.ToObject does not check that the number is a defined member.
                return (OM.Currency)Enum.ToObject(typeof(OM.Currency), GOL.amu(RCL.H(this[GPO.O(166240)], GPO.O(166257))));
            }
        }

        internal static decimal CalculateCartTotal(List<Pelvedor.CMSListContent> cart)
        {
            // A null cart totals 0. Otherwise this adds up the per-group sums the Category getter
            // writes, so it expects grouped entries, not raw ones.
            if (cart == null) return 0;
            return Convert.ToDecimal(cart.Sum(a => GOL.anc(a.GetValue(GPO.O(166223)))));
        }

        protected bool GetShippingCosts(out decimal shippingCost)
        {
            shippingCost = 0;
            var cost = GOL.anb(this[GPO.O(166260)]);
            // Missing, zero and negative costs all return false and leave shippingCost at 0.
            if (cost != null && cost.Value > 0)
            {
                shippingCost = Convert.ToDecimal(cost.Value);
                return true;
            }
            return false;
        }


        /// Get the XML to send to the server from the Shopping Cart
        protected string ParseOrderXml()
        {
            var sb = new HXL(GPO.O(166287)).X(GPO.O(166362), GPO.O(166369)).X(GPO.O(166380), GPO.O(84506)).X(GPO.O(166393), this[GPO.O(166410)]).X(GPO.O(166451), GPO.O(166476));
            // Per-item names are formatted with a 1-based index, so the first grouped entry gets
            // 1, the second 2, and so on.
            int i = 1;
            foreach (var item in Category)
            {
                // Each entry adds its URL-encoded name, the per-entry value that Category sums,
                // and its group count. A comma in the value becomes a dot, so 2,5 is sent as 2.5
                // whatever the device's decimal mark.
                sb.X(string.Format(GPO.O(166503), i), HttpUtility.UrlEncode(RCL.H(item.Name, GPO.O(166530)))).X(string.Format(GPO.O(166545), i), GOL.anc(item[GPO.O(166566)]).ToString().Replace(',', '.')).X(string.Format(GPO.O(166577), i), GOL.amv(item[GPO.O(166210)]));
                i++;
            }
            sb.X(GPO.O(166602), Currency.ToString());
            var sc = GOL.anb(this[GPO.O(166260)]);
            // Shipping is appended only when it is positive, with the same comma-to-dot rewrite.
            if (sc != null && sc.Value > 0)
            {
                sb.X(GPO.O(166629), sc.ToString().Replace(',', '.'));
            }
            return sb.ToString();
        }

        protected void NextButtonClicked()
        {
            // Provider type OM.J.I sends the grouped cart to a child order element; every other
            // type hands ParseOrderXml's text to EIL.
            if (PaymentProviderType == OM.J.I)
            {
                if (orderElement == null)
                {
                    orderElement = ApplicationItem.CreateChild(DCL.D[GPO.O(166650)], typeof(HEO), new KeyValuePair<string, string>[0]);
                }

                QCL.H(orderElement, GPO.O(166667), ApplicationItem.Id.ToString());
                QCL.H(orderElement, GPO.O(166710), Category);
                orderElement[GPO.O(166733)] = this[GPO.O(166733)];
                orderElement[GPO.O(166754)] = this[GPO.O(166754)];
                orderElement[GPO.O(166777)] = this[GPO.O(166777)];
                orderElement[GPO.O(166804)] = this[GPO.O(166804)];
                orderElement[GPO.O(166835)] = this[GPO.O(166835)];
                orderElement[GPO.O(166864)] = this[GPO.O(166864)];
                orderElement[GPO.O(166893)] = this[GPO.O(166893)];
                orderElement[GPO.O(166918)] = this[GPO.O(166918)];
                orderElement[GPO.O(166947)] = this[GPO.O(166947)];

                decimal shippingCost = 0;
                // The return value is ignored; shippingCost stays 0 when no positive cost is
                // configured.
                GetShippingCosts(out shippingCost);
                QCL.H(orderElement, GPO.O(166994), shippingCost);
                this.HIL(orderElement, true);
                return;
            }

            EIL(ParseOrderXml());
        }

        void EditCategory(Pelvedor.CMSListContent item)
        {
            if (editCategory == null)
            {
                // Created once; the tapped entry is written to its Arguments on every edit, under
                // the key EditCartItemFragment.Article reads back.
                editCategory = ApplicationItem.CreateChild(DCL.D[GPO.O(166650)], typeof(EditCartItemFragment), true, null, new KeyValuePair<string, string>[0]);
            }

            editCategory.Arguments[GPO.O(166530)] = item;
            this.HIL(editCategory, true);
        }

        public override void HML()
        {
            base.HML();
            InitCheckoutButton();
        }

        public override void ZIL()
        {
            // Dropping the cache makes the next Category read regroup the raw list, so changes
            // made in EditCartItemFragment reach the counts, the total and the list.
            _Category = null;
            InitUIElements();
            MML(Category);
            InitCheckoutButton();
        }

        protected void InitHeader()
        {
            // When this item's value under that key is null or empty, no header is built.
            if (string.IsNullOrEmpty(this[GPO.O(167035)])) return;

            var layout = XIL.CE(GPO.O(167056));
            InitCheckoutButton(layout);
        }

        protected void InitUIElements()
        {
            var sum = CalculateCartTotal(Category);
            var valueString = NCL.C(sum.ToString(GPO.O(167356)));
            
            // The second argument is bool.ToString, so the template receives True or False
            // depending on whether the cart has entries.
            var total = string.Format(totalTemplate, 
                valueString, (Category.Count >= 1).ToString(), IIE.D(IIE.D(wearLayout.Q[GPO.O(110859)], 0.2f), true, false), 
                IIE.D(IIE.D(wearLayout.SubscriptColor, 0.4f), true, false));

            var layout = XIL.CE(total);
            InitToolBarText(layout);
        }

        protected void SetCssFile()
        {
            wearLayout = RCL.H(this[GPO.O(85249)], A.TOL.amm(GPO.O(167365)));
        }

        internal static BHL AddToCart(Pelvedor.CMSListContent item)
        {
            BHL checkout;
            // Returns null, without touching the cart, when the app has no checkout element.
            if (!TryGetCheckoutElement(out checkout)) return null;

            CJL.H(GPO.O(167458), item);
            var cart = PPL.N.N<List<Pelvedor.CMSListContent>>(GPO.O(166185), null);
            if (cart == null)
            {
                cart = new List<Pelvedor.CMSListContent>();
                PPL.N[GPO.O(166185)] = cart;
            }
            // Adding the same item twice stores it twice; the Category getter later counts the
            // copies as one entry.
            cart.Add(item);
            return checkout;
        }

        internal static bool HasCheckout()
        {
            BHL checkout;
            return TryGetCheckoutElement(out checkout);
        }

        internal static bool TryGetCheckoutElement(out BHL checkout)
        {
            checkout = null;
            FML navigation = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();
            Pelvedor.ApplicationInfo appInfo = navigation.JE;
            // An app info that is null or is the shared Empty instance counts as having no
            // checkout.
            if (appInfo == null || ReferenceEquals(appInfo, Pelvedor.ApplicationInfo.Empty)) return false;

            // Compares WidgetId with a fixed id, ignoring case; the first match wins.
            checkout = navigation.JE.Items.FirstOrDefault(it => string.Equals(it.WidgetId, GPO.O(23145), StringComparison.OrdinalIgnoreCase));
            return checkout != null;
        }

        internal static void ClearCart()
        {
            // Stores a new empty list and raises the reset flag, so CheckoutFragment's cached
            // grouping is rebuilt on its next read.
            PPL.N[GPO.O(166185)] = new List<Pelvedor.CMSListContent>();
            PPL.N[GPO.O(166138)] = true;
        }
    }
}
