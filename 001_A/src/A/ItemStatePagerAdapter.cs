/*
 * A FragmentStatePagerAdapter over a list of items of any type. Each page turns its item into a
 * DPI, builds a fragment from that DPI's ControllerType or falls back to a UGK, and raises OnItem
 * with the position and the new fragment. Page titles come from the DPI Caption.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Support.V4.App;
using Pelvedor;
using A;

namespace A
{
	internal sealed class ItemStatePagerAdapter<TItem> : FragmentStatePagerAdapter, REZ
	{
		#region MEMBERS

		EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> _OnItem;
		Func<TItem, DPI> _GenerateItem;
		IList<TItem> _Items;
		Android.Content.Context _Context;

		#endregion

		#region CONSTRUCTORS

		public ItemStatePagerAdapter(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		internal ItemStatePagerAdapter(
			Android.Content.Context context,
			FragmentManager fm,
			IList<TItem> Items = null) : base(fm)
		{
			Context = context;
			this.Items = Items;
		}

		#endregion

		#region EVENTS

		public event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem
		{
			add { _OnItem += value; }
			remove { _OnItem -= value; }
		}

		#endregion

		#region PROPERTIES

		internal Func<TItem, DPI> GenerateItem
		{
			get { return _GenerateItem; }
			set { _GenerateItem = value; }
		}

		internal IList<TItem> Items
		{
			get { return _Items; }
			set { _Items = value; }
		}

		internal Android.Content.Context Context
		{
			get { return _Context; }
			set { _Context = value; }
		}

		#endregion

		#region PRIVATE METHODS

		DPI _generateApplicationItem(TItem item)
		{
			// Items that already are a DPI are used as is; others are passed with GenerateItem to
			// XY.Q.
			var ai = item as DPI;
			
			//No casting yet, we have to do it
			if (null == ai)
				ai = XY.Q<DPI, TItem>(GenerateItem, item);

			return ai;
		}

		internal Android.Support.V4.App.Fragment _createFragment(DPI item)
		{
			// Activator.CreateInstance needs a public parameterless constructor on ControllerType.
			// When the XY.Q check fails, a UGK built with Context is returned instead.
			if (XY.Q(item.ControllerType, typeof(Android.Support.V4.App.Fragment)))
			{
				var fragment = Activator.CreateInstance(item.ControllerType) as Android.Support.V4.App.Fragment;
				XY.Q<VCI>(fragment, it => it.ApplicationItem = item);
				return fragment;
			}

			return new UGK(item, Context, null);
		}
		#endregion

		#region METHODS IMPLEMENTATION

		public override Android.Support.V4.App.Fragment GetItem(int position)
		{
			// A new DPI and fragment are built on every call, and OnItem handlers see them before
			// the pager does.
			var fragment = _createFragment(_generateApplicationItem(Items[position]));

			_OnItem?.Invoke(this, new KeyValueEventArgs<int, Java.Lang.Object>(position, fragment));
			
			return fragment;
		}
		
		public override int Count => null == Items ? 0 : Items.Count;

		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
		{
			// Builds the DPI again only to read its Caption.
			var target = _generateApplicationItem(Items[position]);
			return new Java.Lang.String(target.Caption);
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The field is then cleared so the adapter holds no handlers after disposal.
				EWI.O(_OnItem);
				_OnItem = null;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
