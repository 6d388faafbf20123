/*
 * Exposes a list ONB of OLB-derived items, the events BLC and ZLC, and a method XQ.
 */
using SecretSquirrel;
using Android.Content;
using System.Collections.Generic;
using Java.Lang;
using Pelvedor;

namespace A{
	[SSClientIgnore(AllMembers = true)]
	internal interface BLB<C> where C : OLB
	{
		List<C> ONB { get; }
		event JXB BLC;
		event AXB ZLC;
		void XQ();
	}
}
