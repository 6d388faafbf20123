/*
 * Lists CMSListContent items, as a grid when a column setting exceeds one, and opens a CFJ detail
 * panel for a tapped item. ActivityDidWire picks the layout, the cell holder type and, through
 * InitContainers, the sort order from settings, while OnWidgetStart starts loading data without
 * waiting for it. OpenDetailPanel wraps the whole list in a newly registered CJT and points a
 * reused child item at it and at the tapped entry. PreInitializeWidget turns a source whose list
 * has exactly one entry straight into a CFJ detail item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Android.Widget;
using Pelvedor;
using Math = System.Math;
using MitaDex;

namespace A 
{
    [FLJ("News")]
    internal sealed class DFJ : BaseList<CMSListContent, LinearLayout, DWViewHolder<CMSListContent>>
    {
    	#region Private Storage
    	/// <summary>
    	/// Created on the first item click and reused, with fresh arguments, for every later click.
    	/// </summary>
    	private XGT PanelApplicationItem;
    	#endregion

    	/// <summary>
    	/// Item template used by CreateCell when no template is set on the widget.
    	/// </summary>
    	public string MBJ = BWU.J(205750);

    	#region Constructor Region
    	/// <summary>
    	/// Constructor interface. Needed for the Android runtime in order to create an .NET wrapper around the Java/Dalvik object instance.
    	/// </summary>
    	/// <param name="handle">Handle of the Java object instance.</param>
    	/// <param name="transfer">Type of JNI handle transfer.</param>
        public DFJ(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{ }

        public DFJ()
            : base(2130903118, 2131427447, 2130903093, 2130903069, 2131427445)
        { }
        #endregion

        #region Implementation of virtual functions
        internal override bool IsSharingEnabled
        {
            get
            {
                return false;
            }
        }

        protected override void OnWidgetStart()
        {
        	base.OnWidgetStart();

        	// The selector returns the fetched list unchanged; the task is not awaited, so
        	// OnWidgetStart returns before data arrives.
        	ConfiguredTaskAwaitable loading = this.AutoAssignDataSourceAsync<List<CMSListContent>>(items => items, false).ConfigureAwait(false);
        }

        protected override void ActivityDidWire()
        {
        	// Column count is clamped to at least 1: 0 or a negative value gives 1, so the grid
        	// setup is skipped. Grid layout and column count are set before base.ActivityDidWire
        	// runs.
        	int num = Math.Max(Global.DBInt(this[BWU.J(85462)]), 1);
        	if (num > 1)
        	{
        		bjm = 2130903109;
        		Init();
        		GridView.SetNumColumns(num);
        	}
        	base.ActivityDidWire();
        	viewHolderType = typeof(DWTemplateViewHolder);
        	CellLayout = 2130903163;
        	this.InitContainers();
        }

        protected override void CreateCell(DWViewHolder<CMSListContent> cell)
        {
        	DWTemplateViewHolder listItem = cell as DWTemplateViewHolder;
        	// Only DWTemplateViewHolder cells get a template; others go straight to
        	// base.CreateCell.
        	if (listItem != null)
        	{
        		if (!string.IsNullOrEmpty(this[BWU.J(204477)]))
        		{
        			listItem.SetItemTemplate(this[BWU.J(204477)]);
        		}
        		else
        		{
        			listItem.SetItemTemplate(MBJ);
        		}
        	}
        	base.CreateCell(cell);
        }

        protected override void DrawCell(int position, DWViewHolder<CMSListContent> cell, CMSListContent item)
        {
        	base.DrawCell(position, cell, item);
        	cell.Update();
        }

        protected override void ItemClick(DWViewHolder<CMSListContent> cell)
        {
        	base.ItemClick(cell);
        	this.OpenDetailPanel(cell.DataObject, Data);
        }
        #endregion

        #region Helper function
        public static void PreInitializeWidget(XGT item)
        {
            // Reassigning the parameter has no effect for the caller; the work lies in the changes
            // PrepareSingleItem makes to the item itself.
            item = PrepareSingleItem(item);
        }
        /// <summary>
        /// A non-empty display-mode setting alone decides: 1 sorts newest first, 2 oldest first,
        /// and anything else, including a non-integer, adds no sort. Otherwise one data-source
        /// value sorts by Order, then newest date, then Name, and another lets an override setting
        /// choose date order the same way.
        /// </summary>
        private void InitContainers()
        {
        	if (!string.IsNullOrEmpty(this[BWU.J(204510)]))
        	{
        		int? displayMode = Global.DBIntNull(this[BWU.J(204510)]);
        		if (displayMode.HasValue)
        		{
        			switch (displayMode.Value)
        			{
        			default:
        				return;
                    case 1:
                        this[BWU.J(157616)] = BWU.J(204529);
                        DataWidgetBase<CMSListContent> byDateDescending = AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Descending, (CMSListContent content) => content.PublishDateTime));
        				return;
        			case 2:
        				// Case 2 breaks out of the switch into the ascending-date code below it.
        				break;
        			}
        			this[BWU.J(157616)] = BWU.J(204570);
        			DataWidgetBase<CMSListContent> byDateAscending = AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending, (CMSListContent content) => content.PublishDateTime));
        		}
        		return;
        	}
        	if (this[BWU.J(105034)] == BWU.J(84734))
        	{
        		this[BWU.J(157616)] = BWU.J(204609);
        		DataWidgetBase<CMSListContent> byOrder = AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending, (CMSListContent content) => content.Order));
        		DataWidgetBase<CMSListContent> thenByDate = byOrder.AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Descending, (CMSListContent content) => content.PublishDateTime));
        		DataWidgetBase<CMSListContent> thenByName = thenByDate.AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending, (CMSListContent content) => content.Name));
        		return;
        	}
        	if (this[BWU.J(105034)] == BWU.J(83828))
        	{
        		if (!string.IsNullOrEmpty(this[BWU.J(204692)]))
        		{
        			int? overrideOrder = Global.DBIntNull(this[BWU.J(204692)]);
        			if (overrideOrder.HasValue)
        			{
        				switch (overrideOrder.Value)
        				{
        				default:
        					return;
        				case 1:
                            this[BWU.J(157616)] = BWU.J(204529);
                            SortExpressions.Add(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Descending, (CMSListContent content) => content.PublishDateTime));
                            return;
        				case 2:
        					break;
        				}
        				this[BWU.J(157616)] = BWU.J(204570);
        				SortExpressions.Add(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending, (CMSListContent content) => content.PublishDateTime));
        			}
        		}
        	}
        }
        private void OpenDetailPanel(CMSListContent item, IList<CMSListContent> items)
        {
        	LST.G(BWU.J(204703), item);
        	LST.G(BWU.J(86715), items);
        	this.PanelApplicationItem = PrepareDetailItem(this.ApplicationItem, this.PanelApplicationItem, item, items);
        	this.ShowChild(this.PanelApplicationItem, true);
        }

        /// <summary>
        /// With no target a CFJ child of source is created. Each call registers a new CJT with a
        /// fresh Guid, so every click adds one more list through AddCmsList.
        /// </summary>
        private static XGT PrepareDetailItem(XGT source, XGT target, CMSListContent item, IList<CMSListContent> items)
        {
        	if (target == null)
        	{
        		target = source.CreateChild(source.Caption, typeof(CFJ), new KeyValuePair<string, string>[0]);
        	}
        	if (target.Arguments.ContainsKey(BWU.J(103976)))
        	{
        		target.Arguments[BWU.J(103976)] = null;
        	}
        	CJT content = new CJT(source);
        	content.AddRange(items);
        	content.Id = Guid.NewGuid();
        	MRT.MitaDex.UT.AddCmsList(content);
        	// Keys the tapped item's Id by a name built from the list's Name, and stores the
        	// list's own Id under a fixed key.
        	string key = string.Format(BWU.J(104044), content.Name);
            target.Arguments[key] = item.Id;
        	target.Arguments[BWU.J(103976)] = content.Id;
        	// Fills in a default resource id when none is set; CFJ.AddContentElem builds nothing
        	// without one.
        	if (string.IsNullOrEmpty(target[BWU.J(204409)]))
        	{
        		target[BWU.J(204409)] = BWU.J(204728);
        	}
        	// Sets the value stored under the key CFJ also uses for its share button, computed by
        	// PHT.G from two source values.
        	target[BWU.J(104693)] = PHT.G(source[BWU.J(104660)], source[BWU.J(104693)]);
        	return target;
        }
        /// <summary>
        /// Acts only for the first-tested data-source value and a DataObject list of exactly one
        /// entry: the item becomes its own detail target and its controller switches to CFJ. Any
        /// other case returns the item unchanged.
        /// </summary>
        private static XGT PrepareSingleItem(XGT item)
        {
        	if (item[BWU.J(105034)] == BWU.J(84734))
        	{
        		BaseCMSDataSource arrayItem = new BaseCMSDataSource(item, (Guid?)null, true);
        		if (arrayItem != null)
        		{
        			IList<CMSListContent> list = arrayItem.DataObject as IList<CMSListContent>;
        			if (list != null)
        			{
        				if (list.Count == 1)
        				{
        					XGT prepared = PrepareDetailItem(item, item, list[0], list);
        					XGT children = item.SetSibling(true);
        					item.ControllerType = typeof(CFJ);
        				}
        			}
        		}
        	}
        	return item;
        }
        #endregion
    }
}
