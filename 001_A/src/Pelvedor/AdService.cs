/*
 * Wires a single ad provider into the app and places its ads in activities. Inject calls Prepare,
 * which creates the shared static Current inside UIManager.Execute and has it call
 * RegisterAdProvider. RegisterAdProvider picks the first app item whose widget id is a
 * ProviderMapping key and builds provider settings from that item's custom properties. It remaps
 * numeric slot codes to slot names and creates and initializes the provider. InjectInternal then
 * uses AdType to choose between an interstitial, a banner added to the host's AdsContainer, or
 * nothing. Reset removes the registered service, shuts the provider down and prepares again.
 */
using Android.App;
using Activity = Android.App.Activity;
using Android.Widget;
using Android.Views;
using System;
using System.Collections.Generic;
using Pelvedor.Core.Base;
using Pelvedor.IoC;
using Pelvedor.Services;
using Foundation;
using System.Diagnostics;
using MitaDex;
using System.Linq;

namespace Pelvedor
{
	[System.AppmachineID ("f3b5d893-9734-4b96-960f-90cdf1f4951b", "Ad and monetization framework")]
	[Preserve (AllMembers = true)]
	[IoC.ServiceRegistration (typeof (IAdService), RegistrationType.Singleton)]
	[DebuggerDisplay ("AdManager({Provider})")]
	internal class AdService : IAdService
	{
		/// <summary>
		/// Set as the Tag of every banner view InjectInHost adds, so the view can be recognised as
		/// an ad banner.
		/// </summary>
		internal const int TAG_ADBANNER = 9999;
		internal const int TAG_INACTVE = 9998;
		internal const string SimulatedProviderID = "398d5b3f-9734-4b96-960f-90cdf1f4951c";
		/// <summary>
		/// Keys are the ad widget ids looked for among app items, matched ignoring case;
		/// RegisterAdProvider stores the mapped value as settings["provider"].
		/// </summary>
		internal static readonly Dictionary<string, string> ProviderMapping = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase) {
			{"95B2FF87-0876-43F2-9888-26ECFB727483","8CC80E1F-CC4D-43C9-B435-F640C2972912"},
			{"B8C2795D-2034-17DD-DF79-727CB2A2C372","B8C2795D-2034-17DD-DF79-727CB2A2C372"},
			{"D6659776-A326-307A-06E4-BCDBF1FB2484","D6659776-A326-307A-06E4-BCDBF1FB2484"},
			{"A93BA69C-0C76-4E86-AD8D-0B406B9CA310","A93BA69C-0C76-4E86-AD8D-0B406B9CA319"},
			{"016E32A0-0EEC-4149-BB96-32972C1EEB0F","016E32A0-0EEC-4149-BB96-32972C1EEB0F"},
		};

		/// <summary>
		/// Set once an application exists, so later non-forced RegisterAdProvider calls return
		/// early even when no provider was found; Shutdown clears it.
		/// </summary>
		private bool initialized = false;
		private IAdProvider provider;
		private static AdService Current = null;
		static bool IsShowingBanner(global::Android.App.Activity vc) => IsShowingBanner(vc, 0);
		static bool IsShowingBanner(global::Android.App.Activity vc, int level) { return false; }
		public bool IsActive => provider != null;
		public string Provider => provider?.Name ?? string.Empty;
		/// <summary>
		/// Static and read from the shared Current instance; the explicit interface members below
		/// forward to these static values.
		/// </summary>
		public static int Rotation => (Current != null && Current.IsActive) ? 5 : 0;
		// first ad is displayed at this offset
		public static int InitialOffset => 2;
		int IAdService.Rotation => Rotation;
		int IAdService.InitialOffset => InitialOffset;
		/// <summary>
		/// The empty entry means a resolved ad type of "" still counts as a banner slot in
		/// InjectInternal.
		/// </summary>
		public static string[] BannerSlots = { string.Empty, "top", "bottom" };
		public static string[] CellSlots = { "cell", "interleave" };	
		string IAdService.Slot => Slot;
		public static string Slot { get; set; }
		public static CMSListContent FakeAdContent { get; set; }
		const string fakeAdTemplate = @"<html><body style=""margin:0;padding:-1;background:#aaa;border:1px solid #ddd;color:#ddd;text-align:center;line-height:98vh"">{0}</body></html>";

