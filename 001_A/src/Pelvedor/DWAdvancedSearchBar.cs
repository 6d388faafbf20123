/*
 * Drives list search in two parts: the typed text feeds a live OR filter over the search fields,
 * and an AND group holds lookup values picked on a pushed filter screen. InitSearchFilter must run
 * first. It restores the "SearchFilter" tree for the current item or builds a new one, then
 * returns the root, which ANDs the live and advanced groups. Each text update writes the phrase
 * into the live field filters. StartAdvancedFilter hands the advanced group to a
 * LookupFilterController child item, and OnCloseHandler removes that item and sets the button
 * state.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Appmstatic = Pelvedor;

namespace Pelvedor
{
	internal class DWAdvancedSearchBar : DWSearchBar, ILayoutTemplateControl
	{
		/// <summary>
		/// Child item for the advanced filter screen. There is at most one, since each new one
		/// replaces the old.
		/// </summary>
		private ApplicationItem _filterItem;

		/// <summary>
		/// All three stay null until InitSearchFilter runs. mainFilter is the AND root holding
		/// liveFilter (text search) and advancedFilter (lookup picks).
		/// </summary>
		private AMFilter liveFilter;
		private AMFilter advancedFilter;
		private AMFilter mainFilter;

		/// <summary>
		/// Read lazily through the SearchPhrase delegate from CreateSearchFilter.
		/// </summary>
		private string lastSearchPhrase;

		public DWAdvancedSearchBar (Context ctx)
			: this (ctx, new Style(null))
		{
		}

		public DWAdvancedSearchBar (Context ctx, Style style)
			: base (ctx, style)
		{
		}

		public DWAdvancedSearchBar (Context ctx, IAttributeSet attrs)
			: this (ctx, attrs, new Style(null))
		{
		}

		public DWAdvancedSearchBar (Context ctx, IAttributeSet attrs, Style style)
			: base (ctx, attrs, style)
		{
		}

		public DWAdvancedSearchBar (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		private void RemoveFilterItem ()
		{
			// Removing the item from its parent's children takes the screen out of the item tree.
			// Nulling the field makes a repeat call do nothing.
			if (_filterItem != null) {
				_filterItem.Parent.Children.Remove (_filterItem);
				_filterItem = null;
			}
		}

		/// <summary>
		/// Subscribers get the new item so they can show it. The input text and every live field
		/// value are then cleared, so text search and advanced filtering don't apply together.
		/// </summary>
		public void StartAdvancedFilter(object sender, EventArgs e)
		{
			RemoveFilterItem ();

			_filterItem = AppData.CurrentItem.CreateChild (L.S["Search"], typeof(LookupFilterController), true);
			_filterItem.DataObject = advancedFilter;
			_filterItem ["AllowFavorites"] = "false";

			OnStartAdvancedFilter.Dispatch (_filterItem);

			SetInputText = string.Empty;
			InternalDoUpdate (string.Empty);
		}

		public void OnCloseHandler ()
		{
			RemoveFilterItem ();
			// The button stays pressed while any advanced entry holds a value.
			advancedSearch.Pressed = !advancedFilter.IsEmpty;
		}

		public event Action<ApplicationItem> OnStartAdvancedFilter;
		public event Action OnDispose;

		private void SetupAdvancedSearch ()
		{
			// Adds a 40x40 filter button at the right edge and moves the cancel button to its
			// left.
			advancedSearch = new DWImageButton (Context, Style);
			advancedSearch.GenerateId ();
			advancedSearch.Click += StartAdvancedFilter;
			advancedSearch.SetImageDrawable (ImageHandler.GetColoredResource (Style, Resource.Drawable.search_filter, int.MinValue));

			advancedSearch.SetPadding (AndroidExtensions.Ios (10));
			advancedSearch.SetAdjustViewBounds (true);

			var ps = new RelativeLayout.LayoutParams (AndroidExtensions.Ios(40), AndroidExtensions.Ios(40));
			ps.SetMargins (0, 0, Theme.ConvertDimension (4), 0);
			ps.AddRule (LayoutRules.AlignParentRight);
			ps.AddRule (LayoutRules.CenterVertical);
			AddView (advancedSearch, ps);

			ps = CancelButton.LayoutParameters as RelativeLayout.LayoutParams;
			// A subject of 0 removes the AlignParentRight rule, so the cancel button isn't pinned
			// both to the edge and beside the button.
			ps.AddRule (LayoutRules.AlignParentRight, 0);
			ps.AddRule (LayoutRules.LeftOf, advancedSearch.Id);
			CancelButton.LayoutParameters = ps;
			CancelButton.ForceLayout ();
		}

		/// <summary>
		/// Returns null when no top-level advanced entry has a value. Otherwise it builds one row
		/// per non-empty entry with icon, name and value. For example, a group holding Red and Blue
		/// shows its field name, then "Red, Blue".
		/// </summary>
		internal View BuildAdvancedFilterSummaryView (Context context)
		{
			const int lm = 15;

			var usedFilters = advancedFilter.Where (f => !f.IsEmpty);

			if (usedFilters.Count () == 0) {
				return null;
			}

			var filterHeadIcon = ImageHandler.GetColoredIcon (Style, Resource.Drawable.search_filter, Style.TitleColor);

			var layout = new LinearLayout (context);
			layout.Orientation = Orientation.Vertical;

			foreach (var filter in usedFilters) {

				var f = new LinearLayout (context);
				var ps = new LinearLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent);
				ps.SetMargins (lm, lm, lm, 0);
				f.LayoutParameters = ps;
				f.Orientation = Orientation.Horizontal;
				layout.AddView (f);

				var iv = new DWImageView (context);
				ps = new LinearLayout.LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent); 
				ps.Gravity = GravityFlags.CenterVertical;
				iv.LayoutParameters = ps;
				iv.SetImageDrawable (filterHeadIcon);
				f.AddView (iv);

				var l = new TextView (context);
				l.Text = DisplayFilterName (filter);
				l.SetTextSize (ComplexUnitType.Dip, 18f);
				l.SetFont (Style);
				l.SetTextColor (Style.TitleColor);
				ps = new LinearLayout.LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);
				ps.Gravity = GravityFlags.CenterVertical;
				ps.LeftMargin = lm;
				l.LayoutParameters = ps;
				f.AddView (l);

				var v = new TextView (context);
				v.Text = DisplayFilterValue (filter);
				v.SetTextSize (ComplexUnitType.Dip, 17f);
				v.SetFont (Style);
				v.SetTextColor (Style.BodyColor);
				ps = new LinearLayout.LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent); 
				ps.Gravity = GravityFlags.CenterVertical;
				ps.LeftMargin = lm;
				v.LayoutParameters = ps;
				f.AddView (v);
			}

			return layout;
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				// OnDispose fires before it is unwired, so subscribers get this last notice.
				OnDispose.Dispatch();
				OnDispose.Unwire();
				OnDispose = null;

				OnStartAdvancedFilter.Unwire();
				OnStartAdvancedFilter = null;
				RemoveFilterItem ();

				advancedSearch.NotDisposed (s => s.Click -= StartAdvancedFilter);
			}

			base.Dispose (disposing);
		}

		public AMFilter AdvancedFilter {
			get {
				return advancedFilter;
			}
		}

		public AMSearchFilter CreateSearchFilter (CMSList listDefinition, string[] searchFields, string[] searchLookupFields)
		{
			// SearchPhrase is a delegate, so readers always see the latest text.
			var sf = new AMSearchFilter {
				SearchFilter = InitSearchFilter (listDefinition, searchFields, searchLookupFields),
				SearchPhrase = () => lastSearchPhrase
			};
			return sf;
		}

		public IAMFilter InitSearchFilter (CMSList listDefinition, string[] searchFields, string[] searchLookupFields = null)
		{
			// When DataManager returns a tree, its first AND child becomes the advanced group and
			// its first OR child the live group. The first live field's value is put back into the
			// input box.
			var filter = DataManager.GetFilter (AppData.CurrentItem, "SearchFilter", listDefinition) as AMFilter;

			if (filter != null) {
				mainFilter = filter;
				advancedFilter = filter.FirstOrDefault (f => f is AMFilter && ((f as AMFilter).BoolOperator == AMFilter.LogicOperator.And)) as AMFilter;
				liveFilter = filter.FirstOrDefault (f => f is AMFilter && ((f as AMFilter).BoolOperator == AMFilter.LogicOperator.Or)) as AMFilter;

				if (liveFilter != null) {
					var firstFilter = liveFilter.FirstOrDefault () as AMFieldFilter;
					if (firstFilter != null) {
						SetInputText = (firstFilter.Value ?? string.Empty).ToString ();
					}
				}
			} else {
				// A new tree gets one Contains filter per distinct search field, each with a null
				// value until text is typed.
				liveFilter = new AMFilter (listDefinition, AMFilter.LogicOperator.Or);
				advancedFilter = new AMFilter (listDefinition, AMFilter.LogicOperator.And);

				mainFilter = new AMFilter (listDefinition, AMFilter.LogicOperator.And) {
					liveFilter,
					advancedFilter
				};

				var searchFieldsList = searchFields.ToList ();

				foreach (string fieldName in searchFieldsList.Distinct()) {
					liveFilter.AddFilter (fieldName, AMFilter.Operator.Contains, null);
				}

				var leftOvers = searchFields.Except (searchFieldsList).ToList ();

				// Lookup fields containing a dot go straight in as Equals filters. The others each
				// get their own OR group, which LookupFilterSubController treats as multi-select.
				if (searchLookupFields != null && searchLookupFields.Length > 0) {
					leftOvers = leftOvers.Concat (searchLookupFields).ToList ();

					foreach (string fieldName in leftOvers.Distinct()) {
						if (fieldName.Contains ('.')) {
							advancedFilter.AddFilter (fieldName, AMFilter.Operator.Equals, null);
						} else {
							var f = new AMFilter (listDefinition, AMFilter.LogicOperator.Or);
							f.AddFilter (fieldName, AMFilter.Operator.Equals, null);
							advancedFilter.Add (f);
						}
					}
				}
			}

			if (advancedFilter.Count () > 0) {
				SetupAdvancedSearch ();
			}

			return mainFilter;
		}

		/// <summary>
		/// Field filters give the localized field name and relation filters the localized table
		/// name. Groups use their first child, recursively, and an empty group yields an empty
		/// string.
		/// </summary>
		public static string DisplayFilterName (IAMFilter filter)
		{
			if (filter is AMFieldFilter) {
				return L.S [(filter as AMFieldFilter).DataField.DisplayName];
			}
			if (filter is AMRelationFilter) {
				return L.S [(filter as AMRelationFilter).DataTable.DisplayName];
			}
			if (filter is AMFilter) {
				if ((filter as AMFilter).Count > 0) {
					return DisplayFilterName ((filter as AMFilter).FirstOrDefault ());
				} else {
					return string.Empty;
				}
			}

			return string.Empty;
		}

		protected override void DoUpdate (string text)
		{
			InternalDoUpdate (text);
			base.DoUpdate (text);
		}

		/// <summary>
		/// Does nothing before InitSearchFilter. An empty phrase is stored as null, so clearing the
		/// box clears the live values.
		/// </summary>
		protected void InternalDoUpdate (string text)
		{
			if (liveFilter == null) {
				return;
			}

			lastSearchPhrase = text;
		
			var searchPhrase = string.IsNullOrEmpty (text) ? null : text;

			foreach (var filter in liveFilter) {
				SetFilter (searchPhrase, filter);
			}
		}

		/// <summary>
		/// Only field filters take the phrase, relation filters pass it to their foreign filter,
		/// and nested groups are left untouched.
		/// </summary>
		private void SetFilter (string search, IAMFilter filter)
		{
			if (filter is AMFieldFilter) {
				(filter as AMFieldFilter).Value = search;
			} else if (filter is AMRelationFilter) {
				SetFilter (search, (filter as AMRelationFilter).ForeignFilter);
			}
		}

		/// <summary>
		/// Field values are shortened by ToSlugDotted(50). Groups join their non-empty children's
		/// values with ", ".
		/// </summary>
		private string DisplayFilterValue (IAMFilter filter)
		{
			if (filter is AMFieldFilter) {
				return ((filter as AMFieldFilter).Value ?? string.Empty).ToString ().ToSlugDotted (50);
			} else if (filter is AMRelationFilter) {
				return DisplayFilterValue ((filter as AMRelationFilter).ForeignFilter);
			} else if (filter is AMFilter) {
				return string.Join (", ", (filter as AMFilter).Where (f => !f.IsEmpty).Select (i => DisplayFilterValue (i)));
			}
			return string.Empty;
		}

		public IControlDataBinding Binding { get; set; }

		public object Value { get; set; }

	}
}
