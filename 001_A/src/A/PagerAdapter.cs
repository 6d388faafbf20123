/*
 * Adapts a list of N elements to a fragment pager: the page count comes from the list or an
 * optional counting delegate, and a caller-supplied factory builds each page's fragment from its
 * position and the list. The list is held in a state object whose Q field UpdateElements replaces
 * before calling NotifyDataSetChanged. Each created fragment is reported with its position through
 * OnItem.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Content;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Pelvedor;

namespace A
{


	internal sealed class ItemFragmentPagerAdapter<N> : KXK<Fragment>, ITitleProvider, REZ
	{ 
		internal delegate Fragment FragmentFactory(int position, IList<N> elements);

		internal delegate int ElementCountProvider(IList<N> elements);


		PIZ<N> state;

		bool disposed = false;

		float pageWidth;

		public event EventHandler<KeyValueEventArgs<
			int, 
			Java.Lang.Object>> OnItem;

		public event FragmentFactory FragmentCreator;

		public event ElementCountProvider ElementCounter;

		protected IList<N> Elements => 
		XY.Q<PIZ<N>, IList<N>>(state, s => s.Q);

		public ItemFragmentPagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public ItemFragmentPagerAdapter(FragmentManager manager,
			IList<N> elements, 
			FragmentFactory fragmentFactory, 
			ElementCountProvider countProvider = null) : base(manager, (UM)null, 0)
		{
			state = new PIZ<N>
			{
				Q = elements
			};

			FragmentCreator = fragmentFactory;
			ElementCounter = countProvider;

			// Every page gets the same width, 1 unless changed.
			PageWidth = 1;
		}

		internal N CurrentElement =>
			Elements != null && Elements.Count != 0
				? Elements[YI]
				: default(N);

		/// <summary>
		/// Count is 0 while the list is null; otherwise ElementCounter, when set, overrides the
		/// list's own size, e.g. a 3-item list with a counter returning 6 gives 6 pages.
		/// </summary>
		public override int Count => Elements == null ? 0
			: ElementCounter != null ? ElementCounter(state.Q)
			: state.Q.Count;

		internal float PageWidth
		{
			set {pageWidth = value;} 
			get {return pageWidth;}
		}

		public void UpdateElements(IList<N> elements)
		{
			SF.PI(()=>
			{
				// The list is swapped before the notification so the recount sees the new
				// elements.
				state.Q = elements;
				NotifyDataSetChanged();
			});
		}

		internal override Fragment XI(int position)
		{

			// With no FragmentCreator the result is null, and that null is still reported through
			// OnItem.
			Fragment fragment = FragmentCreator == null ? null
				: FragmentCreator(position, Elements);

			XY.Q<KeyValueEventArgs<int, Java.Lang.Object>>(
				OnItem, 
				this,
				()=>
					new KeyValueEventArgs<int, Java.Lang.Object>(
						position, fragment));

			return fragment;
		}

		/// <summary>
		/// Positions such as -1 or Count give default(N) instead of throwing; the list itself must
		/// be non-null.
		/// </summary>
		public N GetElement(int position) => 
		position < 0 || position >= Elements.Count
			? default(N) : Elements[position];

		public override float GetPageWidth(int position) => PageWidth;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The flag makes a second Dispose(true) skip the cleanup and only reach the base
				// call.
				if (!disposed) 
				{ 
					disposed = true;

					EWI.O(OnItem);
					EWI.O(FragmentCreator);
					EWI.O(ElementCounter);

					OnItem = null;
					FragmentCreator = null;
					ElementCounter = null;

					state.Q = null;
					FragmentCreator = null;
					ElementCounter = null;
					state = null;
				} 
			}

			base.Dispose (disposing);
		}

		public Func<int, string> TitleProvider;
		public string GetTitle (int position)
		{
			// Without a TitleProvider every page title is an empty string.
			return 
			TitleProvider != null
				? TitleProvider(position)
				: string.Empty;
		}

	}
}
