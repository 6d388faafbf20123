/*
 * Shows one LookupFilterSubController tab per entry of the advanced filter taken from the item's
 * DataObject. While shown, it adds Clear and Filter buttons to the action bar. Both pop the
 * screen, and Clear first empties every value. Pausing raises OnClose.
 */
using System;
using Android.OS;
using Android.Views;
using Pelvedor.DataModel;
using Appmstatic = Pelvedor;

namespace Pelvedor
{
	internal class LookupFilterController : TabMenuHeader
	{
		private AMFilter filter;

		public LookupFilterController (IntPtr handle, global::Android.Runtime.JniHandleOwnership owner)
			: base (handle, owner)
		{
		}

		public LookupFilterController ()
			: this (null)
		{
		}

		public LookupFilterController (ApplicationItem appItem, int maxTabs = Int32.MaxValue, bool displayIcons = false, bool updateTitle = false)
			: base (appItem, maxTabs, displayIcons, updateTitle)
		{
		}

		public override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Must be set before MakeChildViews enumerates it.
			filter = (ApplicationItem.DataObject as AMFilter);

			MakeChildViews ();

			Update ();
		}

		public override void OnShow ()
		{
			base.OnShow ();

			MakeFilterAndClearButtons ();
		}

		public override void OnHide ()
		{
			// Buttons are removed by the same localized labels used to add them.
			RemoveFilterAndClearButtons ();

			base.OnHide ();
		}

		internal event EventHandler OnClose;

		public override void OnPause ()
		{
			base.OnPause ();
			OnClose.Dispatch (this);
		}

        private void MakeFilterAndClearButtons()
        {
            AMActionBar.AddButton(L.S["Clear"], () =>
            {
                this.Clear(this.filter);
                UIManager.Pop(this.ApplicationItem);
            }).SetMarginRight(5);

            AMActionBar.AddButton(L.S["Filter"], () => {
                UIManager.Pop(this.ApplicationItem); // back to list view 
            });
        }

        private void RemoveFilterAndClearButtons ()
		{
			AMActionBar.RemoveButton (L.S ["Clear"]);
			AMActionBar.RemoveButton (L.S ["Filter"]);
		}

		private void MakeChildViews ()
		{
			// Clearing first stops tabs from piling up when the screen is created again.
			ApplicationItem.Children.Clear ();

			foreach (var f in filter) {
				ApplicationItem.CreateChild (DWAdvancedSearchBar.DisplayFilterName (f), typeof(LookupFilterSubController))
				               .DataObject = f;
			}
		}

		/// <summary>
		/// Walks the whole tree and sets every field filter value to null, including those behind
		/// relation filters.
		/// </summary>
		private void Clear (IAMFilter filter)
		{
			if (filter is AMFieldFilter) {
				(filter as AMFieldFilter).Value = null;
			}
			if (filter is AMFilter) {
				foreach (var f in (filter as AMFilter)) {
					Clear (f);
				}
			}
			if (filter is AMRelationFilter) {
				Clear ((filter as AMRelationFilter).ForeignFilter);
			}
		}
	}
}
