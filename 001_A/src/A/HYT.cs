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
		event EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> Q;
		/// <summary>
		/// Returns a List built from the given AMForeignKey and CMSListContent.
		/// </summary>
		List<CMSListContent> G(AMForeignKey H, CMSListContent T);
		CMSList U(Guid H);
		/// <summary>
		/// Restricted to AMObject sources, like the other CMSList&lt;H&gt; members here.
		/// </summary>
		List<AMDataField> Y<H>(CMSList<H> source) where H : AMObject;
		AMDataTable C<H>(CMSList<H> source) where H : AMObject;
		object J(string H, CMSListContent T);
		bool V(object H);
		/// <summary>
		/// Read-only views, so callers cannot add or remove items.
		/// </summary>
		ReadOnlyCollection<AMForeignKey> R(CMSList H);
		ReadOnlyCollection<AMForeignKey> R<H>(CMSList<H> source) where H : AMObject;
		/// <summary>
		/// Has the same CMSList and CMSList&lt;H&gt; overloads as R.
		/// </summary>
		ReadOnlyCollection<AMForeignKey> N(CMSList H);
		ReadOnlyCollection<AMForeignKey> N<H>(CMSList<H> source) where H : AMObject;
		void Z(CMSList H);
		void I(CMSListContent H);
	}
}
