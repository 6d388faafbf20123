/*
 * Shows the shopping cart held in the session and starts checkout. The session stores the cart
 * under "ShoppingCart" as a flat list with one entry per unit, and AddToCart appends to it.
 * CartContent groups that list by product Id into one row per product with Amount and SubTotal,
 * and caches the result until RefreshData or the reset flag set by ClearCurrentCart forces a
 * regroup. The header shows configured text, the footer shows the cart total, and the action-bar
 * checkout button appears only while the screen is shown and the cart has rows. Checkout either
 * opens a manual checkout child with the cart and settings or opens an external cart URL,
 * depending on PaymentProvider.
 */
using Pelvedor.IoC;
using Pelvedor.Services;
using Android.Widget;
using MitaDex;
using ICSharpCode.SharpZipLib.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using AndroidView = Android.Views;
using Environment = Pelvedor.Environment;
using Fragment = Android.Support.V4.App.Fragment;

namespace Pelvedor.Widgets
{
    [Widget("Checkout", 0)]
    internal class CHOController : TemplateBaseList<CMSListContent>
    {
        #region Fields

        LayoutTemplate headerLayout;
        LayoutTemplate footerLayout;
        LinearLayout headerView;
        LinearLayout footerView;

        internal const string PaymentProviderProperty = "PaymentProvider";

        /// <summary>
        /// This is loaded without string.Format, which would reject the {appitem:headertext}
        /// braces; the header appears only when the HeaderText setting is non-empty.
        /// </summary>
        internal const string HeaderTemplate =
            "<container direction=\"vertical\" version=\"3\" margin=\"3\"><webview value=\"{appitem:headertext}\" margin=\"5\" fontsize=\"14\" textcolor=\"Body\" /></container>";

        /// <summary>
        /// Cached grouped cart; null means the next CartContent read rebuilds it from the session.
        /// </summary>
        List<CMSListContent> cartContent;

        ApplicationItem checkoutProductDetailsApplicationItem;

        /// <summary>
        /// Manual checkout child, created on the first manual checkout and reused, with its
        /// arguments refreshed on every Checkout call.
        /// </summary>
        ApplicationItem checkoutManualApplicationItem;
        
        /// <summary>
        /// The footer template.
        /// 0 = formatted price string with currency
        /// 1 = bool if the footer should show
        /// 2 = background color hex
        /// 3 = background color hex
        /// </summary>
        string FooterTemplate =
            "<container direction=\"vertical\" version=\"3\" margin=\"0\" visible=\"{1}\" backgroundcolor=\"{2}\">" +
            "<container direction=\"vertical\" margin=\"0\" height=\"1\" width=\"fill_parent\" backgroundcolor=\"{3}\"> " +
            "</container>" +
            "<container direction=\"horizontal\" margin=\"5\" width=\"fill_parent\">" +
            "<container direction=\"vertical\" margin=\"0\" halign=\"right\" width=\"fill_parent\">" +
            "<label value=\"AM:Translate([Total], [:])\"" +
            "          margin=\"0,5,0,5\" halign=\"right\" fontSize=\"16\" bold=\"1\" TextColor=\"TitleColor\" height=\"fill_parent\" />" +
            "</container>" +
            "<container direction=\"vertical\" margin=\"0\" width=\"wrap_content\">" +
            "<label value=\"{0}\" margin=\"0,5,0,5\" halign=\"right\" width=\"fill_parent\" fontSize=\"16\" bold=\"1\" TextColor=\"TitleColor\" height=\"fill_parent\" />" +
            "</container>" +
            "</container>" +
            "</container>";

        #endregion

        #region Constructors

        public CHOController()
            : base(Resource.Layout.ChoTemplate)
        {
        }

        public CHOController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        #endregion

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();
            EmptyText = L.S["Your shopping cart is empty"];
            // The item template is loaded and the header and footer are built before the first
            // HandleResult, so the list has its template when the rows arrive.
            LoadTemplates();
            UpdateHeaderTemplate();
            UpdateFooterTemplate();
            HandleResult(CartContent);
        }

        public override void OnShow()
        {
            base.OnShow();
            // Regrouping on each show picks up cart changes made elsewhere, such as quantities
            // edited on the details screen.
            RefreshData();
            this.UpdateCheckoutButton();
        }

        public override void OnHide()
        {
            RemoveCheckoutButton();
            base.OnHide();
        }

        protected override void ItemClick(DWTemplateViewHolder<CMSListContent> view)
        {
            base.ItemClick(view);
            this.ShowDetails(view.DataObject);
        }

        #region Methods