		/// <summary>
		/// Checks run in a fixed order: no provider, banner already shown, interstitial, then
		/// banner slot. Cell types such as "cell" or "interleave" stop at the banner-slot check and
		/// build nothing.
		/// </summary>
		void InjectInternal(Activity host) {
			if (!IsActive) {
				return;
			}
			// block adding if already visible
			if (IsShowingBanner(host)) {
				return;
			}
			// interstitials must be built and presented from the appropriate place (Application)
			if ("interstitial".Equals(AdType(), StringComparison.OrdinalIgnoreCase)) {
				provider.BuildInterstitial();
				return;
			}
			// inline ads must be built and presented from an actual container
			if (!BannerSlots.Contains(AdType())) {
				return;
			}
			// The provider hands the built view back through InjectInHost together with the same
			// host.
			provider.BuildBanner(InjectInHost, host);
		}

		void InjectInHost(View view, Activity host) {
			if (view == null) {
				return;
			}
			view.Tag = TAG_ADBANNER;
			// Only BaseActionBarActivity hosts with an AdsContainer receive the view; for any
			// other host the view is left unattached.
			if (host is BaseActionBarActivity && ((BaseActionBarActivity)host).AdsContainer != null) {
				((BaseActionBarActivity)host).AdsContainer.AddView(view);
			}
		}

		/// <summary>
		/// Exceptions from injection are logged as warnings and not rethrown to the caller.
		/// </summary>
		public static void Inject(Activity host)
		{
			Prepare();
			try
			{
				Current.InjectInternal(host);
			}
			catch (Exception e)
			{
				System.Log.Warning("[Ads] Injection failed: {0}", e.ToString());
			}
		}

		private static void Prepare()
		{
			if (Current == null) {
				UIManager.Execute(() => {
					// The resolved IAdService is cast to AdService, and a new AdService is used
					// when nothing is resolved.
					Current = (AdService)(ServiceLocator.Default.Resolve<IAdService> () ?? new AdService ());
					Current.RegisterAdProvider();
				});
			}
		}

