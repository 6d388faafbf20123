/*
 * Lists H items constrained to IMH, marked Preserve(AllMembers = true). It shares WG and the WTH
 * and ETH event names with GLH.
 */
using System.Collections.Generic;
using IBinder = Android.OS.IBinder;
using System.Xml.Serialization;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface MMH<H> where H : IMH
	{
		List<H> UXT {
			get;
		}
		void WG();
		event A.DataChangedHandler WTH;
		event A.FailedHandler ETH;
	}
}
