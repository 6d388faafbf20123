/*
 * Holds a NetworkRequest and a data object with refresh state and four events; XJW returns a bool
 * and hands its list back through an out parameter.
 */
using System;
using Pelvedor;

namespace A {
	internal interface RLE {
		Pelvedor.NetworkRequest Request { get; set; }
		object DataObject { get; set; }
		bool CanRefresh { get; }
		DateTime CJW { get; }
		event JLE WVE;
		event VAE VVE;
		event Action JVE;
		event Action KVE;
		void YS(bool I = false);
		bool XJW<I>(out System.Collections.Generic.IList<I> O);
	}
}