		private void RegisterAdProvider(bool force = false)
		{
			if (!force && initialized)
			{
				return;
			}

			try
			{
				PropertyBag settings = null;

				var app = ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication;
				if (app == null) {
					System.Log.Info("[Ads] Attempt to start adservice without an application.");
					return;
				}
				// Set before the widget lookup, so a missing ad widget or provider still leaves
				// the service marked initialized.
				initialized = true;

				var appAds = app.Items.Where(child => child.WidgetId != null && ProviderMapping.ContainsKey(child.WidgetId)).ToArray();
				var appA = appAds.FirstOrDefault();
				if (appA == null)
				{
					return;
				}
				if (appAds.Length > 1)
				{
					System.Log.Warning("[Ads] Found {0} adwidgets. Using: {1}({2})", appAds.Length, appA.Widget.OrWhenNullOrEmpty(appA.Caption), appA.Id);
				}

				// Builds a prefix from the first word of PlatformOS plus a dot, e.g. "Android 13"
				// gives "Android.". When that filter yields no properties, the unfiltered set is
				// used.
				String[] platTokens = SystemInfo.PlatformOS.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				var key = platTokens.FirstOrDefault();
				if(!string.IsNullOrEmpty(key)){
					key += ".";
				}
				settings = PropertyBag.From(appA.CustomProperties, key);
				if (settings.Count < 1) {
					settings = PropertyBag.From(appA.CustomProperties, null); // allow no filter (legacy)
				}
				// Assigned after the settings are built, so it overrides any provider property the
				// item carries.
				settings["provider"] = ProviderMapping[appA.WidgetId];
				//remap ad Types
				switch (MitaDex.Global.DBInt(settings["slot"])){
				case 100:settings["slot"] = "top"; break;
				case 110:settings["slot"] = "bottom";break ;
				case 200:settings["slot"] = "interstitial";break ;
				case 300:settings["slot"] = "top"; break;
				case 310:settings["slot"] = "bottom";break ;
				case 320:settings["slot"] = "cell";break ;
				case 330:settings["slot"] = "cell";break ;
				default:break;
				}
				
				IAdProvider instance = null;
				// In the previewer the simulated provider id is used instead of the mapped one.
				if (AppData.IsPreviewer)
				{
					instance = DataManager.CreateInstance<IAdProvider>(MitaDex.Global.DBGuid(SimulatedProviderID));
				}
				else
				{
					instance = DataManager.CreateInstance<IAdProvider>(MitaDex.Global.DBGuid(settings["provider"]));
				}
				if (instance == null)
				{
					System.Log.Info("[Ads] No valid adprovider for '{0}'.", settings["provider"].OrWhenNullOrEmpty("<empty>"));
					return;
				}
				instance.AdFailed += (reason) => System.Log.Warning("[Ads] ad failed: {0}", reason);

				provider = instance;
				provider.Initialize(settings);

				// The first visible AppInfo item gets "alwayshide", so AdType returns "none" for
				// items with it in their parent chain.
				var sa = app.Items.FirstOrDefault(w => w.Widget == "AppInfo" && w.Visible);
				if (sa != null)
				{
					sa["ad.type"] = "alwayshide";
				}
				System.Log.Info("[Ads] Adservice started ({0})", provider.Name);
			}
			catch (Exception ex)
			{
				System.Log.Warning("[Ads] Adservice errored: {0}", ex.ToString());
			}
		}

		void Shutdown()
		{
			// Cleared first so a later RegisterAdProvider call runs again.
			initialized = false;
			if(!IsActive)
				return;
			try
			{
				System.Log.Info("[Ads] Adservice shutdown ({0})", Provider);
				provider.UnwireEvents("");
				provider.Shutdown();
			}
			catch (Exception ex)
			{
				System.Log.Info("Provider shutdown errored: {0}", ex.Message);
			}
		}

		public object BuildDummyAd(string text)
		{
			// Builds a web view in the current activity, full width and 50.Ios() high, showing the
			// text inside fakeAdTemplate.
			var fak = new DWWebView(Runtime.ApplicationInstance.CurrentActivity)
			{
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 50.Ios())
			};
			fak.LoadHtml(string.Format(fakeAdTemplate,text), false);
			return fak;
		}

		public static object DummyAd(string text)
		{
			return Current.BuildDummyAd(text);
		}

		public static void Reset () {
			// Removed before Prepare so that Prepare does not resolve the old registered instance
			// again.
			ServiceLocator.Default.RemoveInstance (typeof (IAdService));
			if (Current != null) {
				Current.Shutdown ();
			}
			Current = null;
			Prepare ();
		}

		public static bool IsAvailable => Current != null && Current.IsActive;

		/// <summary>
		/// Returns "none" when there is no item or when a parent is marked alwayshide. Otherwise it
		/// returns the item's ad.type, falling back to the static Slot.
		/// </summary>
		internal static string AdType(ApplicationItem context = null)
		{
			var cur = context ?? AppData.CurrentItem;
			if (cur == null)
			{
				return "none";
			}
			// traverse parent items, and check if any is strictly NOT compatible
			if(cur.AnyInParentItems(p => "alwayshide".Equals(p["ad.type"], StringComparison.OrdinalIgnoreCase)))
			{
				return "none";
			}

			return cur["ad.type"].OrWhenNullOrEmpty(Slot);
		}
	}
}