        private LayoutTemplate BuildDockItem(LayoutDefinition definition)
        {
            if (definition == null)
            {
                return null;
            }

            // Builds the layout with this theme. A null definition or a failed build returns null,
            // and the caller then leaves its current header or footer in place.
            var layout = LayoutManager.BuildView(definition, null, this.Theme);
            if (layout == null)
            {
                return null;
            }
            // Binds with no data item; the header and footer take their values from settings and
            // the formatted template text.
            layout.DataBind(null);
            return layout;
        }

        void RemoveCheckoutButton()
        {
            // Uses the same caption fallback as UpdateCheckoutButton, because the button is found
            // by its text.
            this.AMActionBar.RemoveButton(this["CheckoutButtonText"].OrWhenNullOrEmpty(L.S["Checkout >"]));
        }

        protected virtual Environment.PaymentProvider PaymentProvider
        {
            // The stored setting is read as an integer and cast to the enum. Checkout compares it
            // only with Manual, so every other value goes to the external cart URL.
            get { return (Environment.PaymentProvider)Global.DBInt(this[PaymentProviderProperty]); }
        }

        protected virtual List<CMSListContent> CartContent
        {
            get
            {
                // Regroups when the cache is empty or when ClearCurrentCart has raised the reset
                // flag. The flag is cleared at once so later reads use the cache.
                if (Session.Current.Get<bool>("ShouldResetShoppingCart", false) || cartContent == null)
                {
                    Session.Current["ShouldResetShoppingCart"] = false;
                    cartContent = new List<CMSListContent>();
                    // Each group is one product Id. For example, a session list of A, A, B where
                    // A's Price is 2.5 and B's is 4 yields row A with Amount 2 and SubTotal 5, and
                    // row B with Amount 1 and SubTotal 4.
                    foreach (var itemsOfSameType in Session.Current.Get<List<CMSListContent>>("ShoppingCart", new List<CMSListContent>())
                        .GroupBy(item => item.Id))
                    {
                        // The row is the group's first entry, the same object held in the session
                        // list, so Amount and SubTotal are written onto that session entry.
                        var itemProps = itemsOfSameType.First();
                        itemProps["Amount"] = itemsOfSameType.Count();
                        itemProps["SubTotal"] = itemsOfSameType.Sum(p => Global.DBDouble(p.GetValue("Price")));
                        cartContent.Add(itemProps);
                    }
                }
                return cartContent;
            }
        }

        internal Environment.Currency Currency
        {
            get
            {
                // A missing Currency setting falls back to "6" before the integer is converted to
                // the enum.
                return (Environment.Currency)Enum.ToObject(typeof(Environment.Currency),
                    this["Currency"].OrWhenNullOrEmpty("6").DBInt());
            }
        }

        internal static decimal GetProductsTotalPrice(List<CMSListContent> cartContent)
        {
            if (cartContent == null)
            {
                return 0;
            }
            // Sums the SubTotal values as doubles and converts the sum to decimal. An empty list
            // sums to 0, just like the null case above. With the rows A and B above, the total is
            // 9.
            return
                Convert.ToDecimal(cartContent.Sum(item => Global.DBDouble(item.GetValue("SubTotal"))));
        }

        protected bool GetShippingCosts(out decimal costs)
        {
            costs = 0;
            double? shippingCosts = Global.DBDoubleNull(this["ShippingCosts"]);
            // Only a positive value counts; a null, zero or negative value leaves costs at 0 and
            // returns false.
            if (shippingCosts != null && shippingCosts > 0)
            {
                costs = Convert.ToDecimal(shippingCosts);
                return true;
            }
            return false;
        }

        protected string GetPaypalCartUrl()
        {
            // Builds a cart-upload query: the fixed cmd, upload, business and buttonsource
            // parameters come first, then one numbered parameter set per row.
            var webCall = new ExternalWebCall("https://www.paypal.com/cgi-bin/webscr")
                .AddParameter("cmd", "_cart")
                .AddParameter("upload", "1")
                .AddParameter("business", this["MerchantEmailAddress"])
                .AddParameter("buttonsource", "PelveDor_SP");
            // Item numbers start at 1, so two rows give item_name_1, amount_1 and quantity_1, then
            // item_name_2, amount_2 and quantity_2.
            for (var i = 1; i <= CartContent.Count; i++)
            {
                var item = CartContent[i - 1];
                // Names fall back to "Product". Commas in the price text become dots, so a
                // comma-decimal culture still sends 2.5 instead of 2,5. The quantity is the
                // grouped Amount.
                webCall.AddParameter(string.Format("item_name_{0}", i), HttpUtility.UrlEncode(item.Name.OrWhenNullOrEmpty("Product")))
                    .AddParameter(string.Format("amount_{0}", i), Global.DBDouble(item["Price"]).ToString().Replace(',', '.'))
                    .AddParameter(string.Format("quantity_{0}", i), Global.DBString(item["Amount"]));
            }
            // The currency enum's name is sent as the currency code.
            webCall.AddParameter("currency_code", Currency.ToString());
            var shippingCosts = Global.DBDoubleNull(this["ShippingCosts"]);
            if (shippingCosts != null && shippingCosts > 0)
            {
                // Shipping is attached once, as shipping_1, and only when positive.
                webCall.AddParameter("shipping_1", shippingCosts.ToString().Replace(',', '.'));
            }
            return webCall.ToString();
        }

