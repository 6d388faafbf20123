/*
 * Shows one page of menu entries, built by MenuItems from a list of application items and sized by
 * MenuLayoutData. The constructor arguments do not survive fragment recreation. On saving state,
 * they are stored in a static dictionary under a new integer key, and only the key goes into the
 * bundle. OnCreate reads the entry back by that key and removes it, then builds MenuItems.
 * OnCreateView builds it again if OnDestroyView has released it.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Log = System.Log;

namespace Pelvedor
{
	internal class MenuLayoutFragment : global::Android.Support.V4.App.Fragment
	{
		private View view;

		private List<ApplicationItem> elements;
		private MenuItems menuItems;
		MenuLayoutData m;
		int numberOfPages;

		internal Style Style
		{
			get
			{
				return this.Activity.Is<ISupportsApplicationItem, Style>(a => a.ApplicationItem.NotNull(i => i.Style));
			}
		}

		public MenuLayoutFragment()
		{
		}

		public MenuLayoutFragment(List<ApplicationItem> elements, MenuLayoutData m, int numberOfPages)
			: this()
		{
			this.numberOfPages = numberOfPages;
			this.elements = elements;
			this.m = m;
		}

		public MenuLayoutFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		private class MenuLayoutCache
		{
			/// <summary>
			/// Shared counter for cache keys across all instances.
			/// </summary>
			public static int Count = 0;

			public int numberOfPages;
			public List<ApplicationItem> elements;
			public MenuLayoutData m;
		}

		/// <summary>
		/// Created on first save and kept in process memory, not in the bundle.
		/// </summary>
		static Dictionary<int, MenuLayoutCache> _cache = null;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			if (savedInstanceState != null && _cache != null)
			{
				// -1 means the bundle holds no cache key.
				var cacheNum = savedInstanceState.GetInt(nameof(MenuLayoutCache), -1);
				if (cacheNum != -1)
				{
					var cache = _cache.GetOrDefault(cacheNum);
					if (cache != null)
					{
						this.numberOfPages = cache.numberOfPages;
						this.elements = cache.elements;
						this.m = cache.m;
					}
					// The entry is removed once read, even when it was missing, so each key is
					// used at most once.
					_cache.Remove(cacheNum);
				}
			}

			// Falls back from the activity's style to the current item's style, then to a new
			// default style.
			menuItems = new MenuItems(Activity, this.Style ?? AppData.CurrentItem.NotNull(i => i.Style) ?? new Style(null), this.m);
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			if (_cache == null)
				_cache = new Dictionary<int, MenuLayoutCache>();

			// Pre-increment makes the first key 1, so a real key never equals the -1 sentinel.
			var key = ++MenuLayoutCache.Count;
			_cache[key] = new MenuLayoutCache { numberOfPages = this.numberOfPages, elements = this.elements, m = m };

			outState.PutInt(nameof(MenuLayoutCache), key);

			base.OnSaveInstanceState(outState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				if (this.menuItems == null)
					this.menuItems = new MenuItems(Activity, this.Style ?? AppData.CurrentItem.NotNull(i => i.Style) ?? new Style(null), this.m);

				if (this.menuItems == null)
					return new View(Activity);

				// Pages are built in paged mode only when there is more than one page.
				var page = this.menuItems.MakeView(this.elements, (this.numberOfPages > 1));
				this.view = page;

				if (this.m != null)
				{					
					// A CellHeight of 0 means fill the parent. Otherwise, for example, height 80,
					// 3 rows and padding 10 top and 10 bottom gives 80*3+10+10 = 260.
					var layout = new FrameLayout.LayoutParams(-1, this.m.CellHeight == 0 ? -1 : (this.m.CellHeight * this.m.Rows) + this.m.GlobalPadding.Top + this.m.GlobalPadding.Bottom);					
					page.NotDestroyed(p => p.LayoutParameters = Util.ApplyAlignmentAndPadding(layout, new DWPadding(0, 0, 0, 0), this.m.GlobalAlignment, GravityFlags.Center));
				}

				page.NotDestroyed(p => p.SetClipChildren(false));
				(page.NotDestroyed(p => p.LayoutParameters) as FrameLayout.LayoutParams).NotDisposed(l => page.SetGravity(l.Gravity));

				return page;
			}
			catch (Exception ex)
			{
				Log.Error("Error creating MenuLayoutFragment View: {0}", ex.ToString());
			}

			// Reached only after an exception, which is logged, so no view is returned.
			return null;
		}

		public override void OnDestroyView()
		{
			// MenuItems is released here and rebuilt in OnCreateView if the view is created again.
			this.menuItems.Dispose();
			this.menuItems = null;

			view?.Destroy();
			view = null;

			base.OnDestroyView();
		}
	}
}
