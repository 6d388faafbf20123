using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelvedor.DataModel;
using Pelvedor;

namespace A
{
	internal interface HYT
	{
		CMSListContent X {
			get;
		}
		event EventHandler<FUT> Q;
		/// <summary>
		/// Returns a List built from the given VQT and CMSListContent.
		/// </summary>
		List<CMSListContent> G(VQT H, CMSListContent T);
		TUH U(Guid H);
		/// <summary>
		/// Restricted to AMObject sources, like the other QUH&lt;H&gt; members here.
		/// </summary>
		List<UQT> Y<H>(QUH<H> source) where H : AMObject;
		YQT C<H>(QUH<H> source) where H : AMObject;
		object J(string H, CMSListContent T);
		bool V(object H);
		/// <summary>
		/// Read-only views, so callers cannot add or remove items.
		/// </summary>
		ReadOnlyCollection<VQT> R(TUH H);
		ReadOnlyCollection<VQT> R<H>(QUH<H> source) where H : AMObject;
		/// <summary>
		/// Has the same TUH and QUH&lt;H&gt; overloads as R.
		/// </summary>
		ReadOnlyCollection<VQT> N(TUH H);
		ReadOnlyCollection<VQT> N<H>(QUH<H> source) where H : AMObject;
		void Z(TUH H);
		void I(CMSListContent H);
	}
}
