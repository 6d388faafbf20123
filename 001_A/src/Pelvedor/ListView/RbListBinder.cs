/*
 * Sends the list described by listSets to an observer whenever the bound content object is
 * evaluated or undone, optionally narrowed by a filter expression. It is built with no control, so
 * it works only through listSets and the observer.
 */
namespace Pelvedor.ListView
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using global::Android.App;
	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Views;
	using global::Android.Widget;
	using global::Android.OS;
	using global::Android.Util;
	using Pelvedor.Scripting;
	using static Helpers;
	using static global::Android.Resource;
	using Pelvedor.Scripting.Internals;

	//==============================================================================================
	internal sealed class RbListBinder : BinderBase
	{
		private CListSets listSets;
		private IContentListObserver observer;
		//==========================================================================================
		public RbListBinder(CListSets listSets, IContentListObserver observer) : base(null)
		{
			this.listSets = listSets;
			this.observer = observer;
		}
		//==========================================================================================
		public override void DoEvaluate(object obj)
		{
			// Objects that are not CMSListContent, including null, are ignored and the observer is
			// not notified.
			if (obj is CMSListContent)
			{
				Adjust(obj as CMSListContent, false);
			}
		}
		//==========================================================================================
		public override void DoUndo(object obj)
		{
			if (obj is CMSListContent)
			{
				Adjust(obj as CMSListContent, true);
			}
		}
		//==========================================================================================
		private void Adjust(CMSListContent source, bool undo)
		{
			if (listSets == null || observer == null)
			{
				return;
			}

			var list = ECMSListRegistry.GetList(listSets, true, null);

			// The FLR entry holds an optional filter; when it is blank or whitespace, the whole
			// registry list is passed on.
			string LHLFilter = listSets["FLR"];
			if (!string.IsNullOrWhiteSpace(LHLFilter))
			{
				var filter = LHLFilter;
				// A $ marks placeholders that are filled from the current content object before
				// compiling, so the same filter can select different items for each bound object.
				if (LHLFilter.Contains("$"))
				{
					filter = new SimpleTemplateParser(LHLFilter).ResolveDSI(source);
				}
				// The filter is compiled on every call and applied as a predicate, and ToList
				// builds a new list for the observer.
				var List = ((IEnumerable<CMSListContent>)list).Where(new ContentFilter(list).Compile(filter).IsMatch).ToList();

				// Both branches pass the undo flag and listSets.DIL through unchanged.
				observer.OnNext(List, undo, listSets.DIL);
			} else {
				observer.OnNext(list, undo, listSets.DIL);
			}
		}
	}
}
