/*
 * Supplies a CMS list to a data-list widget, loading it through DataManager.GetCMSList for an
 * ApplicationItem, either for a given content id or without one. Every DataObject read runs
 * Refresh first. When Refresh loads, it may swap the list for a sorted copy, fills PublishDateTime
 * on News entries and stores the result back through the DataObject setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    /// <summary>
    /// Reloads the list on each DataObject read unless the current list is already in the Done
    /// state.
    /// </summary>
    internal sealed class CmsListDataSource : Pelvedor.Widgets.DataList.DLDataContainer
    {
        private Pelvedor.ApplicationItem item;
        private Guid? contentId;
        private bool sortByOrder;

        public CmsListDataSource(Pelvedor.ApplicationItem item, Guid? contentId = default(Guid?), bool sortByOrder = true)
        {
            this.item = item;
            this.contentId = contentId;
            this.sortByOrder = sortByOrder;
        }

        public override object DataObject
        {
            get
            {
                Refresh();
                return base.DataObject;
            }
            set
            {
                base.DataObject = value;
            }
        }

        /// <summary>
        /// With a null item, the stored list itself (possibly null) goes through the sorting and
        /// News steps and is stored again.
        /// </summary>
        private void Refresh()
        {
            Pelvedor.CMSList list = base.DataObject as Pelvedor.CMSList;
            if (list == null || list.State != Pelvedor.CMSListState.Done)
            {
                if (item != null)
                {
                    if (contentId.HasValue)
                    {
                        list = Pelvedor.DataManager.GetCMSList(item, contentId, true);
                    }
                    else
                    {
                        list = Pelvedor.DataManager.GetCMSList(item, true, default(Guid?));
                    }
                }
                if (list != null)
                {
                    // Activiteiten lists keep their order; other lists are copied and sorted when
                    // sortByOrder is set.
                    if (list.CmsListTypeId != Pelvedor.Environment.CmsTypes.Activiteiten && sortByOrder)
                    {
                        list = CloneSortedByOrder(list);
                    }
                }
                if (list != null)
                {
                    // For News lists, PublishDateTime is built from the date part of one field and
                    // the hour and minute of the other, with seconds set to zero. Example:
                    // 2020-03-05 with 14:30:45 gives 2020-03-05 14:30:00.
                    if (list.CmsListTypeId == Pelvedor.Environment.CmsTypes.News)
                    {
                        foreach (Pelvedor.CMSListContent content in list)
                        {
                            if (content.ExtraFields.ContainsKey(OJK.N(116430)))
                            {
                                if (content.ExtraFields.ContainsKey(OJK.N(116447)))
                                {
                                    DateTime date = global::MitaDex.Global.DBDateTime(content[OJK.N(116430)]);
                                    DateTime time = global::MitaDex.Global.DBDateTime(content[OJK.N(116447)]);
                                    content.PublishDateTime = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, 0);
                                }
                            }
                        }
                    }
                }
                // Goes through the overridden setter, which only writes base.DataObject and does
                // not call Refresh, so there is no recursion.
                DataObject = list;
            }
        }

        /// <summary>
        /// Copies the list object, gives the copy a fresh Id and adds the source entries ordered by
        /// Order. OrderBy is stable, so entries with equal Order keep their original relative
        /// order. A null list is returned as is.
        /// </summary>
        private Pelvedor.CMSList CloneSortedByOrder(Pelvedor.CMSList list)
        {
            if (list == null)
            {
                return list;
            }
            Pelvedor.CMSList copy = list.Copy();
            copy.Id = Guid.NewGuid();
            IOrderedEnumerable<Pelvedor.CMSListContent> sorted = list.OrderBy(content => content.Order);
            copy.AddRange(sorted);
            return copy;
        }

        public override void Update(bool value = false)
        {
        }

        /// <summary>
        /// Only T equal to CMSListContent can succeed, and only when DataObject, after its own
        /// refresh, is an IList of that type; any other T gives null and false.
        /// </summary>
        public override bool TryParseDataAsList<T>(out IList<T> result)
        {
            if (typeof(T).Equals(typeof(Pelvedor.CMSListContent)))
            {
                result = DataObject as IList<T>;
                return result != null;
            }
            result = null;
            return false;
        }

        public override bool CanRefresh
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reports the current time on every read.
        /// </summary>
        public override DateTime DataAge
        {
            get
            {
                return DateTime.Now;
            }
        }
    }
}
