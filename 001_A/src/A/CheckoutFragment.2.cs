using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    [MQF("Checkout", 0)]
    sealed partial class CheckoutFragment : SA<CMSListContent>
    {
        internal const string PaymentProviderWidgetId = "PaymentProvider";
        internal const string HeaderTemplate = "<container direction=\"vertical\" version=\"3\" margin=\"3\"><webview value=\"{appitem:headertext}\" margin=\"5\" fontsize=\"14\" textcolor=\"Body\" /></container>";

        YCL _headerWidget;
        YCL _footerWidget;
        LinearLayout _headerContainer;
        LinearLayout _footerContainer;
        List<CMSListContent> _fakedDataList;
        JAF _intent;
        JAF _paymentIntent;
        string _templateKey = IPC.D(165337);

        public CheckoutFragment() : base(2130903078) { }
        public CheckoutFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void UF()
        {
            base.UF();

            ((UN<CMSListContent>)this).RS = BEL.D[IPC.D(163858)];
            LoadStyle();
            OverwriteMedia();
            LoadFooter();
            MC(Datasource);
        }

        public override void PF()
        {
            base.PF();
            RC();
            RestoreButtons();
        }

        public override void BF()
        {
            RemoveButtons();
            base.BF();
        }

        protected override void JZ(JW<CMSListContent> item)
        {
            base.JZ(item);
            ProductOffer(item.DataObject);
        }

        void RestoreButtons()
        {
            if (!IsShown)
                return;

            if (Datasource.Count > 0)
            {
                var title = TEL.D(this[IPC.D(163913)], BEL.D[IPC.D(163950)]);
                int ff = AMActionBar.RemoveButton(title);

                var ee = AMActionBar.AddButton(title, () => InitiateCheckout());
            }
        }

        void LoadHeader(PCL headerWidget)
        {
            _headerWidget = GetWidget(headerWidget);
            if (_headerWidget == null)
                return;

            if (_headerContainer == null)
                _headerContainer = FindView<LinearLayout>(2131427431);

            _headerContainer.RemoveAllViews();
            _headerContainer.AddView(_headerWidget.VisualRoot, new LinearLayout.LayoutParams(-1,-2));
        }

        void LoadFooter(PCL footerWidget)
        {
            _footerWidget = GetWidget(footerWidget);
            if (_footerWidget == null)
                return;

            if (_footerContainer == null)
                _footerContainer = FindView<LinearLayout>(2131427475);

            _footerContainer.RemoveAllViews();
            _footerContainer.AddView(_footerWidget.VisualRoot, new LinearLayout.LayoutParams(-1, -2));
        }

        YCL GetWidget(PCL widget)
        {
            if (widget == null)
                return null;
            
            YCL view = MP.D(widget, null, ((PS)this).RS, null);
            if (view == null)
                return view;

            view.C(null, false);

            return view;
        }

        void RemoveButtons()
        {
            if (Datasource.Count > 0)
            {
                int ff = AMActionBar.RemoveButton(TEL.D(this[IPC.D(163913)], BEL.D[IPC.D(163950)]));
            }
        }
        
        protected CG.T TemplateIsDonor
        {
            get { return (CG.T)ALL.jvp(this[IPC.D(163971)]); }
        }

        protected List<CMSListContent> Datasource
        {
            get
            {
                bool refresh = EPL.D.D(IPC.D(164002), false);
                if (refresh || _fakedDataList == null)
                {
                    EPL.D[IPC.D(164002)] = false;
                    _fakedDataList = new List<CMSListContent>();

                    List<CMSListContent> accumulatedReceipts = EPL.D.D(IPC.D(164049), new List<CMSListContent>());

                    IEnumerable<IGrouping<Guid,CMSListContent>> groups = accumulatedReceipts.GroupBy(x => x.Id);
                    foreach (var group in groups)
                    {
                        var item = group.First();
                        item[IPC.D(164074)] = group.Count();
                        item[IPC.D(164087)] = group.Sum(x => ALL.jvx(x.GetValue(IPC.D(164430))));
                        _fakedDataList.Add(item);
                    }
                }

                return _fakedDataList;
            }
        }

        internal CG.Currency Currency
        {
            get { return (CG.Currency)Enum.ToObject(typeof(CG.Currency), ALL.jvp(TEL.D(this[IPC.D(164104)], IPC.D(164121)))); }
        }

        internal static decimal TotalPrice(List<CMSListContent> list)
        {
            if (list == null)
                return 0;

            return Convert.ToDecimal(list.Sum(x => ALL.jvx(x.GetValue(IPC.D(164087)))));
        }

        protected bool TipProvided(out decimal value)
        {
            value = 0;
            double? nullable = ALL.jvw(this[IPC.D(164124)]);
            if (nullable.HasValue)
            {
                if (nullable.GetValueOrDefault() > 0)
                {
                    value = Convert.ToDecimal(nullable.GetValueOrDefault());
                    return true;
                }
            }

            return false;
        }

        protected string ConstructQuery()
        {
            var container = new LIL(IPC.D(164151))
                .C(IPC.D(164226), IPC.D(164233))
                .C(IPC.D(164244), IPC.D(85261))
                .C(IPC.D(164257), this[IPC.D(164274)])
                .C(IPC.D(164315), IPC.D(164340));

            int counter = 1;
            while (counter <= Datasource.Count)
            {
                CMSListContent item = Datasource[counter - 1];

                var obj2 = container
                    .C(string.Format(IPC.D(164367), counter), HttpUtility.UrlEncode(TEL.D(item.Name, IPC.D(164394))))
                    .C(string.Format(IPC.D(164409), counter), ALL.jvx(item[IPC.D(164430)]).ToString().Replace(',', '.'))
                    .C(string.Format(IPC.D(164441), counter), ALL.jvq(item[IPC.D(164074)]));

                counter++;
            }

            var end = container.C(IPC.D(164466), Currency.ToString());
            double? tipValue = ALL.jvw(this[IPC.D(164124)]);
            if (tipValue.HasValue)
            {
                if (tipValue.GetValueOrDefault() > 0)
                {
                    var req = container.C(IPC.D(164493), tipValue.ToString().Replace(',', '.'));
                }
            }
            return container.ToString();
        }

        protected void InitiateCheckout()
        {
            if (TemplateIsDonor == CG.T.Z)
            {
                if (_paymentIntent == null)
                    _paymentIntent = ApplicationItem.G(BEL.D[IPC.D(164514)], typeof(TAL), new KeyValuePair<string, string>[0]);

                var applicationIdParam = XEL.D(_paymentIntent, IPC.D(164531), ApplicationItem.Id.ToString());
                var recordListParam = XEL.D(_paymentIntent, IPC.D(164574), Datasource);
                _paymentIntent[IPC.D(164597)] = this[IPC.D(164597)];
                _paymentIntent[IPC.D(164618)] = this[IPC.D(164618)];
                _paymentIntent[IPC.D(164641)] = this[IPC.D(164641)];
                _paymentIntent[IPC.D(164668)] = this[IPC.D(164668)];
                _paymentIntent[IPC.D(164699)] = this[IPC.D(164699)];
                _paymentIntent[IPC.D(164728)] = this[IPC.D(164728)];
                _paymentIntent[IPC.D(164757)] = this[IPC.D(164757)];
                _paymentIntent[IPC.D(164782)] = this[IPC.D(164782)];
                _paymentIntent[IPC.D(164811)] = this[IPC.D(164811)];

                decimal value = 0;
                bool tipProvided = TipProvided(out value);
                var tip = XEL.D(_paymentIntent, IPC.D(164858), value);

                KL(_paymentIntent, true);
            }
            else
            {
                RL(ConstructQuery());
            }
        }

        void ProductOffer(CMSListContent product)
        {
            if (_intent == null)
            {
                _intent = ApplicationItem.G(BEL.D[IPC.D(164514)], typeof(CRF), true, null, new KeyValuePair<string, string>[0]);
            }

            _intent.Arguments[IPC.D(164394)] = product;
            KL(_intent, true);
        }

        public override void SC()
        {
            base.SC();
            RestoreButtons();
        }

        public override void RC()
        {
            _fakedDataList = null;
            LoadFooter();
            MC(Datasource);
            RestoreButtons();
        }

        protected void OverwriteMedia()
        {
            if (string.IsNullOrEmpty(this[IPC.D(164899)]))
                return;

            PCL widgetHeader = YCL.Z(IPC.D(164920));
            LoadHeader(widgetHeader);
        }

        protected void LoadStyle()
        {
            base.RS = TEL.D(this[IPC.D(85963)], QLL.jvh(IPC.D(165229)));
        }

        internal static JAF AddToBasket(CMSListContent mediaItem)
        {
            JAF payment = null;

            if (!TryGetPaymentProvider(out payment))
                return null;

            KTL.D(IPC.D(165322), mediaItem);

            var offers = EPL.D.D<List<CMSListContent>>(IPC.D(164049), null);
            if (offers == null)
            {
                offers = new List<CMSListContent>();
                EPL.D[IPC.D(164049)] = offers;
            }

            offers.Add(mediaItem);
            return payment;
        }

        internal static bool PaymentProviderIsAvailable()
        {
            JAF payment = null;
            return TryGetPaymentProvider(out payment);
        }

        internal static bool TryGetPaymentProvider(out JAF paymentProvider)
        {
            paymentProvider = null;
            MZL settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<MZL>();
            ApplicationInfo applicationInfo = settings.C;
            if (applicationInfo == null || applicationInfo == ApplicationInfo.Empty)
                return false;
            paymentProvider = settings.C.Items.FirstOrDefault(x => string.Equals(x.WidgetId, IPC.D(22025), StringComparison.OrdinalIgnoreCase));
            return paymentProvider != null;
        }

        internal static void ClearBasket()
        {
            EPL.D[IPC.D(164049)] = new List<CMSListContent>();
            EPL.D[IPC.D(164002)] = true;
        }
    }
}