        protected void Checkout()
        {
            // The manual path passes the cart and settings to a child screen; any other provider
            // leaves the app for the external cart URL.
            if (PaymentProvider == Environment.PaymentProvider.Manual)
            {
                if (checkoutManualApplicationItem == null)
                {
                    checkoutManualApplicationItem = this.ApplicationItem.CreateChild(L.S["Checkout"], typeof(CHOManualController));
                }

                // Arguments and settings are copied on every call, so the reused child sees the
                // current cart and configuration.
                checkoutManualApplicationItem.AddArgument("CheckoutApplicationId", this.ApplicationItem.Id.ToString());
                checkoutManualApplicationItem.AddArgument("CartContent", CartContent);
                checkoutManualApplicationItem["HeaderForm"] = this["HeaderForm"];
                checkoutManualApplicationItem["ServiceType"] = this["ServiceType"];
                checkoutManualApplicationItem["ThankYouTitle"] = this["ThankYouTitle"];
                checkoutManualApplicationItem["ThankYouMessage"] = this["ThankYouMessage"];
                checkoutManualApplicationItem["RequireAddress"] = this["RequireAddress"];
                checkoutManualApplicationItem["RequireCompany"] = this["RequireCompany"];
                checkoutManualApplicationItem["RequirePhone"] = this["RequirePhone"];
                checkoutManualApplicationItem["RequireCountry"] = this["RequireCountry"];
                checkoutManualApplicationItem["EnablePickupTimeChooser"] = this["EnablePickupTimeChooser"];
                decimal shippingCosts;
                // The return value is ignored; when no positive shipping cost is set, the child
                // receives 0.
                GetShippingCosts(out shippingCosts);
                checkoutManualApplicationItem.AddArgument("__priceshippingcosts", shippingCosts);
                this.ShowChild(checkoutManualApplicationItem, true);
            }
            else
            {
                this.ShowLink(GetPaypalCartUrl());
            }
        }

        void ShowDetails(CMSListContent item)
        {
            if (checkoutProductDetailsApplicationItem == null)
            {
                // Created once and reused. Each tap replaces the Product argument with the tapped
                // grouped row, whose Amount the details screen edits.
                checkoutProductDetailsApplicationItem = this.ApplicationItem.CreateChild(L.S["Checkout"], typeof(CHODetailsController), true);
            }
            checkoutProductDetailsApplicationItem.Arguments["Product"] = item;
            this.ShowChild(checkoutProductDetailsApplicationItem, true);
        }

        public override void RebindData()
        {
            base.RebindData();
            // Rebinding can follow a cart change, so the checkout button is re-evaluated after it.
            this.UpdateCheckoutButton();
        }

        public override void RefreshData()
        {
            // reset the cart
            cartContent = null;

            // The footer is rebuilt from the regrouped cart before the list is refilled, so the
            // total and the rows come from the same cached grouping.
            UpdateFooterTemplate();
            HandleResult(CartContent);

            this.UpdateCheckoutButton();
        }

        protected void UpdateHeaderTemplate()
        {
            // Without HeaderText no header is built, and headerView is left untouched.
            if (string.IsNullOrEmpty(this["HeaderText"]))
            {
                return;
            }
            var definition = LayoutTemplate.LoadDefinition(HeaderTemplate);
            InitializeHeader(definition);
        }

        protected void UpdateFooterTemplate()
        {
            // The total is formatted with two decimals, so 9 becomes "9.00" before currency
            // formatting. The visibility placeholder gets "True" or "False" from bool.ToString,
            // and it is "False" when the cart has no rows.
            var total = GetProductsTotalPrice(CartContent);
            var definition =
                LayoutTemplate.LoadDefinition(string.Format(FooterTemplate,
                    CurrencyExtensions.FormatCurrency(total.ToString("0.00")),
                    (CartContent.Count >= 1).ToString(),
                    ColorUtil.ToHex(ColorUtil.ColorWithAlpha(this.Theme.Colors["BackgroundColor"], 0.2f), true),
                    ColorUtil.ToHex(ColorUtil.ColorWithAlpha(this.Theme.SubscriptColor, 0.4f), true)));
            InitializeFooter(definition);
        }

