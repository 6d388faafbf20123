/*
 * Exposes a settable NetworkRequest and DataObject, four events, and WG, whose flag defaults to
 * false. FQT returns a bool alongside an out IList<H>.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace A
{
	internal interface GLH
	{
		Pelvedor.NetworkRequest Request {
			get;
			set;
		}
		object DataObject {
			get;
			set;
		}
		bool CanRefresh {
			get;
		}
		DateTime WQT {
			get;
		}
		event TLH WTH;
		event A.FailedHandler ETH;
		event Action DTH;
		event Action BOH;
		void WG(bool H = false);
		bool FQT<H>(out IList<H> result);
	}
}
