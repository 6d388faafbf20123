/*
 * Loads a CMS list for an application item through DataManager the first time DataObject is read,
 * and again whenever the held list is not yet in the Done state. Before storing the list, it
 * optionally sorts items by Order and, for news lists, builds each item's publish time from
 * separate date and time fields. Update and refresh never fetch anything; reads of DataObject
 * drive all loading.
 */
using System;
using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	internal class BaseCMSDataSource : DLDataContainer
	{
		ApplicationItem applicationItem;
        Guid? dataTableID;
        bool autoOrderData;

		public BaseCMSDataSource (ApplicationItem item, Guid? dataTableId = null, bool autoOrderData = true)
		{
            applicationItem = item;
            dataTableID = dataTableId;
            this.autoOrderData = autoOrderData;
		}

		public override void Update (bool forceRefresh = false)
		{
			// nothing
		}

		/// <summary>
		/// Runs on every DataObject read. A list in Done state is kept as is; a null or unfinished
		/// list is loaded again, using the table-specific overload when a data table id was given.
		/// </summary>
		void CheckDataObjectForUpdate ()
		{
            CMSList list = base.DataObject as CMSList;
            // sometimes an error is thrown when a cms update takes place while an item is loaded (in the detail cms situation)
            // so lets track checked cms lists to prevent xml errors
            if(list == null || list.State != CMSListState.Done)
            {
    			if (applicationItem != null && dataTableID != null) 
                {
                    list = DataManager.GetCMSList(applicationItem, dataTableID, true);
    			}
    			else if (applicationItem != null) 
                {
                    list = DataManager.GetCMSList(applicationItem, true);
    			}

    			// Lists of the Activiteiten type keep their loaded order; all others are reordered
    			// unless autoOrderData was turned off.
    			if (list != null && list.CmsListTypeId != Environment.CmsTypes.Activiteiten && autoOrderData)
                {
                    list = SortByOrder(list);
    			}

                if (list != null && list.CmsListTypeId == Environment.CmsTypes.News) {
                    foreach (var item in list) {
                        if (item.ExtraFields.ContainsKey("NewsDate") && item.ExtraFields.ContainsKey("NewsTime")) {
                            var date = MitaDex.Global.DBDateTime(item["NewsDate"]);
                            var time = MitaDex.Global.DBDateTime(item["NewsTime"]);
                            // Takes the date part from NewsDate and the hour and minute from
                            // NewsTime with seconds zeroed, so a NewsTime of 14:45:30 yields
                            // 14:45:00 on the NewsDate day.
                            item.PublishDateTime = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, 0);
                        }
                    }
                }

                DataObject = list;
            }
		}

        /// <summary>
        /// Returns a copy with a new Id, filled with the items sorted by Order, and leaves the
        /// loaded instance untouched; a null list passes through.
        /// </summary>
        private CMSList SortByOrder(CMSList instance)
        {
            if (instance == null) 
			{
				return instance;
			}
            CMSList newlist = instance.Copy();
            newlist.Id = Guid.NewGuid();
            var orderedCmsList = instance.OrderBy(item => item.Order);
            newlist.AddRange(orderedCmsList);
            return newlist;
        }

		public override object DataObject
		{
			get
			{
				CheckDataObjectForUpdate();
				return base.DataObject;
			}
			set
			{
				base.DataObject = value;
			}
		}

		/// <summary>
		/// Only CMSListContent lists are offered; reading DataObject here can trigger a load.
		/// </summary>
		public override bool TryParseDataAsList<T> (out IList<T> list)
		{
			if (typeof(T).Equals(typeof(CMSListContent)))
			{
				list = DataObject as IList<T>;
				return list != null;
			}
			list = null;
			return false;
		}

		public override bool CanRefresh
		{
			get
			{
				return false;
			}
		}

		public override DateTime DataAge
		{
			get
			{
				return DateTime.Now;
			}
		}
	}
}