        protected void LoadTemplates()
        {
            // A non-empty ItemTemplate setting overrides the bundled template resource.
            Template = this["ItemTemplate"].OrWhenNullOrEmpty(FileManager.ReadResourceAsString("Widgets/Checkout/Templates/CHOItemTemplate.xml"));
        }

        void UpdateCheckoutButton()
        {
            // Nothing changes while the screen is hidden, since OnHide removes the button itself.
            // While shown, the button is removed and re-added so exactly one button runs Checkout,
            // and it is removed when the cart has no rows.
            if (IsShown && CartContent.Count > 0)
            {
                var checkoutButtonText = this["CheckoutButtonText"].OrWhenNullOrEmpty(L.S["Checkout >"]);
                AMActionBar.RemoveButton(checkoutButtonText);
                AMActionBar.AddButton(checkoutButtonText, Checkout);
            }
            else if (IsShown)
            {
                RemoveCheckoutButton();
            }
        }

        void InitializeHeader(LayoutDefinition definition)
        {
            headerLayout = BuildDockItem(definition);
            if (headerLayout == null)
            {
                return;
            }
            if (headerView == null)
            {
                // The header container is looked up once and cached. Its children are cleared on
                // every rebuild, so a new header replaces the old one instead of stacking.
                headerView = FindView<LinearLayout>(Resource.Id.headerView);
            }
            headerView.RemoveAllViews();
            headerView.AddView(headerLayout.VisualRoot, new LinearLayout.LayoutParams(AndroidView.ViewGroup.LayoutParams.MatchParent,
                AndroidView.ViewGroup.LayoutParams.WrapContent));
        }

        void InitializeFooter(LayoutDefinition definition)
        {
            footerLayout = BuildDockItem(definition);
            if (footerLayout == null)
            {
                return;
            }
            if (footerView == null)
            {
                // Same lookup-and-replace pattern as the header, run on every footer update.
                footerView = FindView<LinearLayout>(Resource.Id.footerView);
            }
            footerView.RemoveAllViews();
            footerView.AddView(footerLayout.VisualRoot, new LinearLayout.LayoutParams(AndroidView.ViewGroup.LayoutParams.MatchParent,
                AndroidView.ViewGroup.LayoutParams.WrapContent));
        }

        internal static ApplicationItem AddToCart(CMSListContent product)
        {
            ApplicationItem checkoutApplicationItem;
            // Check if the current application supports checkout.
            if (!CurrentApplicationSupportsCheckout(out checkoutApplicationItem))
            {
                // Returns null without touching the cart when the current application has no
                // checkout item; otherwise the checkout item is returned after the product is
                // added.
                return null;
            }
            Arg.NotNull("product", product);

            // The cart list is created and stored on first use. Later calls append to the same
            // session list, one entry per call, and CartContent groups those entries into counts.
            var cart = Session.Current.Get<List<CMSListContent>>("ShoppingCart", null);
            if (cart == null)
            {
                cart = new List<CMSListContent>();
                Session.Current["ShoppingCart"] = cart;
            }
            cart.Add(product);

            return checkoutApplicationItem;
        }

        /// <summary>
        /// Determines whether the application supports checkout.
        /// </summary>
        internal static bool CurrentApplicationSupportsCheckout()
        {
            ApplicationItem applicationItem;
            return CurrentApplicationSupportsCheckout(out applicationItem);
        }

        internal static bool CurrentApplicationSupportsCheckout(out ApplicationItem checkoutApplicationItem)
        {
            checkoutApplicationItem = null;

            var application = ServiceLocator.Default.Resolve<IApplicationService>();
            var currentApplication = application.CurrentApplication;
            // No current application, or the ApplicationInfo.Empty instance, means no checkout.
            if (currentApplication == null || currentApplication == ApplicationInfo.Empty)
            {
                return false;
            }

            // Checkout is supported when any item of the current application has the fixed
            // checkout widget identifier, compared case-insensitively; the first such item is
            // returned.
            checkoutApplicationItem =
                application.CurrentApplication.Items.FirstOrDefault(
                    applicationItem => string.Equals(applicationItem.WidgetId, "EC674817-F772-4FFA-A8FC-53FD49703E17", StringComparison.OrdinalIgnoreCase));
            return checkoutApplicationItem != null;
        }

        internal static void ClearCurrentCart()
        {
            // Replaces the list and raises the reset flag, so a CHOController whose cart is
            // already cached regroups on its next CartContent read.
            Session.Current["ShoppingCart"] = new List<CMSListContent>();
            Session.Current["ShouldResetShoppingCart"] = true;
        }
        #endregion
    }
}
