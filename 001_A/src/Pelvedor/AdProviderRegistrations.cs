/*
 * Registers one view-controller type under five ad-network names, each placed in the same slot and
 * given the same "systemview" kind, with a matching type-guid attribute for each name.
 */
namespace Pelvedor
{
    using System;
    using global::Android.Runtime;

    [OurTypeGuid("D6659776-A326-307A-06E4-BCDBF1FB2484", "Swelen")]
    [ProviderRegistration("AmazonMobileAds", 0, "systemview")]
    [ProviderRegistration("Swelen", 0, "systemview")]
    [OurTypeGuid("95B2FF87-0876-43F2-9888-26ECFB727483", "AdMob")]
    [OurTypeGuid("016E32A0-0EEC-4149-BB96-32972C1EEB0F", "AmazonMobileAds")]
    [Preserve(AllMembers = true)]
    [OurTypeGuid("A93BA69C-0C76-4E86-AD8D-0B406B9CA310", "InMobi")]
    [OurTypeGuid("B8C2795D-2034-17DD-DF79-727CB2A2C372", "Smaato")]
    [ProviderRegistration("AdMob", 0, "systemview")]
    [ProviderRegistration("InMobi", 0, "systemview")]
    [ProviderRegistration("Smaato", 0, "systemview")]
    internal sealed class AdProviderRegistrations : AdViewController
    {
        public AdProviderRegistrations()
        {

        }

        /// <summary>
        /// The Android binding constructor that wraps an existing Java object, passing its JNI
        /// handle and ownership to the base class.
        /// </summary>
        public AdProviderRegistrations(IntPtr handle, JniHandleOwnership keep)
            : base(handle, keep)
        { }
    }
}
