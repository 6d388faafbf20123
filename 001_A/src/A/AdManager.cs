/*
 * Keeps one shared ad manager in a static field and adds banner views from the loaded provider
 * into an activity's ad container. The static HJ calls EnsureInstance, which passes CreateInstance
 * to YW.LJ while no instance exists. It then calls ShowBanner, which checks that a provider is
 * loaded and looks at the name GetProviderName returns: one name goes to the provider's H, and
 * names listed in Z go to its N with AddAdView as the callback. NJ removes the service-locator
 * registration, unloads the old instance, clears it and creates a new one. The slot and fake ad
 * content are static values that every caller shares.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using Pelvedor.IoC;
using Java.Lang;

#pragma warning disable 0169, 0414, 0618
namespace A
{
	/// <summary>
	/// Ad and monetization manager supporting multiple ad providers.
	/// </summary>
	[OLJ("f3b5d893-9734-4b96-960f-90cdf1f4951b", "Ad and monetization framework")]
	[YGJ(AllMembers = true)]
	[VFT(typeof(SAJ), RegistrationType.Singleton)]
	[DebuggerDisplay("AdManager({Provider})")]
	internal sealed partial class AdManager : SAJ
    {
        /// <summary>
        /// AddAdView sets this value as the tag of each banner view before adding it.
        /// </summary>
        internal const int AdViewTag = 9999;

        internal const int SecondaryAdViewTag = 9998;

        internal const string AdManagerId = "398d5b3f-9734-4b96-960f-90cdf1f4951c";

        /// <summary>
        /// Keys match ignoring case, so IsKnownAdWidget finds a widget id whatever its letter case.
        /// </summary>
        internal static readonly System.Collections.Generic.Dictionary<string, string> KnownWidgets = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        private bool active;

        /// <summary>
        /// Stays null until a provider is assigned, and GJ, JJ and TJ all depend on whether it is
        /// set.
        /// </summary>
        private PJU provider;

        /// <summary>
        /// Set only by CreateInstance. NJ sets it back to null just before creating a new one.
        /// </summary>
        private static AdManager instance = null;

        /// <summary>
        /// ShowBanner tests membership with Enumerable.Contains and the default comparer, so this
        /// match is exact and case-sensitive.
        /// </summary>
        public static string[] Z = new string[]{string.Empty, BWU.J(131935), BWU.J(132013)};

        public static string[] H = new string[]{BWU.J(147275), BWU.J(147760)};

        /// <summary>
        /// DJ passes the banner url to string.Format with this format, so a placeholder above {0}
        /// would throw a FormatException.
        /// </summary>
        private static readonly string BannerFormat = BWU.J(147781);
        
        /// <summary>
        /// Backing store for Slot, which GetProviderName also passes to PHT.G and SAJ.CJ returns.
        /// </summary>
        private static string slot;
        
        private static Pelvedor.CMSListContent fakeAdContent;
        
        /// <summary>
        /// Runs once for the type. Dictionary.Add throws on keys that clash ignoring case, which
        /// would make the type fail to initialize.
        /// </summary>
        static AdManager()
        {
            KnownWidgets.Add(BWU.J(26430), BWU.J(6282));
            KnownWidgets.Add(BWU.J(6647), BWU.J(6647));
            KnownWidgets.Add(BWU.J(6720), BWU.J(6720));
            KnownWidgets.Add(BWU.J(26503), BWU.J(6501));
            KnownWidgets.Add(BWU.J(6574), BWU.J(6574));
        }
        
        public AdManager() : 
                base()
        {
        }

        private bool IsSuppressed(Android.App.Activity activity)
        {
            return IsSuppressed(activity, 0);
        }
        
        private bool IsSuppressed(Android.App.Activity activity, int level)
        {
            return false;
        }

        /// <summary>
        /// Each guard returns early. Without a loaded provider nothing happens. A name equal,
        /// ignoring case, to the first constant is handled by provider.H alone. A name outside Z is
        /// ignored. Only the remaining names reach provider.N.
        /// </summary>
        private void ShowBanner(Android.App.Activity activity)
        {
            if(!GJ)
                return;
            if(IsSuppressed(activity))
                return;
            // Passing null makes GetProviderName use MRT.WJ as the item.
            if(BWU.J(146971).Equals(GetProviderName(null), System.StringComparison.OrdinalIgnoreCase))
            {
                provider.H();
                return;
            }
            if(!System.Linq.Enumerable.Contains<string>(Z, GetProviderName(null)))
                return;
            provider.N(new System.Action<Android.Views.View, Android.App.Activity>(AddAdView), activity);
        }
        
        /// <summary>
        /// Null views are ignored. The view is added only when the activity is a WGJ with a
        /// non-null AdsContainer; otherwise it is tagged and then dropped.
        /// </summary>
        private void AddAdView(Android.Views.View view, Android.App.Activity activity)
        {
            if(view == null)
                return;
            view.Tag = (Java.Lang.Object)AdViewTag;
            WGJ container = activity as WGJ;
            if(container != null)
            {
                if(container.AdsContainer != null)
                    ((Android.Views.ViewGroup)container.AdsContainer).AddView(view);
            }
        }
        
        /// <summary>
        /// Static entry point. Any exception from ShowBanner is logged as text through PET.O and is
        /// not rethrown to the caller.
        /// </summary>
        public static void HJ(Android.App.Activity activity)
        {
            EnsureInstance();
            try
            {
                instance.ShowBanner(activity);
            }
            catch (System.Exception ex)
            {
                PET.O(BWU.J(146996), new object[]{ex.ToString()});
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance is loaded.
        /// </summary>
        /// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
        
        public bool GJ
        {
            get
            {
                return (null != provider);
            }
        }
        
        /// <summary>
        /// Gets the name of the ad provider.
        /// </summary>
        /// <value>The provider name, or empty if none is loaded.</value>
        
        public string JJ
        {
            get
            {
                if(provider == null)
                    return string.Empty;
                return provider.D;
            }
        }
        
        public static int TJ
        {
            get
            {
                // Returns 0 when there is no instance or no provider is loaded, and 5 otherwise.
                if(instance == null || !instance.GJ)
                    return 0;
                return 5;
            }
        }
        
        public static int UJ
        {
            get
            {
                return 2;
            }
        }
        
        /// <summary>
        /// Gets or sets the slot.
        /// </summary>
        /// <value>The slot.</value>
        
        public static string Slot
        {
            get
            {
                return slot;
            }
            set
            {
                slot = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the fake ad content.
        /// </summary>
        /// <value>The fake ad content.</value>
        
        public static Pelvedor.CMSListContent FakeAdContent
        {
            get
            {
                return fakeAdContent;
            }
            set
            {
                fakeAdContent = value;
            }
        }
        
        /// <summary>
        /// The explicit SAJ members forward to the statics, so the instance from the service
        /// locator reports the same values as direct static calls.
        /// </summary>
        int SAJ.TJ
        {
            get
            {
                return TJ;
            }
        }
        
        int SAJ.UJ
        {
            get
            {
                return UJ;
            }
        }
        
        string SAJ.CJ
        {
            get
            {
                return Slot;
            }
        }
        
        /// <summary>
        /// Acts only while instance is null. Creation is handed to YW.LJ as an Action, so instance
        /// is set only when that action runs.
        /// </summary>
        private static void EnsureInstance()
        {
            if(instance == null)
            {
                YW.LJ(new System.Action(CreateInstance));
            }
        }
        
        /// <summary>
        /// active is cleared even when no provider is loaded. Failures while logging, unwiring
        /// events or calling provider.Z are logged by message and swallowed, and the provider field
        /// itself is left set.
        /// </summary>
        private void Unload()
        {
            active = false;
            if(!GJ)
                return;
            try
            {
                PET.TJ(BWU.J(147597), new object[]{JJ});
                Pelvedor.AndroidExtensions.UnwireEvents((object)provider, string.Empty);
                provider.Z();
            }
            catch (System.Exception ex)
            {
                PET.TJ(BWU.J(147658), new object[]{ex.Message});
            }
        }
        
        /// <summary>
        /// Gets the web view for the banner.
        /// </summary>
        /// <returns>The webview for the banner.</returns>
        /// <param name="url">the banner url.</param>
        
        public object DJ(string url)
        {
            Pelvedor.DWWebView webView = new Pelvedor.DWWebView((Android.Content.Context)QP.IU.W);
            // A width of -1 is Android's MATCH_PARENT, so the banner spans its parent. The height
            // is whatever Ios returns for 50.
            webView.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(-1, Pelvedor.AndroidExtensions.Ios(50));
            webView.YKT(string.Format(BannerFormat, url), false);
            return webView;
        }
        
        /// <summary>
        /// Gets the web view for the banner.
        /// </summary>
        /// <returns>The webview for the banner.</returns>
        /// <param name="url">the banner url.</param>
        
        public static object ZJ(string url)
        {
            // Does not call EnsureInstance, so it needs an earlier HJ or NJ to have created the
            // instance; with instance null the call throws NullReferenceException.
            return instance.DJ(url);
        }
        
        /// <summary>
        /// Resets this instance.
        /// </summary>
        
        public static void NJ()
        {
            // The registration is removed before the old instance is unloaded and CreateInstance
            // resolves SAJ again.
            Pelvedor.IoC.ServiceLocator.Default.RemoveInstance(typeof(SAJ));
            if(instance != null)
                instance.Unload();
            instance = null;
            EnsureInstance();
        }
        
        public static bool IsLoaded
        {
            get
            {
                if(instance != null)
                    return instance.GJ;
                return false;
            }
        }
        
        /// <summary>
        /// When item is null it falls back to MRT.WJ. A null target, or one that THT.G accepts with
        /// IsFallbackProvider, returns the fixed constant. Otherwise the item's provider field and
        /// Slot go to PHT.G.
        /// </summary>
        internal static string GetProviderName(XGT item = null)
        {
            XGT target = item;
            if(item == null)
            {
                target = MRT.WJ;
            }
            if(target == null)
                return BWU.J(86908);
            if(THT.G(target, new System.Func<XGT, bool>(IsFallbackProvider)))
                return BWU.J(86908);
            return PHT.G(target[BWU.J(147445)], Slot);
        }
        
        /// <summary>
        /// The resolved SAJ is cast to AdManager, which throws if another SAJ type is registered; a
        /// null result creates a new AdManager. It then calls the instance overload ZJ(bool) with
        /// false, which is a different method from the static ZJ(string).
        /// </summary>
        private static void CreateInstance()
        {
            AdManager manager = (AdManager)Pelvedor.IoC.ServiceLocator.Default.Resolve<SAJ>();
            if (manager == null)
            {
                manager = new AdManager();
            }
            instance = manager;
            instance.ZJ(false);
        }
        
        private static bool IsKnownAdWidget(XGT item)
        {
            return KnownWidgets.ContainsKey(item.WidgetId);
        }
        
        private static void LogAdMessage(string message)
        {
            PET.O(BWU.J(147719), new object[]{message});
        }
        
        private static bool IsVisibleAdWidget(XGT item)
        {
            // Widget is compared with ==, which is ordinal and case-sensitive, and returns true
            // only for a visible item.
            if(item.Widget == BWU.J(91376))
                return item.Visible;
            return false;
        }
        
        private static bool IsFallbackProvider(XGT item)
        {
            // Compares the item's provider field ignoring case; a null field gives false.
            return BWU.J(147460).Equals(item[BWU.J(147445)], System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
