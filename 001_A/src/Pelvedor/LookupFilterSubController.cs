/*
 * Lists the distinct values of one advanced-filter entry, and tapping a row toggles that value in
 * the entry. On wiring, the entry is resolved to one field filter, noting any OR group or inner
 * relation, and a cell template is built before the lookup rows are bound. SelectFilterItem edits
 * the filter tree in place, and IsFilterd reads that same filter to draw check marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Appmstatic = Pelvedor;

namespace Pelvedor
{
	using ILookupData = List<CMSListContent>;

	internal class LookupFilterSubController : BaseList<CMSListContent, LinearLayout, DWViewHolder<CMSListContent>>
	{
		private IAMFilter filter;
		/// <summary>
		/// Its FieldName, DataField and ListDefinition drive the rows, the template and any new
		/// filters.
		/// </summary>
		private AMFieldFilter fieldFilter;
		private AMRelationFilter relationFilter;
		/// <summary>
		/// OR group holding one field filter per picked value.
		/// </summary>
		private AMFilter multiFilter;

		public LookupFilterSubController ()
			: base (Resource.Id.list_header, Resource.Layout.list_widget, Resource.Id.list, Resource.Id.empty_list_view, Resource.Layout.divider_gradient)
		{
		}

		public LookupFilterSubController (IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
			: base (ptr, ownership)
		{
		}

		protected override void ActivityDidWire ()
		{
			base.ActivityDidWire ();
	
			viewHolderType = typeof(DWTemplateViewHolder);
			CellLayout = Resource.Layout.list_filter;

			filter = ApplicationItem.DataObject as IAMFilter;

			SetupFieldFilter ();

			var data = CalcData();

			DataTaskStarted();
			RebindData (data);
			DataTaskCompleted();
		}

		protected override void ItemClick (DWViewHolder<CMSListContent> view)
		{
			base.ItemClick (view);

			SelectFilterItem (view.DataObject);

			// Redraws the tapped cell so its check mark follows the new state at once.
			DrawCell (0, view, view.DataObject);
		}

		protected override void DrawCell (int position, DWViewHolder<CMSListContent> view, CMSListContent item)
		{
			base.DrawCell (position, view, item);

			var td = (view as DWTemplateViewHolder);
			var isFilter = IsFilterd (td.DataObject);
			var image = isFilter ? ImageHandler.GetColoredResource (ApplicationItem.Style, Resource.Drawable.check_solid, (int)ApplicationItem.Style.BodyColor) : null;
			td.Layout.FindControl<DWImageView> ("checkbox").SetImageDrawable (image);
		}

		protected override void CreateCell (DWViewHolder<CMSListContent> view)
		{
			var vh = view as DWTemplateViewHolder;

			if (vh != null)
				vh.SetItemTemplate (Template);
			
			base.CreateCell (view);
		}

		private string Template { get; set; }

		private void RebindData (ILookupData content)
		{
			Arg.NotNull (content);

			HandleResult (content);
		}

		private bool IsFilterd (CMSListContent item)
		{
			// Uses the OR group first, then the relation's foreign filter, then the field filter.
			// A row is checked when that filter has a value and accepts the row.
			var f = (multiFilter == null) ? ((relationFilter == null) ? fieldFilter : relationFilter.ForeignFilter) : multiFilter;
			return !f.IsEmpty && f.Function (item);
		}

		private ILookupData CalcData ()
		{
			if (fieldFilter == null)
				return new ILookupData ();

			// Skips rows whose value is null or empty, copies the rest and sorts them by field.
			// Range fields are reversed so they run descending.
			var lists = fieldFilter.Lookup.Where (i => !string.IsNullOrEmpty ((i.GetValue (fieldFilter.FieldName) ?? string.Empty).ToString ()));
			var LookUpData = DataManager.CopyDef (fieldFilter.ListDefinition, lists);
			LookUpData = LookUpData.Order (fieldFilter.DataField.Name);
			if (fieldFilter.DataField != null && fieldFilter.DataField.DataTypeId == Environment.DataTypes.Range) {
				LookUpData.Reverse ();
			}

			// Adds a display text column, "__InternalDisplayValue" plus the field name, which the
			// template binds to.
			foreach (var item in LookUpData) {
				item ["__InternalDisplayValue" + fieldFilter.FieldName] = fieldFilter.DataField.DisplayFunction (item.GetValue (fieldFilter.FieldName));
			}

			return LookUpData;
		}

        /// <summary>
        /// {0} takes that column name. The wrapper's image named "checkbox" is the one DrawCell
        /// looks up.
        /// </summary>
        private string RangeTemplateItem = "<image name=\"value\" field=\"{0}\" height=\"33\" halign=\"Left\" scaletype=\"scaleAspectFit\" contentAlignment=\"Left\" />";
        private string LabelTemplateItem = "<label name=\"value\" field=\"{0}\" fontSize=\"16\" bold=\"1\" />";
        private string WrapperTemplateItem = "<container direction=\"V\"><container direction=\"H\" padding=\"11\">{0}<image width=\"13\" height=\"13\" name=\"checkbox\" padding=\"0,0,0,5\" gravity=\"center\" /></container></container>";

        private void SetupFieldFilter ()
		{
			fieldFilter = ResolveRecursiveFilters (filter);

			// Only a warning is logged and no template is built.
			if (fieldFilter == null) {
				Log.Warning ("No filter found");
				return;
			}

            bool isWsField = fieldFilter.DataField is WSDataField;
            // WSDataFields with a range get an image cell, and all others a bold label. For
            // example, field Color binds to "__InternalDisplayValueColor".
            bool showImage = isWsField ? (fieldFilter.DataField as WSDataField).ContainsRange : false;

            string label = showImage ? RangeTemplateItem : LabelTemplateItem;
            label = string.Format (label, "__InternalDisplayValue" + fieldFilter.FieldName);


            Template = string.Format (WrapperTemplateItem, label);
		}

		/// <summary>
		/// Groups are resolved through their first child only, and the result is null when nothing
		/// matches. A relation whose foreign filter is a bare field filter is rewritten in place
		/// into an OR group holding it. Later picks are added as siblings, and the next visit takes
		/// the group branch.
		/// </summary>
		private AMFieldFilter ResolveRecursiveFilters (IAMFilter filter)
		{
			if (filter is AMFieldFilter) {
				return filter as AMFieldFilter;
			}
			if (filter is AMFilter) {
				multiFilter = filter as AMFilter;
				return ResolveRecursiveFilters (multiFilter.FirstOrDefault ());
			}
			if (filter is AMRelationFilter) {
				var rf = filter as AMRelationFilter;
				var ff = rf.ForeignFilter as AMFieldFilter;
				if (ff != null) {
					multiFilter = new AMFilter (ff.ListDefinition, AMFilter.LogicOperator.Or);
					rf.ForeignFilter = multiFilter;
					multiFilter.Add (ff);

					return ff;
				}
				if (rf.ForeignFilter is AMFilter) {
					return ResolveRecursiveFilters (rf.ForeignFilter);
				}
				var frf = rf.ForeignFilter as AMRelationFilter;
				if (frf != null) {
					relationFilter = frf;
					return ResolveRecursiveFilters (frf);
				}
			}
			return null;
		}

        /// <summary>
        /// A tap selects when the active filter is empty or rejects the row, and deselects
        /// otherwise.
        /// </summary>
        private void SelectFilterItem (CMSListContent item)
        {
            bool select = true;

            if (relationFilter != null)
            {
                select = relationFilter.ForeignFilter.IsEmpty || !relationFilter.ForeignFilter.Function(item);

                if (select)
                {
                    // A single foreign filter becomes an OR group before the new Equals filter is
                    // added. The old field filter is kept only if it holds a value.
                    if (!(relationFilter.ForeignFilter is AMFilter))
                    {
                        var newFilter = new AMFilter(fieldFilter.ListDefinition, AMFilter.LogicOperator.Or);
                        if (fieldFilter.Value != null)
                        {
                            newFilter.Add(fieldFilter);
                        }
                        relationFilter.ForeignFilter = newFilter;
                    }

                    (relationFilter.ForeignFilter as AMFilter).AddFilter(fieldFilter.FieldName, AMFilter.Operator.Equals, item.GetValue(fieldFilter.FieldName));
                }
                else
                {
                    if (relationFilter.ForeignFilter is AMFieldFilter)
                    {
                        (relationFilter.ForeignFilter as AMFieldFilter).Value = null;
                    }
                    else
                    {
                        var f = relationFilter.ForeignFilter as AMFilter;

                        if (f != null)
                        {
                            // Every child accepting the row is removed. If the group ends up
                            // empty, the foreign filter goes back to the field filter with a null
                            // value.
                            f.RemoveAll(i => i.Function(item));

                            if (f.Count == 0)
                            {
                                relationFilter.ForeignFilter = fieldFilter;
                                fieldFilter.Value = null;
                            }
                        }
                    }
                }
            }
            else if (fieldFilter != null)
            {
                if (multiFilter != null)
                {
                    select = multiFilter.IsEmpty || !multiFilter.Function(item);

                    if (select)
                    {
                        // Range fields store the display text rather than the raw value.
                        var toAdd = (fieldFilter.DataField != null && fieldFilter.DataField.DataTypeId == Environment.DataTypes.Range) ? fieldFilter.DataField.DisplayFunction(item.GetValue(fieldFilter.FieldName)) : item.GetValue(fieldFilter.FieldName);

                        // The first child is reused while empty, so picking Red then Blue gives
                        // [Red, Blue], not [null, Red, Blue].
                        if ((multiFilter.First() as AMFieldFilter).Value == null)
                        {
                            (multiFilter.First() as AMFieldFilter).Value = toAdd;
                        }
                        else
                        {
                            multiFilter.Add(new AMFieldFilter(fieldFilter) { Value = toAdd });
                        }
                    }
                    else
                    {
                        var f = multiFilter.First();
                        multiFilter.RemoveAll(i => i.Function(item));

                        // Once the last value is removed, the former first child returns with a
                        // null value. This keeps the group non-empty for First() on the next pick.
                        if (multiFilter.Count == 0)
                        {
                            (f as AMFieldFilter).Value = null;
                            multiFilter.Add(f);
                        }
                    }
                }
                else
                {
                    // Without a group, only one value can be active. A tap sets it, or clears it
                    // if it is already picked, and the operator is forced to Equals.
                    select = fieldFilter.IsEmpty || !fieldFilter.Function(item);
                    fieldFilter.Value = select ? item.GetValue(fieldFilter.FieldName) : null;
                    fieldFilter.FilterType = AMFilter.Operator.Equals;
                }
            }
        }
    }
}
