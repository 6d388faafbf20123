/*
 * Data-source contract that carries a network request and its data object and reports whether it
 * can refresh. It also holds a timestamp and four events, and offers WB with an optional flag and
 * OP, which fills a typed list through an out parameter and returns a bool.
 */
using System;
using System.Collections.Generic;

namespace A
{
	internal interface JCA
	{
		Pelvedor.NetworkRequest Request { get; set; }
		object DataObject { get; set; }
		bool CanRefresh { get; }
		DateTime IP { get; }

		event Pelvedor.DataSourceUpdateCompletedEventHandler NP;
		event QXA DP;
		event Action CP;
		event Action EP;
		void WB(bool H = false);
		bool OP<H>(out IList<H> p0);
	}
}
