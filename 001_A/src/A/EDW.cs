/*
 * Declares access to CMSList definitions and their CMSListContent items. It covers a change event,
 * the current content, foreign-key lookups, field and table descriptions for typed lists, and
 * reads of values by string.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using Android.Content;
using System;
using Java.IO;
using System.Collections.Generic;
using Android.Graphics;
using Android.Provider;
using Android.Content;
using Pelvedor;
namespace A
{
	internal interface EDW
	{
		event EventHandler<Pelvedor.Services.CMSListContentItemChangedEventArgs> J;
		CMSListContent Q { get; }
		List<CMSListContent> R(Pelvedor.DataModel.AMForeignKey I, CMSListContent W);
		Pelvedor.CMSList D(Guid I);
		/// <summary>
		/// The generic members Z, O, N and U all constrain their type argument to AMObject, so
		/// CMSList&lt;I&gt; here only accepts data-model object types.
		/// </summary>
		List<Pelvedor.DataModel.AMDataField> Z<I>(CMSList<I> dataObjectLoad)
			where I : Pelvedor.DataModel.AMObject;
		Pelvedor.DataModel.AMDataTable O<I>(CMSList<I> dataObjectLoad)
			where I : Pelvedor.DataModel.AMObject;
		object H(string I, CMSListContent W);
		bool T(object I);
		/// <summary>
		/// N and U each come as a non-generic overload for a plain CMSList and a generic one for a
		/// typed list. Both return read-only collections, so callers cannot add or remove foreign
		/// keys through the result.
		/// </summary>
		ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> N(Pelvedor.CMSList I);
		ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> N<I>(CMSList<I> dataObjectLoad)
			where I : Pelvedor.DataModel.AMObject;
		ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> U(Pelvedor.CMSList I);
		ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> U<I>(CMSList<I> dataObjectLoad)
			where I : Pelvedor.DataModel.AMObject;
		void X(Pelvedor.CMSList I);
		void C(CMSListContent I);
	}
}
