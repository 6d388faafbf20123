/*
 * A widget controller registered under a fixed ID and a FoodOrdering attribute; it keeps its data
 * source as an integer entry in its own key-value store.
 */
using System;
using Android.Runtime;

namespace A
{
	[Pelvedor.PelvedorID("41F84392-9BD2-4510-AF22-7DE7E3E5CA9A")]
	[KGE("FoodOrdering")]
	internal sealed class HQE : Pelvedor.Widgets.DLController
	{
		internal const string DataSourceKey = "DataSource";
		internal const string OrdrInRestaurantIdKey = "OrdrInRestaurantId";
		internal const string ExternalOrderingUrlKey = "ExternalOrderingUrl";

		public HQE()
		{
		}

		protected HQE(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		protected OM.FoodOrderingProvider DataSource
		{
			get { return (OM.FoodOrderingProvider)GOL.amu(this[GPO.O(193080)]); }
			// The enum is written as its integer through GOL.amv and cast back after GOL.amu on
			// read.
			set { this[GPO.O(193080)] = GOL.amv((int)value); }
		}

		internal static void PreInitializeWidget(BHL applicationItem)
		{
			// A null item is ignored; otherwise it gets a controller type, a copy of one entry
			// under another key, and a third entry set to "True".
			if (applicationItem != null)
			{
				applicationItem.ControllerType = Pelvedor.Widget.FindView(GPO.O(159390));
				applicationItem[GPO.O(193101)] = applicationItem[GPO.O(193108)];
				applicationItem[GPO.O(93189)] = true.ToString();
			}
		}
	}
}
