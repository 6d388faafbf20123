/*
 * Turns ad-provider settings into a usable provider and hands inflated ad views to callers.
 * Initialize marks the provider valid only if at least one of three setting values is non-empty.
 * It then sets the shared AdContext slot and adjusts matching application items. Each Run overload
 * checks that flag before inflating a view, so Run does nothing until Initialize has succeeded.
 */
namespace Pelvedor
{
    using System;
    using global::Android.App;
    using global::Android.Runtime;
    using global::Android.Views;

    [OurTypeGuid( "398d5b3f-9734-4b96-960f-90cdf1f4951c", "AdProvider" )]
    [Preserve( AllMembers = true )]
    internal sealed class AdProvider : AdProviderBase, IAdProvider
    {
        /// <summary>
        /// Starts false, so Run invokes nothing before Initialize has seen a non-empty key.
        /// </summary>
        private bool isValid = false;

        public AdProvider()
        {
        }

        /// <summary>
        /// The two widget ids that RestrictFirstPartyItem compares against, ignoring case.
        /// </summary>
        private static readonly string[] FirstPartyProviders = { StringPool.Get(19568), StringPool.Get(26868) };

        public string Id
        {
            get
            {
                return StringPool.Get(516157);
            }
        }

        internal bool IsValid { get { return this.isValid; } private set { this.isValid = value; } }

        public event Action<string> ProviderNameChanged;

        public event Action VersionChanged;

        public void Initialize(AdProviderSettings providerData)
        {
            // Joined with no separator, so the result is empty only when all three values are null
            // or empty; for example "", null and "k" join to "k" and make the provider valid.
            var providerKeys = string.Join(string.Empty, new string[] { providerData[StringPool.Get(516184)], providerData[StringPool.Get(516201)], providerData[StringPool.Get(516222)] });
            IsValid = !string.IsNullOrEmpty(providerKeys);
            if (!IsValid)
            {
                ClientLogger.Info(StringPool.Get(516235), Id);
                return;
            }

            // Reached only for a valid provider, so an invalid one leaves AdContext.Slot
            // untouched.
            AdContext.Slot = SecureBank.Retrieve(DataConvert.ConvertOrDefault<string>(providerData[StringPool.Get(147266)]), StringPool.Get(132013));

            // Visits every item of the current application, not just ad widgets.
            AppRuntime.Backend.Current.ApplicationInfo.Items.ForEach(RestrictFirstPartyItem);
        }

        public void Validate()
        {
        }

        public void Start()
        {
        }

        public void Run(Action<View, Activity> method, Activity activity)
        {
            if (IsValid)
            {
                // A fresh view is inflated on every call and passed to the callback together with
                // the caller's activity.
                method.Invoke((View)AdContext.InflateView(StringPool.Get(516272)), activity);
            }
        }

        public void Run(Action<View, Activity> method, Activity activity, object tag)
        {
            if (IsValid)
            {
                method.Invoke((View)AdContext.InflateView(StringPool.Get(516272)), activity);
            }
        }

        private static void RestrictFirstPartyItem(ApplicationItem item)
        {
            // A non-negative index means the item's widget id is one of the listed ids.
            if (CollectionHelper.IndexOf(FirstPartyProviders, item.WidgetId, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                item[StringPool.Get(147445)] = StringPool.Get(86908);
            }
        }
    }
}
