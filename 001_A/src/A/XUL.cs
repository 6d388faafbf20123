namespace A
{
    using Newtonsoft.Json.Linq;
    using System;

    using Android.Views;
    using Android.App;
    using Android.Content;
    using Android.Runtime;
    using Android.Support.V4.Content;
    using Android.Views.Animations;
    using Android.Content.PM;
    using Pelvedor;

    [EN("398d5b3f-9734-4b96-960f-90cdf1f4951c", "AdProvider")]
    [DK(AllMembers = true)]
    sealed class XUL : IUL, MUL
    {
        private static readonly string[] AdWidgetIds = new string[] { "GB_BES_BANNER", "GB_BES_INTERSTITIAL" };

        public string Y =>
            "ADS";

        public event Action<string> N;
        public event Action T;

        internal bool IsValid
        {
            get;
            private set;
        }

        public void D(FOL settings)
        {
            // Null settings concatenate as empty strings, so one non-empty value among the three
            // is enough.
            IsValid = !string.IsNullOrEmpty(settings["Source"] + settings["Unit"] + settings["Key"]);
            if (!IsValid)
            {
                YK log = YK.QL("No valid settings found for {0}. Skipping Ad initialization.", new object[] { this.Y });
                return;
            }

            EU.Slot = GSL.Q(BN.aeo(settings["Media"]), OJK.N(56035));
            var widgets = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.Items;

            widgets.ForEach(w => {
                // The id match ignores case, and a non-negative result from KDL.Q counts as a
                // match.
                if (KDL.Q(AdWidgetIds, w.WidgetId, StringComparison.OrdinalIgnoreCase) >= 0)
                    w[OJK.N(56218)] = OJK.N(56492);
            });
        }

        public void C()
        {
        }

        public void R()
        {
        }

        public void I(Action<View, Activity> addView, Activity activity)
        {
            if (IsValid) addView((View)EU.TL("Startup"), activity);
        }

        public void X(Action<View, Activity> addView, Activity activity, object state)
        {
            if (IsValid) addView((View)EU.TL("Startup"), activity);
        }
    }
}
