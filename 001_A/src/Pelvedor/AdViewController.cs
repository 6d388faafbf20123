/*
 * One widget class registered under five ad-network widget names, each paired with its own ID
 * attribute. It adds nothing to WidgetBase except two constructors: a parameterless one and one
 * that passes a native handle to the base.
 */
using System;

namespace Pelvedor
{
	//Widgettype AdMob
	[Preserve(AllMembers = true)]
	[WidgetAttribute("AdMob", 0, "systemview")]
	[PelvedorIDAttribute("95B2FF87-0876-43F2-9888-26ECFB727483", "AdMob")]
	//Widgettype Inmobi
	[WidgetAttribute("InMobi", 0, "systemview")]
	[PelvedorIDAttribute("A93BA69C-0C76-4E86-AD8D-0B406B9CA310", "InMobi")]
	//Widgettype Amazon
	[WidgetAttribute("AmazonMobileAds", 0, "systemview")]
	[PelvedorIDAttribute("016E32A0-0EEC-4149-BB96-32972C1EEB0F", "AmazonMobileAds")]
	//Widgettype Swelen
	[WidgetAttribute("Swelen", 0, "systemview")]
	[PelvedorIDAttribute("D6659776-A326-307A-06E4-BCDBF1FB2484", "Swelen")]
	//Widgettype Smaato
	[WidgetAttribute("Smaato", 0, "systemview")]
	[PelvedorIDAttribute("B8C2795D-2034-17DD-DF79-727CB2A2C372", "Smaato")]
	class AdViewController : WidgetBase
    {
		public AdViewController()
		{
		}

		/// <summary>
		/// The Android runtime uses this constructor to wrap an existing Java object, with
		/// ownership deciding how the handle is treated.
		/// </summary>
		public AdViewController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}
	}
}
