/*
 * Shows news items as a list, or as a grid when the "Columns" setting is above 1, and opens a
 * NEWSDetailController child for a tapped item. Data loads asynchronously at start and is used
 * unchanged, and cells render an item template from "ItemTemplateList" or from the built-in
 * ListTemplate. Sort order comes from "sortering", or, when that setting is absent, from
 * "datasource" and "order". A click copies the current data into a new CMSList registered under a
 * fresh id and points the reused detail child at that list and the selected id. PreInitWidget can
 * turn a one-item CMS data source straight into the detail view.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using global::Android.Content;
    using global::Android.Text;
    using global::Android.Views;
    using global::Android.Widget;
    using Pelvedor.UI;
    using Pelvedor.IoC;
    using Pelvedor.Services;
    using MitaDex;

    /// <summary>
    /// Controller for news.
    /// </summary>
    [Widget("News")]
    internal class NEWSListController : BaseList<CMSListContent, LinearLayout, DWViewHolder<CMSListContent>>
    {
        #region Constructors & Destructors

        public NEWSListController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public NEWSListController()
            : base(Resource.Layout.ListData, Resource.Id.listView, Resource.Layout.ListHeader, Resource.Layout.WallMessageItemView_7f0a001d, Resource.Id.progressBar)
        {
        }

        #endregion Constructors & Destructors

        #region Properties

        /// <summary>
        /// The list itself offers no sharing; the detail item's "Share" value is set in
        /// PrepareChildItem.
        /// </summary>
        internal override bool IsSharingEnabled
        {
            get
            {
                return false;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// This gets called after the widget has been initialized
        /// </summary>
        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            // The result is used as-is; the call is not awaited, so start-up continues before data
            // arrives.
            this.AutoAssignDataSourceAsync<List<CMSListContent>>((item) => item).ConfigureAwait(false);
        }

        protected override void ActivityDidWire()
        {
            // Clamped to at least 1: 0 gives 1, which keeps the list layout, while 3 gives a
            // three-column grid.
            var columns = Math.Max(this["Columns"].DBInt(), 1);
            if (columns > 1)
            {
                // For a grid, the cell layout is set and Init runs before the base wiring, and the
                // column count is applied to GridView afterwards.
                this.CellLayout = Resource.Layout.ListNewsCellGrid;
                this.Init();

                this.GridView.SetNumColumns(columns);
            }

            base.ActivityDidWire();

            // Cells are created as DWTemplateViewHolder so that CreateCell can give each of them
            // an item template.
            this.viewHolderType = typeof(DWTemplateViewHolder);
            this.CellLayout = Resource.Layout.ListNewsCell;

            this.SetupOrder();
        }

        /// <summary>
        /// Creates a cell holder
        /// </summary>
        protected override void CreateCell(DWViewHolder<CMSListContent> view)
        {
            DWTemplateViewHolder tview = view as DWTemplateViewHolder;
            if (tview != null)
            {
                // A list template from the settings wins and ListTemplate is the fallback; holders
                // of another type get no template.
                if (!string.IsNullOrEmpty(this["ItemTemplateList"]))
                {
                    tview.SetItemTemplate(this["ItemTemplateList"]);
                }
                else
                {
                    tview.SetItemTemplate(ListTemplate);
                }
            }

            base.CreateCell(view);
        }

        /// <summary>
        /// Default row: a 75 by 75 image from ImageId next to the bold Name and the formatted
        /// PublishDateTime.
        /// </summary>
        public string ListTemplate = "<container direction=\"horizontal\">" +
              "  <image width=\"75\" height=\"75\" field=\"ImageId\" gravity=\"topleft\" margin=\"5\" />" +
              "  <container flex=\"1\" height=\"wrap_content\" direction=\"vertical\" gravity=\"Center\" margin=\"5\">" +
              "      <label height=\"wrap_content\" field=\"Name\" fontsize=\"16\" textcolor=\"title\" bold=\"true\" />" +
              "      <label height=\"wrap_content\" value=\"AM:FormatDateTime([{data:PublishDateTime}])\" textcolor=\"support\" fontsize=\"14\" />" +
              "   </container>" +
           "</container>";

        /// <summary>
        /// Configures the list apperance
        /// </summary>
        protected override void DrawCell(int position, DWViewHolder<CMSListContent> view, CMSListContent item)
        {
            base.DrawCell(position, view, item);

            view.Update();
        }

        /// <summary>
        /// Called when an item is clicked
        /// </summary>
        protected override void ItemClick(DWViewHolder<CMSListContent> view)
        {
            base.ItemClick(view);

            // The whole current data list is passed so the detail page can step through the same
            // items.
            this.ShowDetailForItem(view.DataObject, this.Data);
        }

        /// <summary>
        /// Called when widget information is to be displayed.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public new static void PreInitializeWidget(ApplicationItem item)
        {
            // PreInitWidget works on the passed item itself, which is how its changes reach the
            // caller.
            item = PreInitWidget(item);
        }

        private void SetupOrder()
        {
            // A "sortering" value takes precedence: 1 sorts newest first, 2 sorts oldest first and
            // any other value adds no sort; the legacy settings below are then skipped.
            if (!string.IsNullOrEmpty(this["sortering"]))
            {
                var value = this["sortering"].DBIntNull();
                if (value != null)
                {
                    switch (value.Value)
                    {
                        case 1:
                            // SortFields records the same order as text alongside the expression.
                            this["SortFields"] = "PublishDateTime DESC";
                            this.AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Descending, i => i.PublishDateTime));
                            break;
                        case 2:
                            this["SortFields"] = "PublishDateTime ASC";
                            this.AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Ascending, i => i.PublishDateTime));
                            break;
                    }
                }

                return;
            }

            // LEGACY
            if (this["datasource"] == "1")
            {
                // Legacy CMS source "1" sorts by Order, then newest first, then by Name.
                this["SortFields"] = "Order ASC, PublishDateTime DESC, Name ASC";
                this.AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Ascending, i => i.Order))
                    .AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Descending, i => i.PublishDateTime))
                    .AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Ascending, i => i.Name));
            }
            else if (this["datasource"] == "2" && !string.IsNullOrEmpty(this["order"]))
            {
                // Legacy source "2" reads "order" with the same 1/2 meaning but adds directly to
                // SortExpressions.
                var value = this["order"].DBIntNull();
                if (value != null)
                {
                    switch (value.Value)
                    {
                        case 1:
                            this["SortFields"] = "PublishDateTime DESC";
                            this.SortExpressions.Add(new SortExpression<CMSListContent>(SortDirection.Descending, new Func<CMSListContent, object>(i => i.PublishDateTime)));
                            break;
                        case 2:
                            this["SortFields"] = "PublishDateTime ASC";
                            this.SortExpressions.Add(new SortExpression<CMSListContent>(SortDirection.Ascending, new Func<CMSListContent, object>(i => i.PublishDateTime)));
                            break;
                    }
                }
            }
        }

        #region Private Fields

        /// <summary>
        /// Kept across clicks so repeated taps update one child item instead of creating a new one
        /// each time.
        /// </summary>
        private ApplicationItem detailChild = null;

        #endregion Private Fields

        private void ShowDetailForItem(CMSListContent selectedItem, IList<CMSListContent> list)
        {
            Arg.NotNull("selectedItem", selectedItem);
            Arg.NotNull("list", list);

            // The child is prepared before it is shown, so its arguments already name the selected
            // item and the new list.
            this.detailChild = PrepareChildItem(this.ApplicationItem, this.detailChild, selectedItem, list);

            ShowChild(this.detailChild, true);
        }

        private static ApplicationItem PrepareChildItem(ApplicationItem parent, ApplicationItem detailChild, CMSListContent selectedItem, IList<CMSListContent> list)
        {
            // The first call creates the child with the parent's caption.
            if (detailChild == null)
            {
                detailChild = parent.CreateChild(parent.Caption, typeof(NEWSDetailController));
            }

            if (detailChild.Arguments.ContainsKey("datalist.activelist"))
            {
                // causes newsitems to be reloaded / requeried
                detailChild.Arguments["datalist.activelist"] = null;
            }

            // Every call registers a fresh CMSList under a new Guid, so each detail view gets its
            // own list holding the items in their current order.
            var newsList = new CMSList(parent);

            newsList.AddRange(list);

            newsList.Id = Guid.NewGuid();
            AppData.MitaDex.DreamApp.AddCmsList(newsList);

            // A list named "News" with selected id 42 gives the argument "News.ActiveItemId" = 42,
            // the same key format MakeSiblingApplicationItem builds.
            var currentItemArgKey = string.Format("{0}.ActiveItemId", newsList.Name);
            detailChild.Arguments[currentItemArgKey] = selectedItem.Id;
            detailChild.Arguments["datalist.activelist"] = newsList.Id;

            // The default detail template applies only when none is set; it binds ImageID, which
            // makes the detail controller strip a matching first image from the description.
            if (string.IsNullOrEmpty(detailChild["ItemTemplateDetail"]))
            {
                detailChild["ItemTemplateDetail"] = "<container direction=\"vertical\">" +
                   "   <label width=\"fill_parent\" height=\"wrap_content\" field=\"Name\" margin=\"10\" fontsize=\"20\" textcolor=\"title\" bold=\"true\" />" +
                   "   <label width=\"fill_parent\" height=\"wrap_content\" value=\"AM:FormatDateTime([{data:PublishDateTime}])\" margin=\"0,10,10,10\" fontsize=\"14\" />" +
                   "   <image max-width=\"300\" field=\"ImageID\" gravity=\"center\" margin=\"10\" scaletype=\"scaleaspectfit\" />" +
                   "   <webview width=\"fill_parent\" height=\"wrap_content\" name=\"webview\" field=\"Description\" margin=\"10\" />" +
                "</container>";
            }

            // Share takes the parent's sharing-property value, with the parent's "Share" setting
            // used instead when that value is null or empty.
            detailChild["Share"] = parent[IsSharingEnabledProperty].OrWhenNullOrEmpty(parent["Share"]);

            return detailChild;
        }

        /// <summary>
        /// Invoked from <see cref="NEWSListController"/> PreInitializeWidget static method.
        /// </summary>
        private static ApplicationItem PreInitWidget(ApplicationItem item)
        {
            // Only CMS data source "1" is checked.
            if (item["datasource"] == "1")
            {
                var dataSource = new BaseCMSDataSource(item);

                // data source eerst bevragen om te kijken of hij wat teruggeeft, zo niet dan toch een lijst weergeven.
                if (dataSource != null)
                {
                    var list = dataSource.DataObject as IList<CMSListContent>;
                    // With exactly one item, the item becomes its own detail child:
                    // PrepareChildItem fills its arguments and template, and its controller type
                    // is switched to NEWSDetailController so the list is skipped.
                    if (list != null && list.Count == 1)
                    {
                        // Eerst het item weergeven.
                        PrepareChildItem(item, item, list[0], list);

                        // Doet er niets toe om een sibbling te maken
                        item.SetSibling(true);
                        item.ControllerType = typeof(NEWSDetailController);
                    }
                }
            }

            return item;
        }

        #endregion Methods
    }
}
