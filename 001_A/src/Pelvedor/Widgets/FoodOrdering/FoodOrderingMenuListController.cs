/*
 * Widget registered as FoodOrdering that keeps its provider choice as an integer string in the
 * DataSource property. Before it runs, PreInitializeWidget swaps the item's controller for the
 * WebPage view and points it at the external ordering URL.
 */
using System;
using MitaDex;
using System.Reflection;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using static Pelvedor.Environment;
using static Pelvedor.Environment.PropertyDefinitions.DataProvider;

namespace Pelvedor.Widgets.FoodOrdering
{
	[Widget("FoodOrdering")]
	[PelvedorID("41F84392-9BD2-4510-AF22-7DE7E3E5CA9A")]
	class FoodOrderingMenuListController : DLController
	{
		internal const string DataSourceProperty = "DataSource";
		internal const string RestaurantIdProperty = "OrdrInRestaurantId";
		internal const string ExternalOrderingUrlProperty = "ExternalOrderingUrl";

        public FoodOrderingMenuListController()
            : base()
        {
        }

		protected FoodOrderingMenuListController (IntPtr ptr, JniHandleOwnership owner) : base (ptr, owner)
		{
		}
		
		protected virtual FoodOrderingProvider Provider {
			// Round-trips through DBInt and DBString, so the enum is stored as its integer value.
			get { return (FoodOrderingProvider)(this [DataSourceProperty]).DBInt (); }
			set { this [DataSourceProperty] = ((int)value).DBString (); }
		}

        /// <summary>
        /// Copies ExternalOrderingUrl into Url and turns PrevNextButtons on; a null item is
        /// ignored.
        /// </summary>
        [Obfuscation(Exclude = true)]
        internal static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            if (applicationItem != null)
            {
                applicationItem.ControllerType = Widget.FindView ("WebPage");
                
                applicationItem ["Url"] = applicationItem [ExternalOrderingUrlProperty];
                applicationItem ["PrevNextButtons"] = true.ToString ();
            }
        }
	}
}
