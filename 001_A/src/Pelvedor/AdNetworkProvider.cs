using System;
using System.Linq;
using System.Reflection;

namespace Pelvedor
{
	/// <summary>
	/// The providers of the ad networks that AdService.ProviderMapping maps the ad widgets to (AdMob, InMobi, Smaato,
	/// Swelen, Amazon). The networks themselves can't be had here, so this is a plain stand-in for each: it takes the
	/// ad widget's settings as the network's provider does (the slot of the banner) and shows no ad, reporting that the
	/// network had none to fill the banner with.
	/// </summary>
	[PelvedorID("8CC80E1F-CC4D-43C9-B435-F640C2972912", "AdMob")]
	[PelvedorID("A93BA69C-0C76-4E86-AD8D-0B406B9CA319", "InMobi")]
	[PelvedorID("B8C2795D-2034-17DD-DF79-727CB2A2C372", "Smaato")]
	[PelvedorID("D6659776-A326-307A-06E4-BCDBF1FB2484", "Swelen")]
	[PelvedorID("016E32A0-0EEC-4149-BB96-32972C1EEB0F", "AmazonMobileAds")]
	[Preserve(AllMembers = true)]
	class AdNetworkProvider : IAdProvider
	{
		/// <summary>The network's name, from the provider id in the settings.</summary>
		public string Name { get; private set; } = string.Empty;

		public event Action<string> AdFailed;

		public event Action AdReceived;

		public void Initialize(PropertyBag settings)
		{
			var provider = MitaDex.Global.DBGuid(settings["provider"]);
			Name = typeof(AdNetworkProvider).GetCustomAttributes<PelvedorIDAttribute>().FirstOrDefault(id => id.ID == provider)?.Name ?? string.Empty;
			AdService.Slot = MitaDex.Global.DBString(settings["slot"]).OrWhenNullOrEmpty("bottom");
		}

		public void Shutdown()
		{
		}

		public void BuildInterstitial()
		{
			AdFailed?.Invoke(Name + ": no ad");
		}

		public void BuildBanner(Action<global::Android.Views.View, global::Android.App.Activity> inject, global::Android.App.Activity host)
		{
			AdFailed?.Invoke(Name + ": no ad");
		}

		public void BuildAdCell(Action<global::Android.Views.View, global::Android.App.Activity> inject, global::Android.App.Activity host, object cell)
		{
			AdFailed?.Invoke(Name + ": no ad");
		}
	}
}
