/*
 * Base class that shows grouped CMSListContent items from a KRC container. Constructors run EBC,
 * which calls the subclass's FIC. ZJC sets the container and builds groups with DJC before LIC
 * displays them. FBC loads lazily: it shows data the container already holds, or calls RG(true)
 * unless the container is updating. Across saved state, the container is parked in a static
 * dictionary keyed by STC.
 */
using Android.OS;
using Android.Runtime;
using PreserveAttribute = Android.Runtime.PreserveAttribute;
using Android.Views;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Pelvedor;
using Android.Content;
using Android.Support.V4.Content;
using Android.Graphics;
using System.Threading.Tasks;

namespace A
{
	[Preserve(AllMembers = true)]
	abstract class YOC : XP, EXT
	{
		/// <summary>
		/// Shared by all instances, so two instances with the same STC overwrite each other's saved
		/// container.
		/// </summary>
		static Dictionary<string, KRC> DataItem;
		Style style;
		abstract internal II.DataListView RYC { get; }

		protected IEnumerable<IGrouping<string, CMSListContent>> ActiveData { get; set; }

		internal virtual KRC DataContainer { get; set; }

		internal virtual Action<CMSListContent> ItemSelected { get; set; }
		internal virtual Action PullToRefreshHandler { get; set; }
		internal virtual Func<Task> CreatePullToRefreshTask { get; set; }

		protected abstract void FIC();
		protected abstract void LIC();
		internal abstract void DIC();

		internal YOC()
		{
			// FIC runs from here, before any derived constructor body has run.
			EBC();
		}

		internal YOC(int unused, KRC container)
		{
			KQT.T(PIF.C(252844), container);

			DataContainer = container;
			EBC();
		}

		public YOC(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal YOC(KRC container, Style containerStyle) : this(0, container)
		{
			style = containerStyle;
		}
		internal YOC(KRC container) : this()
		{
			// This runs after EBC, so FIC saw no container; ZJC then loads and shows the data.
			ZJC(container);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			if (savedInstanceState != null)
				if (DataItem != null)
					if (STC != null)
					{
						// The entry is removed after reading, so a saved container is restored
						// only once.
						DataContainer = ZH.T<string, KRC>(DataItem, STC);
						DataItem.Remove(STC);
					}
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			(DataItem ?? (DataItem = new Dictionary<string, KRC>()))[STC] = DataContainer;
			base.OnSaveInstanceState(outState);
		}

		public override void FBC()
		{
			base.FBC();

			if (ActiveData == null)
				if (DataContainer != null)
				{
					if (DataContainer is OHC)
						if ((DataContainer as OHC).IsUpdating)
							return;

					// Data already fetched is shown through LIC without a refresh.
					if (DataContainer.DataObject != null)
					{
						LIC();
						return;
					}

					if (DataContainer is OHC)
						if ((DataContainer as OHC).IsUpdating)
							return;

					DataContainer.RG(true);
				}
		}

		internal string this[string key]
		{
			get
			{
				if (!CIC())
				{
					XF.O(PIF.C(278631));
					return string.Empty;
				}

				// A missing value reads as an empty string, as does any read when CIC fails.
				return DataContainer.ApplicationItem[key] ?? string.Empty;
			}

			set
			{
				if (!CIC())
				{
					XF.O(PIF.C(278631));
					return;
				}

				DataContainer.ApplicationItem[key] = value;
			}
		}

		internal Style WBC
		{
			get
			{
				if (style == null)
					if (DataContainer != null)
						if (DataContainer.ApplicationItem != null)
							style = DataContainer.ApplicationItem.ED;

				// The fallback Style is not cached, so a later call can still pick up the
				// container's style.
				return style ?? new Style(null);
			}
			set { style = value; }
		}

		public void ZJC(KRC container)
		{
			KQT.T(PIF.C(252844), container);

			// The object casts force a reference comparison; passing the current container again
			// does not reload.
			if ((object)DataContainer != (object)container)
			{
				DataContainer = container;
				ZJC((IEnumerable<IGrouping<string, CMSListContent>>)null);
			}
		}

		protected virtual WLC BIC(LIT list, List<CMSListContent> items)
		{
			var names = new[] { PIF.C(61201), PIF.C(18021), PIF.C(61210), PIF.C(16334) };

			var column = ((GIT<CMSListContent>)list).YT.FirstOrDefault(candidate =>
			{
				var name = candidate.Name.ToLower();

				var displayName = candidate.DisplayName ?? name;
				var lowerDisplayName = displayName.ToLower();

				// With items, a name match also needs a non-blank value in at least one item.
				if (names.Contains(name, StringComparer.OrdinalIgnoreCase) || names.Contains(lowerDisplayName, StringComparer.OrdinalIgnoreCase))
				{
					if (items != null)
						return items.Any(item => !string.IsNullOrWhiteSpace(MC.aeo(item.J(candidate))));

					return true;
				}

				return false;
			});

			// Fallback is the first II.ND.T column, with the same non-blank rule when items are
			// given; the result is null if none matches.
			if (column == null)
				column = items != null ? ((GIT<CMSListContent>)list).YT.FirstOrDefault(candidate => candidate.DataTypeId == II.ND.T && items.Any(item => !string.IsNullOrWhiteSpace(MC.aeo(item.J(candidate))))) : ((GIT<CMSListContent>)list).YT.FirstOrDefault(candidate => candidate.DataTypeId == II.ND.T);

			return column;
		}

		protected virtual void EBC() { FIC(); }

		internal void ZJC(IEnumerable<IGrouping<string, CMSListContent>> data = null)
		{
			// A null argument rebuilds the groups from DataContainer, so it must already be set.
			ActiveData = data ?? DataContainer.DJC();

			LIC();
		}
		internal virtual void TIC() { }

		protected virtual bool CIC()
		{
			if (DataContainer != null)
				return DataContainer.ApplicationItem != null;

			return false;
		}

		public virtual void ApplyTheme() { }
	}
}
