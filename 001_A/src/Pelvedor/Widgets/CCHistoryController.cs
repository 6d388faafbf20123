using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using MitaDex;
using Pelvedor.Services;
using System.Text.RegularExpressions;
using System.Linq;

namespace Pelvedor.Widgets
{
    /// <summary>
    /// Transaction history list, grouped by day and newest first.
    /// </summary>
    [Widget("InternalCCAccountHistory")]
    internal class CCHistoryController : TemplateBaseList<CMSListContent>
    {
        /// <summary>
        /// Each row shows the points, with "+" when points were given, then the employee and, when
        /// they have values, the time and the reward.
        /// </summary>
        private const string ItemTemplate = "<container direction=\"vertical\" padding=\"10\">\t     <container direction=\"horizontal\"> \t        <label value=\"+\" visible=\"{data:DidAssignPoints}\" width=\"wrap_content\" height=\"fill_parent\" bold=\"true\" fontsize=\"20\" />         <label value=\"AM:FormatAmount([{data:Value}], [Point], [Points])\" width=\"fill_parent\" bold=\"true\" fontsize=\"20\" />     </container>\t<container direction=\"vertical\" padding=\"8, 0, 0, 5\">\t\t<container direction=\"horizontal\" height=\"wrap_content\"> \t\t\t<label value=\"Employee:\" min-width=\"80\" width=\"wrap_content\" height=\"wrap_content\" padding=\"0,6,0,0\" />\t\t\t<label field=\"EmployeeName\" width=\"fill_parent\" height=\"wrap_content\" />\t\t</container>\t\t<container direction=\"horizontal\" height=\"wrap_content\" visible=\"AM:HasValue([{data:When}])\" > \t\t\t<label value=\"Time:\" min-width=\"80\" width=\"wrap_content\" height=\"wrap_content\" padding=\"0,6,0,0\" />\t\t\t<label value=\"AM:FormatTime([{data:When}])\" width=\"fill_parent\" height=\"wrap_content\" />\t\t</container>\t\t<container direction=\"horizontal\" height=\"wrap_content\"  visible=\"AM:HasValue([{data:Campaign}])\"> \t\t\t<label value=\"Reward:\" min-width=\"80\" width=\"wrap_content\" height=\"wrap_content\" padding=\"0,6,0,0\" />\t\t\t<label field=\"Campaign\" width=\"fill_parent\" height=\"wrap_content\" />\t\t</container>\t</container></container>";
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public CCHistoryController()
        {

        }

        /// <summary>
        /// You should always provide this constructor overload in order for the Xamarin Mono runtime 
        /// to be able to call the constructor.
        /// </summary>
        /// <param name="ptr"></param>
        /// <param name="ownership"></param>
        protected CCHistoryController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

        /// <summary>
        /// Called when the widget's view has finished loading and is visible on the device.
        /// Add your (user interface and functionality initialization/setup) code to this method.
        /// </summary>
        protected override void OnWidgetStart()
        {
            // Always call this first, because TemplateBaseList class needs this initialization call
            // you can do your (custom) initialization after.
            base.OnWidgetStart();

			// Shown when the data source returns no transactions.
			SetEmptyViewText(L.S["There haven't been any transactions yet."]);

            Template = ItemTemplate;

			SetupDataFormatting();

            // Results that are not a List<CMSListContent> become null.
            AutoAssignDataSource<object>(result => result as List<CMSListContent>, true);
        }
        
        /// <summary>
        /// Called when the widget is resumed from the background stack.
        /// </summary>
        public override void OnResume()
        {
            // Call this first, so the underlying baseview can update view
            // if Model instance(s) updated.
            base.OnResume();

            // Refreshes the list data when the list returns from the background.
            if (bjl != null)
            {
                bjl.Update();
            }
        }

        /// <summary>
        /// Do time related sorting
        /// </summary>
        private void SetupDataFormatting()
        {
            // Group by time passed
            GroupByExpression = new Func<CMSListContent, string>(item =>
            {
                // Rows without a readable "When" value go into a shared "unknown" group instead of
                // failing.
                var committedAt = Global.DBDateTimeNull(item["When"]);
                if (committedAt != null)
                {
                    return committedAt.Value.Date.FormatDateTimeToTimePassed();
                }

                return L.S["Unknown date and time"];
            });
			
			// Rows with no date sort as null within the descending order.
			AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Descending, item => Global.DBDateTimeNull(item["When"])));
        }

        protected override IEnumerable<IGrouping<string, CMSListContent>> ApplyGroupBy(IList<CMSListContent> result)
        {
            // Groups are ordered by the date of their first row, newest day first.
            // Global.DBDateTime has no null variant here, so the result for the unknown-date group
            // depends on its fallback value.
            return base.ApplyGroupBy(result).OrderByDescending(group => Global.DBDateTime(group.First()["When"]).Date);
        }
    }
}
