/*
 * Supplies one fragment page per entry in Items, turning each entry into an ApplicationItem either
 * directly or through GenerateItem. GetItem resolves the item, builds its fragment in
 * CreateFragment and raises OnItem with the position and fragment. GetPageTitleFormatted uses the
 * same resolution to read the caption.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using Android.Content;
using Android.Support.V4.View;
using Android.App;
using Android.Runtime;
using Android.Graphics;
using Android.Views;
using Java.Lang;
using Pelvedor.Components.Interfaces;
using Pelvedor.Core.Fragments;

namespace Pelvedor.Core.Adapters
{
	internal class ApplicationItemsAdapter<T> : FragmentStatePagerAdapter, IItemAdapter
	{
		internal Func<T, ApplicationItem> GenerateItem { get; set; }
		internal IList<T> Items { get; set; }
		internal Context Context { get; set; }

		public ApplicationItemsAdapter (IntPtr ptr, JniHandleOwnership owner) : base (ptr, owner) {
		}

		internal ApplicationItemsAdapter(Context context, global::Android.Support.V4.App.FragmentManager fm, IList<T> items = null) : base (fm) {
			Context = context;

			Items = items;
		}

		/// <summary>
		/// Entries that are already ApplicationItem are returned unchanged. Every other entry is
		/// passed to GenerateItem.
		/// </summary>
		private ApplicationItem GetApplicationItem (T item) {
			if (item is ApplicationItem)
				return item as ApplicationItem;
			return GenerateItem.Dispatch (item);
		}

		internal virtual global::Android.Support.V4.App.Fragment CreateFragment(ApplicationItem item)
		{
			// A controller type that derives from the support Fragment is built through its
			// parameterless constructor and, if it implements ISupportsApplicationItem, receives
			// the item. Any other type is wrapped in a WidgetIntentFragment.
			if(item.ControllerType.Extends(typeof(global::Android.Support.V4.App.Fragment)))
			{
				var f = Activator.CreateInstance(item.ControllerType) as global::Android.Support.V4.App.Fragment;
				f.Is<ISupportsApplicationItem>(s => s.ApplicationItem = item);
				return f;
			}

			return new Fragments.WidgetIntentFragment(item, Context);
		}

		public override global::Android.Support.V4.App.Fragment GetItem (int position)
		{
			var item = GetApplicationItem (Items[position]);
			var fragment = CreateFragment(item);

			OnItem.Dispatch (this, () => new KeyValueEventArgs<int, Java.Lang.Object> (position, fragment));
			return fragment;
		}

		public override int Count {
			get {
				// A null Items list reports zero pages instead of throwing.
				return Items == null ? 0 : Items.Count;
			}
		}

		public override ICharSequence GetPageTitleFormatted (int position)
		{
			return new Java.Lang.String (GetApplicationItem( Items [position]).Caption);
		}

		public event EventHandler<KeyValueEventArgs <int, Java.Lang.Object>> OnItem;

		protected override void Dispose (bool disposing)
		{
			// Handlers are detached and the event is cleared before base disposal, only on the
			// disposing path.
			if (disposing) {
				OnItem.Unwire ();
				OnItem = null;
			}

			base.Dispose (disposing);
		}


	}



}
