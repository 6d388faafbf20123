/*
 * Lists music tracks with a sort chosen by the SortField property and, when datasource is 1, track
 * numbers. SetupSorting rebuilds the container's sort when the screen is shown, and again after
 * FindDataSource because the base resets it there. HandleResult numbers the tracks before passing
 * the list on to the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using MitaDex;

namespace Pelvedor.Widgets.Music
{
    [Widget("Muziek")]
    [PelvedorID("972C102E-FBD6-E111-BE16-00155D130A1E")]
    partial class MusicController : DLController
    {
        internal const string DataSourceProperty = "datasource";
        internal const string SortFieldProperty = "SortField";

        #region Construction

        public MusicController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public override void OnShow()
        {
            base.OnShow();
            SetupSorting();
        }

        public MusicController() { }
        #endregion

        #region Eigenschappen

        /// <summary>
        /// Clearing first means repeated calls never stack sorts. PublicationDate sorts newest
        /// first, Title sorts A to Z, and any other value leaves the list unsorted.
        /// </summary>
        protected virtual void SetupSorting()
        {
            DataContainer.SortExpressions.Clear();
            switch ((MSSortField)this[SortFieldProperty].DBInt())
            {
                case MSSortField.PublicationDate:
                    DataContainer.SortExpressions.Add(new SortExpression<CMSListContent>(SortDirection.Descending, track => track.PublishDateTime));
                    break;
                case MSSortField.Title:
                    DataContainer.SortExpressions.Add(new SortExpression<CMSListContent>(SortDirection.Ascending, track => track.Name));
                    break;
            }
        }
        #endregion

        #region Overrides

        protected override void HandleResult(IList<CMSListContent> result)
        {
            // When at most one track has Order 0, the stored order is trusted and shifted to start
            // at 1, so orders 0, 1, 2 give numbers 1, 2, 3. With several zeros the tracks are
            // numbered by position instead, so three tracks that all have Order 0 become 1, 2, 3
            // in list order.
            if (this[DataSourceProperty].DBInt() == 1)
            {
                if (result.Count(x => x.Order == 0) <= 1)
                {
                    foreach (var cmsListContent in result)
                    {
                        cmsListContent["TrackNumber"] = cmsListContent.Order + 1;
                    }
                }
                else
                {
                    for (var i = 0; i < result.Count; i++)
                    {
                        result[i]["TrackNumber"] = i + 1;
                    }
                }
            }

            base.HandleResult(result);
        }

        /// <summary>
        /// The base sets a found container's sorting from SortFields, which drops the SortField
        /// sort; it is set again here, before the data task loads the container.
        /// </summary>
        protected override TDataSource FindDataSource<TDataSource>()
        {
            var dataSource = base.FindDataSource<TDataSource>();
            // Only a DLDataContainer has had its sort reset, so any other source is returned
            // untouched.
            if (dataSource is DataList.DLDataContainer)
                SetupSorting();
            return dataSource;
        }
        #endregion
    }
}
