using System;
using System.Linq;

namespace Pelvedor
{
	[PelvedorIDAttribute("398d5b3f-9734-4b96-960f-90cdf1f4951c", "AdProvider")]
	[Preserve(AllMembers = true)]
	class SimulatedAdProvider : IAdProvider
	{
		/// <summary>
		/// Blocks that can't be advertised in due limitation in the blocktype.
		/// </summary>
		static readonly string[] blocksWithoutAds = new string[] {
			"6B2C102E-FBD6-E111-BE16-00155D130A1E", //Facebook
			"CC418A2F-8750-11E3-80B9-00155D130A43" };//Review

		/// <summary>
		/// Human readable name of the Provider
		/// </summary>
		public string Name => "Simulated Ads";

		/// <summary>
		/// Whether the simulator is valid (any of the ad keys is set)
		/// </summary>
		internal bool IsValid { get; private set; }

		///<Summary>
		///Blocks ad fail event
		///</summary>
		public event Action<string> AdFailed;

		///<Summary>
		///Blocks ad received event
		///</summary>
		public event Action AdReceived;

		/// <summary>
		/// Called during app startup to initialize the provider.
		/// </summary>
		public void Initialize(PropertyBag settings)
		{
			// Valid when at least one of the three keys is non-empty. string.Join treats null
			// entries as empty, so all-null settings give an invalid provider.
			IsValid = !string.IsNullOrEmpty(string.Join(string.Empty, new string[] { settings["adunitid"], settings["providerid"], settings["appkey"], }));
			
			// An invalid provider leaves Slot and the items' ad settings untouched, and builds no
			// placeholders.
			if (!IsValid)
			{
				Log.Info("[Ads] Missing keys", Name);
				return;
			}

			// Create the adview
			AdService.Slot = MitaDex.Global.DBString(settings["slot"]).OrWhenNullOrEmpty("bottom");

			// The current item or it's blocktype my block the use of ads.
			AppData.Services.IApplicationService.CurrentApplication.Items.ForEach(appitem =>
			{
				// WidgetId is compared without regard to case. A match sets the item's "ad.type"
				// to "none".
				if (blocksWithoutAds.IndexOf(appitem.WidgetId, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					// Ad in this block is disabled (i.e. facebook, feedback)
					appitem["ad.type"] = "none";
				}
			});
		}

		/// <summary>
		/// Called when the app exits.
		/// Shutdown
		/// </summary>
		public void Shutdown() { }
		
		/// <summary>
		/// Called if an interstitial should be build.
		/// </summary>
		public void BuildInterstitial()
		{
		}

		/// <summary>
		/// Build an banner, called from AdService
		/// </summary>
		/// <param name="inject">Action to inject the view</param>
		public void BuildBanner(Action<global::Android.Views.View, global::Android.App.Activity> inject, global::Android.App.Activity host)
		{
			// Only a valid provider injects a placeholder view, so an invalid one shows nothing.
			if (IsValid)
			{
				inject((global::Android.Views.View)AdService.DummyAd(" [ Ads are shown here in real app. ] "), host);
			}
		}
		
		public void BuildAdCell(Action<global::Android.Views.View, global::Android.App.Activity> inject, global::Android.App.Activity host, object cell)
		{
			if (IsValid)
			{
				inject((global::Android.Views.View)AdService.DummyAd(" [ Ads are shown here in real app. ] "), host);
			}
		}
	}
}
