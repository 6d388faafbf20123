/*
 * Manages ads through one static instance and its provider object. EnsureInstance hands Initialize
 * to WE.HU; Initialize takes the CQU from the service locator, or a new manager, stores it and
 * calls GU(false). RefreshAds asks that instance to show an ad. A provider must be set, and the ad
 * type then decides between provider.X and provider.H, which is given AddAdView to place a view in
 * the activity's ads container. Reset drops the registration, releases the old instance and
 * requests a new one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Pelvedor;
using Pelvedor.IoC;

namespace A
{
    [VCU("f3b5d893-9734-4b96-960f-90cdf1f4951b", "Ad and monetization framework")]
    [DebuggerDisplay("AdManager({Provider})")]
    [PNU(AllMembers = true)]
    [Pelvedor.IoC.ServiceRegistration(typeof(CQU), RegistrationType.Singleton)]
    sealed partial class FakeAdManager : CQU
    {
        readonly static string ContentFormat = WEB.U(147502);

        internal const int BannerTag = 9999;
        internal const int InterstitialTag = 9998;
        internal const string InstanceKey = "398d5b3f-9734-4b96-960f-90cdf1f4951c";
        static string slot;

        /// <summary>
        /// Keys compare case-insensitively, so IsKnownWidget ignores case and the static
        /// constructor's Add would throw on two keys differing only by case.
        /// </summary>
        internal static readonly Dictionary<string, string> WidgetAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        bool active;
        IGU provider;

        #region - Static things -

        static FakeAdManager instance = null;
        public static string[] AllowedTypes = new string[] { string.Empty, WEB.U(131656), WEB.U(131734) };
        public static string[] ProviderKeys = new string[] { WEB.U(146996), WEB.U(147481) };

        #endregion
        static CMSListContent fakeAdContent;

        static System.Action initializeAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="FakeAdManager"/> class.
        /// </summary>
        public FakeAdManager() { }

        static FakeAdManager() { 
            WidgetAliases.Add(WEB.U(26430), WEB.U(6282));
            WidgetAliases.Add(WEB.U(6647), WEB.U(6647));
            WidgetAliases.Add(WEB.U(6720), WEB.U(6720));
            WidgetAliases.Add(WEB.U(26503), WEB.U(6501));
            WidgetAliases.Add(WEB.U(6574), WEB.U(6574));
        }

        #region - Show ad -

        bool ShouldSkip(global::Android.App.Activity activity)
        {
            return ShouldSkip(activity, 0);
        }

        bool ShouldSkip(global::Android.App.Activity activity, int mode)
        {
            return activity == null && false;
        }

        /// <summary>
        /// Returns early without a provider. One ad type makes the provider run X and stop;
        /// otherwise the type must be in AllowedTypes before provider.H gets AddAdView. GetAdType
        /// receives no item here, so it reads AJI.EU.
        /// </summary>
        void ShowAd(global::Android.App.Activity activity)
        {
            if (!NU) { return; }
            if (ShouldSkip(activity)) { return; }

            if (WEB.U(146692).Equals(GetAdType((ApplicationItem)null), StringComparison.OrdinalIgnoreCase)) { provider.X(); return; }
            if (!AllowedTypes.Contains(GetAdType((ApplicationItem)null))) { return; }

            provider.H(AddAdView, activity);
        }

        /// <summary>
        /// Null views are ignored. A view is tagged with BannerTag and attached only when the
        /// activity implements GNU with a non-null ads container.
        /// </summary>
        void AddAdView(global::Android.Views.View view, global::Android.App.Activity activity)
        {
            if (view == null)
            {
                return;
            }
            view.Tag = FakeAdManager.BannerTag;
            var container = activity as GNU;

            if (container!=null) { 
                if (container.AdsContainer != null)
                {
                    container.AdsContainer.AddView(view);
                }
            }
        }


        /// <summary>
        /// Refreshes the ads.
        /// </summary>
        public static void RefreshAds(global::Android.App.Activity activity)
        {
            // Any exception from ShowAd, including one raised while instance is still null, is
            // logged instead of thrown.
            EnsureInstance();
		    try {
                instance.ShowAd(activity);
            }
            catch (global::System.Exception ex)
            {
                    ZWI.C(WEB.U(146717), ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether [on].
        /// </summary>
        /// <value>
        /// <c>true</c> if [on]; otherwise, <c>false</c>.
        /// </value>
        public bool NU
        {
            // True whenever a provider is set; ShowAd, Release and ActiveCount depend on it.
            get
            {
                return !(null == provider);
            }
        }

        /// <summary>
        /// Gets the manager.
        /// </summary>
        /// <value>
        /// The manager.
        /// </value>
        public string UU
        {
            get
            {
                if (provider == null)
                {
                    return string.Empty;
                }
                return provider.O;
            }
        }

        public static int ActiveCount
        {
            // 5 when an instance with a provider exists, otherwise 0; the explicit CQU members
            // below expose this, DefaultCount and Slot.
            get { return (instance == null || !instance.NU) ? 0 : 5; }
        }

        public static int DefaultCount
        {
            get { return 2; }
        }



        public static string Slot { get { return slot; } set { slot = value; } }

        /// <summary>
        /// Gets or sets the fake ad content.
        /// </summary>
        /// <value>
        /// The fake ad content.
        /// </value>
        public static CMSListContent FakeAdContent { get { return fakeAdContent; } set { fakeAdContent = value; } }

        #region- Simple switcher -
            int CQU.IU { get { return ActiveCount; } }
            int CQU.BU { get { return DefaultCount; } }
            String CQU.RU { get { return Slot; } }
        #endregion
        #region - Init & Kill -

        /// <summary>
        /// Acts only while instance is null; the Initialize delegate is cached once, and instance
        /// is set only when Initialize runs.
        /// </summary>
        static void EnsureInstance()
        {
            if (instance == null)
            {
                if (initializeAction == null)
                {
                    initializeAction = FakeAdManager.Initialize;
                }
                WE.HU(initializeAction);
            }
        }

        /// <summary>
        /// Clears active first. With a provider, it logs the provider's name, calls WDI.Z with the
        /// provider and an empty string, then calls W; an exception is logged by message only.
        /// </summary>
        void Release()
        {
            active = false;
            if (!NU) { return; }
            try
            {
                ZWI.IU(WEB.U(147318), UU);

                WDI.Z(provider, string.Empty);
                provider.W();
            }
            catch (System.Exception ex)
            {
                ZWI.IU(WEB.U(147379), ex.Message);
            }
        }

        /// <summary>
        /// Width matches the parent and height is 50 as converted by AndroidExtensions.Ios; the
        /// content is inserted into ContentFormat before loading.
        /// </summary>
        public object LU(string content)
        {
            var webView = new DWWebView(YV.SB.G);
            webView.LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, AndroidExtensions.Ios(50));
            webView.TZI(string.Format(ContentFormat, content), false);
            return webView;
        }

        /// <summary>
        /// Requires a static instance; with none set, the call throws NullReferenceException.
        /// </summary>
        public static object CreateAdView(string content)
        {
            return instance.LU(content);
        }

        /// <summary>
        /// instance is cleared before EnsureInstance because EnsureInstance does nothing while it
        /// is set.
        /// </summary>
        public static void Reset()
        {
            Pelvedor.IoC.ServiceLocator.Default.RemoveInstance(typeof(CQU));
            if (instance != null)
            {
                instance.Release();
            }
            instance = null;
            EnsureInstance();
        }

        public static bool IsOn // Is the fake manager on?
        {
            get
            {
                return instance == null ? false : instance.NU;
            }
        }

        /// <summary>
        /// Falls back to AJI.EU when no item is given. A missing item and a video item both give
        /// the same fixed type; otherwise YDI.N combines the value that IsVideo also reads with
        /// Slot.
        /// </summary>
        internal static String GetAdType(ApplicationItem item = null)
        {
            var current = item == null ? AJI.EU : item;
            if (current == null) { return WEB.U(87982); }
            return
                    EDI.N(current, IsVideo) ? WEB.U(87982) :
                    YDI.N(current[WEB.U(147166)], Slot);
        }        

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        static void Initialize()
        {
            // A null result from the locator yields a new manager.
            FakeAdManager manager = (FakeAdManager)Pelvedor.IoC.ServiceLocator.Default.Resolve<CQU>();
            if (manager == null)
            {
                manager = new FakeAdManager();
            }
            instance = manager;
            instance.GU(false);
        }

        static bool IsKnownWidget(ApplicationItem item)
        {
            return WidgetAliases.ContainsKey(item.WidgetId);
        }

        static void LogError(string message)
        {
            ZWI.C(WEB.U(147440), message);
        }
        #endregion

        static bool IsVisibleWidget(ApplicationItem item)
        {
            // True only for one widget kind, and then only when the item is visible.
            if (item.Widget == WEB.U(91097)) { return item.Visible; }
            return false;
        }

        static bool IsVideo(ApplicationItem item)
        {
            // Case-insensitive comparison of the item's value against a fixed marker.
            return WEB.U(147181).Equals(item[WEB.U(147166)], StringComparison.OrdinalIgnoreCase);
        }

    }
}
