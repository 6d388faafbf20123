/*
 * Controller for a food ordering widget, with key names for a data source, a restaurant id and an
 * external ordering URL. OPN reads and writes the RestaurantType value, converting through MJ.AF.
 * PreInitializeWidget points an application item at this controller, copies its ServiceUrl into
 * Uri and marks it as having a custom template. A null item is ignored.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor;
using Pelvedor.UserInterface;

namespace A
{
    [CN("FoodOrdering")]
    [EN("41F84392-9BD2-4510-AF22-7DE7E3E5CA9A")]
    internal sealed class ZEN : global::A.NZN
    {
        internal const string ZBL = "DataSource";

        internal const string QRL = "OrdrInRestaurantId";

        internal const string LRL = "ExternalOrderingUrl";

        protected ZEN(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public ZEN()
        {
        }

        protected MJ.AF OPN
        {
            get
            {
                return (MJ.AF)BN.aen(this["RestaurantType"]);
            }
            set
            {
                this["RestaurantType"] = BN.aeo((int)value);
            }
        }

        internal static void PreInitializeWidget(GPL applicationItem)
        {
            if (applicationItem != null)
            {
                applicationItem.ControllerType = typeof(ZEN);
                applicationItem["Uri"] = applicationItem["ServiceUrl"];
                applicationItem["HasCustomTemplate"]=true.ToString();
            }
        }
    }
}
